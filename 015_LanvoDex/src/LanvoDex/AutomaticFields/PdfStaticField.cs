using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Represents Static field
    /// </summary>
    public abstract class PdfStaticField : PdfAutomaticField
    {
        #region Fields

        private PdfTemplate fieldTemplate;

        private List<PdfCanvas> templates = new List<PdfCanvas>();

        #endregion

        #region Constructor

        /// <summary>
        /// Represents static field
        /// </summary>
        public PdfStaticField()
        {

        }

        /// <summary>
        /// Represents static field
        /// </summary>
        /// <param name="font">Special font for static field</param>
        public PdfStaticField(PdfFontBase font)
            : base(font)
        {

        }

        /// <summary>
        /// Represents static field
        /// </summary>
        /// <param name="font">Special font for static field</param>
        /// <param name="brush">Special brush</param>
        public PdfStaticField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {

        }

        /// <summary>
        /// Represents static field
        /// </summary>
        /// <param name="font">Special font for static field</param>
        /// <param name="bounds">Bounds for static field</param>
        public PdfStaticField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {

        }

        #endregion

        #region Override methods

        /// <summary>
        /// Return value of current automatic field
        /// </summary>
        /// <param name="graphics">The graphic context where the field will be drawn</param>
        /// <param name="location">The position of the drawing field</param>
        /// <param name="scalingX"> X scaling factor of the current field</param>
        /// <param name="scalingY">Y scaling factor of the current field</param>
        protected internal override void PerformDraw(PdfCanvas graphics, PointF location, float scalingX, float scalingY)
        {
            PointF point;
            string value;
            base.PerformDraw(graphics, location, scalingX, scalingY);
            value = GetValue(graphics);
            point = new PointF(location.X + Location.X, location.Y + Location.Y);
            if (fieldTemplate == null)
            {
                fieldTemplate = new PdfTemplate(GetSize());
                fieldTemplate.Graphics.DrawString(value, GetFont(), Pen, GetBrush(), new RectangleF(PointF.Empty, GetSize()), StringFormat);
                graphics.DrawTemplate(fieldTemplate, point, new SizeF(fieldTemplate.Width * scalingX, fieldTemplate.Height * scalingY));
                templates.Add(graphics);
            }
            else
            {
                if (!templates.Contains(graphics))
                {
                    graphics.DrawTemplate(fieldTemplate, point, new SizeF(fieldTemplate.Width * scalingX, fieldTemplate.Height * scalingY));
                    templates.Add(graphics);
                }
            }
        }

        #endregion
    }
}
