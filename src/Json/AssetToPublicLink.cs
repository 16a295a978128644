/*
 * Maps an asset's public-link list, holding a total and the results, each with id, relativeUrl,
 * versionHash and resource. The importer reads only RelativeUrl, and only from the first result.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Solmerex.Json
{
    public class AssetToPublicLink
    {
        [JsonProperty("total")]
        public long Total { get; set; }

        [JsonProperty("results")]
        public List<AssetToPublicLinkResult> Results { get; set; }
    }

    public class AssetToPublicLinkResult
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("relativeUrl")]
        public string RelativeUrl { get; set; }

        [JsonProperty("versionHash")]
        public string VersionHash { get; set; }

        [JsonProperty("resource")]
        public string Resource { get; set; }
    }
}
