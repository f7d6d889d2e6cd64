/*
 * An XMP schema that reports its type as the paged-text schema and supplies its own prefix and
 * namespace. It exposes a dimensions structure, an integer count and three arrays. Each name is
 * fetched when the property is read, from PdfNamedAction.b with an empty string and a fixed index.
 * The structure and array names are passed to an inherited lookup along with the expected
 * structure or array kind, so the schema holds no state of its own beyond its base.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

namespace LanvoDex.Xmp.Schemas
{
    internal class PagedTextXmpSchema : XmpSchema
    {
        public override XmpSchemaType SchemaType
        {
            get
            {
                return XmpSchemaType.PagedTextSchema;
            }
        }

        protected override string PrefixName
        {
            get
            {
                int index = 6;
                return PdfNamedAction.b("", index);
            }
        }

        protected override string NamespaceUri
        {
            get
            {
                int index = 17;
                return PdfNamedAction.b("", index);
            }
        }

        public spr᩷ DimensionsStructure
        {
            get
            {
                int index = 15;
                XmpStructure xmpStructure = this.ᜀ(PdfNamedAction.b("", index), XmpStructureType.Dimensions);
                // The as cast gives null when the returned structure is not an spr᩷.
                return xmpStructure as spr᩷;
            }
        }

        public int Count
        {
            get
            {
                int index = 0;
                return this.ᜅ(PdfNamedAction.b("", index)).ᜁ();
            }
            set
            {
                int index = 1;
                this.ᜅ(PdfNamedAction.b("", index)).ᜀ(value);
            }
        }

        public sprό BagArray
        {
            get
            {
                int index = 10;
                // In XMP, Bag marks an unordered array, while the next two properties request the
                // ordered Seq kind.
                return this.ᜀ(PdfNamedAction.b("", index), XmpArrayType.Bag);
            }
        }

        public sprό SequenceArray
        {
            get
            {
                int index = 1;
                return this.ᜀ(PdfNamedAction.b("", index), XmpArrayType.Seq);
            }
        }

        public sprό ListArray
        {
            get
            {
                int index = 9;
                return this.ᜀ(PdfNamedAction.b("", index), XmpArrayType.Seq);
            }
        }

        /// <summary>
        /// Being protected internal, the constructor can be reached only from this assembly or from
        /// subclasses, and each schema is bound to the metadata passed in.
        /// </summary>
        protected internal PagedTextXmpSchema(XmpMetadata metadata)
            : base(metadata)
        {
        }
    }
}
