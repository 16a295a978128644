using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Tasks;
using Solmerex;
using Xunit;

/// <summary>
/// Test classes in one xUnit collection run one after another rather than in parallel, which the
/// process-wide environment variable needs.
/// </summary>
[Collection("CONTENTHUB_GRAPHQL_URL")]
public class ContentHubTests
{
    private const string FamilyTemplate = "{0B906B85-E05F-46E0-B1FA-E6B270F7A4E4}";
    private const string ProductTemplate = "{6A999295-3954-4F1D-AA3D-60B09D443F9D}";
    private static readonly TemplateID Folder = new TemplateID(new ID(Guid.NewGuid().ToString()));

    private static string Catalog(string panelName, string panelPrice) => $$"""
        [{"id":"f1","productFamilyName":"Panels","productFamilyShortDescription":{"en-US":"Short panels"},"productFamilyLongDescription":{"en-US":"Long panels"},
          "pCMProductFamilyToMasterAsset":[{"id":"a1","assetToPublicLink":[{"id":"l1","relativeUrl":"panels.jpg","versionHash":"h1","resource":"r"}]}],
          "pCMProductFamilyToProduct":[
            {"id":"p2","productName":"{{panelName}}","productNumber":"SP-2","productPrice":"{{panelPrice}}","productShortDescription":{"en-US":"Short p2"},"productLongDescription":{"en-US":"Long p2"},
             "pCMProductToMasterAsset":[{"id":"a2","assetToPublicLink":[{"id":"l2","relativeUrl":"p2.jpg","versionHash":"h2","resource":"r"}]}]},
            {"id":"p1","productName":"Panel: 300 W","productNumber":"SP-1","productPrice":null,"productShortDescription":{"en-US":"Short p1"},"productLongDescription":{"en-US":"Long p1"},
             "pCMProductToMasterAsset":[]}]},
         {"id":"f2","productFamilyName":"Inverters","productFamilyShortDescription":{"en-US":"Short inverters"},"productFamilyLongDescription":{"en-US":"Long inverters"},
          "pCMProductFamilyToMasterAsset":[],
          "pCMProductFamilyToProduct":[{"id":"p3","productName":"Inverter 5 kW","productNumber":"INV-5","productPrice":"900","productShortDescription":{"en-US":"Short p3"},"productLongDescription":{"en-US":"Long p3"},
             "pCMProductToMasterAsset":[]}]}]
        """;

    /// <summary>
    /// The Image field value the task is expected to write for an asset link, with the relative URL
    /// in both src and thumbnailsrc.
    /// </summary>
    private static string Image(string relativeUrl) =>
        "<image stylelabs-content-type=\"Image\" mediaid=\"\" src=\"https://contenthub.example/api/public/content/" + relativeUrl +
        "\" alt=\" \" thumbnailsrc=\"https://contenthub.example/api/public/content/" + relativeUrl + "\" />";

    private static string[] Values(Item item, params string[] fields) => fields.Select(f => item.Fields[f].Value).ToArray();

    [Fact]
    public void GetAllProductFamiliesReturnsTheFamiliesAndProductsOfTheCatalog()
    {
        using var server = new ContentHubServer(Catalog("Panel 450 W", "249.00"));

        var families = ContentHub.GetAllProductFamilies().Data.AllMPcmProductFamily.Results;

        Assert.Equal(new[] { "Panels", "Inverters" }, families.Select(f => f.ProductFamilyName));
        Assert.Equal(new[] { "p1", "p2" }, families[0].PCmProductFamilyToProduct.Results.Select(p => p.Id));
        Assert.Equal("249.00", families[0].PCmProductFamilyToProduct.Results[1].ProductPrice);
        Assert.Equal("Inverter 5 kW", families[1].PCmProductFamilyToProduct.Results.Single().ProductName);
    }

