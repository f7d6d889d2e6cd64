/*
 * Turns spreadsheet header and footer strings into text drawn on PDF page template elements, and
 * provides helpers for cell text layout. RenderHeaderFooter splits each section's string on '&'
 * and replaces each field code with a value from the sheet, the page counter, the clock or a .jpg
 * path. The tokens before each code go to BuildFontMap, which uses ParseFont and ParseColor to
 * build a font and color for DrawRichText. The pageIndex, settings and document fields are shared
 * with the rest of the partial class, and one field code advances pageIndex on every use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio;
using LanvoDex;
using LanvoDex.Graphics;
using System.IO;
using MellaRio.Converter;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;


namespace MellaRio.Converter
{
	public partial class ZalviTraer : IDisposable
	{

		/// <summary>
		/// When iSection is 0xff, a newline goes after every character so the text stacks
		/// vertically; other values return the content unchanged. For "abc", inserts at 1, 3 and 5
		/// give "a\nb\nc\n", and an empty string comes back empty.
		/// </summary>
		private string WrapText(string content, int iSection)
		{
			if (iSection != 0xff)
			{
				return content;
			}

			StringBuilder builder = new StringBuilder(content);
			int i = 0;
			int index = 1;
			int length = content.Length;
			while (i < length)
			{
				builder.Insert(index, '\n');
				i++;
				index += 2;
			}

			return builder.ToString();
		}

		/// <summary>
		/// Values up to 90 are negated and larger values have 90 subtracted, so 45 gives -45 and
		/// 135 gives 45.
		/// </summary>
		private int AdjustRotation(int width)
		{
			if (width <= 90)
			{
				return -width;
			}

			width -= 90;
			return width;
		}

		/// <summary>
		/// The format must contain at least one '"', because the text between the first two quote
		/// marks is used as "Name,Styles". Without a comma the face stays arial and the style stays
		/// regular. Style words match case-sensitively, so "Bold Italic" sets both flags.
		/// </summary>
		private Font ParseFont(string format, int pointSize)
		{
			string fontFaceName = "arial";
			FontStyle boldStyle = FontStyle.Regular;
			FontStyle italicStyle = FontStyle.Regular;
			int renderSize = pointSize;

			//New Font Name
			string newName = format.Split('"')[1];

			//Add Font Properties (Bold, Italic)
			string[] newFont = newName.Split(',');
			if (newFont.Length > 1)
			{
				fontFaceName = newFont[0];
				string[] sizeFont = newFont[1].Split(' ');
				foreach (string fs in sizeFont)
				{
					if (fs == "Bold")
						boldStyle = FontStyle.Bold;
					if (fs == "Italic")
						italicStyle = FontStyle.Italic;
				}
			}
			return new Font(fontFaceName, renderSize, boldStyle | italicStyle);
		}

		/// <summary>
		/// Here text is used as the font family name. The style flags are summed, which works
		/// because each FontStyle value is a distinct bit.
		/// </summary>
		private Font CreateCellFont(ExcelFont myFont, string text, int renderSize)
		{
			int fontStyle = (int)FontStyle.Regular;
			if (myFont.IsBold())
			{
				fontStyle += (int)FontStyle.Bold;
			}
			if (myFont.IsItalic())
			{
				fontStyle += (int)FontStyle.Italic;
			}
			if (myFont.UnderlineKind().ToString() == "FontUnderlineType.Single")
			{
				fontStyle += (int)FontStyle.Underline;
			}
			return new Font(text, renderSize, (FontStyle)fontStyle);
		}

		/// <summary>
		/// Character 0 is skipped, and hex pairs at offsets 1, 3 and 5 give red, green and blue, so
		/// "#FF8000" gives 255, 128, 0. Input of length 0 or 1 returns the default Color. Input of
		/// 2 to 6 characters throws from Substring.
		/// </summary>
		private Color ParseColor(string text)
		{
			Color col = new Color();

			if (text.Length > 1)
			{
				int red = int.Parse(text.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
				int green = int.Parse(text.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
				int blue = int.Parse(text.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
				col = Color.FromArgb(red, green, blue);
			}
			return col;
		}

		/// <summary>
		/// Only the last pair of the last inner dictionary is used. BuildFontMap always returns
		/// exactly one pair, so that pair decides the font and color. An empty map falls back to
		/// arial 12 with the default Color.
		/// </summary>
		private float DrawRichText(LanvoDex.PdfDocument pdf, Worksheet sheet, string text, PdfPageTemplateElement header, float left,
			Dictionary<int, Dictionary<Color, Font>> format, float y)
		{
			Font normalFont = new Font("arial", 12);
			Color normalColor = new Color();
			foreach (KeyValuePair<int, Dictionary<Color, Font>> item in format)
			{
				foreach (KeyValuePair<Color, Font> pair in item.Value)
				{
					normalColor = pair.Key;
					normalFont = pair.Value;
				}
			}
			header.Graphics.DrawString(text, new PdfTrueTypeFont(normalFont, settings.EmbedFonts), new PdfSolidBrush(normalColor), new PointF(left, y));
			// The next line starts one font size below this one, which lets RenderHeaderFooter
			// stack its pieces using the returned value.
			return y + normalFont.Size;
		}

		private void RenderHeaderFooter(Dictionary<string, string> pair, LanvoDex.PdfDocument pdf, Worksheet sheet, float width,
			PdfPageTemplateElement header, string filename, float y)
		{
			string[] field = null;
			string[] font = new string[10]; //font parsing
			string[] format = null;
			string val;
			string text;
			int fieldPos = 0;
			int fieldIndex;
			float left;
			float top;
			DateTime now = DateTime.Now;
			StringBuilder builder = new StringBuilder();
			Dictionary<int, Dictionary<Color, Font>> fontDir = new Dictionary<int, Dictionary<Color, Font>>();

			left = 0;

			// Each key sets the x position: Left is 0, Center is half the width and Right is the
			// full width.
			foreach (KeyValuePair<string, string> item in pair)
			{
				if (item.Key == "Left")
				{
					left = 0;
				}
				else if (item.Key == "Center")
				{
					left = width / 2;
				}
				else if (item.Key == "Right")
				{
					left = width;
				}

				field = item.Value.Split('&');
				fontDir = new Dictionary<int, Dictionary<Color, Font>>();
				// Token 0 is whatever came before the first '&', so the font tokens for a code
				// begin at index 1. After each code, fieldPos moves past it so the next code reads
				// only the tokens in between.
				fieldPos = 1; //0-position is reserved for the format
				top = 0;
				builder = new StringBuilder();

				for (int i = 0; i < field.Length; i++)
				{
					if ((val = field[i].Trim()) != null)
					{
						// The code table is built on the first call and then reused from
						// ConverterLookup for all later calls. A token counts as a code only when
						// its trimmed text equals a key exactly.
						if (ConverterLookup.NameIndex == null)
						{
							Dictionary<string, int> dicList = new Dictionary<string, int>(7);
							dicList.Add("A", 0);
							dicList.Add("Z", 1);
							dicList.Add("D", 2);
							dicList.Add("T", 3);
							dicList.Add("P", 4);
							dicList.Add("P+", 5);
							dicList.Add("P-", 6);
							ConverterLookup.NameIndex = dicList;
						}

						if (ConverterLookup.NameIndex.TryGetValue(val, out fieldIndex))
						{
							switch (fieldIndex)
							{
								case 0:
									//Sheet name
									Array.Copy(field, fieldPos, font, 0, i - fieldPos);
									fontDir = BuildFontMap(font, i - fieldPos);
									builder.Append(sheet.Name);
									fieldPos = i + 1;
									break;

								case 1:
									//Page number, then advance it
									Array.Copy(field, fieldPos, font, 0, i - fieldPos);
									fontDir = BuildFontMap(font, i - fieldPos);
									// Appends the current page counter and then increments it, so
									// each use of this code shows the next number.
									builder.Append(pageIndex++);
									fieldPos = i + 1;
									break;

								case 2:
									//Page number
									Array.Copy(field, fieldPos, font, 0, i - fieldPos);
									fontDir = BuildFontMap(font, i - fieldPos);
									builder.Append(pageIndex);
									fieldPos = i + 1;
									break;

								case 3:
									//Date
									Array.Copy(field, fieldPos, font, 0, i - fieldPos);
									fontDir = BuildFontMap(font, i - fieldPos);
									builder.Append(now.ToShortDateString());
									fieldPos = i + 1;
									break;

								case 4:
									//Time
									Array.Copy(field, fieldPos, font, 0, i - fieldPos);
									fontDir = BuildFontMap(font, i - fieldPos);
									builder.Append(now.ToShortTimeString());
									fieldPos = i + 1;
									break;

								case 5:
									//Picture
									if (field[i - 1] == "G")
									{
										format = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.jpg");
										Array.Copy(field, fieldPos, font, 0, i - fieldPos);
										fontDir = BuildFontMap(font, i - fieldPos);
										if (format.Length != 0)
										{
											builder.Append(format[0]);
										}
									}
									else
									{
										FileInfo[] filedetails = new DirectoryInfo(Directory.GetCurrentDirectory()).GetFiles("*.jpg");
										Array.Copy(field, fieldPos, font, 0, i - fieldPos);
										fontDir = BuildFontMap(font, i - fieldPos);
										if (filedetails.Length != 0)
										{
											builder.Append(filedetails[0].ToString());
										}
									}
									fieldPos = i + 1;
									break;

								case 6:
									// This case only replaces the x position with the layout
									// result. It does not move fieldPos, so the font tokens before
									// it are still read by the next code.
									left = LayoutHeaderFooter(sheet, document.PageSettings.Width, y, header, item.Key, filename);
									break;
							}
						}
					}
				}

				if (builder.Length != 0)
				{
					top = DrawRichText(pdf, sheet, builder.ToString(), header, left, fontDir, top);
				}

				// The token after the last '&' is drawn as trailing literal text if it is longer
				// than one character. A leading 'K' drops the first seven characters. A leading
				// quote drops everything through the last quote, so "\"Arial,Bold\"Hello" gives
				// "Hello".
				if (field[field.Length - 1].Length > 1)
				{
					text = field[field.Length - 1];
					if (text[0] == 'K')
					{
						text = text.Substring(7, text.Length - 7);
					}
					else if (text[0] == '"')
					{
						text = text.Substring(text.LastIndexOf('"') + 1);
					}
					Array.Copy(field, fieldPos, font, 0, field.Length - fieldPos);
					fontDir = BuildFontMap(font, field.Length - fieldPos);
					top = DrawRichText(pdf, sheet, text, header, left, fontDir, top);
				}
			}
		}


		//Parse the given font
		//The Dictionary returned maps 1 to the parsed color and font
		private Dictionary<int, Dictionary<Color, Font>> BuildFontMap(string[] text, int startPos)
		{
			Dictionary<int, Dictionary<Color, Font>> rval = new Dictionary<int, Dictionary<Color, Font>>();
			Dictionary<Color, Font> list = new Dictionary<Color, Font>();
			int height = 8;
			Font font = new Font("arial", height);
			string fontName = null;
			Color color = Color.FromArgb(255, 0, 0, 0);
			for (int i = 0; i < startPos; i++)
			{
				// Any two-character token is parsed as a point size, so "14" gives 14, and a
				// non-numeric pair throws FormatException. The size only takes effect when a
				// quoted font name is also present; otherwise the result stays arial 8.
				if (text[i].Length == 2) //Try to parse as an integer.
				{
					height = int.Parse(text[i].Trim(), System.Globalization.NumberStyles.Any);
				}
				if (text[i].Substring(0, 1) == "&")
				{
					color = ParseColor(text[i]);
				}
				if (text[i].IndexOf('"') == 0)
				{
					fontName = text[i];
				}
			}
			if (fontName != null)
			{
				font = ParseFont(fontName, height);
			}
			list.Add(color, font);
			rval.Add(1, list);
			return rval;
		}

		private PdfTextAlignment GetTextAlignment(IExtendedFormat theFormat, XlsRange range)
		{
			PdfTextAlignment align = PdfTextAlignment.Left;

			switch (theFormat.HorizontalAlignment)
			{
				// General alignment follows spreadsheet rules. Text stacked with rotation 0xff is
				// centered. Plain text and formulas that give a string, error or boolean go left.
				// Other values check their number format, and text formats go left while numbers
				// go right.
				case HorizontalAlignType.General:
					if (theFormat.Rotation == 0xff)
					{
						return PdfTextAlignment.Center;
					}
					if (!range.HasNumber)
					{
						if (!range.HasFormula)
						{
							return PdfTextAlignment.Left;
						}
						if (range.FormulaStringValue != null)
						{
							return PdfTextAlignment.Left;
						}
						if (range.HasFormulaErrorValue)
						{
							return PdfTextAlignment.Left;
						}
						if (range.HasFormulaBoolValue)
						{
							return PdfTextAlignment.Left;
						}
					}
					XlsWorkbook workbook = range.Worksheet.Workbook as XlsWorkbook;
					if (workbook.InnerFormats[theFormat.NumberFormatIndex].GetFormatType(range.NumberValue) == CellFormatType.Text)
					{
						return PdfTextAlignment.Left;
					}
					return PdfTextAlignment.Right;

				case HorizontalAlignType.Left:
				case HorizontalAlignType.Fill:
				case HorizontalAlignType.Justify:
					return PdfTextAlignment.Left;

				case HorizontalAlignType.Center:
				case HorizontalAlignType.CenterAcrossSelection:
					return PdfTextAlignment.Center;

				case HorizontalAlignType.Right:
					return PdfTextAlignment.Right;
			}
			return align;
		}

		private Rectangle GetCellBounds(Worksheet sheet, MergeCellsRecord.CellRange2 range, int topRow, int leftCol, PrefixSumTable rowSizes, PrefixSumTable colSizes)
		{
			// The top and left edges are cumulative sums of row and column sizes, minus the sums
			// before topRow and leftCol. This makes the rectangle relative to the first rendered
			// cell. Height and width sum the sizes across the merged span.
			int start = rowSizes.CumulativeSum(range.GetTop());
			int left = colSizes.CumulativeSum(range.GetLeft());

			start -= rowSizes.CumulativeSum(topRow - 1);
			left -= colSizes.CumulativeSum(leftCol - 1);

			int height = rowSizes.RangeSum(range.GetTop() + 1, range.GetBottom() + 1);
			int width = colSizes.RangeSum(range.GetLeft() + 1, range.GetRight() + 1);

			return new Rectangle(left, start, width, height);
		}

		private Point GetShapeLocation(IPictureShape pic)
		{
			int left = pic.Left;
			int top = pic.Top;

			return new Point(left, top);
		}

		/// <summary>
		/// MeasureString adds fixed padding. Subtracting the width of five X's (the 10-X width
		/// minus the 5-X width) from the 5-X width leaves only that padding, which is then scaled
		/// by 0.8. For example, 40 and 75 give (40 - 35) * 0.8 = 4.
		/// </summary>
		private float MeasureFontAscent(ExtendedFormat2 format)
		{
			using (Bitmap box = new Bitmap(1, 1))
			{
				Graphics graph = Graphics.FromImage(box);
				Font xFont = format.GetFont().GenerateNativeFont();

				string xS = new string('X', 5);
				string xSS = new string('X', 10);
				SizeF szWith = graph.MeasureString(xS, xFont);
				SizeF szWithW = graph.MeasureString(xSS, xFont);
				float dexcelw = szWithW.Width - szWith.Width;
				return (szWith.Width - dexcelw) * (float)0.8;
			}

		}
	}
}
