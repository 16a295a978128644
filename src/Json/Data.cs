/*
 * Wraps the GraphQL data object, whose only mapped member is the product-family query result.
 */
using Newtonsoft.Json;

namespace Solmerex.Json
{
    public class Data
    {
        [JsonProperty("allM_PCM_ProductFamily")]
        public AllMPcmProductFamily AllMPcmProductFamily { get; set; }
    }
}
