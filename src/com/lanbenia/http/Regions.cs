using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace com.lanbenia.http
{
    /// <summary>
    /// This class represents the regions.
    /// </summary>
    public class Regions
    {
        /// <summary>
        /// The full list of regions.
        [JsonProperty("regions")]
        public List<Region> AllRegions { get; set; }

        /// <summary>
        /// The invalid regions.
        public List<Region> InvalidRegions { get; set; }

        /// <summary>
        /// Constructor of the regions class.
        /// </summary>
        internal Regions()
        {
            // Both lists start empty, never null, so lookups on a fresh instance simply return
            // null.
            AllRegions = new List<Region>();
            InvalidRegions = new List<Region>();
        }

        /// <summary>
        /// Add a region in the list.
        /// </summary>
        /// <param name="region">The region object to add in the list.</param>
        internal void AddRegion(Region region)
        {
            // Null regions are silently skipped.
            if (region != null)
            {
                AllRegions.Add(region);
            }
        }

        /// <summary>
        /// Validate the regions.
        /// </summary>
        internal void ValidateRegions()
        {
            // InvalidRegions must be computed before AllRegions is reassigned. Swapping these
            // lines would always leave the invalid list empty.
            InvalidRegions = AllRegions.Where(r => !r.IsValid()).ToList();
            AllRegions = AllRegions.Where(r => r.IsValid()).ToList();
        }

        /// <summary>
        /// Gets the default region.
        /// </summary>
        /// <returns>The default region if exists, null otherwise.</returns>
        internal Region GetDefaultRegion()
        {
            // If several regions are marked default, the first one in list order wins. If none is,
            // the result is null.
            return AllRegions.FirstOrDefault(r => r.IsDefault());
        }

        /// <summary>
        /// Gets the regions.
        /// </summary>
        /// <returns>The full list of regions.</returns>
        internal List<Region> GetRegions()
        {
            return AllRegions;
        }

        /// <summary>
        /// Returns the region by its name.
        /// </summary>
        /// <param name="name">The name of the region to be found.</param>
        /// <returns>The region specified by the name if found. null otherwise.</returns>
        internal Region GetRegionByName(string name)
        {
            // Names match ignoring case, consistent with Region.Equals.
            return AllRegions.FirstOrDefault(r => r.GetName().Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns the region by its credentials ID prefix.
        /// </summary>
        /// <param name="prefix">The ID prefix of the region to be found.</param>
        /// <returns>The region specified by the prefix if found. null otherwise.</returns>
        internal Region GetRegionByIdPrefix(string prefix)
        {
            // A null prefix never matches, because string.Equals with null returns false.
            // Unprefixed credentials therefore find no region here.
            return AllRegions.FirstOrDefault(r => r.GetIdPrefix().Equals(prefix, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns the region by its credentials API key prefix.
        /// </summary>
        /// <param name="prefix">The API key prefix of the region to be found.</param>
        /// <returns>The region specified by the prefix if found. null otherwise.</returns>
        internal Region GetRegionByKeyPrefix(string prefix)
        {
            return AllRegions.FirstOrDefault(r => r.GetKeyPrefix().Equals(prefix, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Gets the invalid regions.
        /// </summary>
        /// <returns>The list of invalid regions.</returns>
        internal List<Region> GetInvalidRegions()
        {
            return InvalidRegions;
        }
    }
}
