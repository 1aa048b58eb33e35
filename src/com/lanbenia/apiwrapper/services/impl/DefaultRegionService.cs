/*
 * Answers region lookups, all served from one static Regions object that the static constructor
 * builds once per process. The constructor reads an embedded JSON resource, deserializes it and
 * validates it. Any failure, including a missing resource, replaces the data with an empty
 * Regions. Afterwards, a built-in global region is added whenever no default region is found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.lanbenia.http;
using Newtonsoft.Json;

namespace com.lanbenia.apiwrapper.services.impl
{
    public class DefaultRegionService : IRegionService
    {
        /// <summary>
        /// Values for the built-in global region, used only when the loaded data has no default
        /// region.
        /// </summary>
        private const String GLOBAL_NAME = "global";
        private const String GLOBAL_ID_PREFIX = "vera01gi";
        private const String GLOBAL_KEY_PREFIX = "vera01gs";
        private const String GLOBAL_XML_API_HOST = "analysiscenter.lanbenia.com";
        private const String GLOBAL_REST_API_HOST = "api.lanbenia.com";

        private static readonly Regions regions;

        static DefaultRegionService()
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                string manifestResourceName = "com.resources.lanbenia.regions.json";
                using (Stream stream = assembly.GetManifestResourceStream(manifestResourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    string regionsJson = reader.ReadToEnd();
                    regions = JsonConvert.DeserializeObject<Regions>(regionsJson);
                    regions.ValidateRegions();
                }
            }
            catch (Exception)
            {
                // A validation failure also lands here, discarding regions that had already been
                // deserialized.
                regions = new Regions();
            }

            // Make sure global region is always included
            if (regions.GetDefaultRegion() == null)
            {
                regions.AddRegion(new Region(GLOBAL_NAME, GLOBAL_ID_PREFIX, GLOBAL_KEY_PREFIX, 
                    GLOBAL_XML_API_HOST, GLOBAL_REST_API_HOST, true));
            }
        }

        /// <summary>
        /// Each lookup delegates to the shared static data, so every instance sees the same
        /// regions.
        /// </summary>
        public List<Region> GetRegions()
        {
            return regions.GetRegions();
        }

        public Region GetDefaultRegion()
        {
            return regions.GetDefaultRegion();
        }

        public Region GetRegionByName(string name)
        {
            return regions.GetRegionByName(name);
        }

        public Region GetRegionByIdPrefix(string prefix)
        {
            return regions.GetRegionByIdPrefix(prefix);
        }

        public Region GetRegionByKeyPrefix(string prefix)
        {
            return regions.GetRegionByKeyPrefix(prefix);
        }

        public List<Region> GetInvalidRegions()
        {
            return regions.GetInvalidRegions();
        }
    }
}
