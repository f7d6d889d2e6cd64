// An XMP structure property (prefix:name rdf:parseType="Resource" whose fields stand in the structure's own
// namespace), e.g. the dimensions structure stDim of the paged-text schema. Held by no folder; written from the
// compiled structures (062 ScalarStructure, ScaleStructure, XmpMeasureStructure; 015 DescriptionXmpStructure):
// constructor (metadata, parent node, prefix, name, namespace URI, detached item of an array), InitializeEntities,
// the field namespace under each copy's names (prefix: DefaultNamespacePrefix / Name / ContainerName() / Language();
// URI: DefaultNamespaceUri / Key / ContainerNamespace() / Identifier()), fields GetProperty = ᜇ = GetValue, GetArray.
// A structure made as an array item is created detached; XmpArrayProperty.AddStructure moves it into its rdf:li.
using System.Xml;

namespace LanvoDex.Xmp
{
    internal abstract class XmpStructure : XmpEntityBase
    {
        private readonly string prefix;
        private readonly string name;
        private readonly string namespaceUri;
        private readonly bool isArrayItem;

        internal XmpStructure(XmpMetadata xmp, XmlNode parent, string prefix, string name, string namespaceUri, bool isArrayItem)
            : base(xmp, parent)
        {
            this.prefix = prefix;
            this.name = name;
            this.namespaceUri = namespaceUri;
            this.isArrayItem = isArrayItem;
            xmp.AddNamespace(this.DefaultNamespacePrefix, this.DefaultNamespaceUri);
            this.Initialize();
            this.InitializeEntities();
        }

        protected abstract void InitializeEntities();

        protected virtual string DefaultNamespacePrefix
        {
            get { return this.Name; }
        }

        protected virtual string Name
        {
            get { return this.ContainerName(); }
        }

        protected virtual string ContainerName()
        {
            return this.Language();
        }

        protected virtual string Language()
        {
            return null;
        }

        protected virtual string DefaultNamespaceUri
        {
            get { return this.Key; }
        }

        protected virtual string Key
        {
            get { return this.ContainerNamespace(); }
        }

        protected virtual string ContainerNamespace()
        {
            return this.Identifier();
        }

        protected virtual string Identifier()
        {
            return null;
        }

        protected override XmlNode FindEntity()
        {
            if (this.isArrayItem || this.Parent == null)
            {
                return null;
            }
            foreach (XmlNode child in this.Parent.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.LocalName == this.name && child.NamespaceURI == this.namespaceUri)
                {
                    return child;
                }
            }
            return null;
        }

        protected override void CreateEntity()
        {
            XmlElement element = this.Xmp.CreateElement(this.prefix, this.name, this.namespaceUri);
            element.SetAttribute("parseType", XmpMetadata.RdfNamespace, "Resource");
            string fieldPrefix = this.DefaultNamespacePrefix;
            if (!string.IsNullOrEmpty(fieldPrefix))
            {
                XmlAttribute declaration = this.Xmp.XmlData.CreateAttribute("xmlns", fieldPrefix, "http://www.w3.org/2000/xmlns/");
                declaration.Value = this.DefaultNamespaceUri;
                element.Attributes.Append(declaration);
            }
            if (!this.isArrayItem && this.Parent != null)
            {
                this.Parent.AppendChild(element);
            }
            this.SetXmlData(element);
        }

        protected XmpSimpleProperty GetProperty(string name)
        {
            return new XmpSimpleProperty(this.Xmp, this.XmlData, this.DefaultNamespacePrefix, name, this.DefaultNamespaceUri);
        }

        protected XmpSimpleProperty ᜇ(string name) { return this.GetProperty(name); }
        protected XmpSimpleProperty GetValue(string name) { return this.GetProperty(name); }

        protected XmpArrayProperty GetArray(string name, XmpArrayType type)
        {
            return new XmpArrayProperty(this.Xmp, this.XmlData, this.DefaultNamespacePrefix, name, this.DefaultNamespaceUri, type);
        }
    }
}
