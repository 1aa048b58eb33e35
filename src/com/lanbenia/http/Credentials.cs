using com.lanbenia.apiwrapper.services;
using com.lanbenia.http.util;
using System;

namespace com.lanbenia.http
{
    /// <summary>
    /// This class represent the credentials used to access api from a specific region.
    public class Credentials
    {

        /// <summary>
        /// The ID in the credentials.
        /// </summary>
        private readonly string id;

        /// <summary>
        /// The key in the credentials.
        /// </summary>
        private readonly string key;

        /// <summary>
        /// The region indicated in the credentials.
        /// </summary>
        private readonly Region region;

        /// <summary>
        /// The delimiter for id/key prefix.
        /// </summary>
        private const string PREFIX_DELIMITER = "-";

        /// <summary>
        /// The message when the credentials' prefix is invalid.
        /// </summary>
        private const string INVALID_PREFIX_MESSAGE = "The credentials contain invalid prefix.";

        /// <summary>
        /// The message when the credentials' prefix conflict.
        /// </summary>
        private const string CONFLICTING_PREFIX_MESSAGE = "The credentials contain conflicting prefix.";

        /// <summary>
        /// The message when the credentials' format is incorrect.
        /// </summary>
        private const string INVALID_FORMAT_MESSAGE = "The credentials are not in the correct format.";

        /// <summary>
        /// The message when the credentials are invalid.
        /// </summary>
        private const string INVALID_CREDS_MESSAGE = "The credentials are invalid.";

        /// <summary>
        /// Constructor of the credentials.
        /// </summary>
        /// <param name="id">The id portion of the credentials.</param>
        /// <param name="key">The key portion of the credentials.</param>
        /// <exception cref="ArgumentException">If id or key is null or empty should throw the exception.</exception>
        public Credentials(string id, string key)
        {
            // Both parts are required; a null or empty id or key is rejected before any prefix
            // parsing.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(key))
            {
                throw new ArgumentException(INVALID_CREDS_MESSAGE);
            }

            // A prefix is the text before the first "-". For "ab-123" the prefix is "ab" and "123"
            // is kept. With no "-" at all, the prefix is null.
            var idPrefix = GetIdOrKeyPrefix(id);
            var keyPrefix = GetIdOrKeyPrefix(key);
            region = GetRegionByPrefix(idPrefix, keyPrefix);

            // When there is no "-", IndexOf returns -1, so Substring(0) keeps the whole string. A
            // leading "-" gives no prefix but is still stripped here.
            var idWithoutPrefix = id.Substring(id.IndexOf(PREFIX_DELIMITER) + 1);
            var keyWithoutPrefix = key.Substring(key.IndexOf(PREFIX_DELIMITER) + 1);
            // These format checks run only after the region is resolved. A bad prefix therefore
            // surfaces as a prefix error, not a format error.
            if (string.IsNullOrEmpty(idWithoutPrefix) || !HmacAuthHeader.IsValidId(idWithoutPrefix) || string.IsNullOrEmpty(keyWithoutPrefix) || !HmacAuthHeader.IsValidHexBinary(keyWithoutPrefix))
            {
                throw new ArgumentException(INVALID_FORMAT_MESSAGE);
            }

            this.id = idWithoutPrefix;
            this.key = keyWithoutPrefix;
        }

        /// <summary>
        /// Gets the unencrypted id from credentials.
        /// </summary>
        /// <returns>The unencrypted API ID associated with the credentials.</returns>
        public string GetId()
        {
            return id;
        }

        /// <summary>
        /// Gets the unencrypted API key associated with the credentials.
        /// </summary>
        /// <returns>The unencrypted API key associated with the credentials.</returns>
        public string GetKey()
        {
            return key;
        }

        /// <summary>
        /// Gets the endpoint region from credentials.
        /// </summary>
        /// <returns>The endpoint region associated with the credentials.</returns>
        public Region GetRegion()
        {
            return region;
        }

        /// <summary>
        /// Creates empty credentials without id, key or region.
        /// </summary>
        public Credentials()
        {
            // The default instance has no id, key or region. Callers of the getters must handle
            // null.
            id = null;
            key = null;
            region = null;
        }

        /// <summary>
        /// Gets the prefix from id or the key.
        /// </summary>
        /// <param name="idOrKey">The id or key to get the prefix from.</param>
        /// <returns>The prefix in the id or key.</returns>
        private string GetIdOrKeyPrefix(string idOrKey)
        {
            string prefix = null;
            int indexOfPrefixDelimiter = idOrKey.IndexOf(PREFIX_DELIMITER);
            // The check is "> 0", not ">= 0", so a "-" at position 0 does not yield an empty
            // prefix.
            if (indexOfPrefixDelimiter > 0)
            {
                prefix = idOrKey.Substring(0, indexOfPrefixDelimiter);
            }

            return prefix;
        }

        /// <summary>
        /// Gets the region according to id and key prefixes.
        /// </summary>
        /// <param name="idPrefix">The prefix in id.</param>
        /// <param name="keyPrefix">The prefix in key.</param>
        /// <returns>The region specified by prefixes.</returns>
        private Region GetRegionByPrefix(string idPrefix, string keyPrefix)
        {
            // The default region is used only when neither part has a prefix. If only one part has
            // a prefix, the other lookup gets null, which matches no region, and the credentials
            // are rejected as an invalid prefix.
            if (string.IsNullOrEmpty(idPrefix) && string.IsNullOrEmpty(keyPrefix))
            {
                return ServiceManager.GetRegionService().GetDefaultRegion();
            }

            var regionFromIdPrefix = ServiceManager.GetRegionService().GetRegionByIdPrefix(idPrefix);
            var regionFromKeyPrefix = ServiceManager.GetRegionService().GetRegionByKeyPrefix(keyPrefix);
		    if (regionFromIdPrefix == null || regionFromKeyPrefix == null)
		    {
                throw new ArgumentException(INVALID_PREFIX_MESSAGE);
		    }

		    // Region equality compares names only, ignoring case. The id and the key must both map
		    // to the same named region.
		    if (regionFromIdPrefix.Equals(regionFromKeyPrefix))
            {
                return regionFromIdPrefix;
            }
            throw new ArgumentException(CONFLICTING_PREFIX_MESSAGE);
	    }
    }
}
