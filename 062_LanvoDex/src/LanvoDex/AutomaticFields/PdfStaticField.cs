using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
	/// <summary>
	/// Provides base class fo the fields that are 'static fields' of the PDF document.
	/// </summary>
	public abstract class PdfStaticField : PdfAutomaticField
	{
		#region Fields

		/// <summary>
		/// Stores the template.
		/// </summary>
		private PdfTemplate template;

		/// <summary>
		/// Stores the list of canvases on which the field was drawn.
		/// </summary>
		private List<PdfCanvas> canvases = new List<PdfCanvas>();

		#endregion
        #region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfStaticField"/> class.
		/// </summary>
		public PdfStaticField()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfStaticField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		public PdfStaticField(PdfFontBase font) : base(font)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfStaticField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="brush">The brush.</param>
		public PdfStaticField(PdfFontBase font, PdfBrush brush) : base(font, brush)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfStaticField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="bounds">The bounds.</param>
		public PdfStaticField(PdfFontBase font, RectangleF bounds) : base(font, bounds)
		{}

		#endregion
        #region Helpers

        /// <summary>
        /// Overrides the <see cref="LanvoDex.AutomaticFields.PdfAutomaticField.PerformDraw"/> function.
        /// </summary>
        /// <param name="graphics"><see cref="LanvoDex.Graphics.PdfCanvas"/> that specifies the context of the drawn field.</param>
        /// <param name="location">The PointF that represents location of the field.</param>
        /// <param name="scalingX">Horizontal scalingX factor.</param>
        /// <param name="scalingY">Vertical scalingY factor.</param>
        protected internal override void PerformDraw(PdfCanvas graphics, PointF location, float scalingX, float scalingY)
        {
            // Call base class implementation.
            base.PerformDraw(graphics, location, scalingX, scalingY);
            // Get the real value.
            string value = this.GetValue(graphics);
            // Calculate location.
            PointF templateLocation = new PointF(
                location.X + this.Location.X,
                location.Y + this.Location.Y);
            // No template is stored.
            if (this.template == null)
            {
                // Create template.
                this.template = new PdfTemplate(this.GetSize());
                // Draw to template.
                this.template.Graphics.DrawString(
                    value,
                    this.GetFont(),
                    this.Pen,
                    this.GetBrush(),
                    new RectangleF(PointF.Empty, this.GetSize()),
                    this.StringFormat);
                 // Draw template.
                graphics.DrawTemplate(
                    this.template,
                    templateLocation,
                    new SizeF(
                        this.template.Width * scalingX,
                        this.template.Height * scalingY));
                this.canvases.Add(graphics);
            }
            // Template is stored, but not drawn on this canvas yet.
            else if (!this.canvases.Contains(graphics))
            {
                // Draw template.
                graphics.DrawTemplate(
                    this.template,
                    templateLocation,
                    new SizeF(
                        this.template.Width * scalingX,
                        this.template.Height * scalingY));
                this.canvases.Add(graphics);
            }
        }

        #endregion
    }
}
