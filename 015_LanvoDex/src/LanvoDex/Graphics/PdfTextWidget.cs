/*
 * Holds a string with a font, an optional pen, brush and string format, and draws it on a page
 * through a layout step. Two forms of the text are kept: m_text as stored, and m_textValue, which
 * passes through PdfFont.CodeString when the font is a PdfFont or no font is set, and otherwise
 * stays as it is. The Text and Font setters recompute m_textValue. The Draw overloads build a
 * bounds rectangle, wrap page, bounds and format in PdfLayoutParams and call Layout, which hands
 * the work to a TextWidgetLayouter, while DrawInternal renders Value at the canvas origin. A font
 * must be set before Layout or DrawInternal runs, or they throw.
 */
using System;
using System.Drawing;
using LanvoDex.General;

namespace LanvoDex.Graphics
{
    public class PdfTextWidget : PdfLayoutWidget
    {
        #region Fields

        long m_corruptionLevel;

        float m_corruptionScale;

        int[] m_corruptionBrighness;

        private PdfPen m_pen;

        private PdfBrush m_brush;

        private PdfFontBase m_font;

        string[] m_carriageReturns;

        /**
         * String representation of a Text.
         */
        private string m_text = string.Empty;

        /**
         * Text-value.
         */
        private string m_textValue = string.Empty;

        /// <summary>
        /// May stay null; it is passed unchanged to DrawString.
        /// </summary>
        private PdfStringFormat m_stringFormat;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves the text empty and font, pen, brush and format null, so Font must be assigned
        /// before drawing.
        /// </summary>
        public PdfTextWidget()
        {
        }

        /// <summary>
        /// Construction base text
        /// </summary>
        /// <param name="text">The value to be draw</param>
        public PdfTextWidget(string text)
        {
            if (text == null)
            {
                throw new System.ArgumentNullException("text");
            }
            // m_text keeps the raw string and m_textValue the coded form, the same result the Text
            // setter gives while no font is set.
            m_text = text;
            text = PdfFont.CodeString(text);
            m_textValue = text;
        }

        /// <summary>
        /// Construction base text
        /// </summary>
        /// <param name="text">The value to be draw</param>
        /// <param name="font">Text font</param>
        public PdfTextWidget(string text, PdfFontBase font)
        {
            if (text == null)
            {
                throw new System.ArgumentNullException("text");
            }
            if (font == null)
            {
                throw new System.ArgumentNullException("font");
            }
            // A TrueType font that is not Unicode, or a CJK standard font, keeps the text uncoded
            // at this step, and any other font codes it before it is stored.
            bool emeddedfontall = false;
            if (font is PdfTrueTypeFont)
            {
                if (!(font as PdfTrueTypeFont).Unicode)
                {
                    emeddedfontall = true;
                }
            }
            if (!((font is PdfCjkStandardFont) || emeddedfontall))
            {
                text = PdfFont.CodeString(text);
            }
            // For a PdfFont, m_textValue is CodeString applied to m_text, and for most fonts
            // m_text was already coded just above.
            m_text = text;
            m_font = font;
            if(m_font is PdfFont)
                m_textValue = PdfFont.CodeString(m_text);
            else
                m_textValue = m_text;
        }

        /// <summary>
        /// Construction base text
        /// </summary>
        /// <param name="text">The value to be draw</param>
        /// <param name="font">Text font</param>
        /// <param name="pen">pen</param>
        public PdfTextWidget(string text, PdfFontBase font, PdfPen pen)
            : this(text, font)
        {
            // The pen is set only after the two-argument constructor has checked and coded text
            // and font.
            m_pen = pen;
        }

        public PdfTextWidget(string text, PdfFontBase font, PdfBrush brush)
            : this(text, font)
        {
            m_brush = brush;
        }

        /// <summary>
        /// Chains through the pen constructor, so text and font are validated and coded before
        /// brush and format are stored.
        /// </summary>
        public PdfTextWidget(string text, PdfFontBase font, PdfPen pen, PdfBrush brush, PdfStringFormat format)
            : this(text, font, pen)
        {
            m_brush = brush;
            m_stringFormat = format;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text used in this element.
        /// </summary>
        public string Text
        {
            get
            {
                return this.m_text;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("text");
                }
                // With no font yet, the text is coded as for a PdfFont, and assigning Font later
                // recomputes m_textValue from m_text.
                if (m_font == null)
                {
                    m_textValue = PdfFont.CodeString(value);
                    m_text = value;
                    return;
                }
                if(m_font is PdfFont)
                {
                    m_textValue = PdfFont.CodeString(value);
                    m_text = value;
                    return;
                }
                // Any font that is not a PdfFont uses the text uncoded.
                m_textValue = value;
                m_text = value;
            }
        }

