    /*
     * XMP schema for the basic job ticket type, tied to the metadata object passed to its
     * constructor. Its namespace prefix, namespace URI and bag array name are looked up through
     * PdfNamedAction.ReadString by index rather than written as literals.
     */
    using LanvoDex.Actions;
    using LanvoDex.Xmp;

    internal class JobTicketSchema : XmpSchema
    {
        [System.Runtime.CompilerServices.SpecialName]
        public override XmpSchemaType SchemaType()
        {
            return XmpSchemaType.BasicJobTicketSchema;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected override string NamespacePrefix()
        {
            return PdfNamedAction.ReadString("", 5);
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected override string NamespaceUri()
        {
            return PdfNamedAction.ReadString("", 1);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public XmpArrayValue BagArray()
        {
            // The array is created with bag type, so its entries are unordered.
            XmpArrayValue result = CreateArray(PdfNamedAction.ReadString("", 15), XmpArrayType.Bag);
            return result;
        }

        protected internal JobTicketSchema(XmpMetadata metadata) : base(metadata)
        {
        }
    }
