/*
 * Draws a field whose text can differ from one canvas to the next by keeping one template per
 * canvas. PerformDraw first lets the base measure the text when Bounds has no width or height,
 * then reads GetValue. For a canvas it has not seen, it creates, fills and places a new template.
 * For a canvas already cached, it resets and refills the stored template when the stored name
 * differs from the current text.
 */
using System.Drawing;
using System.Collections.Generic;
using LanvoDex.Graphics;


namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Base class for all PDF fields which can be multiple.
    /// </summary>
    public abstract class PdfMultipleValueField : PdfDynamicField
    {
        #region Fields

        /// <summary>
        /// Keyed by canvas, so a field drawn on many pages gets a separate template and text for
        /// each page's canvas.
        /// </summary>
        private Dictionary<PdfCanvas, CachedTemplate> m_locatedFieldPages = new Dictionary<PdfCanvas, CachedTemplate>();

        #endregion

        #region Constructors

        public PdfMultipleValueField()
            : base()
        {
        }
        public PdfMultipleValueField(PdfFontBase font)
            : base(font)
        {
        }
        public PdfMultipleValueField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
        }
        public PdfMultipleValueField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
        }

        #endregion

        #region Overrides

        protected internal override void PerformDraw(PdfCanvas graphics, PointF location, float scalingX, float scalingY)
        {
            base.PerformDraw(graphics, location, scalingX, scalingY);

            string value = GetValue(graphics);
            float width = 0;

            if (!m_locatedFieldPages.ContainsKey(graphics))
            {
                PdfTemplate template = new PdfTemplate(GetSize());
                m_locatedFieldPages[graphics] = new CachedTemplate(template, value);
                template.Graphics.DrawString(value, GetFont(), this.Pen, GetBrush(), new RectangleF(PointF.Empty, GetSize()),
                this.StringFormat);
                width = 0;

                // With right alignment the template is shifted left by its full width, so the
                // field's location marks the text's right edge; for example a field 50 wide at X
                // 300 is drawn from X 250.
                if (StringFormat != null && StringFormat.Alignment == PdfTextAlignment.Right)
                {
                    SizeF size = GetSize();
                    width = size.Width;
                }

                PointF drawLocation1 = new PointF(location.X + this.Location.X - width, location.Y + this.Location.Y);
                // The placed size is the template's size multiplied by scalingX and scalingY, so a
                // scaling of 1 keeps it unchanged.
                graphics.DrawTemplate(template, drawLocation1, new SizeF(template.Width * scalingX,
                    template.Height * scalingY));
            }
            else
            {
                CachedTemplate position = m_locatedFieldPages[graphics];
                if (position.GetName() != value)
                {
                    SizeF size = GetSize();
                    position.GetTemplate().Reset(size);
                    position.GetTemplate().Graphics.DrawString(value, GetFont(), this.Pen, GetBrush(), new RectangleF(PointF.Empty, size), this.StringFormat);
                }
            }

        }


        #endregion
    }
}
