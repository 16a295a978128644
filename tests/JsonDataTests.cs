/*
 * Checks that JsonData reads every level of a GraphQL answer: families, localized texts, asset
 * links and products, including null and empty cases. It also checks that ToJson writes JSON which
 * reads back to the same values. The same assertions run on the parsed answer and on its round
 * trip.
 */
using Solmerex.Json;
using Xunit;

public class JsonDataTests
{
    private const string Answer = """
        {"data":{"allM_PCM_ProductFamily":{"results":[
          {"id":"f1","productFamilyName":"Panels",
           "productFamilyShortDescription":{"en-US":"Short panels"},"productFamilyLongDescription":{"en-US":"Long panels"},
           "pCMProductFamilyToMasterAsset":{"total":1,"results":[{"id":"a1","assetToPublicLink":{"total":1,"results":[
             {"id":"l1","relativeUrl":"panels.jpg","versionHash":"h1","resource":"downloadOriginal"}]}}]},
           "pCMProductFamilyToProduct":{"total":2,"results":[
             {"id":"p1","productName":"Panel 300 W","productNumber":"SP-1","productPrice":"179.00",
              "productShortDescription":{"en-US":"Short p1"},"productLongDescription":{"en-US":"Long p1"},
              "pCMProductToMasterAsset":{"total":1,"results":[{"id":"a2","assetToPublicLink":{"total":1,"results":[
                {"id":"l2","relativeUrl":"p1.jpg","versionHash":"h2","resource":"downloadOriginal"}]}}]}},
             {"id":"p2","productName":"Panel 450 W","productNumber":"SP-2","productPrice":null,
              "productShortDescription":{"en-US":"Short p2"},"productLongDescription":{"en-US":"Long p2"},
              "pCMProductToMasterAsset":{"total":0,"results":[]}}]}},
          {"id":"f2","productFamilyName":"Inverters",
           "productFamilyShortDescription":{"en-US":"Short inverters"},"productFamilyLongDescription":{"en-US":"Long inverters"},
           "pCMProductFamilyToMasterAsset":{"total":0,"results":[]},
           "pCMProductFamilyToProduct":{"total":0,"results":[]}}]}}}
        """;

    [Fact]
    public void FromJsonReadsEveryLevelAndToJsonWritesItBack()
    {
        var data = JsonData.FromJson(Answer);
        AssertEveryLevel(data);
        // The second pass reads what ToJson wrote, so a member that is dropped or renamed when
        // writing fails the same assertions.
        AssertEveryLevel(JsonData.FromJson(data.ToJson()));
    }

    private static void AssertEveryLevel(JsonData data)
    {
        var families = data.Data.AllMPcmProductFamily.Results;
        Assert.Equal(new[] { "f1", "f2" }, families.Select(f => f.Id));
        var panels = families[0];
        Assert.Equal("Panels", panels.ProductFamilyName);
        Assert.Equal("Short panels", panels.ProductFamilyShortDescription.EnUs);
        Assert.Equal("Long panels", panels.ProductFamilyLongDescription.EnUs);
        // The test reads Total from the connection separately from its Results, and checks both.
        Assert.Equal(1, panels.PCmProductFamilyToMasterAsset.Total);
        var asset = panels.PCmProductFamilyToMasterAsset.Results.Single();
        Assert.Equal("a1", asset.Id);
        Assert.Equal(1, asset.AssetToPublicLink.Total);
        var link = asset.AssetToPublicLink.Results.Single();
        Assert.Equal(new[] { "l1", "panels.jpg", "h1", "downloadOriginal" },
            new[] { link.Id, link.RelativeUrl, link.VersionHash, link.Resource });

        Assert.Equal(2, panels.PCmProductFamilyToProduct.Total);
        var products = panels.PCmProductFamilyToProduct.Results;
        var p1 = products[0];
        Assert.Equal(new[] { "p1", "Panel 300 W", "SP-1", "179.00", "Short p1", "Long p1" },
            new[] { p1.Id, p1.ProductName, p1.ProductNumber, p1.ProductPrice, p1.ProductShortDescription.EnUs, p1.ProductLongDescription.EnUs });
        Assert.Equal("p1.jpg", p1.PCmProductToMasterAsset.Results.Single().AssetToPublicLink.Results.Single().RelativeUrl);
        // A null price stays null on reading. The import test shows the task turning it into 0.
        Assert.Null(products[1].ProductPrice);
        // Assert.Empty throws on null, so empty connections must give empty lists, not null.
        Assert.Empty(products[1].PCmProductToMasterAsset.Results);

        Assert.Equal("Short inverters", families[1].ProductFamilyShortDescription.EnUs);
        Assert.Empty(families[1].PCmProductFamilyToMasterAsset.Results);
        Assert.Empty(families[1].PCmProductFamilyToProduct.Results);
    }
}
