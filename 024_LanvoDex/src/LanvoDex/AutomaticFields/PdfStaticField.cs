using System;
using System.Collections.Generic;
using System.Linq;

using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// The base class for all static automatic fields that draws its value once into template and then draws it
    /// on each other occurrences.
    /// </summary>
    public abstract class PdfStaticField : PdfAutomaticField
    {
        #region Fields (2)

        PdfTemplate m_template;
        List<PdfCanvas> m_canvases = new List<PdfCanvas>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStaticField"/> class.
        /// </summary>
        public PdfStaticField()
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStaticField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        public PdfStaticField(PdfFontBase font)
            : base(font)
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStaticField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="brush">A <see cref="PdfBrush"/>.</param>
        public PdfStaticField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            // no ocde
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStaticField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="bounds">The <see cref="RectangleF"/>that represents the bounds of the field. </param>
        public PdfStaticField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
            // no code
        }

        #endregion

        #region Overrides (1)

        // Protected Methods (1) 

        /// <summary>
        /// Performs the drawing of the <see cref="PdfAutomaticField"/> on the specified graphics.
        /// </summary>
        /// <param name="graphics">The <see cref="PdfCanvas"/> that will be used to draw the <see cref="PdfAutomaticField"/>.</param>
        /// <param name="location">A <see cref="Point"/>.</param>
        /// <param name="scalingX">The x-coordinate scaling factor.</param>
        /// <param name="scalingY">The y-coordinate scaling factor.</param>
        protected internal override void PerformDraw(PdfCanvas graphics, PointF location, float scalingX, float scalingY)
        {
            base.PerformDraw(graphics, location, scalingX, scalingY);
            string value = this.GetValue(graphics);
            PointF point = new PointF(location.X + this.Location.X, location.Y + this.Location.Y);
            if (m_template == null)
            {
                m_template = new PdfTemplate(GetSize());

                m_template.Graphics.DrawString(value, GetFont(), Pen, GetBrush(), new RectangleF(PointF.Empty, GetSize()), this.StringFormat);
                graphics.DrawTemplate(m_template, point, new SizeF(m_template.Width * scalingX, m_template.Height * scalingY));
                m_canvases.Add(graphics);
            }
            else if (!m_canvases.Contains(graphics))
            {
                graphics.DrawTemplate(m_template, point, new SizeF(m_template.Width * scalingX, m_template.Height * scalingY));
                m_canvases.Add(graphics);
            }
        }

        #endregion Methods
    }
}
