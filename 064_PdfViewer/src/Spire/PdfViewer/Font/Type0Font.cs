using System;
using System.Drawing;
using System.Windows.Forms;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;

namespace Spire.PdfViewer.Font
{
    /// <summary>
    /// Class representing a composite font built from descendant fonts.
    /// </summary>
    public partial class Type0Font : PDFFontViewer
    {
        internal Type0Font(String fontname, PdfObject o,
            PDFFontDescriptor descriptor)
            : base(fontname, descriptor)
        {
            PdfArray descendantfonts = null;

            PdfObject gid = PDFFontViewer.mapImages(o, LookUpTableFPInterp.b("", 13));
            if (gid is PdfReference)
            {
                descendantfonts = (gid as PdfReference).dereference() as PdfArray;
            }
            else
            {
                descendantfonts = gid as PdfArray;
            }
            descendantFonts = new PDFFontViewer[descendantfonts.Length()];
            for (int i = 0; i < descendantfonts.Length(); i++)
            {
                descendantFonts[i] = (PDFFontViewer.createFont(((PdfObject)descendantfonts.elementAt(i)), (PdfResources)null));
            }

        }

        /// <summary>
        /// Retrieves the descendant font for the given font ID.
        /// </summary>
        /// <param name="fontID"> ID of Font to retrieve.</param>
        /// <returns>Returns <see cref="PDFFontViewer"/>.</returns>
        public PDFFontViewer GetDescendantFont(int fontID)
        {
            return descendantFonts[fontID];
        }
        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            return GetDescendantFont(0).GetGlyph(src, name);
        }
    }
}
