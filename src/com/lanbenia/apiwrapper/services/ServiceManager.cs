/*
 * Static entry point: each call builds a new service, and a null credentials path means the
 * default file.
 */
using com.lanbenia.apiwrapper.services.impl;

namespace com.lanbenia.apiwrapper.services
{
    public class ServiceManager
    {
        public static IRegionService GetRegionService()
        {
            return new DefaultRegionService();
        }

        public static ICredentialsService GetCredentialsService(string credentialsFile = null)
        {
            return DefaultCredentialsService.CreateInstance(credentialsFile);
        }
    }
}