    [Fact]
    public void ExecuteCreatesFamilyAndProductItemsThenUpdatesThem()
    {
        // The brackets test item-name cleaning: ProposeValidItemName drops them from the item
        // name, while the Product Name field keeps them.
        using var server = new ContentHubServer(Catalog("Panel 450 W [Pro]", "249.00"));
        var root = new Item("Product Families", Folder);

        Execute(root);

        var families = root.GetChildren().ToList();
        Assert.Equal(new[] { "Panels", "Inverters" }, families.Select(f => f.Name));
        Assert.All(families, f => Assert.Equal(FamilyTemplate, f.TemplateID.ToString()));
        Assert.Equal(new[] { "f1", "Panels", "Short panels", "Long panels", Image("panels.jpg") },
            Values(families[0], "Content Hub ID", "Product Family Name", "Short Description", "Long Description", "Image"));
        Assert.Equal("", families[1].Fields["Image"].Value);

        var products = families[0].GetChildren().ToList();
        // The items follow the ordered products. "Panel: 300 W" loses its colon and "Panel 450 W
        // [Pro]" loses its brackets.
        Assert.Equal(new[] { "Panel 300 W", "Panel 450 W Pro" }, products.Select(p => p.Name));
        Assert.All(products.Concat(families[1].GetChildren()), p => Assert.Equal(ProductTemplate, p.TemplateID.ToString()));
        string[] productFields = { "Content Hub ID", "Product Name", "Product Number", "Short Description", "Long Description", "Price", "Image" };
        // p1's null price is written as 0, and because p1 has no asset its Image field stays
        // empty.
        Assert.Equal(new[] { "p1", "Panel: 300 W", "SP-1", "Short p1", "Long p1", "0", "" }, Values(products[0], productFields));
        Assert.Equal(new[] { "p2", "Panel 450 W [Pro]", "SP-2", "Short p2", "Long p2", "249.00", Image("p2.jpg") },
            Values(products[1], productFields));

        File.WriteAllText(server.CatalogPath, Catalog("Panel 460 W", "259.00"));
        Execute(root);

        // Item does not override Equals, so these checks require the very same instances in the
        // same order: the second run updates the existing items instead of adding duplicates.
        Assert.Equal(families, root.GetChildren());
        Assert.Equal(products, families[0].GetChildren());
        Assert.Single(families[1].GetChildren());
        Assert.Equal(new[] { "Panel 460 W", "259.00" }, Values(products[1], "Product Name", "Price"));
    }

    [Fact]
    public void ExecuteLogsTheErrorWhenTheEndpointIsUnreachableOrTheAnswerCannotBeImported()
    {
        // The port was free a moment ago and nothing has bound it since, so the request is
        // expected to fail to connect.
        Environment.SetEnvironmentVariable("CONTENTHUB_GRAPHQL_URL",
            "http://127.0.0.1:" + ContentHubServer.FreePort() + "/api/graphql/preview/v1");
        var root = new Item("Product Families", Folder);
        var existing = root.Add("Panels", Folder);
        try
        {
            // The task must catch the failure and log it rather than throw, and the Log stub
            // writes to standard output, which ExecuteLogged captures.
            Assert.Contains("ERROR Scheduler Exception: ", ExecuteLogged(root));
        }
        finally
        {
            // Clearing the variable in finally keeps a failed assertion from leaving the
            // unreachable URL behind.
            Environment.SetEnvironmentVariable("CONTENTHUB_GRAPHQL_URL", null);
        }

        // A failed fetch must leave the tree untouched: the same single child, with nothing added
        // under it.
        Assert.Same(existing, root.GetChildren().Single());
        Assert.Empty(existing.GetChildren());

        using var server = new ContentHubServer("""[{"id":"f9","productFamilyName":"Cables"}]""");
        Assert.Contains("ERROR Scheduler Exception: ", ExecuteLogged(new Item("Product Families", Folder)));
    }

    private static string ExecuteLogged(Item root)
    {
        // Console.Out is swapped for a buffer and restored in finally, even when Execute throws.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            Execute(root);
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>
    /// Runs the task the way the scheduler would, with a single root and placeholder command and
    /// schedule items.
    /// </summary>
    private static void Execute(Item root) =>
        new ImportProductFamiliesAndProductsFromContentHub().Execute(new[] { root },
            new CommandItem(new Item("Import", Folder)), new ScheduleItem(new Item("Nightly Import", Folder)));
}

// Starts the Content Hub stand-in on a free loopback port, on a catalog file of the test's, and points CONTENTHUB_GRAPHQL_URL at it.
public sealed class ContentHubServer : IDisposable
{
    private readonly Process process;

    public ContentHubServer(string catalog)
    {
        File.WriteAllText(CatalogPath, catalog);
        // FreePort only reports a port that was free a moment ago, and the child process is the
        // one that binds it.
        var port = FreePort();
        process = Process.Start(new ProcessStartInfo("dotnet",
            $"ContentHub.dll --catalog \"{CatalogPath}\" --urls http://127.0.0.1:{port} --Logging:LogLevel:Default=Warning")
        {
            WorkingDirectory = AppContext.BaseDirectory
        })!;
        // Tries to connect every 200 ms. After 100 failed tries, or once the process has exited,
        // the exception filter no longer matches and the SocketException leaves the constructor,
        // about 20 seconds at most.
        for (var tries = 0; ; tries++)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                break;
            }
            catch (SocketException) when (tries < 100 && !process.HasExited)
            {
                Thread.Sleep(200);
            }
        }
        Environment.SetEnvironmentVariable("CONTENTHUB_GRAPHQL_URL", $"http://127.0.0.1:{port}/api/graphql/preview/v1");
    }

    /// <summary>
    /// Path.GetTempFileName creates an empty file with a unique name, and the property initializer
    /// runs before the constructor body, so the path is ready when the catalog is written.
    /// </summary>
    public string CatalogPath { get; } = Path.GetTempFileName();

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("CONTENTHUB_GRAPHQL_URL", null);
        process.Kill();
        process.WaitForExit();
        File.Delete(CatalogPath);
    }
}