        /// <summary>
        /// The form of the text that DrawInternal passes to DrawString.
        /// </summary>
        internal string Value
        {
            get
            {
                return this.m_textValue;
            }
        }

        public PdfPen Pen
        {
            get
            {
                return this.m_pen;
            }
            set
            {
                m_pen = value;
            }
        }

        public PdfBrush Brush
        {
            get
            {
                return this.m_brush;
            }
            set
            {
                this.m_brush = value;
            }
        }

        /// <summary>
        /// Gets or sets the text font.
        /// </summary>
        public PdfFontBase Font
        {
            get
            {
                return this.m_font;
            }
            set
            {
                if (value == null)
                { 
                    throw new ArgumentNullException("font"); 
                }
                this.m_font = value;
                if (m_text == null)
                {
                    m_textValue = this.m_text;
                    return;
                }
                // Recomputes m_textValue from the stored m_text so that Value matches the type of
                // the new font.
                if (m_font is PdfFont)
                {
                    m_textValue = PdfFont.CodeString(m_text);
                }
                else
                {
                    m_textValue = m_text;
                }
            }
        }

        public PdfStringFormat StringFormat
        {
            get
            {
                return this.m_stringFormat;
            }
            set
            {
                m_stringFormat = value;
            }
        }

        #endregion

        #region Draw

        public PdfTextLayoutResult Draw(PdfNewPage page, System.Drawing.PointF location, PdfTextLayout format)
        {
            // The location becomes a zero-size bounds rectangle, so every overload ends in the
            // rectangle overload.
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);

            return Draw(page, bounds, format);
        }
        public PdfTextLayoutResult Draw(PdfNewPage page, System.Drawing.PointF location, float width, PdfTextLayout format)
        {
            // For example, location (10, 20) with width 200 gives bounds (10, 20, 200, 0), with
            // the height left at 0.
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location.X, location.Y, width, 0);
            return Draw(page, bounds, format);
        }
        public PdfTextLayoutResult Draw(PdfNewPage page, System.Drawing.RectangleF layoutRectangle, PdfTextLayout format)
        {
            if (page == null)
            {
                throw new System.ArgumentNullException("canvas");
            }

            PdfLayoutParams param = new PdfLayoutParams();
            param.Page = page;
            param.Bounds = layoutRectangle;
            // A null format is replaced by a new default PdfTextLayout, so the layouter always
            // receives one.
            param.Format = format != null ? format : new PdfTextLayout();

            PdfLayoutResult result = Layout(param);

            // Gives null if the layout result is not a PdfTextLayoutResult, since 'as' does not
            // throw.
            return result as PdfTextLayoutResult;
        }
        #endregion

        internal PdfBrush GetEffectiveBrush()
        {
            if (m_brush != null)
            {
                return m_brush;
            }

            // Without a brush the text is filled black, and the pen, which may be null, is passed
            // separately.
            return PdfBrushes.Black;
        }
        override protected void DrawInternal(PdfCanvas graphics)
        {

            if (graphics == null)
            {
                throw new System.ArgumentNullException("graphics");
            }

            if (Font == null)
            {
                throw new System.ArgumentNullException("Font");
            }

            // Draws at PointF.Empty, the point (0, 0) of the given canvas.
            graphics.DrawString(Value, Font, this.Pen, GetEffectiveBrush(), System.Drawing.PointF.Empty, StringFormat);
            
        }

        override protected PdfLayoutResult Layout(PdfLayoutParams param)
        {
            if (param == null)
            {
                throw new System.ArgumentNullException("param");
            }
            
            if (Font == null)
            {
                throw new System.ArgumentNullException("Font");
            }

            // The layouter receives this widget and does the layout work, and its result is cast
            // directly, so any other result type throws InvalidCastException.
            TextWidgetLayouter engine = new TextWidgetLayouter(this);

            PdfTextLayoutResult result = (PdfTextLayoutResult) engine.Layout(param);

            return result;
        }
    }
}
