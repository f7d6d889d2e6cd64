/*
 * Turns a requested font name, size and style into a cached ResolvedFont, and provides drawing
 * helpers for text alignment, border pens, the space left inside a table cell, and image
 * downscaling. Font requests enter through ResolveFontRun, which strips "bold" or "italic"
 * suffixes into style flags. They then pass through CreateFontForName to GetOrCacheFont, which
 * owns the shared font cache and builds fonts with FontBuilder. The document's substitution table
 * is consulted only when the builder returns a different face than the one asked for.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Web;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;


	internal partial class FontResolver : DocumentPaginator, IDisposable
	{
		private ResolvedFont ResolveFontRun(string strAltFont, float fltSize, FontStyle fltStyle, CharacterFormat characterFormat)
		{
			// Matching uses the lowercased copy, while slicing uses the original string so the
			// extracted name keeps its casing; for example "Arial-Bold" gives "Arial-", then
			// "Arial", with Bold added to the style.
			string text = strAltFont.ToLower();
			// A name that is exactly "italic" or "bold" maps to the default face, and no style
			// flag is added here.
			if (text == "italic")
			{
				return this.CreateFontForName("Times New Roman", fltSize, fltStyle, characterFormat);
			}
			if (text == "bold")
			{
				return this.CreateFontForName("Times New Roman", fltSize, fltStyle, characterFormat);
			}
			string strFontName;
			// Bold is tested before italic, so "Arial Bold Italic" adds only Bold and resolves
			// "Arial"; the full original name is passed as the retry name.
			if (text.Contains("bold"))
			{
				fltStyle |= FontStyle.Bold;
				strFontName = strAltFont.Substring(0, text.IndexOf("bold")).Trim();
				// Only one punctuation character is removed from each end, after trimming.
				if (strFontName.Length > 0 && char.IsPunctuation(strFontName[strFontName.Length - 1]))
				{
					strFontName = strFontName.Substring(0, strFontName.Length - 1);
				}
				if (strFontName.Length > 0 && char.IsPunctuation(strFontName[0]))
				{
					strFontName = strFontName.Substring(1, strFontName.Length - 1);
				}
				return this.GetOrCacheFont(strFontName, strAltFont, fltSize, fltStyle);
			}
			if (text.Contains("italic"))
			{
				fltStyle |= FontStyle.Italic;
				strFontName = strAltFont.Substring(0, text.IndexOf("italic")).Trim();
				if (strFontName.Length > 0 && char.IsPunctuation(strFontName[strFontName.Length - 1]))
				{
					strFontName = strFontName.Substring(0, strFontName.Length - 1);
				}
				if (strFontName.Length > 0 && char.IsPunctuation(strFontName[0]))
				{
					strFontName = strFontName.Substring(1, strFontName.Length - 1);
				}
				return this.GetOrCacheFont(strFontName, strAltFont, fltSize, fltStyle);
			}
			ResolvedFont font;
			if (!string.IsNullOrEmpty(strAltFont))
			{
				font = this.CreateFontForName(strAltFont, fltSize, fltStyle, characterFormat);
			}
			else
			{
				font = this.CreateFontForName("Times New Roman", fltSize, fltStyle, characterFormat);
			}
			// Substitution runs only on this plain path, never for names carrying a bold or italic
			// suffix.
			this.ApplyFontSubstitution(characterFormat, strAltFont, ref font);
			return font;
		}

		private void ApplyFontSubstitution(CharacterFormat characterFormat, string text, ref ResolvedFont font)
		{
			// Replacement happens only when the requested name has a table entry and the resolved
			// face differs from it; the resolved font's size and style carry over.
			if (characterFormat.Document != null && characterFormat.Document.FontSubstitutionTable.ContainsKey(text) && text != font.GetName())
			{
				font = this.CreateFontForName(characterFormat.Document.FontSubstitutionTable[text], font.GetSize(), font.GetStyle(), characterFormat);
			}
		}

		private ResolvedFont CreateFontForName(string strAltFont, float fltSize, FontStyle fltStyle, CharacterFormat characterFormat)
		{
			return this.GetOrCacheFont(strAltFont, strAltFont, fltSize, fltStyle);
		}

		private ResolvedFont GetOrCacheFont(string strAltFont, string strName, float fltSize, FontStyle fltStyle)
		{
			// The lookup key comes from the requested name, but the entry is stored under the
			// resolved name's key. A request that resolved to another face is therefore filed
			// under that face.
			string key = this.BuildFontKey(strAltFont, fltSize, fltStyle);
			if (this.GetFontCache().ContainsKey(key))
			{
				return this.GetFontCache()[key];
			}
			ResolvedFont result = this.CreateFont(strAltFont, fltSize, fltStyle);
			string lowerName = strAltFont.ToLower();
			// If the builder returned a differently named face, one retry is made with strName,
			// provided it is non-empty and differs from strAltFont.
			if (result.GetName().ToLower() == "italic" || !result.GetName().ToLower().Equals(lowerName))
			{
				if (!string.IsNullOrEmpty(strName) && !strAltFont.Equals(strName))
				{
					result = this.CreateFont(strName, fltSize, fltStyle);
					lowerName = strName.ToLower();
				}
			}
			if (result.GetName().ToLower() == "bold" || !result.GetName().ToLower().Equals(lowerName))
			{
				if (this.GetStyleTable().Count > 0)
				{
					string resourceName = !string.IsNullOrEmpty(strName) ? strName : strAltFont;
					// The styled key joins the lowercased name with the style suffix, and it is
					// tried before the bare lowercased name.
					string styledKey = resourceName.ToLower() + this.GetStyleSuffix(fltStyle);
					if (this.GetStyleTable().ContainsKey(styledKey))
					{
						FontResource resource = this.GetStyleTable()[styledKey];
						_ = resource.FontCollection;
					}
					else if (this.GetStyleTable().ContainsKey(resourceName.ToLower()))
					{
						FontResource resource2 = this.GetStyleTable()[resourceName.ToLower()];
						_ = resource2.FontCollection;
					}
				}
			}
			key = this.BuildFontKey(result.GetName(), fltSize, fltStyle);
			// The duplicate check keeps Add from throwing when two requests resolve to the same
			// face, size and style.
			if (!this.GetFontCache().ContainsKey(key))
			{
				this.GetFontCache().Add(key, result);
			}
			return result;
		}

		private ResolvedFont CreateFont(string strAltFont, float fltSize, FontStyle fltStyle)
		{
			return new FontBuilder(strAltFont, fltSize, fltStyle).Build();
		}

		private ResolvedFont CreateFontFromFont(Font font)
		{
			// Both name arguments are the same, so the retry branch in GetOrCacheFont never fires
			// for this path.
			return this.GetOrCacheFont(font.Name, font.Name, font.Size, font.Style);
		}

		private string GetFontName(CharacterFormat format, FontTypeHint typeHint)
		{
			// With no format, the fixed default face is returned; hints other than EastAsia and
			// ComplexScript keep FontName.
			if (format == null)
			{
				return "Times New Roman";
			}
			string result = format.FontName;
			switch (typeHint)
			{
			case FontTypeHint.EastAsia:
				result = format.FontNameFarEast;
				break;
			case FontTypeHint.ComplexScript:
				result = format.FontNameBidi;
				break;
			}
			return result;
		}

		private string GetFontNameFromInfo(CharacterFormatAdapter fontFormatInfo, FontTypeHint typeHint)
		{
			if (fontFormatInfo == null)
			{
				return fontFormatInfo.tag;
			}
			string result = fontFormatInfo.GetFontName();
			switch (typeHint)
			{
			case FontTypeHint.EastAsia:
				result = fontFormatInfo.GetFontNameFarEast();
				break;
			case FontTypeHint.ComplexScript:
				result = fontFormatInfo.GetFontNameBidi();
				break;
			}
			return result;
		}

		private StringAlignment GetLineAlignment(ParagraphFormat paraFormat)
		{
			// Right maps to Far, Center to Center, and every other alignment, justified included,
			// to Near.
			StringAlignment result = StringAlignment.Near;
			if (paraFormat.HorizontalAlignment != HorizontalAlignment.Right)
			{
				if (paraFormat.HorizontalAlignment == HorizontalAlignment.Center)
				{
					result = StringAlignment.Center;
				}
			}
			else
			{
				result = StringAlignment.Far;
			}
			return result;
		}

		private Pen CreateBorderPen(Border border)
		{
			Color color = Color.Black;
			// Empty colors and colors whose ARGB value is zero both fall back to black.
			if (!border.Color.IsEmpty && border.Color.ToArgb() != 0)
			{
				color = border.Color;
			}
			Pen pen = new Pen(color, border.LineWidth);
			switch (border.BorderType)
			{
			case BorderStyle.Double:
				// Double borders get a width of at least 1.5, split into two 30% bands around a
				// 40% gap.
				pen.Width = ((pen.Width < 1.5f) ? 1.5f : pen.Width);
				pen.CompoundArray = new float[]
				{
					0f,
					0.3f,
					0.7f,
					1f
				};
				break;
			case BorderStyle.Triple:
				// Triple borders use a fixed width of 1.5, drawn as two 10% bands with an 80% gap.
				pen.Width = 1.5f;
				pen.CompoundArray = new float[]
				{
					0f,
					0.1f,
					0.9f,
					1f
				};
				break;
			case BorderStyle.Dot:
				// Dash pattern entries are multiples of the pen width.
				pen.DashPattern = new float[]
				{
					1f,
					2f
				};
				break;
			case BorderStyle.DashLargeGap:
				pen.DashPattern = new float[]
				{
					3f,
					5f
				};
				break;
			case BorderStyle.DashSmallGap:
				pen.DashPattern = new float[]
				{
					3f,
					3f
				};
				break;
			case BorderStyle.DotDash:
				pen.DashPattern = new float[]
				{
					4f,
					3f,
					1f,
					3f
				};
				break;
			case BorderStyle.DotDotDash:
				pen.DashPattern = new float[]
				{
					8f,
					3f,
					1f,
					3f,
					1f,
					3f
				};
				break;
			case BorderStyle.Inset:
				pen.Alignment = PenAlignment.Inset;
				break;
			case BorderStyle.Outset:
				pen.Alignment = PenAlignment.Outset;
				break;
			}
			// Square caps are applied to every style, so segments extend to the corners.
			pen.StartCap = LineCap.Square;
			pen.EndCap = LineCap.Square;
			return pen;
		}

		/// <summary>
		/// Expects docObj to sit in a paragraph inside a table cell, reached directly or through
		/// inline or block content controls. The result starts from the cell's layout size,
		/// subtracts the cell's paired edge ranges (each pair reduced by positive cell spacing),
		/// and then subtracts the paragraph's side ranges and indents.
		/// </summary>
		internal float GetAvailableHeight(DocumentObject docObj)
		{
			Paragraph paragraph;
			if (docObj.Owner is SDTInlineContent)
			{
				paragraph = (docObj.Owner as SDTInlineContent).OwnerParagraph;
			}
			else
			{
				paragraph = docObj.Owner as Paragraph;
			}
			TableCell tableCell;
			if (paragraph.Owner is SDTContent)
			{
				tableCell = (paragraph.Owner as SDTContent).GetOwnerTableCell();
			}
			else
			{
				tableCell = paragraph.OwnerTextBody as TableCell;
			}
			CellLayout cellProperties = ((IHasIdentity)tableCell).Identity() as CellLayout;
			float cellSpacing = 0f;
			if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
			{
				cellSpacing = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx;
			}
			float num = cellProperties.LayoutHeight;
			WelriTec.CellFormat2 cellFormat = ((IHasIdentity)tableCell).Identity();
			float left = (float)(cellFormat.StartRange().GetLeft() + cellFormat.EndRange().GetLeft() - cellSpacing);
			float right = (float)(cellFormat.StartRange().GetRight() + cellFormat.EndRange().GetRight() - cellSpacing);
			float top = (float)(cellFormat.StartRange().GetTop() + cellFormat.EndRange().GetTop() - cellSpacing);
			float bottom = (float)(cellFormat.StartRange().GetBottom() + cellFormat.EndRange().GetBottom() - cellSpacing);
			num = num - left - right;
			// For a text range in a cell not laid out top to bottom, the value is replaced by the
			// cell offset minus the top and bottom amounts, discarding the width computed above.
			if (tableCell.CellFormat.TextDirection != TextDirection.TopToBottom && docObj is TextRange)
			{
				num = (float)(((IHasIdentity)tableCell).Identity() as CellLayoutInfo).Offset() - top - bottom;
			}
			ParagraphLayoutInfo layoutInfo = ((IHasIdentity)paragraph).Identity() as ParagraphLayoutInfo;
			// Split paragraphs also lose their indent offset.
			if (layoutInfo.IsSplit())
			{
				num -= (float)(layoutInfo.EndRange().GetLeft() + layoutInfo.EndRange().GetRight() + layoutInfo.IndentOffset + layoutInfo.GetFirstLineIndent());
			}
			else
			{
				num -= (float)(layoutInfo.EndRange().GetLeft() + layoutInfo.EndRange().GetRight() + layoutInfo.GetFirstLineIndent());
			}
			return num;
		}

		private Image ScaleImage(Image oldImage, float width, float height)
		{
			// The image is returned unchanged when it already fits both limits or when PS
			// conversion is on.
			if (oldImage.Width <= width && oldImage.Height <= height)
			{
				return oldImage;
			}
			if (this.GetUsePsConversion())
			{
				return oldImage;
			}
			int width2 = oldImage.Width;
			int height2 = oldImage.Height;
			int x = 0;
			int y = 0;
			int x2 = 0;
			int y2 = 0;
			// Target sizes are truncated and clamped to at least 1. For example, a 400×300 image
			// with limits 200.7×100 becomes a 200×100 bitmap, because aspect ratio is not
			// preserved.
			int width3 = (int)width;
			int height3 = (int)height;
			if (width3 <= 0)
			{
				width3 = 1;
			}
			if (height3 <= 0)
			{
				height3 = 1;
			}
			// The 24-bit format has no alpha, so any transparency is flattened onto the white
			// cleared background.
			Bitmap bitmap = new Bitmap(width3, height3, PixelFormat.Format24bppRgb);
			bitmap.SetResolution(oldImage.HorizontalResolution, oldImage.VerticalResolution);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.White);
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(oldImage, new Rectangle(x2, y2, width3, height3), new Rectangle(x, y, width2, height2), GraphicsUnit.Pixel);
			}
			return bitmap;
		}
	}
