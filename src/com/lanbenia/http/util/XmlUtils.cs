/*
 * Parses XML response strings into an XmlDocument, then either writes the document back out as
 * text or runs XPath queries on it. Every entry point parses through GetXmlDocument, so all of
 * them share its settings.
 */
using com.lanbenia.apiwrapper.cli;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace com.lanbenia.http.util
{
    /// <summary>
    /// Utility functions for parsing Xml responses.
    /// </summary>
    class XmlUtils
    {
        private static readonly LanneRelommand.LanbeniaParser output = new LanneRelommand.LanbeniaParser();

        /// <summary>
        /// StringWriter reports UTF-16 by default. Overriding Encoding makes the XmlWriter declare
        /// the encoding given here, UTF-8 in this file, in the XML declaration.
        /// </summary>
        public class StringWriterWithEncoding : StringWriter
        {
            private Encoding encoding;

            public override Encoding Encoding
            {
                get { return encoding; }
            }
            public StringWriterWithEncoding(Encoding encoding)
                : base()
            {
                this.encoding = encoding;
            }
        }

        internal static string GetDecodedXmlResponse(string xmlString, bool indentXml)
        {
            string response = string.Empty;
            try 
            {
                XmlDocument xdoc = GetXmlDocument(xmlString);
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = indentXml;
                settings.Encoding = new UTF8Encoding(false);
                settings.ConformanceLevel = ConformanceLevel.Document;

                using (StringWriterWithEncoding sw = new StringWriterWithEncoding(Encoding.UTF8))
                {
                    using (XmlWriter writer = XmlWriter.Create(sw, settings))
                    {
                        xdoc.Save(writer);
                        response = sw.ToString();
                    }
                }
            } 
            catch (Exception xmlEx){
                // A parse or write failure does not throw. Instead it returns an empty string and
                // sets the process exit code to 2. When the outer message is empty, the inner
                // exception's text is printed.
                output.InfoWriteLine(string.Format("Unable to decode response. \"{0}\"", !String.IsNullOrEmpty(xmlEx.Message) ? xmlEx.Message : xmlEx.InnerException.ToString()));
                response = string.Empty;
                System.Environment.ExitCode = 2;
            }
            return response;
        }

        internal static XmlNode GetXmlNode(string xmlString, string xPath)
        {
            XmlDocument xdoc = GetXmlDocument(xmlString);      
            // Returns null when nothing matches. Malformed XML throws from GetXmlDocument, because
            // only GetDecodedXmlResponse catches errors.
            return xdoc.SelectSingleNode(xPath);
        }

        internal static XmlNodeList GetXmlNodeList(string xmlString, string xPath)
        {
            XmlDocument xdoc = GetXmlDocument(xmlString);
            return xdoc.SelectNodes(xPath);
        }

        internal static XmlDocument GetXmlDocument(string xmlString)
        {
            XmlDocument xdoc = new XmlDocument();

            // in new code you can set the XmlResolver to null to stop the XML 
            // processor from trying to retrieve the DTD from the remote site

            xdoc.XmlResolver = null;

            // LoadXml throws XmlException on malformed or empty input. Because the resolver was
            // cleared above, external references such as a DTD are not fetched.
            xdoc.LoadXml(xmlString);
            return xdoc;
        }
    }
}
