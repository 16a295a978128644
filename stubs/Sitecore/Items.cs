// Stands in for Sitecore: an in-memory content tree of items with named fields.
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Fields;

namespace Sitecore.Data.Items
{
    public class Item
    {
        private readonly List<Item> children = new List<Item>();

        public Item(string name, TemplateID templateId)
        {
            Name = name;
            TemplateID = templateId.ID;
            Fields = new FieldCollection(this);
            Editing = new ItemEditing();
        }

        public string Name { get; }

        public ID TemplateID { get; }

        public FieldCollection Fields { get; }

        public ItemEditing Editing { get; }

        public IEnumerable<Item> GetChildren() => children.ToList();

        public Item Add(string name, TemplateID templateId)
        {
            var child = new Item(name, templateId);
            children.Add(child);
            return child;
        }
    }

    public class ItemEditing
    {
        public bool IsEditing { get; private set; }

        public void BeginEdit() => IsEditing = true;

        public bool EndEdit()
        {
            IsEditing = false;
            return true;
        }
    }

    public static class ItemUtil
    {
        public static string ProposeValidItemName(string name) =>
            new string(name.Where(c => "\\/:?\"<>|[]".IndexOf(c) < 0).ToArray()).Trim();
    }
}

namespace Sitecore.Data.Fields
{
    public class FieldCollection
    {
        private readonly Items.Item item;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public FieldCollection(Items.Item item)
        {
            this.item = item;
        }

        /// <summary>
        /// In this stub any name gives a field, reading empty until set, whereas Sitecore gives
        /// null for a field that the item's template does not define.
        /// </summary>
        public Field this[string name] => new Field(name, this);

        internal string Get(string name) => values.TryGetValue(name, out var value) ? value : "";

        internal void Set(string name, string value)
        {
            if (!item.Editing.IsEditing)
                throw new InvalidOperationException("Item " + item.Name + " is not in editing mode.");
            values[name] = value;
        }
    }

    public class Field
    {
        private readonly string name;
        private readonly FieldCollection fields;

        public Field(string name, FieldCollection fields)
        {
            this.name = name;
            this.fields = fields;
        }

        public string Value
        {
            get => fields.Get(name);
            set => fields.Set(name, value);
        }
    }
}
