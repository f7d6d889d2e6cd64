using System;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Base of the public fonts (standard, TrueType, CJK): the size, style and metrics the text
    /// layouter and the canvas read, the measuring calls, and the font dictionary the page resources
    /// hold (written from the callers: PdfCanvas, PdfStringLayouter, PdfResources, PdfPageBase fonts).
    /// </summary>
    public abstract class PdfFontBase : IPdfWrapper
    {
        internal const float CharSizeMultiplier = 0.001f;

        private float size;
        private PdfFontStyle style;
        private TextRunMetrics metrics;
        private PdfObject fontInternal;
        private string internalFontName;

        protected PdfFontBase(float size)
        {
            this.size = size;
        }

        protected PdfFontBase(float size, PdfFontStyle style)
        {
            this.size = size;
            this.style = style;
        }

        public string Name
        {
            get { return metrics == null || metrics.FontFamily == null ? string.Empty : metrics.FontFamily; }
        }

        public float Size
        {
            get { return size; }
            internal set
            {
                size = value;
                if (metrics != null)
                {
                    metrics.FontSize = value;
                }
            }
        }

        /// <summary>The line height of the font at its size.</summary>
        public float Height
        {
            get { return Metrics.GetLineHeight(null); }
        }

        public PdfFontStyle Style
        {
            get { return style; }
            internal set { style = value; }
        }

        public bool Bold
        {
            get { return (style & PdfFontStyle.Bold) != 0; }
        }

        public bool Italic
        {
            get { return (style & PdfFontStyle.Italic) != 0; }
        }

        public bool Strikeout
        {
            get { return (style & PdfFontStyle.Strikeout) != 0; }
        }

        public bool Underline
        {
            get { return (style & PdfFontStyle.Underline) != 0; }
        }

        internal TextRunMetrics Metrics
        {
            get { return metrics; }
            set { metrics = value; }
        }

        /// <summary>The font dictionary written into the page resources.</summary>
        internal PdfObject FontInternal
        {
            get { return fontInternal; }
            set { fontInternal = value; }
        }

        /// <summary>The resource name of a font read back from a loaded page.</summary>
        internal string InternalFontName
        {
            get { return internalFontName; }
            set { internalFontName = value; }
        }

        /// <summary>Bold drawn by stroking the glyph outlines (set by the converters when the face has no bold).</summary>
        internal bool IsSimulateBold { get; set; }

        /// <summary>Whether the font has a glyph for every character of the line.</summary>
        internal virtual bool GetLineInFont(string line)
        {
            return true;
        }

        PdfObject IPdfWrapper.Element
        {
            get { return fontInternal; }
        }

        public SizeF MeasureString(string text)
        {
            return MeasureString(text, null);
        }

        public SizeF MeasureString(string text, PdfStringFormat format)
        {
            int charactersFitted;
            int linesFilled;
            return MeasureString(text, format, out charactersFitted, out linesFilled);
        }

        public SizeF MeasureString(string text, PdfStringFormat format, out int charactersFitted, out int linesFilled)
        {
            return MeasureString(text, SizeF.Empty, format, out charactersFitted, out linesFilled);
        }

        public SizeF MeasureString(string text, float width)
        {
            return MeasureString(text, width, null);
        }

        public SizeF MeasureString(string text, float width, PdfStringFormat format)
        {
            int charactersFitted;
            int linesFilled;
            return MeasureString(text, width, format, out charactersFitted, out linesFilled);
        }

        public SizeF MeasureString(string text, float width, PdfStringFormat format, out int charactersFitted, out int linesFilled)
        {
            return MeasureString(text, new SizeF(width, 0f), format, out charactersFitted, out linesFilled);
        }

        public SizeF MeasureString(string text, SizeF layoutArea)
        {
            return MeasureString(text, layoutArea, null);
        }

        public SizeF MeasureString(string text, SizeF layoutArea, PdfStringFormat format)
        {
            int charactersFitted;
            int linesFilled;
            return MeasureString(text, layoutArea, format, out charactersFitted, out linesFilled);
        }

        public SizeF MeasureString(string text, SizeF layoutArea, PdfStringFormat format, out int charactersFitted, out int linesFilled)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            PdfStringLayouter layouter = new PdfStringLayouter();
            PdfStringLayoutResult result = layouter.Layout(text, this, format, layoutArea);
            charactersFitted = result.Remainder == null ? text.Length : text.Length - result.Remainder.Length;
            linesFilled = result.Empty ? 0 : result.LineCount;
            return result.ActualSize;
        }

        /// <summary>Width of one character at the font size.</summary>
        protected internal abstract float GetCharWidth(char charCode, PdfStringFormat format);

        /// <summary>Width of a line at the font size, with the spacing of the format.</summary>
        protected internal abstract float GetLineWidth(string line, PdfStringFormat format);

        /// <summary>Whether the two fonts write the same font dictionary.</summary>
        internal abstract bool EqualsToFont(PdfFontBase font);

        internal float GetLineWidth(string line)
        {
            return GetLineWidth(line, null);
        }

        internal float GetCharWidth(char charCode)
        {
            return GetCharWidth(charCode, null);
        }

        /// <summary>Adds the character and word spacing and the horizontal scaling of the format to a line width.</summary>
        protected float ApplyFormatSettings(string line, PdfStringFormat format, float width)
        {
            float result = width;
            if (format != null && width > 0f)
            {
                if (format.CharacterSpacing != 0f)
                {
                    result += (line.Length - 1) * format.CharacterSpacing;
                }
                if (format.WordSpacing != 0f)
                {
                    int spaces = 0;
                    foreach (char c in line)
                    {
                        if (c == ' ')
                        {
                            spaces++;
                        }
                    }
                    result += spaces * format.WordSpacing;
                }
                if (format.HorizontalScalingFactor != 0f && format.HorizontalScalingFactor != 100f)
                {
                    result = result * format.HorizontalScalingFactor / 100f;
                }
            }
            return result;
        }

        internal static PdfFontStyle ToPdfStyle(FontStyle style)
        {
            PdfFontStyle result = PdfFontStyle.Regular;
            if ((style & FontStyle.Bold) != 0)
            {
                result |= PdfFontStyle.Bold;
            }
            if ((style & FontStyle.Italic) != 0)
            {
                result |= PdfFontStyle.Italic;
            }
            if ((style & FontStyle.Underline) != 0)
            {
                result |= PdfFontStyle.Underline;
            }
            if ((style & FontStyle.Strikeout) != 0)
            {
                result |= PdfFontStyle.Strikeout;
            }
            return result;
        }
    }
}
