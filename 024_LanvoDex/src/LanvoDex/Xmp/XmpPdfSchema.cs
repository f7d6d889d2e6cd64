/*
 * Exposes the PDF schema's Keywords, PDFVersion and Producer values as string properties, each
 * read and written by name through the base class's GetPropertyString and SetPropertyString under
 * the PDF namespace and prefix returned by the overrides.
 */
using System;

namespace LanvoDex.Xmp
{
    internal class XmpPdfSchema : XmpSchema
    {
        #region Properties
        public override XmpSchemaType SchemaType
        {
            get { return XmpSchemaType.PDFSchema; }
        }

        protected override string SchemaNamespaceUri
        {
            get { return Namespaces.NAMESPACE_PDF; }
        }

        protected override string SchemaPrefix
        {
            get { return Namespaces.PREFIX_PDF; }
        }

        public string Keywords
        {
            get { return GetPropertyString("Keywords"); }
            set
            {
                // Null is rejected before anything is stored, here and in the other two setters,
                // so passing null throws ArgumentNullException and leaves the existing value
                // untouched.
                if (value == null)
                    throw new ArgumentNullException("value");

                SetPropertyString("Keywords", value);
            }
        }

        public string PDFVersion
        {
            get { return GetPropertyString("PDFVersion"); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                SetPropertyString("PDFVersion", value);
            }
        }

        public string Producer
        {
            get { return GetPropertyString("Producer"); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                SetPropertyString("Producer", value);
            }
        }
        #endregion

        /// <summary>
        /// Protected internal, so only code in this assembly or a derived class can create it.
        /// </summary>
        protected internal XmpPdfSchema(XmpMetadata parent) : base(parent) { }
    }
}
