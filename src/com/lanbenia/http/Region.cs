using System;
using com.lanbenia.http.util;
using Newtonsoft.Json;

namespace com.lanbenia.http
{
    /// <summary>
    /// This class represents a region in Lanbenia platform.
    /// </summary>
    public class Region
    {
        /// <summary>
        /// The region name.
        [JsonProperty("name")]
        private readonly string name;

        /// <summary>
        /// The API credentials ID prefix.
        [JsonProperty("idPrefix")]
        private readonly string idPrefix;

        /// <summary>
        /// The API credentials API key prefix.
        [JsonProperty("keyPrefix")]
        private readonly string keyPrefix;

        /// <summary>
        /// The XML API host name.
        [JsonProperty("xmlApiHost")]
        private readonly string xmlApiHost;

        /// <summary>
        /// The Rest API host name.
        [JsonProperty("restApiHost")]
        private readonly string restApiHost;

        /// <summary>
        /// Whether the region is the default one.
        [JsonProperty("isDefault")]
        [JsonIgnore]
        private readonly bool isDefault;

        /// <summary>
        /// Constructor of the region.
        /// </summary>
        /// <param name="name">The name of the region.</param>
        /// <param name="idPrefix">The credentials ID prefix of the region.</param>
        /// <param name="keyPrefix">The credentials API key prefix of the region.</param>
        /// <param name="xmlApiHost">The XML API host name of the region.</param>
        /// <param name="restApiHost">The REST API host name of the region.</param>
        /// <param name="isDefault">Whether this is a default region.</param>
        /// <exception cref="ArgumentException">If name, apiIdPrefixRegex, apiKeyPrefixRegex is not valid or xmlHostName and restHostName is not null or empty, this would be thrown.</exception>
        public Region(string name, string idPrefix, string keyPrefix, string xmlApiHost, string restApiHost, bool isDefault)
        {
            // Checks run in order (name, then prefixes, then hosts), so the first failing rule
            // decides the exception message.
            if (!IsNameValid(name))
            {
                throw new ArgumentException("Region name must be a alphanumeric string.");
            }
            // A prefix only has to be non-empty. Prefixes are compared to credential prefixes
            // case-insensitively in Regions.
            if (!IsCredentialsPrefixValid(idPrefix) || !IsCredentialsPrefixValid(keyPrefix))
            {
                throw new ArgumentException("Credentials prefix cannot be empty.");
            }
			if (!IsApiHostNameValid(xmlApiHost) || !IsApiHostNameValid(restApiHost))
            {
                throw new ArgumentException("The given API host(s) is invalid.");
            }

            this.name = name;
            this.idPrefix = idPrefix;
            this.keyPrefix = keyPrefix;
            this.xmlApiHost = xmlApiHost;
            this.restApiHost = restApiHost;
            this.isDefault = isDefault;
        }

        /// <summary>
        /// Gets the name of this region.
        /// </summary>
        /// <returns>The name of this region.</returns>
        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// Gets the credentials prefix for this region.
        /// </summary>
        /// <returns>The credential prefix for this region.</returns>
        public string GetIdPrefix()
        {
            return idPrefix;
        }

        /// <summary>
        /// Gets the key prefix for this region.
        /// </summary>
        /// <returns>The key prefix for this region.</returns>
        public string GetKeyPrefix()
        {
            return keyPrefix;
        }

        /// <summary>
        /// Gets the XML API host name for this region.
        /// </summary>
        /// <returns>The XML API host name for this region.</returns>
        public string GetXmlApiHost()
        {
            return xmlApiHost;
        }

        /// <summary>
        /// Gets the REST API host name for this region.
        /// </summary>
        /// <returns>The REST API host name for this region.</returns>
        public string GetRestApiHost()
        {
            return restApiHost;
        }

        /// <summary>
        /// Gets whether this region is the default one.
        /// </summary>
        /// <returns>True if it is the default region. False otherwise.</returns>
        public bool IsDefault()
        {
            return isDefault;
        }

        /// <summary>
        /// Whether the region's name, region pattern and XML API host and REST API host name is valid.
        /// </summary>
        /// <returns>Whether the region's name, region pattern and XML API host and REST API host name is valid.</returns>
        public bool IsValid()
        {
            // Prefixes are not rechecked here. This only covers the name and both host names.
            return IsNameValid(name) && IsApiHostNameValid(xmlApiHost) && IsApiHostNameValid(restApiHost);
        }

        /// <summary>
        /// Checks if the given region name is valid.
        /// </summary>
        /// <param name="regionName">The given region name.</param>
        /// <returns>Whether the name is valid.</returns>
        private bool IsNameValid(string regionName)
        {
            return RegionUtility.IsNameValid(regionName);
        }

        /// <summary>
        /// Tells whether the given credentials' ID/API key prefix is valid.
        /// </summary>
        /// <param name="prefix">The given ID/API key prefix</param>
        /// <returns>Whether ID/API key prefix is valid</returns>
        private static bool IsCredentialsPrefixValid(string prefix)
        {
            return !string.IsNullOrEmpty(prefix);
        }

        /// <summary>
        /// Tells whether the given host name is valid.
        /// </summary>
        /// <param name="hostName">The given host name.</param>
        /// <returns>Whether the host name is valid.</returns>
        private bool IsApiHostNameValid(string hostName)
        {
            return RegionUtility.IsApiHostNameValid(hostName);
        }

        public override int GetHashCode()
        {
            // This uses the same case-insensitive comparer as Equals, so names differing only in
            // case hash alike, as equal objects must.
            return 363513814 + (name == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(name));
        }

        /// <summary>
        /// Identity rests on the name alone. Two regions with the same name but different prefixes
        /// or hosts are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            // An exact type match is required, so a subclass instance never equals a base Region.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            var other = obj as Region;
            // name is never null here for an instance built by the constructor, because
            // IsNameValid must pass first.
            if (!name.Equals(other.name, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            return true;
        }
    }
}
