using System;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Text layout settings for PdfCanvas.DrawString and the string layouter: alignment, line alignment,
    /// spacing, indents, wrapping and clipping. Written from its callers.
    /// </summary>
    public sealed class PdfStringFormat : ICloneable
    {
        private PdfTextAlignment alignment = PdfTextAlignment.Left;
        private PdfVerticalAlignment lineAlignment = PdfVerticalAlignment.Top;
        private PdfWordWrapType wordWrap = PdfWordWrapType.Word;
        private PdfSubSuperScript subSuperScript = PdfSubSuperScript.None;
        private float horizontalScalingFactor = 100f;
        private bool lineLimit = true;

        public PdfStringFormat()
        {
        }

        public PdfStringFormat(PdfTextAlignment alignment)
        {
            this.alignment = alignment;
        }

        public PdfStringFormat(PdfTextAlignment alignment, PdfVerticalAlignment lineAlignment) : this(alignment)
        {
            this.lineAlignment = lineAlignment;
        }

        public PdfTextAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        public PdfVerticalAlignment LineAlignment
        {
            get { return lineAlignment; }
            set { lineAlignment = value; }
        }

        public bool RightToLeft { get; set; }

        public float CharacterSpacing { get; set; }

        public float WordSpacing { get; set; }

        public float LineSpacing { get; set; }

        public bool ClipPath { get; set; }

        public PdfSubSuperScript SubSuperScript
        {
            get { return subSuperScript; }
            set { subSuperScript = value; }
        }

        public float ParagraphIndent { get; set; }

        public float FirstLineIndent { get; set; }

        /// <summary>When true (the default) only whole lines that fit the layout height are drawn.</summary>
        public bool LineLimit
        {
            get { return lineLimit; }
            set { lineLimit = value; }
        }

        public bool MeasureTrailingSpaces { get; set; }

        public bool NoClip { get; set; }

        public PdfWordWrapType WordWrap
        {
            get { return wordWrap; }
            set { wordWrap = value; }
        }

        /// <summary>Horizontal text scaling in percent (100 = unscaled).</summary>
        public float HorizontalScalingFactor
        {
            get { return horizontalScalingFactor; }
            set
            {
                if (value <= 0f)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                horizontalScalingFactor = value;
            }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
