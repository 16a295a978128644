// Stands in for Content Hub: answers the GraphQL product family query from a catalog file, read anew on every request.
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var catalogPath = Path.GetFullPath(builder.Configuration["catalog"] ?? "catalog.json");
var app = builder.Build();

app.MapPost("/api/graphql/preview/v1", async (HttpRequest request) =>
{
    if (!request.Headers.ContainsKey("X-GQL-Token"))
        return Results.Unauthorized();
    var operationName = (string?)(await JsonNode.ParseAsync(request.Body))?["operationName"];
    if (operationName != "getallprodfamilies")
        return Results.Text(new JsonObject
        {
            ["errors"] = new JsonArray(new JsonObject { ["message"] = "Unknown operation: " + operationName })
        }.ToJsonString(), "application/json");
    var families = JsonNode.Parse(File.ReadAllText(catalogPath))!.AsArray();
    return Results.Text(new JsonObject
    {
        ["data"] = new JsonObject
        {
            ["allM_PCM_ProductFamily"] = new JsonObject { ["results"] = new JsonArray(families.Select(f => Shape(f)).ToArray()) }
        }
    }.ToJsonString(), "application/json");
});

app.Run(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");

// Turns every list of the catalog into a GraphQL connection, with its total counted and products ordered by id.
static JsonNode? Shape(JsonNode? node, string? key = null) => node switch
{
    JsonArray list => new JsonObject
    {
        ["total"] = list.Count,
        ["results"] = new JsonArray((key == "pCMProductFamilyToProduct"
            ? list.OrderBy(e => (string?)e?["id"], StringComparer.Ordinal)
            : list.AsEnumerable()).Select(e => Shape(e)).ToArray())
    },
    JsonObject item => new JsonObject(item.Select(p => KeyValuePair.Create(p.Key, Shape(p.Value, p.Key)))),
    _ => node?.DeepClone()
};
