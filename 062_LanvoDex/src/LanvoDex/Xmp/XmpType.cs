// An XMP property of a schema or structure: the element prefix:name in its namespace under the parent node.
// Held by no folder; written from its callers (062 XmpNodeBase / XmpArrayProperty, 024 XmpSimpleValue: constructor
// (metadata, parent node, prefix, local name, namespace URI); CreateEntity override calling base.CreateEntity).
// A property written in the attribute form (prefix:name="value" on rdf:Description) is turned into the element form
// when found, so that every entity reads and writes one node.
using System.Xml;

namespace LanvoDex.Xmp
{
    internal abstract class XmpType : XmpEntityBase
    {
        private readonly string prefix;
        private readonly string name;
        private readonly string namespaceUri;

        internal XmpType(XmpMetadata xmp, XmlNode parent, string prefix, string name, string namespaceUri)
            : base(xmp, parent)
        {
            this.prefix = prefix;
            this.name = name;
            this.namespaceUri = namespaceUri;
            this.Initialize();
        }

        protected override XmlNode FindEntity()
        {
            XmlNode parent = this.Parent;
            if (parent == null)
            {
                return null;
            }
            foreach (XmlNode child in parent.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.LocalName == this.name && child.NamespaceURI == this.namespaceUri)
                {
                    return child;
                }
            }
            XmlElement owner = parent as XmlElement;
            XmlAttribute attribute = owner != null ? owner.Attributes[this.name, this.namespaceUri] : null;
            if (attribute == null)
            {
                return null;
            }
            XmlElement element = this.Xmp.CreateElement(this.prefix, this.name, this.namespaceUri);
            element.InnerText = attribute.Value;
            owner.Attributes.Remove(attribute);
            owner.AppendChild(element);
            return element;
        }

        protected override void CreateEntity()
        {
            XmlElement element = this.Xmp.CreateElement(this.prefix, this.name, this.namespaceUri);
            if (this.Parent != null)
            {
                this.Parent.AppendChild(element);
            }
            this.SetXmlData(element);
        }
    }
}
