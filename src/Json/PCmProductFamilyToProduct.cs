/*
 * Maps a family's product list, holding a total and the products in the order the query requested.
 * Each product carries an id, a name, a number, a price and en-US descriptions. Its master assets
 * use the same nested asset types as the family's.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Solmerex.Json
{
    public class PCmProductFamilyToProduct
    {
        [JsonProperty("total")]
        public long Total { get; set; }

        [JsonProperty("results")]
        public List<PCmProductFamilyToProductResult> Results { get; set; }
    }

    public class PCmProductFamilyToProductResult
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("productName")]
        public string ProductName { get; set; }

        [JsonProperty("productNumber")]
        public string ProductNumber { get; set; }

        /// <summary>
        /// The price is kept as a string and copied to the item field unchanged, except that the
        /// importer replaces null with "0".
        /// </summary>
        [JsonProperty("productPrice")]
        public string ProductPrice { get; set; }

        [JsonProperty("productShortDescription")]
        public ProductDescription ProductShortDescription { get; set; }

        [JsonProperty("productLongDescription")]
        public ProductDescription ProductLongDescription { get; set; }

        [JsonProperty("pCMProductToMasterAsset")]
        public PCmProductToMasterAsset PCmProductToMasterAsset { get; set; }

    }
    public class ProductDescription
    {
        /// <summary>
        /// Only the en-US key of the localized object is mapped, so other cultures are dropped
        /// during deserialization.
        /// </summary>
        [JsonProperty("en-US")]
        public string EnUs { get; set; }
    }
}
