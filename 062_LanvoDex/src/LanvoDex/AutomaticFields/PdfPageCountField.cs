using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
	/// <summary>
	/// Represents 'Total page count field' of the PDF document.
	/// </summary>
	public class PdfPageCountField : PdfSingleValueField
	{
		#region Fields

		/// <summary>
		/// Stores the value of NumberStyle property.
		/// </summary>
		private PdfNumberStyle numberStyle = PdfNumberStyle.Numeric;

		#endregion
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageCountField"/> class.
		/// </summary>
		public PdfPageCountField()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageCountField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		public PdfPageCountField(PdfFontBase font) : base(font)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageCountField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="brush">The brush.</param>
		public PdfPageCountField(PdfFontBase font, PdfBrush brush) : base(font, brush)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageCountField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="bounds">The bounds.</param>
		public PdfPageCountField(PdfFontBase font, RectangleF bounds) : base(font, bounds)
		{}

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets the page number style.
		/// </summary>
		public PdfNumberStyle NumberStyle
		{
			get
			{
				return this.numberStyle;
			}
			set
			{
				this.numberStyle = value;
			}
		}

		#endregion
		#region Overrides

		/// <summary>
		/// Overrides the <see cref="LanvoDex.AutomaticFields.PdfSingleValueField.GetValue"/> function.
		/// </summary>
		/// <param name="graphics">The graphics.</param>
		/// <returns>String value.</returns>
		protected internal override string GetValue(PdfCanvas graphics)
		{
			string result = null;
			// PdfNewPage
			if (graphics.Page is PdfNewPage)
			{
				// Cast page to new page.
				PdfNewPage page = PdfDynamicField.GetNewPage(graphics);
				// Check section owner.
				if (page.Section.ownerDocument is PdfLoadedDocument)
				{
					// Count of pages.
					int count = (page.Section.ownerDocument as PdfLoadedDocument).Pages.Count;
					result = count.ToString();
				}
				else
				{
					// Parent.
					PdfDocumentBase document = page.Section.Parent.Document;
					// Count of pages.
					int count = document.Pages.Count;
					result = NumberStyleFormatter.FormatNumber(count, this.NumberStyle);
				}
			}
			// PdfPageWidget
			else if (graphics.Page is PdfPageWidget)
			{
				// Cast page to page widget.
				PdfPageWidget page = PdfDynamicField.GetPageWidget(graphics);
				// Cast document.
				PdfLoadedDocument document = page.Document as PdfLoadedDocument;
				// Count of pages.
				int count = document.Pages.Count;
				result = NumberStyleFormatter.FormatNumber(count, this.NumberStyle);
			}
			return result;
		}

		#endregion
	}
}
