// Stands in for Sitecore: the IDs of items and templates, made from GUID strings.
using System;

namespace Sitecore.Data
{
    public class ID
    {
        private readonly Guid guid;

        public ID(string guid)
        {
            this.guid = Guid.Parse(guid);
        }

        public override string ToString() => guid.ToString("B").ToUpperInvariant();
    }

    public class TemplateID
    {
        public TemplateID(ID id)
        {
            ID = id;
        }

        public ID ID { get; }
    }
}
