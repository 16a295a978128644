/*
 * Represents one master-asset entry, with its id and its public links; family and product asset
 * lists both use it.
 */
using Newtonsoft.Json;

namespace Solmerex.Json
{
    public class PCmProductFamilyToMasterAssetResult
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("assetToPublicLink")]
        public AssetToPublicLink AssetToPublicLink { get; set; }
    }
}
