/*
 * Fetches product families, each with its master assets, their public links and its products, from
 * a GraphQL endpoint in one blocking POST, and returns the parsed response tree. The base address
 * comes from the CONTENTHUB_GRAPHQL_URL environment variable, or from a fixed default when that
 * variable is unset. The request body is the JSON-serialized object holding operationName, query
 * and variables. The response text goes to JsonData.FromJson, so the query's field names must line
 * up with the JsonProperty names on the Json classes for values to be filled.
 */
using Solmerex.Json;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;

namespace Solmerex
{
    public class ContentHub
    {
        #region Public Methods

        public static JsonData GetAllProductFamilies()
        {
            // A new client is created on each call and disposed at the end of it, so nothing is
            // shared between calls at this level.
            HttpClient client = new HttpClient
            {
                BaseAddress = new Uri(Environment.GetEnvironmentVariable("CONTENTHUB_GRAPHQL_URL") ??
                                      "https://contenthub.example/api/graphql/preview/v1")
            };
            client.DefaultRequestHeaders.Add("User-Agent", "Sitecore XP Platform");
            // The token is sent as a default header with every request from this client.
            client.DefaultRequestHeaders.Add("X-GQL-Token",
                "YOUR_GQL_TOKEN");
            // Products are requested with orderBy ID_ASC, so within a family they arrive in
            // ascending ID order. Both families and products ask for their master assets and those
            // assets' public links, whose relativeUrl the importer turns into image fields. The
            // empty variables object serializes to {}.
            var payLoadObject = new
            {
                operationName = "getallprodfamilies",
                query = @"query getallprodfamilies {
                              allM_PCM_ProductFamily {
                                results {
                                  id
                                  productFamilyName
                                  productFamilyShortDescription
                                  productFamilyLongDescription
                                  pCMProductFamilyToMasterAsset {
                                    total
                                    results {
                                      id
                                      assetToPublicLink {
                                        total
                                        results {
                                          id
                                          relativeUrl
                                          versionHash
                                          resource
                                        }
                                      }
                                    }
                                  }

                                  pCMProductFamilyToProduct(orderBy: ID_ASC) {
                                    total
                                    results {
                                      id
                                      productName
                                      productNumber
                                      productPrice
                                      productShortDescription
                                      productLongDescription
                                      pCMProductToMasterAsset {
                                        total
                                        results {
                                          id
                                          assetToPublicLink {
                                            total
                                            results {
                                              id
                                              relativeUrl
                                              versionHash
                                              resource
                                            }
                                          }
                                        }
                                      }
                                    }
                                  }
                                }
                              }
                            }
                            ",
                variables = new { }
            };
            // No RequestUri is set, so the POST goes to the client's BaseAddress itself.
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                Content = new StringContent(JsonConvert.SerializeObject(payLoadObject),
                    Encoding.UTF8, "application/json")
            };
            // The client and the response are both disposed when this block exits, also when
            // reading or parsing throws. .Result blocks the calling thread until the send
            // completes, and it wraps failures in an AggregateException.
            using (client)
            using (var result = client.SendAsync(request).Result)
            {
                // The status code is not inspected here, and whatever body comes back is passed to
                // FromJson.
                var response = result.Content.ReadAsStringAsync().Result;
                return JsonData.FromJson(response);
            }
        }

        #endregion
    }
}
