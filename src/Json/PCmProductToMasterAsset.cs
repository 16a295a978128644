/*
 * Maps a master-asset list of total and results, used for both products and families; the importer
 * reads only the first result.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Solmerex.Json
{
    public class PCmProductToMasterAsset
    {
        [JsonProperty("total")]
        public long Total { get; set; }

        [JsonProperty("results")]
        public List<PCmProductFamilyToMasterAssetResult> Results { get; set; }
    }
}
