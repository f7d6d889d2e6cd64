using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
	/// <summary>
	/// Represents 'page number field' of the PDF document.
	/// </summary>
	public class PdfPageNumberField : PdfMultipleNumberValueField
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageNumberField"/> class.
		/// </summary>
		public PdfPageNumberField()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageNumberField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		public PdfPageNumberField(PdfFontBase font) : base(font)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageNumberField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="brush">The brush.</param>
		public PdfPageNumberField(PdfFontBase font, PdfBrush brush) : base(font, brush)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageNumberField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="bounds">The bounds.</param>
		public PdfPageNumberField(PdfFontBase font, RectangleF bounds) : base(font, bounds)
		{}

		#endregion
		#region Overrides

		/// <summary>
		/// Overrides the <see cref="M:LanvoDex.AutomaticFields.PdfMultipleNumberValueField.GetValue"/> function.
		/// </summary>
		/// <param name="graphics"><see cref="LanvoDex.Graphics.PdfCanvas"/> that specifies the context of the drawn field.</param>
		/// <returns><see cref="System.String"/> wich stores the actual field's value.</returns>
		protected internal override string GetValue(PdfCanvas graphics)
		{
			// Value of the field.
			string value = null;
			// PdfNewPage
			if (graphics.Page is PdfNewPage)
			{
				// Cast page to pdf new page.
				PdfNewPage page = PdfDynamicField.GetNewPage(graphics);
				// Check section.
				if (page.Section.ownerDocument  is PdfLoadedDocument)
				{
					PdfLoadedDocument document = page.Section.ownerDocument as PdfLoadedDocument;
					// Check pages of the current document.
					for (int counter = 0, count = (page.Section.ownerDocument as PdfLoadedDocument).Pages.Count; counter < count; counter++)
					{
						// Cast to new page.
						PdfNewPage current = document.Pages[counter] as PdfNewPage;
						// Check page.Dictionary.
						if (current != null && current.Dictionary.Equals(graphics.Page.Dictionary))
						{
							// Calculate number of page.
							int number = counter + 1;
							value = number.ToString();
						}
					}
				}
				else
				{
					value = InternalGetValue(page);
				}
			}
			// PdfPageWidget
			else if (graphics.Page is PdfPageWidget)
			{
				// Cast.
				PdfPageWidget page = PdfDynamicField.GetPageWidget(graphics);
				// Set value.
				value = InternalLoadedGetValue(page);
			}
			// Return value.
			return value;
		}

		/// <summary>
		/// Gets value from new page.
		/// </summary>
		/// <param name="page">The page.</param>
		/// <returns>The value of field.</returns>
		protected string InternalGetValue(PdfNewPage page)
		{
			// Parent document.
			PdfDocumentBase document = page.Section.Parent.Document;
			// Page ordinal number in the document.
			int number = document.Pages.IndexOf(page) + 1;
			// Return formatted string.
			return NumberStyleFormatter.FormatNumber(number, this.NumberStyle);
		}

		/// <summary>
		/// Gets value for page widget.
		/// </summary>
		/// <param name="pageWidget">The page widget.</param>
		/// <returns>The value of field.</returns>
		protected string InternalLoadedGetValue(PdfPageWidget pageWidget)
		{
			// Cast document to pdf loaded document.
			PdfLoadedDocument document = pageWidget.Document  as PdfLoadedDocument;
			// Get index of page widget and increment it.
			int number = document.Pages.IndexOf(pageWidget)+1;
			// Return formatted string.
			return NumberStyleFormatter.FormatNumber(number, this.NumberStyle);
		}

		#endregion
	}
}
