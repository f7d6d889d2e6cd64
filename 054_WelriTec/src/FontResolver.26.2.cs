/*
 * Places a picture watermark on a page by computing the X and Y of its drawing rectangle from the
 * picture's wrapping style, origin, alignment and position offsets. Only X and Y are rewritten, so
 * the incoming Width and Height pass through unchanged. The picture's drawn size is its Width and
 * Height scaled by WidthScale and HeightScale as percentages. The layout's page setup supplies
 * page size and margins, and the parity of eir() picks between mirrored placements for the inside,
 * outside, inner and outer variants.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
	/// <summary>
	/// RectangleF is a struct, so bounds is a local copy and the caller only sees the placement
	/// through the returned value. Any origin or alignment with no matching case leaves that
	/// coordinate as it came in.
	/// </summary>
	private RectangleF CalculateWatermarkBounds(PictureWatermark watermark, RectangleF bounds, DocumentLayout layout)
	{
		// Inline wrapping ignores origin and alignment and centres the scaled picture inside the
		// incoming bounds on both axes.
		switch (watermark.WordPicture.TextWrappingStyle)
		{
		case TextWrappingStyle.Inline:
			// Example: bounds X 72 and Width 468, picture Width 200 at WidthScale 50 gives a drawn
			// width of 100, so X = 72 + 234 - 50 = 256.
			bounds.X += bounds.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
			bounds.Y += bounds.Height / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
			break;
		default:
		{
			// Fetched once and shared by every non-inline branch below, horizontal and vertical.
			PageSetup pageSetup = layout.PageSetup();
			switch (watermark.WordPicture.HorizontalOrigin)
			{
			// Margin and Column share one placement: None and Left measure from the left margin,
			// while Center and Right are taken relative to the incoming bounds rather than the
			// page width.
			case HorizontalOrigin.Margin:
			case HorizontalOrigin.Column:
				switch (watermark.WordPicture.HorizontalAlignment)
				{
				case ShapeHorizontalAlignment.None:
					// Example: left margin 72 and HorizontalPosition 36 give X 108.
					bounds.X = pageSetup.Margins.Left + watermark.WordPicture.HorizontalPosition;
					break;
				case ShapeHorizontalAlignment.Left:
					bounds.X = pageSetup.Margins.Left;
					break;
				case ShapeHorizontalAlignment.Center:
					bounds.X += bounds.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
					break;
				case ShapeHorizontalAlignment.Right:
					// Puts the picture's right edge on bounds.Right.
					bounds.X = bounds.Right - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
					break;
				case ShapeHorizontalAlignment.Inside:
					// When eir() % 2 is not 1 the picture goes to the right edge, otherwise to the
					// left margin; Outside below swaps the two.
					if (eir() % 2 != 1)
					{
						bounds.X = bounds.Right - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
					}
					else
					{
						bounds.X = pageSetup.Margins.Left;
					}
					break;
				case ShapeHorizontalAlignment.Outside:
					if (eir() % 2 != 1)
					{
						bounds.X = pageSetup.Margins.Left;
					}
					else
					{
						bounds.X = bounds.Right - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
					}
					break;
				}
				break;
			// Page origin measures from the page edge at 0 and the full page width, ignoring both
			// margins and bounds.
			case HorizontalOrigin.Page:
				switch (watermark.WordPicture.HorizontalAlignment)
				{
				case ShapeHorizontalAlignment.None:
					bounds.X = watermark.WordPicture.HorizontalPosition;
					break;
				case ShapeHorizontalAlignment.Left:
					bounds.X = 0f;
					break;
				case ShapeHorizontalAlignment.Center:
					// Example: page width 612 and drawn width 100 give X = 306 - 50 = 256.
					bounds.X = pageSetup.PageSize.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
					break;
				case ShapeHorizontalAlignment.Right:
					bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
					break;
				case ShapeHorizontalAlignment.Inside:
					if (eir() % 2 != 1)
					{
						bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
					}
					else
					{
						bounds.X = 0f;
					}
					break;
				case ShapeHorizontalAlignment.Outside:
					if (eir() % 2 != 1)
					{
						bounds.X = 0f;
					}
					else
					{
						bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
					}
					break;
				}
				break;
			// The left margin area runs from 0 to Margins.Left; Inside and Outside have no case
			// here, so X stays as passed in.
			case HorizontalOrigin.LeftMarginArea:
				switch (watermark.WordPicture.HorizontalAlignment)
				{
				case ShapeHorizontalAlignment.None:
					bounds.X = watermark.WordPicture.HorizontalPosition;
					break;
				case ShapeHorizontalAlignment.Left:
					bounds.X = 0f;
					break;
				case ShapeHorizontalAlignment.Center:
					// Example: left margin 72 and drawn width 40 give X = 36 - 20 = 16.
					bounds.X = pageSetup.Margins.Left / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
					break;
				case ShapeHorizontalAlignment.Right:
					bounds.X = pageSetup.Margins.Left - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
					break;
				}
				break;
			// bounds.Right serves as the left edge of the right margin area, while Right alignment
			// uses the page width as the right edge.
			case HorizontalOrigin.RightMarginArea:
				switch (watermark.WordPicture.HorizontalAlignment)
				{
				case ShapeHorizontalAlignment.None:
					bounds.X = bounds.Right + watermark.WordPicture.HorizontalPosition;
					break;
				case ShapeHorizontalAlignment.Left:
					bounds.X = bounds.Right;
					break;
				case ShapeHorizontalAlignment.Center:
					bounds.X = bounds.Right + (pageSetup.Margins.Right / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f);
					break;
				case ShapeHorizontalAlignment.Right:
					bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
					break;
				}
				break;
			// When eir() % 2 is not 1 this uses the right margin area formulas, otherwise the left
			// margin area formulas; OuterMarginArea below makes the opposite choice.
			case HorizontalOrigin.InnerMarginArea:
				if (eir() % 2 != 1)
				{
					switch (watermark.WordPicture.HorizontalAlignment)
					{
					case ShapeHorizontalAlignment.None:
						bounds.X = bounds.Right + watermark.WordPicture.HorizontalPosition;
						break;
					case ShapeHorizontalAlignment.Left:
						bounds.X = bounds.Right;
						break;
					case ShapeHorizontalAlignment.Center:
						bounds.X = bounds.Right + (pageSetup.Margins.Right / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f);
						break;
					case ShapeHorizontalAlignment.Right:
						bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
						break;
					}
				}
				else
				{
					switch (watermark.WordPicture.HorizontalAlignment)
					{
					case ShapeHorizontalAlignment.None:
						bounds.X = watermark.WordPicture.HorizontalPosition;
						break;
					case ShapeHorizontalAlignment.Left:
						bounds.X = 0f;
						break;
					case ShapeHorizontalAlignment.Center:
						bounds.X = pageSetup.Margins.Left / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
						break;
					case ShapeHorizontalAlignment.Right:
						bounds.X = pageSetup.Margins.Left - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
						break;
					}
				}
				break;
			case HorizontalOrigin.OuterMarginArea:
				if (eir() % 2 != 1)
				{
					switch (watermark.WordPicture.HorizontalAlignment)
					{
					case ShapeHorizontalAlignment.None:
						bounds.X = watermark.WordPicture.HorizontalPosition;
						break;
					case ShapeHorizontalAlignment.Left:
						bounds.X = 0f;
						break;
					case ShapeHorizontalAlignment.Center:
						bounds.X = pageSetup.Margins.Left / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
						break;
					case ShapeHorizontalAlignment.Right:
						bounds.X = pageSetup.Margins.Left - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
						break;
					}
				}
				else
				{
					switch (watermark.WordPicture.HorizontalAlignment)
					{
					case ShapeHorizontalAlignment.None:
						bounds.X = bounds.Right + watermark.WordPicture.HorizontalPosition;
						break;
					case ShapeHorizontalAlignment.Left:
						bounds.X = bounds.Right;
						break;
					case ShapeHorizontalAlignment.Center:
						bounds.X = bounds.Right + (pageSetup.Margins.Right / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f);
						break;
					case ShapeHorizontalAlignment.Right:
						bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
						break;
					}
				}
				break;
			// Character origin centres horizontally within bounds, the same as Inline.
			case HorizontalOrigin.Character:
				bounds.X += bounds.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
				break;
			}
			// Each vertical reference takes the larger of the layout value and the page margin.
			// Example: top margin 72 and GetMaxTableBottom 150 give topMargin 150.
			float topMargin = Math.Max(layout.GetMaxTableBottom(), pageSetup.Margins.Top);
			// bottomMargin is a distance up from the page bottom, so PageSize.Height -
			// bottomMargin is where the bottom area starts; height 792 and bottomMargin 72 give
			// 720.
			float bottomMargin = Math.Max(layout.GetRemainingHeight(), pageSetup.Margins.Bottom);
			switch (watermark.WordPicture.VerticalOrigin)
			{
			case VerticalOrigin.Margin:
				switch (watermark.WordPicture.VerticalAlignment)
				{
				case ShapeVerticalAlignment.None:
					bounds.Y = topMargin + watermark.WordPicture.VerticalPosition;
					break;
				case ShapeVerticalAlignment.Top:
					bounds.Y = topMargin;
					break;
				case ShapeVerticalAlignment.Center:
					// Example: topMargin 72, page height 792, bottomMargin 72 and drawn height 100
					// give Y = 36 + (360 - 50) = 346.
					bounds.Y = topMargin / 2f + ((pageSetup.PageSize.Height - bottomMargin) / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f);
					break;
				case ShapeVerticalAlignment.Bottom:
					// Puts the picture's bottom edge at the top of the bottom area.
					bounds.Y = pageSetup.PageSize.Height - bottomMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					break;
				case ShapeVerticalAlignment.Inside:
					// For eir() % 2 of 1, Inside puts the picture at topMargin and Outside at the
					// bottom; for 0 the two swap.
					if (eir() % 2 != 0)
					{
						bounds.Y = topMargin;
					}
					else
					{
						bounds.Y = pageSetup.PageSize.Height - bottomMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					break;
				case ShapeVerticalAlignment.Outside:
					if (eir() % 2 != 1)
					{
						bounds.Y = topMargin;
					}
					else
					{
						bounds.Y = pageSetup.PageSize.Height - bottomMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					break;
				}
				break;
			// Page origin uses the full page height, ignoring topMargin and bottomMargin.
			case VerticalOrigin.Page:
				switch (watermark.WordPicture.VerticalAlignment)
				{
				case ShapeVerticalAlignment.None:
					bounds.Y = watermark.WordPicture.VerticalPosition;
					break;
				case ShapeVerticalAlignment.Top:
					bounds.Y = 0f;
					break;
				case ShapeVerticalAlignment.Center:
					// Example: page height 792 and drawn height 100 give Y = 396 - 50 = 346.
					bounds.Y = pageSetup.PageSize.Height / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
					break;
				case ShapeVerticalAlignment.Bottom:
					bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					break;
				case ShapeVerticalAlignment.Inside:
					// eir() % 2 not equal to 1 puts the picture at the page bottom, otherwise at
					// the top.
					if (eir() % 2 != 1)
					{
						bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					else
					{
						bounds.Y = 0f;
					}
					break;
				case ShapeVerticalAlignment.Outside:
					if (eir() % 2 != 1)
					{
						// Outside on a non-odd page goes to the page top edge at 0, like the other
						// page-origin top placements.
						bounds.Y = 0f;
					}
					else
					{
						bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					break;
				}
				break;
			// Paragraph and Line origins centre vertically within the incoming bounds.
			case VerticalOrigin.Paragraph:
			case VerticalOrigin.Line:
				bounds.Y += bounds.Height / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
				break;
			// The top margin area runs from 0 to topMargin, which may come from the layout rather
			// than the page margin.
			case VerticalOrigin.TopMarginArea:
				switch (watermark.WordPicture.VerticalAlignment)
				{
				case ShapeVerticalAlignment.None:
					bounds.Y = watermark.WordPicture.VerticalPosition;
					break;
				case ShapeVerticalAlignment.Top:
					bounds.Y = 0f;
					break;
				case ShapeVerticalAlignment.Center:
					// Example: topMargin 72 and drawn height 40 give Y = 36 - 20 = 16.
					bounds.Y = topMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
					break;
				case ShapeVerticalAlignment.Bottom:
					bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					break;
				case ShapeVerticalAlignment.Inside:
					if (eir() % 2 != 1)
					{
						bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					else
					{
						bounds.Y = 0f;
					}
					break;
				case ShapeVerticalAlignment.Outside:
					// Outside tests for a nonzero remainder: 1 puts the picture's bottom edge at
					// topMargin, 0 puts it at 0; Inside above does the reverse.
					if (eir() % 2 != 0)
					{
						bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					else
					{
						bounds.Y = 0f;
					}
					break;
				}
				break;
			// The bottom margin area runs from PageSize.Height - bottomMargin down to
			// PageSize.Height.
			case VerticalOrigin.BottomMarginArea:
				switch (watermark.WordPicture.VerticalAlignment)
				{
				case ShapeVerticalAlignment.None:
					bounds.Y = pageSetup.PageSize.Height - bottomMargin + watermark.WordPicture.VerticalPosition;
					break;
				case ShapeVerticalAlignment.Top:
					bounds.Y = pageSetup.PageSize.Height - bottomMargin;
					break;
				case ShapeVerticalAlignment.Center:
					// Example: page height 792, bottomMargin 72 and drawn height 40 give Y = 792 -
					// 36 - 20 = 736.
					bounds.Y = pageSetup.PageSize.Height - bottomMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
					break;
				case ShapeVerticalAlignment.Bottom:
					bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					break;
				case ShapeVerticalAlignment.Inside:
					if (eir() % 2 != 1)
					{
						bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					else
					{
						bounds.Y = pageSetup.PageSize.Height - bottomMargin;
					}
					break;
				case ShapeVerticalAlignment.Outside:
					// A nonzero remainder puts the picture at the page bottom, otherwise at the
					// top of the bottom area.
					if (eir() % 2 != 0)
					{
						bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					else
					{
						bounds.Y = pageSetup.PageSize.Height - bottomMargin;
					}
					break;
				}
				break;
			// Inner and outer share one switch; for most alignments eir() % 2 not equal to 1
			// places the picture in the bottom area and 1 places it in the top area.
			case VerticalOrigin.InnerMarginArea:
			case VerticalOrigin.OuterMarginArea:
				switch (watermark.WordPicture.VerticalAlignment)
				{
				case ShapeVerticalAlignment.None:
					if (eir() % 2 != 1)
					{
						bounds.Y = pageSetup.PageSize.Height - bottomMargin + watermark.WordPicture.VerticalPosition;
					}
					else
					{
						bounds.Y = watermark.WordPicture.VerticalPosition;
					}
					break;
				case ShapeVerticalAlignment.Top:
					if (eir() % 2 != 1)
					{
						bounds.Y = pageSetup.PageSize.Height - bottomMargin;
					}
					else
					{
						bounds.Y = 0f;
					}
					break;
				case ShapeVerticalAlignment.Center:
					if (eir() % 2 != 1)
					{
						// Same centring as BottomMarginArea; the else branch matches TopMarginArea
						// centring.
						bounds.Y = pageSetup.PageSize.Height - bottomMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
					}
					else
					{
						bounds.Y = topMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
					}
					break;
				case ShapeVerticalAlignment.Bottom:
					// Here a nonzero remainder picks the top area, with the picture's bottom edge
					// on topMargin, and 0 picks the page bottom.
					if (eir() % 2 != 0)
					{
						bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					else
					{
						bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					break;
				case ShapeVerticalAlignment.Inside:
					if (eir() % 2 != 1)
					{
						bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					else
					{
						bounds.Y = 0f;
					}
					break;
				case ShapeVerticalAlignment.Outside:
					if (eir() % 2 != 1)
					{
						// Outside puts the picture's top edge on the top of the bottom area when
						// the remainder is not 1, otherwise its bottom edge on topMargin.
						bounds.Y = pageSetup.PageSize.Height - bottomMargin;
					}
					else
					{
						bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
					}
					break;
				}
				break;
			}
			break;
		}
		}
		// Width and Height are still those passed in; only X and Y may have changed.
		return bounds;
	}
}
