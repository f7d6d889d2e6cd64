/*
 * Builds a font whose glyphs come from named procedures in a PDF font object, and turns character
 * codes into positioned glyphs. The constructor fills its fields from entries of the font object,
 * reached through PDFFontViewer.ᜁ with decoded keys. Each GetGlyph call finds the named procedure
 * and passes it to the painter when one is set. It then advances TextMatrix by the glyph's width,
 * so successive calls move along one shared, mutable position. SaveMatrix and RestoreMatrix let a
 * caller return to an earlier position, and Type3FontGraphics holds what the painter returns,
 * cached by character and colour.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanvoDex.General.Render.Font
{
    public partial class Type3Font : PDFFontViewer
    {
        /// <summary>
        /// Both GetGlyph overloads invoke this with the resolved procedure, the font object,
        /// TextMatrix, an optional Type3FontGraphics and a scale passed by ref. When it is null,
        /// that call is skipped and TextMatrix is only advanced.
        /// </summary>
        internal spr᩵ painter;

        /// <summary>
        /// Filled first from the resources argument and then from a dictionary in the font object,
        /// into the same map.
        /// </summary>
        internal Dictionary<PdfName, IStatusHolder> fontResources;

        internal PdfDictionary charProcs;

        /// <summary>
        /// Y is added to the vertical advance of every glyph, and Left is added to the horizontal
        /// advance in the two-argument GetGlyph only.
        /// </summary>
        internal RectangleF GlyphBounds;

        /// <summary>
        /// Both GetGlyph overloads translate this after each glyph, so the position accumulates
        /// across calls until RestoreMatrix replaces it.
        /// </summary>
        internal Matrix TextMatrix;

        internal Matrix SavedMatrix;

        /// <summary>
        /// Indexed from firstCharCode, so code c reads CharWidths[c - firstCharCode]; with
        /// firstCharCode 32, code 65 reads index 33.
        /// </summary>
        internal float[] CharWidths;

        internal int firstCharCode;

        internal int lastCharCode;

        private IStatusHolder fontObject;

        /// <summary>
        /// Created on first use by the three-argument GetGlyph. Its keys join the character, a
        /// decoded separator and an ARGB colour.
        /// </summary>
        private IDictionary<string, Type3FontGraphics> glyphCache;

        /// <summary>
        /// Set only through CharacterSpacing and applied only by the three-argument GetGlyph, where
        /// zero adds nothing.
        /// </summary>
        private float characterSpacing;

        private int fontColorArgb;

        internal int FontColorArgb
        {
            get
            {
                return this.fontColorArgb;
            }
            set
            {
                this.fontColorArgb = value;
            }
        }

        internal Type3Font(string fontName, IStatusHolder fontObject, PdfFontOptions resources, PDFFontDescriptor descriptor) : 
                base(fontName, descriptor)
        {
            int keyIndex = 11;
            this.fontResources = new Dictionary<PdfName, IStatusHolder>();
            this.fontObject = fontObject;
            if (resources != null)
            {
                // The passed resources are copied first, so the font object's own resource
                // dictionary, merged below, adds to them.
                PDFFontViewer.FillResourceMap((System.Collections.IDictionary)this.fontResources, (PdfDictionary)resources);
            }
            IStatusHolder matrixObject = PDFFontViewer.ᜁ(fontObject, PdfNamedAction.DecodeString("", keyIndex));
            if (matrixObject is PdfReference)
            {
                // A reference is resolved once. The six elements read with Priority() then go into
                // the Matrix constructor in order (m11, m12, m21, m22, dx, dy).
                matrixObject = (matrixObject as PdfReference).GetOrCreateObject() as PdfArray;
            }
            float[] matrixValues = new float[6];
            for (int i = 0; i < 6; i++)
            {
                matrixValues[i] = ((matrixObject as PdfArray).ᜂ(i) as NumericPrimitive).Priority();
            }
            this.TextMatrix = new Matrix(matrixValues[0], matrixValues[1], matrixValues[2], matrixValues[3], matrixValues[4], matrixValues[5]);
            if (base.Descriptor != null)
            {
                // Matrix.Translate prepends by default, so this shift by the FontBBox height
                // applies before the six values. With no descriptor there is no shift.
                this.TextMatrix.Translate(0, -base.Descriptor.FontBBox.Height);
            }
            PdfDictionary glyphResources = PDFFontViewer.ᜁ(fontObject, PdfNamedAction.DecodeString("", keyIndex)) as PdfDictionary;
            if (glyphResources != null)
            {
                PDFFontViewer.FillResourceMap(this.fontResources, glyphResources);
            }
            IStatusHolder charProcsObject = PDFFontViewer.ᜁ(fontObject, PdfNamedAction.DecodeString("", keyIndex));
            if (charProcsObject != null)
            {
                if (charProcsObject is PdfReference)
                {
                    this.charProcs = (charProcsObject as PdfReference).GetOrCreateObject() as PdfDictionary;
                }
                else
                {
                    this.charProcs = charProcsObject as PdfDictionary;
                }
            }
            System.Windows.Rect bounds = PDFFontViewer.GetBoundingBox(PDFFontViewer.ᜁ(fontObject, PdfNamedAction.DecodeString("", keyIndex)));
            // The System.Windows.Rect values are narrowed from double to float.
            this.GlyphBounds = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
            IStatusHolder widthsObject = PDFFontViewer.ᜁ(fontObject, PdfNamedAction.DecodeString("", keyIndex));
            PdfArray widths = null;
            if (widthsObject != null)
            {
                if (widthsObject is PdfReference)
                {
                    widths = (widthsObject as PdfReference).GetOrCreateObject() as PdfArray;
                }
                else
                {
                    widths = widthsObject as PdfArray;
                }
            }
            // The widths are copied into a plain float array so that GetGlyph can index them by
            // code offset.
            this.CharWidths = new float[widths.Count];
            int index = 0;
            while (index < widths.Count)
            {
                this.CharWidths[index] = ((widths.ᜂ(index)) as NumericPrimitive).Priority();
                index++;
            }
            // Both codes are read as ints, but only firstCharCode is used in this class, as the
            // offset into CharWidths.
            this.firstCharCode = (PDFFontViewer.ᜁ(fontObject, PdfNamedAction.DecodeString("", keyIndex)) as NumericPrimitive).IntValue;
            this.lastCharCode = (PDFFontViewer.ᜁ(fontObject, PdfNamedAction.DecodeString("", keyIndex)) as NumericPrimitive).IntValue;
        }

        public int FirstChar
        {
            get
            {
                return this.firstCharCode;
            }
        }

        internal float CharacterSpacing
        {
            set
            {
                this.characterSpacing = value;
            }
        }

        public int LastChar
        {
            get
            {
                return this.lastCharCode;
            }
        }

        /// <summary>
        /// Runs the painter with a cached or fresh Type3FontGraphics. It then advances TextMatrix
        /// by the glyph width and any character spacing, and returns the new origin as the glyph
        /// position.
        /// </summary>
        protected internal override PDFGlyph GetGlyph(char src, string name, TypeEncodingCmap type)
        {
            if (name == null)
            {
                // A null name is rejected with a message that ends in the numeric character code.
                throw new ArgumentException(PdfNamedAction.DecodeString("", 4) + (int)src);
            }
            IStatusHolder glyphProc = this.charProcs.ᜈ(name);
            if (glyphProc == null)
            {
                // A name with no procedure gives an empty path at the origin and leaves TextMatrix
                // unchanged.
                return new PDFGlyph(src, name, new GraphicsPath(), new Point(0, 0));
            }
            Type3FontGraphics graphics = null;
            if (this.glyphCache == null)
            {
                this.glyphCache = new Dictionary<string, Type3FontGraphics>();
            }
            // The lookup key uses the font's current colour, while the key stored below uses the
            // colour on the returned graphics.
            string cacheKey = src + PdfNamedAction.DecodeString("", 4) + this.FontColorArgb;
            float scale = 0;
            try
            {
                if (this.painter != null)
                {
                    IStatusHolder procObject = (glyphProc is PdfReference) ? (glyphProc as PdfReference).GetOrCreateObject() : glyphProc;
                    this.glyphCache.TryGetValue(cacheKey, out graphics);
                    // On a hit, the painter receives the cached graphics and its return value is
                    // discarded. On a miss it receives null, and a non-null result is added unless
                    // its key already exists.
                    if (graphics != null)
                    {
                        this.painter(procObject, this.fontObject as PdfDictionary, this.TextMatrix, graphics, ref scale);
                    }
                    else
                    {
                        graphics = this.painter(procObject, this.fontObject as PdfDictionary, this.TextMatrix, graphics, ref scale);
                        if (graphics != null)
                        {
                            string newKey = src + PdfNamedAction.DecodeString("", 4) + graphics.FontColorArgb;
                            if (!this.glyphCache.ContainsKey(newKey))
                            {
                                this.glyphCache.Add(src + PdfNamedAction.DecodeString("", 4) + graphics.FontColorArgb, graphics);
                            }
                        }
                    }
                }
                // At this point scale holds whatever the painter set through ref, or 0 if no
                // painter ran.
                float width = this.CharWidths[src - this.firstCharCode];
                PointF offset = new PointF(width, this.GlyphBounds.Y);
                // Because Translate prepends, the advance (width, GlyphBounds.Y) is in glyph space
                // and is scaled by the matrix.
                this.TextMatrix.Translate(offset.X, offset.Y);
                if (this.characterSpacing != 0)
                {
                    float[] elements = this.TextMatrix.Elements;
                    // Spacing is added straight to the x translation, after the matrix, and is
                    // divided by a non-zero scale: spacing 2 with scale 0.5 adds 4, and with scale
                    // 0 it adds 2.
                    float spacing = (scale == 0) ? this.characterSpacing : this.characterSpacing / scale;
                    this.TextMatrix = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4] + spacing, elements[5]);
                }
                PointF position = new PointF(this.TextMatrix.OffsetX, this.TextMatrix.OffsetY);
                return new PDFGlyph(src, name, position);
            }
            catch (IOException)
            {
                // An IOException inside the try yields null instead of a glyph.
                return null;
            }
        }

        internal void SaveMatrix()
        {
            // Clone keeps the saved copy apart from later Translate calls on TextMatrix.
            this.SavedMatrix = this.TextMatrix.Clone();
        }

        internal void RestoreMatrix()
        {
            // TextMatrix becomes the instance stored by SaveMatrix, so SaveMatrix must have run
            // first or TextMatrix becomes null.
            this.TextMatrix = this.SavedMatrix;
        }

        /// <summary>
        /// Unlike the three-argument overload, this one uses no cache and no character spacing, and
        /// the painter always receives null graphics.
        /// </summary>
        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            if (name == null)
            {
                throw new ArgumentException(PdfNamedAction.DecodeString("", 15) + (int)src);
            }
            IStatusHolder glyphProc = this.charProcs.ᜈ(name);
            if (glyphProc == null)
            {
                return new PDFGlyph(src, name, new GraphicsPath(), new Point(0, 0));
            }
            float scale = 0;
            try
            {
                if (this.painter != null)
                {
                    // A reference is resolved first, so the painter always gets the underlying
                    // object.
                    if (glyphProc is PdfReference)
                    {
                        this.painter((glyphProc as PdfReference).GetOrCreateObject(), this.fontObject as PdfDictionary, this.TextMatrix, null, ref scale);
                    }
                    else
                    {
                        this.painter(glyphProc, this.fontObject as PdfDictionary, this.TextMatrix, null, ref scale);
                    }
                }
                float width = this.CharWidths[src - this.firstCharCode];
                // For example, Left 0.1 and width 0.5 give an x advance of 0.6, plus GlyphBounds.Y
                // in y, both in the matrix's own space.
                PointF offset = new PointF(this.GlyphBounds.Left + width, this.GlyphBounds.Y);
                this.TextMatrix.Translate(offset.X, offset.Y);
                PointF position;
                position = new PointF(this.TextMatrix.OffsetX, this.TextMatrix.OffsetY);
                return new PDFGlyph(src, name, position);
            }
            catch (IOException)
            {
                return null;
            }
        }

        internal override TrueTypeRenderFont GetRenderTTFont()
        {
            // This font always returns null, so callers get no TrueTypeRenderFont from it.
            return null;
        }
    }

    /// <summary>
    /// The three-argument GetGlyph caches this painter result under the character and its
    /// FontColorArgb, and passes it back to the painter on later hits.
    /// </summary>
    public class Type3FontGraphics
    {
        private bool imageMask;

        private IContentElementList contentElements;

        private int fontColorArgb;

        private object type3FontData;

        internal int FontColorArgb
        {
            get
            {
                return this.fontColorArgb;
            }
            set
            {
                this.fontColorArgb = value;
            }
        }

        internal bool ImageMask
        {
            get
            {
                return this.imageMask;
            }
            set
            {
                this.imageMask = value;
            }
        }

        internal IContentElementList ContentElements
        {
            get
            {
                return this.contentElements;
            }
            set
            {
                this.contentElements = value;
            }
        }

        internal object Type3FontData
        {
            get
            {
                return this.type3FontData;
            }
            set
            {
                this.type3FontData = value;
            }
        }
    }
}
