/*
 * Holds the drawing settings for list markers: font, brush, pen, string format and alignment, each
 * stored as given with no checks.
 */
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Lists
{
	
	public abstract class PdfMarkerBase
	{
		private PdfFontBase font;
		private PdfBrush brush;
		private PdfPen pen;
		private PdfStringFormat stringFormat;
		private PdfListMarkerAlignment alignment;


		public PdfFontBase Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;
			}
		}
	
		public PdfBrush Brush
		{
			get
			{
				return this.brush;
			}
			set
			{
				this.brush = value;
			}
		}

		public PdfPen Pen
		{
			get
			{
				return this.pen;
			}
			set
			{
				pen = value;
			}
		}

		
		public PdfStringFormat StringFormat
		{
			get
			{
				return this.stringFormat;
			}
			set
			{
				this.stringFormat = value;
			}
		}

		
		public PdfListMarkerAlignment Alignment
		{
			get
			{
				return this.alignment;
			}
			set
			{
				this.alignment = value;
			}
		}

		/// <summary>
		/// True only for Right alignment; any other alignment value counts as left-to-right.
		/// </summary>
		internal bool RightToLeft
		{
			get
			{
				return this.Alignment == PdfListMarkerAlignment.Right;
			}
		}

		/// <summary>
		/// Protected, so instances come only from derived marker types.
		/// </summary>
		protected PdfMarkerBase()
		{
        }
	}
}
