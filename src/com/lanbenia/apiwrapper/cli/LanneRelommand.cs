using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Parser;

namespace com.lanbenia.apiwrapper.cli
{
    /// <summary>
    /// The command-line program: parses the options, sets up the credentials on the wrapper that
    /// holds the chosen action, calls it and prints the XML it returns, or saves a PDF.
    /// </summary>
    public static class LanneRelommand
    {
        /// <summary>
        /// Writes the program's messages to standard output.
        /// </summary>
        public class LanbeniaParser
        {
            public void InfoWriteLine(string message)
            {
                Console.WriteLine(message);
            }
        }

        public static int Main(string[] args)
        {
            LanneRelommandOptions options = new LanneRelommandOptions();
            CommandLineParser parser = new CommandLineParser(new CommandLineParserSettings(Console.Out, false, false));
            bool parsed = parser.Parse(options, args);
            // Help, the version, the deprecation notice and parse errors were printed by the parser.
            if (!parsed || parser.Settings.ReturnSuccess || args.Length == 0)
            {
                return parsed || parser.Settings.ReturnSuccess ? 0 : 1;
            }

            LanbeniaParser output = new LanbeniaParser();
            try
            {
                MethodInfo method = GetActionMethod(options.action);
                AbstractAPIWrapper wrapper = (AbstractAPIWrapper)Activator.CreateInstance(method.DeclaringType);
                if (options.vid != null)
                {
                    wrapper.SetUpApiCredentials(options.vid, options.vkey);
                }
                else
                {
                    wrapper.SetUpApiCredentials(options.profile);
                }

                UploadAPIWrapper uploadWrapper = wrapper as UploadAPIWrapper;
                if (uploadWrapper != null)
                {
                    uploadWrapper.PreUploadAsync += file => output.InfoWriteLine("Uploading " + file);
                    uploadWrapper.ProgressChangedAsync += (percentage, bytesSent, totalBytesToSend, isSignificant) =>
                    {
                        if (isSignificant)
                        {
                            output.InfoWriteLine(string.Format("{0}% ({1} / {2} bytes)", percentage, bytesSent, totalBytesToSend));
                        }
                    };
                }

                object result = method.Invoke(wrapper, method.GetParameters().Select(p => GetOptionField(p.Name).GetValue(options)).ToArray());
                byte[] data = result as byte[];
                if (data != null)
                {
                    File.WriteAllBytes(options.outputfilepath, data);
                    output.InfoWriteLine("Saved to " + options.outputfilepath);
                }
                else
                {
                    Console.WriteLine(result);
                }
                // XmlUtils sets 2 when the response could not be decoded.
                return Environment.ExitCode;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e is TargetInvocationException ? e.InnerException.Message : e.Message);
                return 1;
            }
        }

        /// <summary>
        /// The wrapper method of an action: the overload with the most parameters, leaving out the
        /// obsolete copies. UploadFile runs through the progress-reporting UploadFileAsync.
        /// </summary>
        internal static MethodInfo GetActionMethod(ApiAction action)
        {
            string name = action == ApiAction.UploadFile ? "UploadFileAsync" : action.ToString();
            return typeof(AbstractAPIWrapper).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(AbstractAPIWrapper)))
                .SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.Name == name && !m.IsDefined(typeof(ObsoleteAttribute), false))
                .OrderByDescending(m => m.GetParameters().Length)
                .First();
        }

        /// <summary>
        /// The option field of a wrapper parameter. UpdateMitigationInfo's action is -mitigationaction,
        /// since -action names the call.
        /// </summary>
        internal static FieldInfo GetOptionField(string parameterName)
        {
            return typeof(LanneRelommandOptions).GetField(parameterName == "action" ? "mitigationaction" : parameterName, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        internal static string GetUserAgentName()
        {
            return Assembly.GetExecutingAssembly().GetName().Name;
        }

        internal static string GetUserAgentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        internal static string GetDotNetVersion()
        {
            return Environment.Version.ToString();
        }

        /// <summary>
        /// The acClitoolId setting of the program's config file, which WebClient's settings come
        /// from too; null when absent.
        /// </summary>
        internal static string GetUserAgentTool()
        {
            KeyValueConfigurationElement setting = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["acClitoolId"];
            return setting == null ? null : setting.Value;
        }
    }
}
