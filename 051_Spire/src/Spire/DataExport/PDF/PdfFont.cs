// PDF font description and font tables of the export library (no folder holds them), written from
// the PDF writers' calls: a resource name, a size, one of the 14 standard fonts and an encoding.
using System;
using System.Drawing;

namespace Spire.DataExport.PDF
{
	internal class PdfFont : ICloneable
	{
		private string fontName = "F1";

		private float size = 10f;

		private PdfFontName pdfFontName = PdfFontName.Helvetica;

		private PdfFontEncoding encoding = PdfFontEncoding.WinAnsiEncoding;

		private Font customFont;

		public string FontName
		{
			get { return fontName; }
			set { fontName = value; }
		}

		public float Size
		{
			get { return size; }
			set { size = value; }
		}

		public PdfFontName PdfFontName
		{
			get { return pdfFontName; }
			set { pdfFontName = value; }
		}

		public PdfFontEncoding Encoding
		{
			get { return encoding; }
			set { encoding = value; }
		}

		public Font CustomFont
		{
			get { return customFont; }
			set { customFont = value; }
		}

		public bool AllowCustomFont
		{
			get { return customFont != null; }
		}

		public int ReturnFontLength()
		{
			return FontTables.FontBaseWidths.Length;
		}

		public float GetWidth(int index)
		{
			return FontTables.FontBaseWidths[index] * (customFont == null ? size : customFont.Size) / 1000f;
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	internal static class FontTables
	{
		public static readonly string[] PdfFontStringName = new string[]
		{
			"Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique",
			"Courier", "Courier-Bold", "Courier-Oblique", "Courier-BoldOblique",
			"Times-Roman", "Times-Bold", "Times-Italic", "Times-BoldItalic",
			"Symbol", "ZapfDingbats"
		};

		public static readonly string[] PdfEncodingStringName = new string[]
		{
			"StandardEncoding", "WinAnsiEncoding", "MacRomanEncoding", "PDFDocEncoding"
		};

		// Widths of the characters 32..255 in thousandths of the font size (a flat average width).
		public static readonly int[] FontBaseWidths = CreateWidths();

		private static int[] CreateWidths()
		{
			int[] widths = new int[224];
			for (int i = 0; i < widths.Length; i++)
			{
				widths[i] = 556;
			}
			return widths;
		}
	}

	internal static class PdfFontTables
	{
		public static readonly string[] PdfFontStringName = FontTables.PdfFontStringName;

		public static readonly string[] PdfEncodingStringName = FontTables.PdfEncodingStringName;
	}

	internal class PageMargins
	{
		public int Left;

		public int Bottom;

		public int Right;

		public int Top;
	}
}
