using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
	/// <summary>
	/// Represents field wich specifies page number (index) of the assotiated with the field of the PdfLoadedPage or PdfNewPage class.
	/// It is used to specify destination page of the Table of Contents in this library.
	/// </summary>
	public class PdfDestinationPageNumberField : PdfPageNumberField
	{
		#region Fields

		/// <summary>
		/// Represents page which owns this field.
		/// </summary>
		private PdfNewPage page;

        private PdfPageWidget pageWidget;

		#endregion
        #region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDestinationPageNumberField"/> class.
		/// </summary>
		public PdfDestinationPageNumberField()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDestinationPageNumberField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		public PdfDestinationPageNumberField(PdfFontBase font) : base(font)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDestinationPageNumberField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="brush">The brush.</param>
		public PdfDestinationPageNumberField(PdfFontBase font, PdfBrush brush) : base(font, brush)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDestinationPageNumberField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="bounds">The bounds.</param>
		public PdfDestinationPageNumberField(PdfFontBase font, RectangleF bounds) : base(font, bounds)
		{}
		
		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets the PdfPageWidget.
		/// </summary>
		/// <exception cref="T:System.ArgumentNullException">PdfPageWidget is null</exception>
		public PdfPageWidget PageWidget
		{
			get
			{
				return this.pageWidget;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.pageWidget = value;
			}
		}

		/// <summary>
		/// Gets or sets the PdfPage.
		/// </summary>
		/// <exception cref="T:System.ArgumentNullException">PdfPage is null.</exception>
		public PdfNewPage Page
		{
			get
			{
				return this.page;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.page = value;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Overrides the <see cref="M:LanvoDex.AutomaticFields.PdfPageNumberField.GetValue"/> function.
		/// </summary>
		/// <param name="graphics"><see cref="LanvoDex.Graphics.PdfCanvas"/> that specifies the context of the drawn field.</param>
		/// <returns><see cref="System.String"/> wich stores the actual field's value.</returns>
		protected internal override string GetValue(PdfCanvas graphics)
		{
			// Check page widget.
			if (this.pageWidget != null)
			{
				// Return page index.
				return this.InternalLoadedGetValue(this.pageWidget);
			}
			else
			{
				// Return page index.
				return this.InternalGetValue(this.page);
			}
		}

		#endregion
	}
}
