/*
 * Reads and writes an INI file through the Windows kernel32 profile functions, passing the stored
 * path to every native call. Reads use fixed-size buffers, and the section helpers report either
 * whether a section has entries or a lowercased list of section names.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Linq;

namespace com.lanbenia.http
{
    /// <summary>
    /// Create a New INI file to store or load data
    /// </summary>
    public class Ini
    {
        /// <summary>
        /// Each method reads this field at call time, so changing it redirects later reads and
        /// writes to another file.
        /// </summary>
        public string path;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
            string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString
            (string section, string key, string def, StringBuilder retVal,
                int size, string filePath);
        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileSection
          (string lpAppName, byte[] lpszReturnBuffer, int nSize, string lpFileName);
        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileSectionNames
         (byte[] lpszReturnBuffer, int nSize, string lpFileName);

        /// <summary>
        /// INIFile Constructor.
        /// </summary>
        /// <PARAM name="INIPath"></PARAM>
        public Ini(string INIPath)
        {
            path = INIPath;
        }
        /// <summary>
        /// Write Data to the INI File
        /// </summary>
        /// <PARAM name="Section"></PARAM>
        /// Section name
        /// <PARAM name="Key"></PARAM>
        /// Key Name
        /// <PARAM name="Value"></PARAM>
        /// Value Name
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>
        /// <PARAM name="Section"></PARAM>
        /// <PARAM name="Key"></PARAM>
        /// <returns></returns>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            // A missing key yields the empty default, so callers cannot tell it from a key set to
            // an empty value; 255 includes the terminator, so at most 254 characters come back.
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }

        public bool ReadConfigSection(string section)
        {
            byte[] Buffer = new byte[4096];
            int count = GetPrivateProfileSection(section, Buffer,4096,this.path);

            // The count is the number of characters copied, so both a missing section and one with
            // no entries give false.
            if (count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
           
        }

        public string[] GetAllProfileNames()
        {
            try
            {
                byte[] Buffer = new byte[1024];
                GetPrivateProfileSectionNames(Buffer, Buffer.Length,this.path);
                // The buffer holds names separated by NUL characters, and its unused tail stays
                // zero, so decoding leaves trailing NULs.
                string sections = System.Text.Encoding.Default.GetString(Buffer);
                string lowerCaseSections = sections.ToLower();
                // Empty entries from the NUL padding are dropped, and lowercasing before Distinct
                // merges names differing only in case, e.g. "Dev" and "dev" become one "dev".
                string[] profiles = lowerCaseSections.Split(new string[] { "\0" }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();
                return profiles;
            }
            catch
            {
                // Any failure while reading or splitting gives an empty array rather than an
                // exception.
                return new string[0];
            }
            
        }
    }
}
