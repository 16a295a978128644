// Does the Sitecore scheduler's part: runs the import task on a root item, then prints the tree it built.
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Tasks;
using Solmerex;

// Every item gets one throwaway template ID, and the tests show that the import gives the family
// and product items it adds fixed templates of their own.
var folder = new TemplateID(new ID(Guid.NewGuid().ToString()));
var root = new Item("Product Families", folder);
var command = new CommandItem(new Item("Import Product Families And Products From Content Hub", folder));
var schedule = new ScheduleItem(new Item("Import From Content Hub Every Night", folder));

// The import adds one child item per family under root and, under each family, one item per
// product, which the loops below walk.
new ImportProductFamiliesAndProductsFromContentHub().Execute(new[] { root }, command, schedule);

Console.WriteLine(root.Name);
foreach (var family in root.GetChildren())
{
    Print(family, "  ", "Product Family Name", "Short Description", "Long Description", "Image");
    foreach (var product in family.GetChildren())
        Print(product, "    ", "Product Name", "Product Number", "Price", "Short Description", "Long Description", "Image");
}

static void Print(Item item, string indent, params string[] fields)
{
    Console.WriteLine(indent + item.Name + " (Content Hub ID " + item.Fields["Content Hub ID"].Value + ")");
    // Fields never set read as empty in the stub, so empty values, such as a family or product
    // without an image, are left out of the printout.
    foreach (var field in fields.Where(f => item.Fields[f].Value != ""))
        Console.WriteLine(indent + "  " + field + ": " + item.Fields[field].Value);
}
