using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
	/// <summary>
	/// Represents ability to display the name of the person 
	/// who created the document.
	/// </summary>
	public class PdfDocumentAuthorField : PdfSingleValueField
	{
		#region Ctor

		/// <summary>
		/// Initializes new instance of the <see cref="PdfDocumentAuthorField"/> class.
		/// </summary>
		public PdfDocumentAuthorField()
		{}

		/// <summary>
		/// Initializes new instance of the <see cref="PdfDocumentAuthorField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		public PdfDocumentAuthorField(PdfFontBase font) : base(font)
		{}

		/// <summary>
		/// Initializes new instance of the <see cref="PdfDocumentAuthorField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="brush">The brush.</param>
		public PdfDocumentAuthorField(PdfFontBase font, PdfBrush brush) : base(font, brush)
		{}

		/// <summary>
		/// Initializes new instance of the <see cref="PdfDocumentAuthorField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="bounds">The bounds.</param>
		public PdfDocumentAuthorField(PdfFontBase font, RectangleF bounds) : base(font, bounds)
		{}

		#endregion
		#region Overrides

		/// <summary>
		/// Overrides the <see cref="LanvoDex.AutomaticFields.PdfSingleValueField.GetValue"/> function.
		/// </summary>
		/// <param name="graphics"><see cref="PdfCanvas"/> that specifies the context of the drawn field.</param>
		/// <returns><see cref="String"/> wich stores the actual field's value.</returns>
		protected internal override string GetValue(PdfCanvas graphics)
		{
			// Value of field.
			string value;
			// Check page.
			if (graphics.Page is PdfNewPage)
			{
				// Page.
				PdfNewPage page = PdfDynamicField.GetNewPage(graphics);
				// Author name.
				value = page.Document.DocumentInformation.Author;
			}
			else if (graphics.Page is PdfPageWidget)
			{
				// Page.
				PdfPageWidget page = PdfDynamicField.GetPageWidget(graphics);
				// Author name.
				value = page.Document.DocumentInformation.Author;
			}
			else
			{
				// Empty field.
				value = null;
			}
			// Return author's name.
			return value;
		}

		#endregion
	}
}
