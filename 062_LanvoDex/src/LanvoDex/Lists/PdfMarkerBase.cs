using LanvoDex.Graphics;

namespace LanvoDex.Lists
{
	/// <summary>
	/// Represents a list entry marker.
	/// </summary>
	public abstract class PdfMarkerBase
	{
		#region Fields

		PdfFontBase font = null;
		PdfBrush brush = null;
		PdfPen pen = null;
		PdfStringFormat format = null;
		PdfListMarkerAlignment alignment = PdfListMarkerAlignment.Left;

		#endregion

		#region Constructors

		protected PdfMarkerBase()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a font for this <see cref="PdfMarkerBase"/>.
		/// </summary>
		public PdfFontBase Font
		{
			get { return font; }
			set { font = value; }
		}

		/// <summary>
		/// Gets the brush.
		/// </summary>
		/// <value>The brush.</value>
		public PdfBrush Brush
		{
			get { return brush; }
			set { brush = value; }
		}

		/// <summary>
		/// Gets the pen.
		/// </summary>
		/// <value>The pen.</value>
		public PdfPen Pen
		{
			get { return pen; }
			set { pen = value; }
		}

		/// <summary>
		/// Gets or sets the string format.
		/// </summary>
		/// <value>The string format.</value>
		public PdfStringFormat StringFormat
		{
			get
			{
				return format;
			}
			set
			{
				format = value;
			}
		}

		/// <summary>
		/// Gets or sets the alignment.
		/// </summary>
		/// <value>The alignment.</value>
		public PdfListMarkerAlignment Alignment
		{
			get { return alignment; }
			set { alignment = value; }
		}

		internal bool RightToLeft
		{
			get
			{
				return this.alignment == PdfListMarkerAlignment.Right;
			}
		}

		#endregion
	}
}
