/*
 * Maps the allM_PCM_ProductFamily object of the GraphQL response to a list of families. Each
 * family carries an id, a name, short and long descriptions in en-US, its product list and its
 * master-asset list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Solmerex.Json
{
    public class AllMPcmProductFamily
    {
        [JsonProperty("results")]
        public List<AllMPcmProductFamilyResult> Results { get; set; }
    }

    public class AllMPcmProductFamilyResult
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("productFamilyName")]
        public string ProductFamilyName { get; set; }

        [JsonProperty("productFamilyShortDescription")]
        public ProductDescription ProductFamilyShortDescription { get; set; }

        [JsonProperty("productFamilyLongDescription")]
        public ProductDescription ProductFamilyLongDescription { get; set; }

        [JsonProperty("pCMProductFamilyToProduct")]
        public PCmProductFamilyToProduct PCmProductFamilyToProduct { get; set; }

        /// <summary>
        /// Family master assets reuse the product asset container type, because both have the same
        /// total and results shape.
        /// </summary>
        [JsonProperty("pCMProductFamilyToMasterAsset")]
        public PCmProductToMasterAsset PCmProductFamilyToMasterAsset { get; set; }
    }
}
