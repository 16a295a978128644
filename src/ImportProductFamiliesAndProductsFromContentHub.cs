/*
 * Runs as a Sitecore scheduled-task command that mirrors product families and their products from
 * ContentHub's GraphQL query under the first item it is given. Each family is matched by its
 * Content Hub ID field against the root's direct children, and each product is matched the same
 * way against its family item's children. A family or product with no match is added as a new
 * item, so a re-run updates the items it finds instead of duplicating them. Field writes on each
 * item sit between BeginEdit and EndEdit. The first exception ends the run, and it is logged
 * rather than rethrown.
 */
using Sitecore.Data.Items;
using Sitecore.Tasks;
using System;
using System.Linq;
using Solmerex.Json;
using Sitecore.Data;
using Sitecore.Diagnostics;

namespace Solmerex
{
    public class ImportProductFamiliesAndProductsFromContentHub
    {
   #region Public Methods

        /// <summary>
        /// Only the first element of items is used; commandItem is never read, and scheduleItem is
        /// used only for its Name in the closing log line. When items is empty, nothing is
        /// imported.
        /// </summary>
        public void Execute(Item[] items, CommandItem commandItem, ScheduleItem scheduleItem)
        {
            Log.Info($"Started - Inside - Execute Scheduled Task", this);
            try
            {
                var rootItem = items.FirstOrDefault();
                if (rootItem != null)
                {
                    Log.Info($"Inside - Execute Scheduled Task - Root Item " + rootItem.Name, this);
                    // Fetching and parsing happen synchronously. If the response has no data or no
                    // results, dereferencing it throws here, and the catch below logs that
                    // exception.
                    var productFamilyDetails = ContentHub.GetAllProductFamilies().Data.AllMPcmProductFamily.Results;
                    Log.Info(
                        $"Inside - Execute Scheduled Task - # Product Families From CH " +
                        productFamilyDetails.Count, this);

                    foreach (var productFamily in productFamilyDetails)
                    {
                        // The lookup is an exact string comparison of the Content Hub ID field on
                        // direct children only. If no child matches, a child is added with a valid
                        // name derived from ProductFamilyName and a fixed family template.
                        // Example: a family with id "abc" reuses an existing child whose Content
                        // Hub ID is "abc", even if that child's name differs.
                        var productFamilyItem = rootItem.GetChildren()
                                                .FirstOrDefault(e => e.Fields["Content Hub ID"].Value == productFamily.Id) ??
                                            rootItem.Add(ItemUtil.ProposeValidItemName(productFamily.ProductFamilyName),
                                                new TemplateID(new ID("{0B906B85-E05F-46E0-B1FA-E6B270F7A4E4}")));
                        if (productFamilyItem != null)
                        {
                            // Content Hub ID is written inside this edit, which is what lets the
                            // next run find a newly added item in the lookup above.
                            productFamilyItem.Editing.BeginEdit();

                            productFamilyItem.Fields["Content Hub ID"].Value = productFamily.Id;
                            productFamilyItem.Fields["Product Family Name"].Value = productFamily.ProductFamilyName;
                            // EnUs is the en-US value of the localized description object, and no
                            // other culture is copied.
                            productFamilyItem.Fields["Long Description"].Value = productFamily.ProductFamilyLongDescription.EnUs;
                            productFamilyItem.Fields["Short Description"].Value = productFamily.ProductFamilyShortDescription.EnUs;
                            // Only the first master asset and that asset's first public link are
                            // used. If either list is empty, the URL is null and the Image field
                            // keeps its previous value.
                            var assetToResult = productFamily.PCmProductFamilyToMasterAsset.Results.FirstOrDefault();
                            var publicLink = assetToResult?.AssetToPublicLink.Results.FirstOrDefault();
                            var relativeUrl = publicLink?.RelativeUrl;
                            if (!string.IsNullOrEmpty(relativeUrl) )
                            {
                                // Builds an image element whose src and thumbnailsrc are both the
                                // fixed public-content base followed by relativeUrl, with an empty
                                // mediaid and a single-space alt.
                                productFamilyItem.Fields["Image"].Value = "<image stylelabs-content-type=\"Image\" mediaid=\"\" src=\"" +
                                                                   "https://contenthub.example/api/public/content/" +
                                                                   relativeUrl + "\" alt=\" \" thumbnailsrc=\"" +
                                                                   "https://contenthub.example/api/public/content/" +
                                                                   relativeUrl + "\" />";
                            }

                            // The family's edit is closed before any product under it is touched,
                            // so only one item edit is open at a time.
                            productFamilyItem.Editing.EndEdit();
                            var productDetails = productFamily.PCmProductFamilyToProduct.Results;
                            Log.Info(
                                $"Inside - Execute Scheduled Task - # Products in Product Family (" + productFamily.ProductFamilyName + ") from CH " +
                                productDetails.Count, this);

                            foreach (var product in productDetails)
                            {
                                // Uses the same find-or-add as for families, but scoped to this
                                // family item's children and using the product template. A product
                                // that appears under a different family in the source is therefore
                                // added under that family rather than moved.
                                var productItem = productFamilyItem.GetChildren()
                                                      .FirstOrDefault(e =>
                                                          e.Fields["Content Hub ID"].Value == product.Id) ??
                                                  productFamilyItem.Add(
                                                      ItemUtil.ProposeValidItemName(product.ProductName),
                                                      new TemplateID(new ID("{6A999295-3954-4F1D-AA3D-60B09D443F9D}")));
                                if (productItem != null)
                                {
                                    productItem.Editing.BeginEdit();
                                    productItem.Fields["Content Hub ID"].Value = product.Id;
                                    productItem.Fields["Product Name"].Value = product.ProductName;
                                    productItem.Fields["Product Number"].Value = product.ProductNumber;
                                    productItem.Fields["Long Description"].Value = product.ProductLongDescription.EnUs;
                                    productItem.Fields["Short Description"].Value = product.ProductShortDescription.EnUs;
                                    // A null price is stored as "0", while an empty string is
                                    // stored unchanged.
                                    productItem.Fields["Price"].Value = product.ProductPrice != null ? product.ProductPrice : "0";
                                    var assetResult = product.PCmProductToMasterAsset.Results.FirstOrDefault();
                                    var publicProductLink = assetResult?.AssetToPublicLink.Results.FirstOrDefault();
                                    var productRelativeUrl = publicProductLink?.RelativeUrl;
                                    if (!string.IsNullOrEmpty(productRelativeUrl))
                                    {
                                        productItem.Fields["Image"].Value = "<image stylelabs-content-type=\"Image\" mediaid=\"\" src=\"" +
                                                                           "https://contenthub.example/api/public/content/" +
                                                                           productRelativeUrl + "\" alt=\" \" thumbnailsrc=\"" +
                                                                           "https://contenthub.example/api/public/content/" +
                                                                           productRelativeUrl + "\" />";
                                    }

                                    productItem.Editing.EndEdit();
                                }
                                else
                                {
                                    Log.Info(
                                        $"Inside - Executed Scheduled Task - Product item is NULL for Product ID:" +
                                        product.Id, this);
                                }
                            }
                        }
                        else
                        {
                            Log.Info($"Inside - Execute Scheduled Task - Product Family item is NULL for Product Family ID: " + productFamily.Id, this);
                        }
                    }
                }
                // This line also runs when there was no root item; if scheduleItem is null, it
                // throws here and the catch below handles it.
                Log.Info($"Inside - Execute Scheduled Task: " + scheduleItem.Name, this);
            }
            catch (Exception e)
            {
                // Logs the inner exception's message when one exists; for the blocking .Result
                // calls in ContentHub, that is the underlying error rather than the
                // AggregateException wrapper. The method then returns normally.
                Log.Error($"Scheduler Exception: " + (e.InnerException ?? e).Message, this);
            }
            
            // Runs whether the import succeeded or failed.
            Log.Info($"Ended - Inside - Execute Scheduled Task", this);
        }

  #endregion
    }
}
