// Written from its callers (062 PdfSignature): the signature form field (/FT /Sig) of a new signature, its widget merged into the field dictionary.
using System.Drawing;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Security;

namespace LanvoDex.Fields
{
    /// <summary>
    /// A signature field placed on a page: the field dictionary is its own widget annotation (/Subtype /Widget,
    /// /P the page, /Rect the bounds) and stands in the page's /Annots. Zero-sized bounds make an invisible signature.
    /// </summary>
    public class PdfSignatureField : PdfField
    {
        private PdfAppearance appearance;
        private RectangleF bounds;
        private PdfSignature signature;

        internal PdfSignatureField(PdfPageBase page, string name)
            : base(page, name)
        {
            Dictionary.SetName("FT", "Sig");
            Dictionary.SetName("Type", "Annot");
            Dictionary.SetName("Subtype", "Widget");
            if (page != null)
            {
                Dictionary.SetProperty("P", new PdfReferenceHolder(page.Dictionary));
                PdfArray annotations = PdfDocumentWriter2.Dereference(page.Dictionary["Annots"]) as PdfArray;
                if (annotations == null)
                {
                    annotations = new PdfArray();
                    page.Dictionary["Annots"] = annotations;
                }
                annotations.Add(new PdfReferenceHolder(Dictionary));
            }
            Bounds = RectangleF.Empty;
        }

        internal PdfSignatureField(PdfPageBase page, string name, PdfSignature signature)
            : this(page, name)
        {
            this.signature = signature;
        }

        /// <summary>The appearance of the field's widget.</summary>
        public PdfAppearance Appearance
        {
            get
            {
                if (appearance == null)
                {
                    appearance = new PdfAppearance();
                }
                return appearance;
            }
        }

        /// <summary>The bounds of the widget on the page (top-left origin); written to /Rect in PDF space.</summary>
        public RectangleF Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                float height = Page != null ? Page.Size.Height : 0f;
                PdfArray rect = new PdfArray();
                rect.Add(new PdfNumber(value.Left));
                rect.Add(new PdfNumber(height - value.Bottom));
                rect.Add(new PdfNumber(value.Right));
                rect.Add(new PdfNumber(height - value.Top));
                Dictionary["Rect"] = rect;
            }
        }

        public PointF Location
        {
            get { return bounds.Location; }
            set { Bounds = new RectangleF(value, bounds.Size); }
        }

        public SizeF Size
        {
            get { return bounds.Size; }
        }

        /// <summary>A signature field has no content of its own to draw into the page; its widget keeps the appearance.</summary>
        internal override void Draw()
        {
        }
    }
}
