/*
 * Describes an XMP schema for paged text: it reports its schema type, supplies its prefix and
 * namespace URI, and exposes a page size structure, a page count and three arrays through the base
 * XmpSchema helpers. Every name comes from PdfNamedAction.b with the same string and a varying
 * integer key.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpPagedTextSchema : XmpSchema
    {
        public override XmpSchemaType SchemaType()
        {
            return XmpSchemaType.PagedTextSchema;
        }
    
        protected override string GetPrefix()
        {
            int key = 18;
            return PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", key);
        }
    
        protected override string GetNamespaceUri()
        {
            int key = 10;
            return PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", key);
        }
    
        public XmpDimensions MaxPageSize()
        {
            int key = 16;
            // The result of CreateStructure is cast with as, so a structure that is not
            // XmpDimensions yields null rather than an exception.
            XmpStructure structure = this.CreateStructure(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", key), XmpStructureType.Dimensions);
            return structure as XmpDimensions;
        }
    
        public int PageCount()
        {
            int key = 19;
            XmpSimpleProperty property = this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", key));
            return property.GetInt();
        }

        public void SetPageCount(int value)
        {
            int key = 18;
            XmpSimpleProperty property = this.GetSimpleProperty(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", key));
            property.SetInt(value);
        }

        public XmpArrayProperty Fonts()
        {
            int key = 5;
            // Bag makes the fonts array unordered, while Colorants and PlateNames below use Seq
            // and keep their order.
            XmpArrayProperty array = this.GetArray(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", key), XmpArrayType.Bag);
            return array;
        }

        public XmpArrayProperty Colorants()
        {
            int key = 4;
            XmpArrayProperty array = this.GetArray(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", key), XmpArrayType.Seq);
            return array;
        }
    
        public XmpArrayProperty PlateNames()
        {
            int key = 18;
            XmpArrayProperty array = this.GetArray(PdfNamedAction.b("⸳ꀳ▘䙊岿ᛚ㠻", key), XmpArrayType.Seq);
            return array;
        }

        protected internal XmpPagedTextSchema(XmpMetadata metadata) : base(metadata)
        {
        }
    }
