using LanvoDex.Xmp;

namespace LanvoDex.Xmp
{
    internal class JobTicketXmpSchema : XmpSchema
    {
        /// <summary>
        /// Gets the type of the XMP schema.
        /// </summary>
        /// <value>The type of the XMP schema.</value>
        public override XmpSchemaType NamespaceUri
        {
            get { return XmpSchemaType.BasicJobTicketSchema; }
        }

        /// <summary>
        /// Gets the prefered XML namespace prefix for the current schema.
        /// </summary>
        /// <value>The prefix.</value>
        protected override string Prefix
        {
            get { return "xmpJT"; }
        }

        /// <summary>
        /// Gets the XML namespace URI for the current schema.
        /// </summary>
        /// <value>The namespace.</value>
        protected override string Namespace
        {
            get { return "http://ns.adobe.com/xap/1.0/t/pg/"; }
        }

        /// <summary>
        /// Gets the fonts property container.
        /// </summary>
        /// <value>The fonts.</value>
        public BagValue Fonts
        {
            get { return this.CreateContainerProperty("Fonts", XmpArrayType.Bag); }
        }

        protected internal JobTicketXmpSchema(XmpMetadata parent)
            : base(parent)
        { }
    }
}
