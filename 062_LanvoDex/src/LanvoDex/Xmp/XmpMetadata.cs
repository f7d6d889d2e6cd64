// The XMP metadata packet of a document (the catalog's /Metadata stream). Held by no folder; written from its
// callers: PdfCatalog.ReadMetadata wraps the XML read from a loaded file (new XmpMetadata(xml) { IsLoaded = true }),
// PdfDocumentInformation builds it from the document information (new XmpMetadata(information)) and puts it in the
// catalog as a referenced stream (PdfReferenceHolder(metadata)); the loaded document reads Xmpmeta and the schemas
// (PDFSchema, DublinCoreSchema, BasicSchema); the schema/array/structure classes create their XML through it
// (CreateElement, NamespaceManager, XmlData). The packet is x:xmpmeta / rdf:RDF / rdf:Description over System.Xml.
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace LanvoDex.Xmp
{
    public class XmpMetadata : IPdfWrapper
    {
        internal const string RdfNamespace = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        internal const string MetaNamespace = "adobe:ns:meta/";
        private const string XmlnsNamespace = "http://www.w3.org/2000/xmlns/";
        private const string XmlNamespace = "http://www.w3.org/XML/1998/namespace";

        private readonly XmlDocument xmlData;
        private XmlNamespaceManager namespaceManager;
        private XmlElement xmpmeta;
        private XmlElement rdf;
        private ContentStream stream;
        private DublinCoreSchema dublinCoreSchema;
        private BasicXmpSchema basicSchema;
        private PdfXmpSchema pdfSchema;

        internal XmpMetadata(XmlDocument xmp)
        {
            if (xmp == null)
            {
                throw new ArgumentNullException("xmp");
            }
            this.xmlData = xmp;
            this.Bind();
        }

        internal XmpMetadata(PdfDocumentInformation information)
        {
            if (information == null)
            {
                throw new ArgumentNullException("information");
            }
            this.xmlData = new XmlDocument();
            this.xmlData.AppendChild(this.xmlData.CreateProcessingInstruction("xpacket", "begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\""));
            XmlElement meta = this.xmlData.CreateElement("x", "xmpmeta", MetaNamespace);
            this.xmlData.AppendChild(meta);
            meta.AppendChild(this.xmlData.CreateElement("rdf", "RDF", RdfNamespace));
            this.xmlData.AppendChild(this.xmlData.CreateProcessingInstruction("xpacket", "end=\"w\""));
            this.Bind();
            this.Fill(information);
        }

        /// <summary>True when the packet was read from a loaded file.</summary>
        internal bool IsLoaded { get; set; }

        /// <summary>The whole XMP document.</summary>
        internal XmlDocument XmlData
        {
            get { return this.xmlData; }
        }

        /// <summary>The x:xmpmeta element (the document element when the packet has none).</summary>
        internal XmlElement Xmpmeta
        {
            get { return this.xmpmeta; }
        }

        /// <summary>The rdf:RDF element the schema descriptions stand in.</summary>
        internal XmlElement Rdf
        {
            get { return this.rdf; }
        }

        internal XmlNamespaceManager NamespaceManager
        {
            get { return this.namespaceManager; }
        }

        internal DublinCoreSchema DublinCoreSchema
        {
            get
            {
                if (this.dublinCoreSchema == null)
                {
                    this.dublinCoreSchema = new DublinCoreSchema(this);
                }
                return this.dublinCoreSchema;
            }
        }

        internal BasicXmpSchema BasicSchema
        {
            get
            {
                if (this.basicSchema == null)
                {
                    this.basicSchema = new BasicXmpSchema(this);
                }
                return this.basicSchema;
            }
        }

        internal PdfXmpSchema PDFSchema
        {
            get
            {
                if (this.pdfSchema == null)
                {
                    this.pdfSchema = new PdfXmpSchema(this);
                }
                return this.pdfSchema;
            }
        }

        /// <summary>The metadata stream (/Type /Metadata /Subtype /XML); its bytes are the packet as it stands at save.</summary>
        PdfObject IPdfWrapper.Element
        {
            get
            {
                if (this.stream == null)
                {
                    this.stream = new ContentStream();
                    this.stream.SetName("Type", "Metadata");
                    this.stream.SetName("Subtype", "XML");
                    this.stream.SetEmpty(false);
                    this.stream.BeginSave += new ChangeHandler(this.Stream_BeginSave);
                    this.stream.SetBytes(this.GetBytes());
                }
                return this.stream;
            }
        }

        /// <summary>Creates an element; the namespace may be given by URI or by a prefix the packet knows.</summary>
        internal XmlElement CreateElement(string prefix, string localName, string namespaceUri)
        {
            return this.xmlData.CreateElement(prefix, localName, this.ResolveNamespace(namespaceUri));
        }

        internal XmlAttribute CreateAttribute(string prefix, string localName, string namespaceUri, string value)
        {
            XmlAttribute attribute = this.xmlData.CreateAttribute(prefix, localName, this.ResolveNamespace(namespaceUri));
            attribute.Value = value;
            return attribute;
        }

        // Names used by the array and language-alternative copies (062 XmpNodeBase, 024 XmpSimpleValue) for the two above.
        internal XmlElement ᜀ(string prefix, string localName, string namespaceUri)
        {
            return this.CreateElement(prefix, localName, namespaceUri);
        }

        internal XmlElement aike(string prefix, string localName, string namespaceUri)
        {
            return this.CreateElement(prefix, localName, namespaceUri);
        }

        internal XmlAttribute aike(string prefix, string localName, string namespaceUri, string value)
        {
            return this.CreateAttribute(prefix, localName, namespaceUri, value);
        }

        /// <summary>Declares a schema namespace on the packet so that XPath over the prefix finds it.</summary>
        internal void AddNamespace(string prefix, string namespaceUri)
        {
            if (!string.IsNullOrEmpty(prefix) && !string.IsNullOrEmpty(namespaceUri) && this.namespaceManager.LookupNamespace(prefix) == null)
            {
                this.namespaceManager.AddNamespace(prefix, namespaceUri);
            }
        }

        private string ResolveNamespace(string namespaceOrPrefix)
        {
            if (!string.IsNullOrEmpty(namespaceOrPrefix) && namespaceOrPrefix.IndexOf(':') < 0)
            {
                string uri = this.namespaceManager.LookupNamespace(namespaceOrPrefix);
                if (uri != null)
                {
                    return uri;
                }
            }
            return namespaceOrPrefix;
        }

        private void Bind()
        {
            this.namespaceManager = new XmlNamespaceManager(this.xmlData.NameTable);
            this.namespaceManager.AddNamespace("x", MetaNamespace);
            this.namespaceManager.AddNamespace("rdf", RdfNamespace);
            XmlNodeList metas = this.xmlData.GetElementsByTagName("xmpmeta", MetaNamespace);
            if (metas.Count == 0)
            {
                metas = this.xmlData.GetElementsByTagName("xapmeta", "adobe:ns:meta/");
            }
            this.xmpmeta = metas.Count > 0 ? (XmlElement)metas[0] : this.xmlData.DocumentElement;
            XmlNodeList rdfs = this.xmlData.GetElementsByTagName("RDF", RdfNamespace);
            if (rdfs.Count > 0)
            {
                this.rdf = (XmlElement)rdfs[0];
            }
            else
            {
                if (this.xmpmeta == null)
                {
                    this.xmpmeta = this.xmlData.CreateElement("x", "xmpmeta", MetaNamespace);
                    this.xmlData.AppendChild(this.xmpmeta);
                }
                this.rdf = this.xmlData.CreateElement("rdf", "RDF", RdfNamespace);
                this.xmpmeta.AppendChild(this.rdf);
            }
        }

        // The packet mirrors the document information dictionary (ISO 32000-1 14.3.2, table 317 / XMP Dublin Core,
        // XMP basic and Adobe PDF schemas), as PDF/A requires of the two.
        private void Fill(PdfDocumentInformation information)
        {
            const string dc = "http://purl.org/dc/elements/1.1/";
            const string xmp = "http://ns.adobe.com/xap/1.0/";
            const string pdf = "http://ns.adobe.com/pdf/1.3/";
            XmlElement dcDescription = this.AddDescription("dc", dc);
            this.AddElement(dcDescription, "dc", "format", dc).InnerText = "application/pdf";
            if (!string.IsNullOrEmpty(information.Title))
            {
                this.AddArray(dcDescription, "dc", "title", dc, "Alt", information.Title);
            }
            if (!string.IsNullOrEmpty(information.Author))
            {
                this.AddArray(dcDescription, "dc", "creator", dc, "Seq", information.Author);
            }
            if (!string.IsNullOrEmpty(information.Subject))
            {
                this.AddArray(dcDescription, "dc", "description", dc, "Alt", information.Subject);
            }
            XmlElement xmpDescription = this.AddDescription("xmp", xmp);
            if (!string.IsNullOrEmpty(information.Creator))
            {
                this.AddElement(xmpDescription, "xmp", "CreatorTool", xmp).InnerText = information.Creator;
            }
            this.AddElement(xmpDescription, "xmp", "CreateDate", xmp).InnerText = XmlConvert.ToString(information.CreationDate, XmlDateTimeSerializationMode.Local);
            this.AddElement(xmpDescription, "xmp", "ModifyDate", xmp).InnerText = XmlConvert.ToString(information.ModificationDate, XmlDateTimeSerializationMode.Local);
            XmlElement pdfDescription = this.AddDescription("pdf", pdf);
            if (!string.IsNullOrEmpty(information.Keywords))
            {
                this.AddElement(pdfDescription, "pdf", "Keywords", pdf).InnerText = information.Keywords;
            }
            if (!string.IsNullOrEmpty(information.Producer))
            {
                this.AddElement(pdfDescription, "pdf", "Producer", pdf).InnerText = information.Producer;
            }
        }

        private XmlElement AddDescription(string prefix, string namespaceUri)
        {
            XmlElement description = this.CreateElement("rdf", "Description", RdfNamespace);
            description.SetAttribute("about", RdfNamespace, string.Empty);
            XmlAttribute declaration = this.xmlData.CreateAttribute("xmlns", prefix, XmlnsNamespace);
            declaration.Value = namespaceUri;
            description.Attributes.Append(declaration);
            this.rdf.AppendChild(description);
            this.AddNamespace(prefix, namespaceUri);
            return description;
        }

        private XmlElement AddElement(XmlElement parent, string prefix, string localName, string namespaceUri)
        {
            XmlElement element = this.CreateElement(prefix, localName, namespaceUri);
            parent.AppendChild(element);
            return element;
        }

        private void AddArray(XmlElement parent, string prefix, string localName, string namespaceUri, string arrayType, string text)
        {
            XmlElement container = this.AddElement(this.AddElement(parent, prefix, localName, namespaceUri), "rdf", arrayType, RdfNamespace);
            XmlElement item = this.AddElement(container, "rdf", "li", RdfNamespace);
            if (arrayType == "Alt")
            {
                item.SetAttribute("lang", XmlNamespace, "x-default");
            }
            item.InnerText = text;
        }

        private byte[] GetBytes()
        {
            using (MemoryStream output = new MemoryStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = new UTF8Encoding(false);
                settings.OmitXmlDeclaration = true;
                using (XmlWriter writer = XmlWriter.Create(output, settings))
                {
                    this.xmlData.Save(writer);
                }
                return output.ToArray();
            }
        }

        private void Stream_BeginSave(object sender, EventArgs args)
        {
            this.stream.SetBytes(this.GetBytes());
        }
    }
}
