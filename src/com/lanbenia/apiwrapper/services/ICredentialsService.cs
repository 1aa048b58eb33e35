using com.lanbenia.http;

namespace com.lanbenia.apiwrapper.services
{
    /// <summary>
    /// Gives the API credentials from the environment or from a profile of the credentials file.
    /// </summary>
    public interface ICredentialsService
    {
        Credentials GetDefaultCredentials();

        Credentials GetCredentials();

        Credentials GetCredentials(string profile);
    }
}
