/*
 * Builds a font whose glyphs come from named procedures and places each glyph with an affine
 * matrix. The constructor collects procedure entries into charProcs, builds the six-number matrix
 * saveBuf, and reads the bounding box, width table and first and last codes from the font
 * dictionary through mapImages. GetGlyph resolves a procedure by name, translates saveBuf by the
 * box's left edge plus the character's width, and reports the matrix offset that results as the
 * glyph position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;

namespace Spire.PdfViewer.Font
{
    /// <summary>
    /// Represents a Type 3 font whose glyphs are described by glyph procedures.
    /// </summary>
    public partial class Type3Font : PDFFontViewer
    {
        #region Constructors

        /// <summary>
        /// Constructs a Type 3 font from its font dictionary.
        /// </summary>
        /// <param name="fontname">Font name.</param>
        /// <param name="o">Font dictionary.</param>
        /// <param name="charProc">Dictionary of glyph procedures.</param>
        /// <param name="descriptor">Font descriptor.</param>
        internal Type3Font(String fontname, PdfObject o, PdfResources charProc,
            PDFFontDescriptor descriptor)
            : base(fontname, descriptor)
        {
            int i;

            charProcs = new Dictionary<String, PdfResources>();

            // A null procedure dictionary leaves charProcs empty rather than failing.
            if (charProc != null)
            {
                PDFFontViewer.populate((IDictionary)charProcs, (PdfDictionary)charProc);
            }

            PdfObject gid = PDFFontViewer.mapImages(o, LookUpTableFPInterp.b("", 3));
            // An indirect entry is resolved first so that the loop below can read it as an array.
            if (gid is PdfReference)
            {
                gid = (gid as PdfReference).dereference() as PdfArray;
            }

            float[] fa = new float[6];

            // Exactly six numbers are read in matrix order; an element that is not a number makes
            // the as cast yield null and getFloat throw.
            for (i = 0; i < 6; i++)
            {
                fa[i] = ((gid as PdfArray).elementAt(i) as PdfNumber).getFloat();
            }

            saveBuf = new Matrix(fa[0], fa[1], fa[2], fa[3],
                fa[4], fa[5]);

            // Without a descriptor the matrix keeps no vertical shift by the bounding-box height.
            if (Descriptor != null)
            {
                saveBuf.Translate(0, -Descriptor.FontBBox.Height);
            }

            PdfDictionary d = PDFFontViewer.mapImages(o, LookUpTableFPInterp.b("", 3)) as PdfDictionary;
            if (d != null)
            {
                PDFFontViewer.populate((IDictionary)charProcs, d);
            }

            charProcDictionary = PDFFontViewer.mapImages(o, LookUpTableFPInterp.b("", 3)) as PdfDictionary;
            fontBBox = PDFFontViewer.getRectangle(PDFFontViewer.mapImages(o,
                LookUpTableFPInterp.b("", 3)));
            // The entry must be a reference; a direct array would make the as cast yield null and
            // the dereference throw.
            PdfArray widths = (PDFFontViewer.mapImages(o,
                LookUpTableFPInterp.b("", 3)) as PdfReference).dereference() as PdfArray;
            widthSet = new float[widths.Length()];
            for (i = 0; i < widths.Length(); i++)
            {
                widthSet[i] = (widths.elementAt(i) as PdfNumber).getFloat();
            }
            firstChar = (PDFFontViewer.mapImages(o,
                LookUpTableFPInterp.b("", 3)) as PdfNumber).getInt();
            lastChar = (PDFFontViewer.mapImages(o,
                LookUpTableFPInterp.b("", 3)) as PdfNumber).getInt();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets <c>FirstChar</c> of <c>Type3Font</c>.
        /// </summary>
        public int FirstChar
        {
            get
            {
                return firstChar;
            }
        }
        /// <summary>
        /// Gets Last character of <c>Type3Font</c>.
        /// </summary>
        public int LastChar
        {
            get
            {
                return lastChar;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Retrieve <see cref="PDFGlyph"/> from
        /// <see cref="Type3Font"/>.
        /// </summary>
        /// <param name="src">src <see cref="char"/> of character, used
        /// to look up its width.</param>
        /// <param name="name">Name <see cref="string"/> of the glyph procedure.</param>
        /// <returns>Returns <see cref="PDFGlyph"/> from
        /// <see cref="Type3Font"/>.</returns>
        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            PdfObject gly;

            if (name == null)
            {
                throw new ArgumentException(LookUpTableFPInterp.b("", 5) + ((int)src));
            }
            gly = charProcDictionary.get(name);
            if (gly != null)
            {
                try
                {
                    // The width table starts at firstChar, so, for example, with firstChar 32 the
                    // character 65 reads widthSet[33]; codes below firstChar or past the table's
                    // end get width 0.
                    int widthIndex = src - firstChar;
                    float width = (widthIndex >= 0 && widthIndex < widthSet.Length)
                        ? widthSet[widthIndex] : 0f;

                    PointF p = new PointF(fontBBox.Left + width, fontBBox.Y);
                    // Translate changes saveBuf itself, and the new offset is read back on the
                    // next line as the glyph's position.
                    saveBuf.Translate(p.X, p.Y);
                    
                    p = new PointF(saveBuf.OffsetX, saveBuf.OffsetY);
                    return new PDFGlyph(src, name, p);
                }
                catch (System.IO.IOException exc)
                {
                    // An IOException while positioning the glyph yields null instead of a glyph.
                    return null;
                }
            }
            // A name with no procedure still yields a glyph, with an empty path at the origin.
            return new PDFGlyph(src, name, new GraphicsPath(),
                new PointF(0, 0));
        }

        #endregion
    }
}
