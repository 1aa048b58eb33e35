/*
 * Checks how the Credentials constructor validates and splits an API ID and key. Also checks that
 * the embedded JSON resource yields one default region, which the region service hands out as a
 * shared instance.
 */
using System;
using System.IO;
using com.lanbenia.apiwrapper.services;
using com.lanbenia.http;
using Xunit;

namespace LanbeniaAPI.Tests
{
    public class CredentialsTests
    {
        /// <summary>
        /// An empty ID fails before the format check; an underscore in the ID, an odd-length key
        /// and a non-hex key fail the format check; a prefix on the ID alone, or "other-" on both,
        /// fails the prefix check.
        /// </summary>
        [Theory]
        [InlineData("", "0123abcd", "The credentials are invalid.")]
        [InlineData("ABC_123", "0123abcd", "The credentials are not in the correct format.")]
        [InlineData("ABC123", "0123abc", "The credentials are not in the correct format.")]
        [InlineData("ABC123", "0123abcx", "The credentials are not in the correct format.")]
        [InlineData("vera01gi-ABC123", "0123abcd", "The credentials contain invalid prefix.")]
        [InlineData("other-ABC123", "other-0123abcd", "The credentials contain invalid prefix.")]
        public void BadCredentialsAreRefused(string id, string key, string message)
        {
            Assert.Equal(message, Assert.Throws<ArgumentException>(() => new Credentials(id, key)).Message);
        }

        [Fact]
        public void PrefixesNameTheRegionAndUnprefixedTakesTheDefault()
        {
            Region global = ServiceManager.GetRegionService().GetDefaultRegion();
            Credentials prefixed = new Credentials("vera01gi-ABC123", "vera01gs-0123abcd");
            Assert.Equal("ABC123", prefixed.GetId());
            Assert.Equal("0123abcd", prefixed.GetKey());
            // Assert.Same shows that prefixed and unprefixed pairs both resolve to the very Region
            // object the service gives as default.
            Assert.Same(global, prefixed.GetRegion());
            Assert.Same(global, new Credentials("ABC123", "0123abcd").GetRegion());
        }

        [Fact]
        public void RegionsComeFromTheEmbeddedJson()
        {
            using (Stream json = typeof(Region).Assembly.GetManifestResourceStream("com.resources.lanbenia.regions.json"))
            {
                Assert.NotNull(json);
            }
            IRegionService regions = ServiceManager.GetRegionService();
            Region region = Assert.Single(regions.GetRegions());
            Assert.True(region.IsDefault());
            Assert.Same(region, regions.GetDefaultRegion());
            Assert.Equal("analysiscenter.lanbenia.com", region.GetXmlApiHost());
            Assert.Same(region, regions.GetRegionByName("GLOBAL"));
            Assert.Empty(regions.GetInvalidRegions());
        }
    }
}
