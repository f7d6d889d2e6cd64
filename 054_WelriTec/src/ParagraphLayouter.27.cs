/*
 * Computes where a picture watermark is drawn on the page, returning a copy of the incoming
 * rectangle with its X and Y replaced according to the picture's wrapping style, origins and
 * alignments. Inline pictures are simply centred in the given bounds. For other pictures, one
 * switch on the horizontal origin sets X, then a switch on the vertical origin sets Y and returns.
 * Page-relative positions use the PageSetup from the calculator, and vertical margins are widened
 * to cover the header and footer heights it reports. The parity of TopBound() decides the Inside,
 * Outside, inner and outer cases.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// Takes bounds by value, so every assignment changes only the local copy that is returned.
    /// Width and Height are left as passed, and the picture size used everywhere is Width *
    /// WidthScale / 100 (and the same for height). For example, Width 200 at WidthScale 50 gives
    /// 100.
    /// </summary>
    private RectangleF ComputeWatermarkBounds(PictureWatermark watermark, RectangleF bounds, PageLayoutCalculator calculator)
	{
		// Inline pictures skip all origin and alignment logic and are centred on both axes. For
		// example, bounds X 72 and Width 468 with a scaled width of 100 give X = 72 + 234 - 50 =
		// 256.
		if (watermark.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			bounds.X += bounds.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
			bounds.Y += bounds.Height / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
			return bounds;
		}
		PageSetup pageSetup = calculator.Layout;
		switch (watermark.WordPicture.HorizontalOrigin)
		{
		// Margin and Column are handled the same way: None and Left measure from the page's left
		// margin, while Center and Right use the incoming bounds.
		case HorizontalOrigin.Margin:
		case HorizontalOrigin.Column:
			switch (watermark.WordPicture.HorizontalAlignment)
			{
			case ShapeHorizontalAlignment.None:
				bounds.X = pageSetup.Margins.Left + watermark.WordPicture.HorizontalPosition;
				break;
			case ShapeHorizontalAlignment.Left:
				bounds.X = pageSetup.Margins.Left;
				break;
			case ShapeHorizontalAlignment.Center:
				bounds.X += bounds.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
				break;
			case ShapeHorizontalAlignment.Right:
				// Right-aligns the scaled picture to the right edge of the incoming bounds rather
				// than to the page.
				bounds.X = bounds.Right - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
				break;
			case ShapeHorizontalAlignment.Inside:
				// Any TopBound() value that is not exactly 1 mod 2 takes the first branch. This
				// includes even values and, because C# remainder keeps the sign, negative odd
				// values, which give -1. Here the first branch right-aligns and an odd value
				// left-aligns; Outside below does the reverse.
				if (TopBound() % 2 != 1)
				{
					bounds.X = bounds.Right - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
				}
				else
				{
					bounds.X = pageSetup.Margins.Left;
				}
				break;
			case ShapeHorizontalAlignment.Outside:
				if (TopBound() % 2 != 1)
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
		// Page-relative positions are absolute: 0 is the left page edge and PageSize.Width is the
		// right one. The incoming bounds are ignored.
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
				// Example: page width 612 and scaled width 100 give X = 306 - 50 = 256.
				bounds.X = pageSetup.PageSize.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
				break;
			case ShapeHorizontalAlignment.Right:
				bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
				break;
			case ShapeHorizontalAlignment.Inside:
				if (TopBound() % 2 != 1)
				{
					bounds.X = pageSetup.PageSize.Width - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
				}
				else
				{
					bounds.X = 0f;
				}
				break;
			case ShapeHorizontalAlignment.Outside:
				if (TopBound() % 2 != 1)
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
		// Character-relative pictures are centred horizontally in the incoming bounds, the same
		// way inline ones are.
		case HorizontalOrigin.Character:
			bounds.X += bounds.Width / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
			break;
		// The left margin area spans from 0 to Margins.Left. Inside and Outside have no case here,
		// so X keeps its incoming value.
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
				// Example: Margins.Left 72 and scaled width 40 give X = 36 - 20 = 16, centring the
				// picture in the margin band.
				bounds.X = pageSetup.Margins.Left / 2f - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f) / 2f;
				break;
			case ShapeHorizontalAlignment.Right:
				bounds.X = pageSetup.Margins.Left - watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
				break;
			}
			break;
		// The right margin area is measured from bounds.Right, except for Right alignment, which
		// uses the page width. Inside and Outside leave X unchanged.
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
		case HorizontalOrigin.InnerMarginArea:
			// Inner margin area: the first parity branch uses the right-margin-area formulas and
			// the other branch uses the left-margin-area formulas.
			if (TopBound() % 2 != 1)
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
			// Outer margin area mirrors the inner case: the first parity branch uses the
			// left-margin-area formulas and the other uses the right-margin-area ones.
			if (TopBound() % 2 != 1)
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
		}
		// Uses whichever is larger, the header height or the top margin, so margin-relative
		// positions move below a tall header. For example, a header of 90 with a margin of 72
		// gives 90. bottomMargin does the same with the calculator's remaining height.
		float topMargin = Math.Max(calculator.GetHeaderHeight(), pageSetup.Margins.Top);
		float bottomMargin = Math.Max(calculator.GetRemainingHeight(), pageSetup.Margins.Bottom);
		switch (watermark.WordPicture.VerticalOrigin)
		{
		// Each vertical case returns immediately, so the X computed above is kept and only Y is
		// set here.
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
			{
				float halfTop = topMargin / 2f;
				// Traced: topMargin 72, page height 792, bottomMargin 72 and scaled height 100
				// give Y = 36 + (360 - 50) = 346.
				bounds.Y = halfTop + ((pageSetup.PageSize.Height - bottomMargin) / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f);
				break;
			}
			case ShapeVerticalAlignment.Bottom:
				bounds.Y = pageSetup.PageSize.Height - bottomMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				break;
			case ShapeVerticalAlignment.Inside:
				// This test uses != 0, so an odd TopBound() puts the picture at the top margin.
				// Even values put it flush with the bottom margin.
				if (TopBound() % 2 != 0)
				{
					bounds.Y = topMargin;
				}
				else
				{
					bounds.Y = pageSetup.PageSize.Height - bottomMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				break;
			case ShapeVerticalAlignment.Outside:
				if (TopBound() % 2 != 1)
				{
					bounds.Y = topMargin;
				}
				else
				{
					bounds.Y = pageSetup.PageSize.Height - bottomMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				break;
			}
			return bounds;
		// Page-relative vertical positions are absolute, with 0 at the top page edge and
		// PageSize.Height at the bottom one.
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
				bounds.Y = pageSetup.PageSize.Height / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
				break;
			case ShapeVerticalAlignment.Bottom:
				bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				break;
			case ShapeVerticalAlignment.Inside:
				if (TopBound() % 2 != 1)
				{
					bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				else
				{
					bounds.Y = 0f;
				}
				break;
			case ShapeVerticalAlignment.Outside:
				if (TopBound() % 2 != 1)
				{
					// This Outside branch uses 0, like the Page Top case.
					bounds.Y = 0f;
				}
				else
				{
					bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				break;
			}
			return bounds;
		case VerticalOrigin.Paragraph:
		case VerticalOrigin.Line:
			// Paragraph and Line origins centre the picture vertically inside the incoming bounds,
			// keeping the incoming top as the reference.
			bounds.Y += bounds.Height / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
			return bounds;
		// The top margin area is the band from 0 to topMargin, which may be the header height
		// rather than the margin.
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
				// Example: topMargin 90 and scaled height 20 give Y = 45 - 10 = 35.
				bounds.Y = topMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
				break;
			case ShapeVerticalAlignment.Bottom:
				bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				break;
			case ShapeVerticalAlignment.Inside:
				if (TopBound() % 2 != 1)
				{
					bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				else
				{
					bounds.Y = 0f;
				}
				break;
			case ShapeVerticalAlignment.Outside:
				// Unlike the Inside case above, this test uses != 0, so an odd TopBound() puts the
				// picture against the bottom of the band.
				if (TopBound() % 2 != 0)
				{
					bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				else
				{
					bounds.Y = 0f;
				}
				break;
			}
			return bounds;
		// The bottom margin area is the band from PageSize.Height - bottomMargin to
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
				// Example: page height 792, bottomMargin 72 and scaled height 20 give Y = 792 - 36
				// - 10 = 746, centring the picture in the band.
				bounds.Y = pageSetup.PageSize.Height - bottomMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
				break;
			case ShapeVerticalAlignment.Bottom:
				bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				break;
			case ShapeVerticalAlignment.Inside:
				if (TopBound() % 2 != 1)
				{
					bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				else
				{
					bounds.Y = pageSetup.PageSize.Height - bottomMargin;
				}
				break;
			case ShapeVerticalAlignment.Outside:
				if (TopBound() % 2 != 0)
				{
					bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				else
				{
					bounds.Y = pageSetup.PageSize.Height - bottomMargin;
				}
				break;
			}
			return bounds;
		// Inner and Outer margin areas share one path. For most alignments, the first parity
		// branch uses bottom-margin-area formulas and the other uses top-margin-area formulas.
		case VerticalOrigin.InnerMarginArea:
		case VerticalOrigin.OuterMarginArea:
			switch (watermark.WordPicture.VerticalAlignment)
			{
			case ShapeVerticalAlignment.None:
				if (TopBound() % 2 != 1)
				{
					bounds.Y = pageSetup.PageSize.Height - bottomMargin + watermark.WordPicture.VerticalPosition;
				}
				else
				{
					bounds.Y = watermark.WordPicture.VerticalPosition;
				}
				break;
			case ShapeVerticalAlignment.Top:
				if (TopBound() % 2 != 1)
				{
					bounds.Y = pageSetup.PageSize.Height - bottomMargin;
				}
				else
				{
					bounds.Y = 0f;
				}
				break;
			case ShapeVerticalAlignment.Center:
				if (TopBound() % 2 != 1)
				{
					bounds.Y = pageSetup.PageSize.Height - bottomMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
				}
				else
				{
					bounds.Y = topMargin / 2f - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f) / 2f;
				}
				break;
			case ShapeVerticalAlignment.Bottom:
				// This test uses != 0, so an odd TopBound() bottom-aligns within the top band.
				// Even values bottom-align against the page bottom.
				if (TopBound() % 2 != 0)
				{
					bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				else
				{
					bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				break;
			case ShapeVerticalAlignment.Inside:
				if (TopBound() % 2 != 1)
				{
					bounds.Y = pageSetup.PageSize.Height - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				else
				{
					bounds.Y = 0f;
				}
				break;
			case ShapeVerticalAlignment.Outside:
				if (TopBound() % 2 != 1)
				{
					bounds.Y = pageSetup.PageSize.Height - bottomMargin;
				}
				else
				{
					bounds.Y = topMargin - watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
				}
				break;
			}
			return bounds;
		}
		// Reached only when the vertical origin matches no case above. X has already been set, and
		// Y keeps its incoming value.
		return bounds;
	}
}
