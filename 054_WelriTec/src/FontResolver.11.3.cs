/*
 * Draws text runs and recolors images for the page layout, plus a few geometry helpers. Image
 * effects copy the source into a new bitmap through a GDI+ color matrix. DrawText picks its font
 * per call: a FontHandle drawn with LayoutRun when UsePsCoversion() is true, otherwise a GDI Font
 * and StringFormat drawn with the private DrawText overload. It then paints the background and
 * highlight, splits the text at context.SplitPositions, and draws each piece after the previous
 * one's returned offset. The shared isListActive flag changes measuring and font choice for the
 * first piece only, and DrawText clears it.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
internal partial class FontResolver : PageLayouter, System.IDisposable
{ 
	private Image ToGrayscale(Image image)
	{
		Bitmap bitmap = new Bitmap(image.Width, image.Height);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			// GDI+ multiplies a row vector by this matrix, so each input channel row adds its luma
			// weight (0.299 R, 0.587 G, 0.114 B) equally to the R, G and B outputs, giving gray.
			// Alpha passes through unchanged.
			float[][] newColorMatrix = new float[5][]
			{
				new float[5]
				{
					0.299f,
					0.299f,
					0.299f,
					0f,
					0f
				},
				new float[5]
				{
					0.587f,
					0.587f,
					0.587f,
					0f,
					0f
				},
				new float[5]
				{
					0.114f,
					0.114f,
					0.114f,
					0f,
					0f
				},
				new float[5]
				{
					0f,
					0f,
					0f,
					1f,
					0f
				},
				new float[5]
				{
					0f,
					0f,
					0f,
					0f,
					1f
				}
			};
			ColorMatrix newColor = new ColorMatrix(newColorMatrix);
			ImageAttributes imageAttr = new ImageAttributes();
			imageAttr.ClearColorMatrix();
			imageAttr.SetColorMatrix(newColor, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			// The white clear shows through wherever the source has transparent pixels.
			graphics.Clear(Color.White);
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, imageAttr);
			graphics.Dispose();
			imageAttr.Dispose();
		}
		return bitmap;
	}
	private Image ToTransparent(Image image)
	{
		Bitmap bitmap = new Bitmap(image.Width, image.Height);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.Clear(Color.White);
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			ColorMatrix colorMatrix = new ColorMatrix();
			// Halving alpha and drawing over the white fill makes the result a 50% blend of the
			// image with white, not a bitmap with transparent pixels.
			colorMatrix.Matrix33 = 0.5f;
			ImageAttributes imageAttr = new ImageAttributes();
			imageAttr.ClearColorMatrix();
			imageAttr.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, imageAttr);
			graphics.Dispose();
			imageAttr.Dispose();
		}
		return bitmap;
	}
	/// <summary>
	/// Returns a matrix that maps each color channel c to num*c + num2 and leaves alpha alone. num
	/// rises with amount: 2*amount below 0.5, 1.1*tan(pi*(amount-0.5))+1 up to 0.99, and 500 above
	/// that. Both formulas give 1 at amount 0.5. For example, amount 0.75 gives 1.1*tan(pi/4)+1 =
	/// 2.1, and shift 0.5 then gives num2 = 2.1*(-0.5)+0.5 = -0.55. With shift 0.5, channels are
	/// scaled about 0.5, which stays fixed.
	/// </summary>
	internal ColorMatrix BuildAdjustmentMatrix(float amount, float shift)
	{
		float num;
		if (amount < 0.5f)
		{
			num = 2f * amount;
		}
		else if (amount > 0.99f)
		{
			num = 500f;
		}
		else
		{
			num = Math.Min((float)(1.1f * (float)Math.Tan(Math.PI * (float)(amount - 0.5f))) + 1f, 500f);
		}
		float num2 = (float)(num * (float)(shift - 1f)) + shift;
		float[][] newColorMatrix = new float[5][]
		{
			new float[5]
			{
				num,
				0f,
				0f,
				0f,
				0f
			},
			new float[5]
			{
				0f,
				num,
				0f,
				0f,
				0f
			},
			new float[5]
			{
				0f,
				0f,
				num,
				0f,
				0f
			},
			new float[5]
			{
				0f,
				0f,
				0f,
				1f,
				0f
			},
			new float[5]
			{
				num2,
				num2,
				num2,
				0f,
				1f
			}
		};
		return new ColorMatrix(newColorMatrix);
	}
	/// <summary>
	/// Computes the standard product left × right of two 5×5 matrices, so result[row][col] is the
	/// sum over k of left[row][k]*right[k][col]. Under GDI+ row-vector convention, the product
	/// applies left first and then right. Both inputs must have at least 5 rows of 5 entries.
	/// </summary>
	private float[][] MultiplyMatrices(float[][] right, float[][] left)
	{
		float[][] result = new float[5][];
		for (int i = 0; i < 5; i++)
		{
			result[i] = new float[5];
		}
		// Each column of right is copied into this scratch array once and reused for all five
		// rows.
		float[] column = new float[5];
		for (int col = 0; col < 5; col++)
		{
			for (int k = 0; k < 5; k++)
			{
				column[k] = right[k][col];
			}
			for (int row = 0; row < 5; row++)
			{
				float[] rowValues = left[row];
				float sum = 0f;
				for (int k = 0; k < column.Length; k++)
				{
					sum += rowValues[k] * column[k];
				}
				result[row][col] = sum;
			}
		}
		return result;
	}
	internal void DrawText(string text, WelriTec.Formatting.CharacterFormat charFormat, WelriTec.Formatting.ParagraphFormat paraFormat, System.Drawing.RectangleF bounds, float backgroundWidth, DrawContext context)
	{
		DrawText(text, charFormat, paraFormat, bounds, backgroundWidth, context, CharCategory.Default);
	}
	/// <summary>
	/// Returns without drawing if text is null or bounds has zero height. The run's wrapped-measure
	/// flag, character spacing and scaling are copied into context before any measuring, because
	/// the later measure and draw calls receive context.
	/// </summary>
	internal void DrawText(string text, WelriTec.Formatting.CharacterFormat charFormat, WelriTec.Formatting.ParagraphFormat paraFormat, System.Drawing.RectangleF bounds, float backgroundWidth, DrawContext context, CharCategory category)
	{
		if (text == null)
		{
			return;
		}
		if (bounds.Height == 0f)
		{
			return;
		}
		float offset = 0f;
		RunProperties runProperties = ((CharacterFormatWrapper)charFormat).GetRunProperties() as RunProperties;
		context.UseWrappedMeasure = runProperties.UseWrappedMeasure();
		context.CharacterSpacing = runProperties.GetCharacterSpacing();
		context.Scaling = runProperties.GetScaling();
		_ = context.LineOffset;
		Font font = null;
		StringFormat stringFormat = null;
		Color textColor = Color.Black;
		FontHandle fontHandle = null;
		if (UsePsCoversion())
		{
			if (isListActive)
			{
				fontHandle = MeasureFormatInMode(charFormat, category);
			}
			else
			{
				RectangleF rangeBounds = bounds;
				fontHandle = MeasureRangeFormat(CurrentRange, charFormat, ref rangeBounds);
			}
		}
		else
		{
			if (isListActive)
			{
				font = CreateFontForRun(charFormat, category);
			}
			else
			{
				RectangleF rangeBounds = bounds;
				font = LoadFontForRangeFormat(CurrentRange, charFormat, ref rangeBounds);
			}
			stringFormat = CreateStringFormat(charFormat);
			// For hyperlink ranges, the string format comes from the paragraph style's character
			// format rather than the run's own.
			if (IsHyperlinkRange(CurrentRange) && CurrentParagraph != null && CurrentParagraph.ParaStyle != null)
			{
				stringFormat = CreateStringFormat(CurrentParagraph.ParaStyle.CharacterFormat);
			}
		}
		textColor = ResolveTextColor(charFormat);
		float fillHeight = bounds.Height;
		float fillTop = bounds.Y;
		// The fill area sits inside the paragraph's top and bottom borders. For example, Y 10,
		// height 20, top border 1 and bottom border 2 give fillTop 11 and fillHeight 17.
		if (paraFormat != null)
		{
			fillHeight = bounds.Height - paraFormat.Borders.Bottom.LineWidth - paraFormat.Borders.Top.LineWidth;
			fillTop = bounds.Y + paraFormat.Borders.Top.LineWidth;
		}
		Color textBackgroundColor = charFormat.TextBackgroundColor;
		if (!textBackgroundColor.IsEmpty && charFormat.HasKey(9))
		{
			// The background fill spans backgroundWidth, whereas the highlight below spans
			// bounds.Width.
			FillRectangle(charFormat.TextBackgroundColor, new System.Drawing.RectangleF(bounds.X, fillTop, backgroundWidth, fillHeight));
		}
		if (charFormat.HighlightColor != Color.Empty && charFormat.HasKey(20))
		{
			Color highlightColor = charFormat.HighlightColor;
			// Green and Gold are replaced with explicit ARGB values, and a color whose Name is
			// empty falls back to mid gray.
			if (highlightColor == Color.Green)
			{
				highlightColor = Color.FromArgb(255, 0, 255, 0);
			}
			if (highlightColor == Color.Gold)
			{
				highlightColor = Color.FromArgb(255, 128, 128, 0);
			}
			if (highlightColor.Name == "")
			{
				highlightColor = Color.FromArgb(255, 128, 128, 128);
			}
			FillRectangle(highlightColor, new System.Drawing.RectangleF(bounds.X, fillTop, bounds.Width, fillHeight));
		}
		string[] segments = SplitText(text, context);
		// Each piece starts at the previous piece's X plus the offset its draw call returned, and
		// its width shrinks by that offset. A null piece ends the whole call, because SplitText
		// can leave trailing entries null.
		for (int index = 0; index < segments.Length; index++)
		{
			text = segments[index];
			if (text == null)
			{
				return;
			}
			bool hasMore = index != segments.Length - 1;
			bounds = new System.Drawing.RectangleF(bounds.X + offset, bounds.Y, bounds.Width - offset, bounds.Height);
			// The soft hyphen (U+00AD) and U+001E are removed, and U+0016 becomes a space, before
			// measuring and drawing.
			text = text.Replace('\u001e'.ToString(), "");
			text = text.Replace('\u00ad'.ToString(), "");
			text = text.Replace('\u0016', ' ');
			if (runProperties.IsAllCaps())
			{
				text = text.ToUpper();
			}
			// This runs on the first piece only, since isListActive is cleared at the end of each
			// pass. It replaces the width with the measured text width, using the wrapped measure
			// when the run requests it.
			if (isListActive)
			{
				if (runProperties.UseWrappedMeasure())
				{
					if (UsePsCoversion())
					{
						bounds.Width = MeasureText(text, fontHandle, (StringFormat)null, true).Width;
					}
					else
					{
						bounds.Width = MeasureTextWrapped(text, font, (StringFormat)null, true).Width;
					}
				}
				else if (UsePsCoversion())
				{
					bounds.Width = MeasureText(text, fontHandle, (StringFormat)null).Width;
				}
				else
				{
					bounds.Width = MeasureTextWithFont(text, font, (StringFormat)null).Width;
				}
			}
			// Emboss and engrave draw a black copy shifted 0.2 down-right or up-left before the
			// real text. The main draw below overwrites their offset.
			if (charFormat.Emboss)
			{
				if (UsePsCoversion())
				{
					offset = LayoutRun(text, context, fontHandle, Color.Black, new System.Drawing.RectangleF(bounds.X + 0.2f, bounds.Y + 0.2f, bounds.Width, bounds.Height), stringFormat, hasMore);
				}
				else
				{
					offset = DrawText(text, context, font, Color.Black, new System.Drawing.RectangleF(bounds.X + 0.2f, bounds.Y + 0.2f, bounds.Width, bounds.Height), stringFormat, hasMore);
				}
			}
			if (charFormat.Engrave)
			{
				if (UsePsCoversion())
				{
					offset = LayoutRun(text, context, fontHandle, Color.Black, new System.Drawing.RectangleF(bounds.X - 0.2f, bounds.Y - 0.2f, bounds.Width, bounds.Height), stringFormat, hasMore);
				}
				else
				{
					offset = DrawText(text, context, font, Color.Black, new System.Drawing.RectangleF(bounds.X - 0.2f, bounds.Y - 0.2f, bounds.Width, bounds.Height), stringFormat, hasMore);
				}
			}
			// Bookmarked empty text is drawn as an empty string, so the draw call still runs and
			// returns an offset.
			if (IsBookmarkedEmpty(text))
			{
				if (UsePsCoversion())
				{
					offset = LayoutRun("", context, fontHandle, textColor, bounds, stringFormat, hasMore);
				}
				else
				{
					offset = DrawText("", context, font, textColor, bounds, stringFormat, hasMore);
				}
			}
			else if (UsePsCoversion())
			{
				offset = LayoutRun(text, context, fontHandle, textColor, bounds, stringFormat, hasMore);
			}
			else
			{
				offset = DrawText(text, context, font, textColor, bounds, stringFormat, hasMore);
			}
			isListActive = false;
		}
	}
	/// <summary>
	/// Cuts text at the indices in SplitPositions into Count+1 pieces. For example, "abcdef" with
	/// positions 2 and 4 gives "ab", "cd", "ef". A position at or past the second-to-last
	/// character, or equal to the current start, stops early: one character at start goes into the
	/// current entry and the rest into the next one. For example, "abc" with position 2 gives "a",
	/// "bc". Any later entries stay null.
	/// </summary>
	private string[] SplitText(string text, DrawContext context)
	{
		if (context.SplitPositions == null)
		{
			return new string[1] { text };
		}
		string[] array = new string[context.SplitPositions.Count + 1];
		if (context.SplitPositions.Count <= 0)
		{
			array[0] = text;
			return array;
		}
		int start = 0;
		int count = context.SplitPositions.Count;
		for (int i = 0; i < count; i++)
		{
			MatchPosition position = context.SplitPositions[i];
			if (position.GetIndex() >= text.Length - 1 || position.GetIndex() == start)
			{
				array[i] = text.Substring(start, 1);
				start++;
				array[i + 1] = text.Substring(start);
				return array;
			}
			array[i] = text.Substring(start, position.GetIndex() - start);
			start = position.GetIndex();
			if (i == count - 1)
			{
				array[i + 1] = text.Substring(start);
			}
		}
		return array;
	}
	/// <summary>
	/// Returns true only for opaque white, with all four components at 255.
	/// </summary>
	private bool IsFullyOpaque(Color color)
	{
		return color.A == 255 && color.B == 255 && color.R == 255 && color.G == 255;
	}
	private void Flush()
	{
	}
	/// <summary>
	/// Moves X and Y+offsetY down to a multiple of 0.75 when the remainder, rounded to two
	/// decimals, exceeds 0.02. If the first subtraction still leaves a remainder of 0.03 or more,
	/// 0.75 more is taken off. The rectangle grows so that its right edge stays at bounds.X + width
	/// and its bottom edge at bounds.Y + bounds.Height. For example, X 10 has remainder 0.25, so it
	/// snaps to 9.75 and width grows by 0.25.
	/// </summary>
	private RectangleF SnapRectangleToGrid(RectangleF bounds, float width, float offsetY)
	{
		float num = bounds.X;
		float num2 = bounds.Y + offsetY;
		if (num % 0.75 != 0.0 && Math.Round(num % 0.75, 2) > 0.02)
		{
			float snappedX = (float)(num - Math.Round(num % 0.75, 2));
			if (snappedX % 0.75 < 0.03)
			{
				num = (float)Math.Round(num - Math.Round(num % 0.75, 2), 2);
			}
			else
			{
				num = (float)Math.Round(num - Math.Round(num % 0.75, 2) - 0.75, 2);
			}
		}
		if (num2 % 0.75 != 0.0 && Math.Round(num2 % 0.75, 2) > 0.02)
		{
			float snappedY = (float)(num2 - Math.Round(num2 % 0.75, 2));
			if (snappedY % 0.75 < 0.03)
			{
				num2 = (float)Math.Round(num2 - Math.Round(num2 % 0.75, 2), 2);
			}
			else
			{
				num2 = (float)Math.Round(num2 - Math.Round(num2 % 0.75, 2) - 0.75, 2);
			}
		}
		width += bounds.X - num;
		float height = bounds.Height + bounds.Y - num2;
		return new RectangleF(num, num2, width, height);
	}
	/// <summary>
	/// Requires element to be a ParagraphBase whose paragraph lies in a TableCell. The cell's left
	/// and right paddings and margins are subtracted from its layout width. Where cell spacing is
	/// positive, twice the spacing is added back on each side. For example, width 100, paddings 5
	/// each, margins 0 and spacing 2 give 100 - 1 - 1 = 98.
	/// </summary>
	private float GetCellInnerWidth(DocumentObject element)
	{
		TableCell tableCell = (element as ParagraphBase).OwnerParagraph.OwnerTextBody as TableCell;
		float num = 0f;
		if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
		{
			num = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
		}
		float layoutWidth = tableCell.LayoutWidth;
		float num2 = (float)(((LayoutItem2)tableCell).GetBoxInfo().GetPaddings().GetLeft() + ((LayoutItem2)tableCell).GetBoxInfo().GetMargins().GetLeft() - num);
		float num3 = (float)(((LayoutItem2)tableCell).GetBoxInfo().GetPaddings().GetRight() + ((LayoutItem2)tableCell).GetBoxInfo().GetMargins().GetRight() - num);
		layoutWidth = layoutWidth - num2 - num3;
		return layoutWidth;
	}
}
