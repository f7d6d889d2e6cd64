// An XMP schema: one rdf:Description of the packet, in the schema's namespace, holding its properties, arrays,
// language alternatives and structures. Held by no folder; written from the compiled schemas (062 DublinCoreSchema,
// PagedTextSchema, XmpPagedTextSchema, PdfXmpSchema; 015 BasicXmpSchema, PagedTextXmpSchema, XmpBasicJobTicketSchema),
// which name the same three descriptors and the same accessors differently: the schema type (SchemaType /
// GetSchemaType()), the namespace prefix (Prefix / KeyComment / GetPrefix() / GetSchemaPrefix()) and the namespace
// URI (NamespaceUri / Uri / KeyIdentifier / GetSchemaName() / GetSchemaUri()) are one chain each, so a schema
// overrides whichever name its copy uses; GetSimpleProperty = GetSimpleField = GetValue = ᜅ = ᜆ,
// GetArray = CreateArray = ᜀ(name, array type), GetStructure = ᜀ(name, structure type).
using System;
using System.Xml;

namespace LanvoDex.Xmp
{
    internal abstract class XmpSchema : XmpEntityBase
    {
        protected internal XmpSchema(XmpMetadata xmp)
            : base(xmp, xmp.Rdf)
        {
            xmp.AddNamespace(this.Prefix, this.NamespaceUri);
            this.Initialize();
        }

        public virtual XmpSchemaType SchemaType
        {
            get { return this.GetSchemaType(); }
        }

        public virtual XmpSchemaType GetSchemaType()
        {
            return XmpSchemaType.Custom;
        }

        protected virtual string Prefix
        {
            get { return this.KeyComment; }
        }

        protected virtual string KeyComment
        {
            get { return this.GetPrefix(); }
        }

        protected virtual string GetPrefix()
        {
            return this.GetSchemaPrefix();
        }

        protected virtual string GetSchemaPrefix()
        {
            return null;
        }

        protected virtual string NamespaceUri
        {
            get { return this.Uri; }
        }

        protected virtual string Uri
        {
            get { return this.KeyIdentifier; }
        }

        protected virtual string KeyIdentifier
        {
            get { return this.GetSchemaName(); }
        }

        protected virtual string GetSchemaName()
        {
            return this.GetSchemaUri();
        }

        protected virtual string GetSchemaUri()
        {
            return null;
        }

        /// <summary>The rdf:Description declaring the schema's namespace or holding its properties.</summary>
        protected override XmlNode FindEntity()
        {
            string prefix = this.Prefix;
            string namespaceUri = this.NamespaceUri;
            foreach (XmlNode node in this.Parent.ChildNodes)
            {
                XmlElement description = node as XmlElement;
                if (description == null || description.LocalName != "Description" || description.NamespaceURI != XmpMetadata.RdfNamespace)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(prefix) && description.GetAttribute("xmlns:" + prefix) == namespaceUri)
                {
                    return description;
                }
                foreach (XmlAttribute attribute in description.Attributes)
                {
                    if (attribute.NamespaceURI == namespaceUri)
                    {
                        return description;
                    }
                }
                foreach (XmlNode child in description.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element && child.NamespaceURI == namespaceUri)
                    {
                        return description;
                    }
                }
            }
            return null;
        }

        protected override void CreateEntity()
        {
            XmlElement description = this.Xmp.CreateElement("rdf", "Description", XmpMetadata.RdfNamespace);
            description.SetAttribute("about", XmpMetadata.RdfNamespace, string.Empty);
            XmlAttribute declaration = this.Xmp.XmlData.CreateAttribute("xmlns", this.Prefix, "http://www.w3.org/2000/xmlns/");
            declaration.Value = this.NamespaceUri;
            description.Attributes.Append(declaration);
            this.Parent.AppendChild(description);
            this.SetXmlData(description);
        }

        protected XmpSimpleProperty GetSimpleProperty(string name)
        {
            return new XmpSimpleProperty(this.Xmp, this.XmlData, this.Prefix, name, this.NamespaceUri);
        }

        protected XmpSimpleProperty GetSimpleField(string name) { return this.GetSimpleProperty(name); }
        protected XmpSimpleProperty GetValue(string name) { return this.GetSimpleProperty(name); }
        protected XmpSimpleProperty ᜅ(string name) { return this.GetSimpleProperty(name); }
        protected XmpSimpleProperty ᜆ(string name) { return this.GetSimpleProperty(name); }

        protected XmpArrayProperty GetArray(string name, XmpArrayType type)
        {
            return new XmpArrayProperty(this.Xmp, this.XmlData, this.Prefix, name, this.NamespaceUri, type);
        }

        protected XmpArrayProperty CreateArray(string name, XmpArrayType type) { return this.GetArray(name, type); }
        protected XmpArrayProperty ᜀ(string name, XmpArrayType type) { return this.GetArray(name, type); }

        /// <summary>A language alternative (rdf:Alt of xml:lang items), as dc:title and dc:description hold.</summary>
        protected XmpSimpleValue CreateLanguageAlternative(string name)
        {
            return new XmpSimpleValue(this.Xmp, this.XmlData, this.Prefix, name, this.NamespaceUri);
        }

        /// <summary>A structure property; the dimensions structure (stDim) is the one the build holds.</summary>
        protected XmpStructure GetStructure(string name, XmpStructureType type)
        {
            switch (type)
            {
                case XmpStructureType.Dimensions:
                    return new ScalarStructure(this.Xmp, this.XmlData, this.Prefix, name, this.NamespaceUri, false);
                default:
                    throw new NotSupportedException(type.ToString());
            }
        }

        protected XmpStructure ᜀ(string name, XmpStructureType type) { return this.GetStructure(name, type); }
    }
}
