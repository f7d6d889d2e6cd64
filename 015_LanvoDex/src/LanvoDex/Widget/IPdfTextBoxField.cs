/*
 * Contract for a text box form field. It covers appearance (colors, border, font and alignment),
 * the text and its default value, and input options such as multiline, password and maximum
 * length. It also covers placement through bounds, location and size. Actions, Visible, Name and
 * Page are read-only here; every other member can be set.
 */
namespace LanvoDex.Widget
{
	public interface IPdfTextBoxField
	{
		LanvoDex.Graphics.PdfRGBColor BackColor
		{
			get;
			set;
		}

		LanvoDex.Graphics.PdfRGBColor ForeColor
		{
			get;
			set;
		}

		LanvoDex.Graphics.PdfTextAlignment TextAlignment
		{
			get;
			set;
		}

		LanvoDex.Fields.PdfHighlightMode HighlightMode
		{
			get;
			set;
		}

		string Text
		{
			get;
			set;
		}

		string DefaultValue
		{
			get;
			set;
		}

		bool SpellCheck
		{
			get;
			set;
		}

		bool InsertSpaces
		{
			get;
			set;
		}

		bool Multiline
		{
			get;
			set;
		}

		bool Password
		{
			get;
			set;
		}

		bool Scrollable
		{
			get;
			set;
		}

		int MaxLength
		{
			get;
			set;
		}

		LanvoDex.Actions.PdfFieldActions Actions
		{
			get;
		}

		/// <summary>
		/// Bounds, Location and Size are separate accessors here; the interface itself does not tie
		/// them together.
		/// </summary>
		System.Drawing.RectangleF Bounds
		{
			get;
			set;
		}

		System.Drawing.PointF Location
		{
			get;
			set;
		}

		System.Drawing.SizeF Size
		{
			get;
			set;
		}

		LanvoDex.Fields.PdfBorderStyle BorderStyle
		{
			get;
			set;
		}

		LanvoDex.Graphics.PdfRGBColor BorderColor
		{
			get;
			set;
		}

		float BorderWidth
		{
			get;
			set;
		}

		LanvoDex.Graphics.PdfFontBase Font
		{
			get;
			set;
		}

		bool Visible
		{
			get;
		}

		string Name
		{
			get;
		}

		string MappingName
		{
			get;
			set;
		}

		string ToolTip
		{
			get;
			set;
		}

		LanvoDex.PdfPageBase Page
		{
			get;
		}

		bool ReadOnly
		{
			get;
			set;
		}

		bool Required
		{
			get;
			set;
		}

		bool Export
		{
			get;
			set;
		}

		bool Flatten
		{
			get;
			set;
		}
	}
}
