using System.Text.RegularExpressions;

namespace com.lanbenia.http.util
{
    public class RegionUtility
    {
        public static bool IsApiHostNameValid(string hostName)
        {
            if(string.IsNullOrEmpty(hostName)){
                return false;
            }
            // The host needs at least one character before ".lanbenia." and must end in a
            // letters-only label. "api.lanbenia.com" passes; "lanbenia.com" and "api.lanbenia.com:443"
            // fail.
            return Regex.IsMatch(hostName, @"^[a-zA-Z\d\.-]+(\.lanbenia\.)[a-zA-Z]+$");
        }

        public static bool IsNameValid(string regionName)
        {
            if (string.IsNullOrEmpty(regionName)){
                return false;
            }
            // Region names are letters and digits only. Dots, dashes and spaces are rejected.
            return Regex.IsMatch(regionName, @"^[a-zA-Z\d]+$");            
        }
    }
}
