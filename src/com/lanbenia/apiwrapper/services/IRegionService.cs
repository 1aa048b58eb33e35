using System.Collections.Generic;
using com.lanbenia.http;

namespace com.lanbenia.apiwrapper.services
{
    /// <summary>
    /// Looks up the regions of the Lanbenia platform.
    /// </summary>
    public interface IRegionService
    {
        List<Region> GetRegions();

        Region GetDefaultRegion();

        Region GetRegionByName(string name);

        Region GetRegionByIdPrefix(string prefix);

        Region GetRegionByKeyPrefix(string prefix);

        List<Region> GetInvalidRegions();
    }
}
