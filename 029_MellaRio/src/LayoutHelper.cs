/*
 * Sizes a three-dimensional box inside a rectangle and then draws it with grid lines. ArrangeShape
 * turns view mode, page and series counts, zoom, gap and two angles in degrees (BorderSize and
 * ShadowSize) into the Width, Inset, Height, Left and Top of the HeaderBandHost.
 * RenderShapeOutline reads those values back, builds eight corner points, fills the visible faces
 * and draws tick lines for up to three axes, an outline and the face borders. ArrangeShape must
 * run before RenderShapeOutline, because the outline takes its center, face sizes and vertical
 * lift from what ArrangeShape stored. The remaining members are helpers for these two methods.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LayoutHelper
{
	/// <summary>
	/// Builds a ratio named scale from series and page counts, derives two candidate widths from
	/// the angles, and stores the candidate with the smaller inset. ShowGuides picks the formula
	/// set: without it, PageSpacing acts as the width-to-inset ratio; with it, the aspect ratio of
	/// bounds does.
	/// </summary>
	internal static void ArrangeShape(PagePreview preview, Rectangle bounds, bool vertical)
	{
		// Modes 45 and 48 leave the HeaderBandHost exactly as it was.
		if (IsSkipped(preview))
		{
			return;
		}
		// Percent settings become ratios, so a zoom of 150 gives 1.5.
		double zoomX = preview.ZoomWidth() / 100d;
		double zoomY = preview.ZoomHeight() / 100d;
		double gap = preview.GapVertical() / 100d;
		int seriesCount = 0;
		int rowCount = preview.PageListHost().MaxSegmentCount();
		int pageCount = preview.PageListHost().Count;
		// Single-row modes count as one page, whatever the page list holds.
		bool singleRow = IsSingleRowKind(preview.ViewModeValue());
		if (singleRow)
		{
			pageCount = 1;
		}
		// When the orientation is not 2, series come from the segment count. Otherwise they come
		// from the unit span between LeftMargin and BottomMargin.
		if (preview.HorizontalBar().Orientation() != (Orientation2)2)
		{
			// Grouped modes use one fewer series unless the axis is between categories or the
			// preview is printing.
			if (!IsGroupedKind(preview.ViewModeValue()) || preview.HorizontalBar().IsBetweenCategories() || preview.IsPrinting())
			{
				seriesCount = rowCount;
			}
			else
			{
				seriesCount = rowCount - 1;
				// A zero count would make scale zero, and several later terms divide by scale.
				if (seriesCount == 0)
				{
					seriesCount = 1;
				}
			}
		}
		else
		{
			LogarithmicAxis bar = preview.HorizontalBar();
			if (!IsGroupedKind(preview.ViewModeValue()) || bar.IsBetweenCategories() || preview.IsPrinting())
			{
				// Adding 1 counts both ends of the span, so a difference of 4 gives 5 series.
				seriesCount = LabelRenderer.GetUnitDifference(preview.HorizontalBar().Kind(), (int)preview.HorizontalBar().LeftMargin(), (int)preview.HorizontalBar().BottomMargin(), preview.IsDirty()) + 1;
			}
			else
			{
				seriesCount = LabelRenderer.GetUnitDifference(preview.HorizontalBar().Kind(), (int)preview.HorizontalBar().LeftMargin(), (int)preview.HorizontalBar().BottomMargin(), preview.IsDirty());
				if (seriesCount == 0)
				{
					seriesCount = 1;
				}
			}
		}
		double scale;
		if (IsPlaceholder(preview))
		{
			// For example, 4 series over 2 pages at zoom 1 give a scale of 2.
			scale = seriesCount / (pageCount * zoomX);
		}
		else
		{
			// For example, 4 series, 1 page, gap 0.5 and both zooms 1 give 4 × 1.5 / 2 = 3.
			scale = seriesCount * (pageCount + gap) / (zoomX + zoomY * zoomX);
		}
		double depthSin = Math.Abs(Math.Sin(preview.BorderSize() * Math.PI / 180d));
		// The angle folds into 0 to 44 degrees: 60 becomes 30, and 100 becomes 10 then stays 10.
		int angle = preview.ShadowSize() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		double angleSin = Math.Sin(angle * Math.PI / 180d);
		// The octant is ShadowSize/45. It is 0 to 7 for 0 to 359 degrees and 8 for 360 to 404.
		// Octants 0, 3, 4, 7 and 8 share one formula, and 1, 2, 5 and 6 share the other.
		int octant = preview.ShadowSize() / 45;
		if (!preview.ShowGuides)
		{
			double spacing = preview.PageSpacing() / 100d;
			// Modes 17, 27, 34 and 56 never overlap modes 3, 4 and 5, so at most one factor scales
			// spacing.
			if (preview.PageListHost().Count == 1)
			{
				if (preview.ViewModeValue() == (PatternKind2)17 || preview.ViewModeValue() == (PatternKind2)27 || preview.ViewModeValue() == (PatternKind2)34 || preview.ViewModeValue() == (PatternKind2)56)
				{
					spacing *= 0.67f;
				}
			}
			if (preview.ViewModeValue() == (PatternKind2)3 || preview.ViewModeValue() == (PatternKind2)5 || preview.ViewModeValue() == (PatternKind2)4)
			{
				spacing *= 0.65f;
			}
			double frontWidth = 0d;
			double frontInset = 0d;
			double sideWidth = 0d;
			double sideInset = 0d;
			switch (octant)
			{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				if (vertical)
				{
					frontWidth = bounds.Width / (1d + angleSin / scale / spacing);
					sideWidth = bounds.Height * spacing / (1d + depthSin / scale);
				}
				else
				{
					frontWidth = bounds.Width / (1d + angleSin / scale);
					sideWidth = bounds.Height / (spacing + depthSin / scale);
				}
				break;
			case 1:
			case 2:
			case 5:
			case 6:
				frontWidth = bounds.Width / (1d / scale + angleSin);
				sideWidth = bounds.Height / (depthSin + spacing);
				break;
			}
			if (vertical)
			{
				frontInset = frontWidth / spacing;
				sideInset = sideWidth / spacing;
			}
			else
			{
				frontInset = frontWidth * spacing;
				sideInset = sideWidth * spacing;
			}
			// Keeping the candidate with the smaller inset makes the box fit the tighter of the
			// two dimensions.
			if (frontInset < sideInset)
			{
				preview.HeaderBandHost().Width((float)frontWidth);
				preview.HeaderBandHost().Inset((float)frontInset);
			}
			else
			{
				preview.HeaderBandHost().Width((float)sideWidth);
				preview.HeaderBandHost().Inset((float)sideInset);
			}
			ShapeStyle header = preview.HeaderBandHost();
			float height;
			if (vertical)
			{
				// In the vertical layout the height follows the inset; otherwise it follows the
				// width. Both are divided by scale.
				height = (float)(preview.HeaderBandHost().Inset() / scale);
			}
			else
			{
				height = (float)(preview.HeaderBandHost().Width() / scale);
			}
			header.Height(height);
			// Centers the band horizontally in bounds.
			preview.HeaderBandHost().Left(bounds.X + (bounds.Width - preview.HeaderBandHost().Width()) / 2f);
			// Top becomes the lower edge of an inset-tall span centered vertically. For example, Y
			// 0, height 200 and inset 100 give Top 150. RenderShapeOutline lifts its upper corners
			// from there.
			preview.HeaderBandHost().Top(bounds.Bottom - (bounds.Height - preview.HeaderBandHost().Inset()) / 2f);
		}
		else
		{
			// With guides shown, the mode factor applies to the chosen inset after the selection,
			// not to a spacing ratio.
			float insetFactor = 1f;
			if (preview.PageListHost().Count == 1)
			{
				if (preview.ViewModeValue() == (PatternKind2)17 || preview.ViewModeValue() == (PatternKind2)27 || preview.ViewModeValue() == (PatternKind2)34 || preview.ViewModeValue() == (PatternKind2)56)
				{
					insetFactor = 0.67f;
				}
			}
			if (preview.ViewModeValue() == (PatternKind2)3 || preview.ViewModeValue() == (PatternKind2)5 || preview.ViewModeValue() == (PatternKind2)4)
			{
				insetFactor = 0.65f;
			}
			double frontWidth = 0d;
			double frontInset = 0d;
			double sideWidth = 0d;
			double sideInset = 0d;
			switch (octant)
			{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				if (vertical)
				{
					frontWidth = bounds.Width * bounds.Width / (bounds.Height * angleSin / scale + bounds.Width);
					sideWidth = bounds.Width / (1d + depthSin / scale);
				}
				else
				{
					frontWidth = bounds.Width / (1d + angleSin / scale);
					sideWidth = bounds.Height * bounds.Width / (bounds.Width * depthSin / scale + bounds.Height);
				}
				break;
			case 1:
			case 2:
			case 5:
			case 6:
				frontWidth = bounds.Width / (1d / scale + angleSin);
				sideWidth = bounds.Height * bounds.Width / (bounds.Width * depthSin + bounds.Height);
				break;
			}
			// The inset keeps the aspect ratio of bounds. For example, a 400×200 area with width
			// 300 gives an inset of 150.
			frontInset = frontWidth * bounds.Height / bounds.Width;
			sideInset = sideWidth * bounds.Height / bounds.Width;
			if (frontInset < sideInset)
			{
				preview.HeaderBandHost().Width((float)frontWidth);
				preview.HeaderBandHost().Inset((float)frontInset);
			}
			else
			{
				preview.HeaderBandHost().Width((float)sideWidth);
				preview.HeaderBandHost().Inset((float)sideInset);
			}
			// Shrinking the inset here also lowers the vertical-layout height computed from it
			// below.
			preview.HeaderBandHost().Inset(preview.HeaderBandHost().Inset() * insetFactor);
			ShapeStyle header = preview.HeaderBandHost();
			float height;
			if (vertical)
			{
				height = (float)(preview.HeaderBandHost().Inset() / scale);
			}
			else
			{
				height = (float)(preview.HeaderBandHost().Width() / scale);
			}
			header.Height(height);
			preview.HeaderBandHost().Left(bounds.X + (bounds.Width - preview.HeaderBandHost().Width()) / 2f);
			// This is the same lower-edge placement as in the branch without guides, written as Y
			// plus Height.
			preview.HeaderBandHost().Top(bounds.Y + bounds.Height - (bounds.Height - preview.HeaderBandHost().Inset()) / 2f);
		}
	}

	/// <summary>
	/// Lists the modes for which ArrangeShape treats the page count as 1.
	/// </summary>
	private static bool IsSingleRowKind(PatternKind2 kind)
	{
		switch ((int)kind)
		{
		case 10:
		case 11:
		case 19:
		case 20:
		case 22:
		case 23:
		case 25:
		case 26:
		case 29:
		case 30:
		case 32:
		case 33:
		case 51:
		case 52:
		case 54:
		case 55:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Lists the modes in which ArrangeShape may use one fewer series.
	/// </summary>
	private static bool IsGroupedKind(PatternKind2 kind)
	{
		switch ((int)kind)
		{
		case 3:
		case 4:
		case 5:
		case 43:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Draws the box laid out by ArrangeShape. It fills the top, front and side faces, draws tick
	/// lines per axis, then the outline and face borders. Because the borders come after the tick
	/// lines, they are painted over them.
	/// </summary>
	internal static void RenderShapeOutline(Canvas canvas, PagePreview preview, bool vertical)
	{
		if (IsSkipped(preview))
		{
			return;
		}
		// An overlay with empty bounds means nothing is drawn.
		if (preview.OverlayHost().IsBoundsEmpty())
		{
			return;
		}
		float centerX = preview.HeaderBandHost().CenterX();
		// The Y anchor is Top, the lower edge that ArrangeShape stored, not a vertical center.
		float centerY = preview.HeaderBandHost().Top();
		PointF center = new PointF(centerX, centerY);
		int angle = preview.ShadowSize() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int octant = preview.ShadowSize() / 45;
		float faceWidth;
		float faceDepth;
		// Octants 0, 3, 4, 7 and 8 take Width as face width and Height as depth. The others swap
		// the two, matching ArrangeShape's split.
		switch (octant)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			faceWidth = preview.HeaderBandHost().Width();
			faceDepth = preview.HeaderBandHost().Height();
			break;
		default:
			faceWidth = preview.HeaderBandHost().Height();
			faceDepth = preview.HeaderBandHost().Width();
			break;
		}
		// The depth is projected onto both axes. For example, depth 100 at a folded angle of 30
		// degrees gives offsetX 50.
		float offsetX = faceDepth * (float)Math.Sin(angle * Math.PI / 180d);
		float offsetY = faceDepth * (float)Math.Sin(preview.BorderSize() * Math.PI / 180d);
		// Entries 0 to 3 form the lower quadrilateral. Entries 4 to 7 repeat them, lifted by the
		// inset.
		PointF[] corners = new PointF[8];
		// Each octant orders the lower corners differently, so fixed index sets name the same
		// visible faces.
		switch (octant)
		{
		case 0:
		case 8:
			// For example, with center X 200, faceWidth 100 and offsetX 40, corner 0 is at 130,
			// corner 1 at 230, corner 2 at 270 and corner 3 at 170. The whole span is centered.
			corners[0].X = center.X - (faceWidth + offsetX) / 2f;
			corners[1].X = corners[0].X + faceWidth;
			corners[2].X = corners[1].X + offsetX;
			corners[3].X = corners[0].X + offsetX;
			corners[0].Y = center.Y + offsetY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - offsetY;
			corners[3].Y = corners[2].Y;
			break;
		case 1:
			corners[0].X = center.X - (faceWidth + offsetX) / 2f;
			corners[1].X = corners[0].X + offsetX;
			corners[2].X = corners[1].X + faceWidth;
			corners[3].X = corners[0].X + faceWidth;
			corners[0].Y = center.Y - offsetY / 2f;
			corners[1].Y = corners[0].Y + offsetY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 2:
			corners[1].X = center.X - (faceWidth + offsetX) / 2f;
			corners[0].X = corners[1].X + offsetX;
			corners[2].X = corners[1].X + faceWidth;
			corners[3].X = corners[0].X + faceWidth;
			corners[0].Y = center.Y - offsetY / 2f;
			corners[1].Y = corners[0].Y + offsetY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 3:
			corners[1].X = center.X - (faceWidth + offsetX) / 2f;
			corners[0].X = corners[1].X + faceWidth;
			corners[2].X = corners[1].X + offsetX;
			corners[3].X = corners[2].X + faceWidth;
			corners[0].Y = center.Y - offsetY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + offsetY;
			corners[3].Y = corners[2].Y;
			break;
		case 4:
			corners[0].X = center.X + (faceWidth + offsetX) / 2f;
			corners[1].X = corners[0].X - faceWidth;
			corners[2].X = corners[1].X - offsetX;
			corners[3].X = corners[2].X + faceWidth;
			corners[0].Y = center.Y - offsetY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + offsetY;
			corners[3].Y = corners[2].Y;
			break;
		case 5:
			corners[0].X = center.X + (faceWidth + offsetX) / 2f;
			corners[1].X = corners[0].X - offsetX;
			corners[2].X = corners[1].X - faceWidth;
			corners[3].X = corners[0].X - faceWidth;
			corners[0].Y = center.Y + offsetY / 2f;
			corners[1].Y = corners[0].Y - offsetY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 6:
			corners[1].X = center.X + (faceWidth + offsetX) / 2f;
			corners[0].X = corners[1].X - offsetX;
			corners[2].X = corners[1].X - faceWidth;
			corners[3].X = corners[0].X - faceWidth;
			corners[0].Y = center.Y + offsetY / 2f;
			corners[1].Y = corners[0].Y - offsetY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 7:
			corners[1].X = center.X + (faceWidth + offsetX) / 2f;
			corners[0].X = corners[1].X - faceWidth;
			corners[2].X = corners[1].X - offsetX;
			corners[3].X = corners[2].X - faceWidth;
			corners[0].Y = center.Y + offsetY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - offsetY;
			corners[3].Y = corners[2].Y;
			break;
		}
		corners[4].X = corners[0].X;
		corners[5].X = corners[1].X;
		corners[6].X = corners[2].X;
		corners[7].X = corners[3].X;
		// Screen Y grows downward, so subtracting the inset places corners 4 to 7 above 0 to 3.
		corners[4].Y = corners[0].Y - preview.HeaderBandHost().Inset();
		corners[5].Y = corners[1].Y - preview.HeaderBandHost().Inset();
		corners[6].Y = corners[2].Y - preview.HeaderBandHost().Inset();
		corners[7].Y = corners[3].Y - preview.HeaderBandHost().Inset();
		// DrawTickMarks reads entries 0 and 1 as the axis direction. It reads entries 0, 2 and 4
		// as the three anchors each tick line passes through.
		PointF[] sides = new PointF[6];
		// This opacity applies to the top and front fills. Side fills are called without it.
		float opacity = 0.7f;
		if (!vertical)
		{
			GraphicsPath sidePath = null;
			GraphicsPath frontPath = null;
			// The horizontal layout fills the top face only for a positive BorderSize. The
			// vertical layout also fills it at zero.
			if (preview.BorderSize() > 0)
			{
				GraphicsPath topPath = CreateFace(corners, 0, 1, 2, 3);
				preview.BrushHolder.OuterPen().FillArea(topPath, opacity);
			}
			// Each octant pair picks which faces are front and side, and which corner triples
			// carry the ruler, horizontal and corner axes.
			switch (octant)
			{
			case 0:
			case 1:
			case 8:
				frontPath = CreateFace(corners, 0, 3, 7, 4);
				preview.FooterBandHost().Stroke().FillArea(frontPath, opacity);
				sidePath = CreateFace(corners, 2, 3, 7, 6);
				preview.BodyBandHost.Stroke().FillArea(sidePath);
				// FitToPage swaps each start-end pair, so ticks run from the opposite end of the
				// edge. This matches ComputeAxisOffset measuring from the maximum when FitToPage
				// is set.
				if (preview.RulerTopHost().FitToPage())
				{
					SelectSides(sides, corners, 4, 0, 7, 3, 6, 2);
				}
				else
				{
					SelectSides(sides, corners, 0, 4, 3, 7, 2, 6);
				}
				DrawTickMarks(canvas, preview.RulerTopHost(), sides);
				if (preview.HorizontalBar().FitToPage())
				{
					SelectSides(sides, corners, 1, 0, 2, 3, 6, 7);
				}
				else
				{
					SelectSides(sides, corners, 0, 1, 3, 2, 7, 6);
				}
				DrawTickMarks(canvas, preview.HorizontalBar(), sides);
				if (preview.CornerBarHost().FitToPage())
				{
					SelectSides(sides, corners, 2, 1, 3, 0, 7, 4);
				}
				else
				{
					SelectSides(sides, corners, 1, 2, 0, 3, 4, 7);
				}
				DrawTickMarks(canvas, preview.CornerBarHost(), sides);
				// DrawOutline returns at once when BorderSize is not positive.
				DrawOutline(canvas, preview, corners, vertical);
				preview.BodyBandHost.Fill().DrawPath(sidePath);
				preview.FooterBandHost().Fill().DrawPath(frontPath);
				break;
			case 2:
			case 3:
				frontPath = CreateFace(corners, 0, 3, 7, 4);
				preview.FooterBandHost().Stroke().FillArea(frontPath, opacity);
				sidePath = CreateFace(corners, 0, 1, 5, 4);
				preview.BodyBandHost.Stroke().FillArea(sidePath);
				if (preview.RulerTopHost().FitToPage())
				{
					SelectSides(sides, corners, 5, 1, 4, 0, 7, 3);
				}
				else
				{
					SelectSides(sides, corners, 1, 5, 0, 4, 3, 7);
				}
				DrawTickMarks(canvas, preview.RulerTopHost(), sides);
				if (preview.HorizontalBar().FitToPage())
				{
					SelectSides(sides, corners, 2, 3, 1, 0, 5, 4);
				}
				else
				{
					SelectSides(sides, corners, 3, 2, 0, 1, 4, 5);
				}
				DrawTickMarks(canvas, preview.HorizontalBar(), sides);
				if (preview.CornerBarHost().FitToPage())
				{
					SelectSides(sides, corners, 2, 1, 3, 0, 7, 4);
				}
				else
				{
					SelectSides(sides, corners, 1, 2, 0, 3, 4, 7);
				}
				DrawTickMarks(canvas, preview.CornerBarHost(), sides);
				DrawOutline(canvas, preview, corners, vertical);
				preview.BodyBandHost.Fill().DrawPath(sidePath);
				preview.FooterBandHost().Fill().DrawPath(frontPath);
				break;
			case 4:
			case 5:
				sidePath = CreateFace(corners, 0, 1, 5, 4);
				preview.BodyBandHost.Stroke().FillArea(sidePath);
				frontPath = CreateFace(corners, 1, 2, 6, 5);
				preview.FooterBandHost().Stroke().FillArea(frontPath, opacity);
				if (preview.RulerTopHost().FitToPage())
				{
					SelectSides(sides, corners, 4, 0, 5, 1, 6, 2);
				}
				else
				{
					SelectSides(sides, corners, 0, 4, 1, 5, 2, 6);
				}
				DrawTickMarks(canvas, preview.RulerTopHost(), sides);
				if (preview.HorizontalBar().FitToPage())
				{
					SelectSides(sides, corners, 2, 3, 1, 0, 5, 4);
				}
				else
				{
					SelectSides(sides, corners, 3, 2, 0, 1, 4, 5);
				}
				DrawTickMarks(canvas, preview.HorizontalBar(), sides);
				if (preview.CornerBarHost().FitToPage())
				{
					SelectSides(sides, corners, 0, 3, 1, 2, 5, 6);
				}
				else
				{
					SelectSides(sides, corners, 3, 0, 2, 1, 6, 5);
				}
				DrawTickMarks(canvas, preview.CornerBarHost(), sides);
				DrawOutline(canvas, preview, corners, vertical);
				preview.BodyBandHost.Fill().DrawPath(sidePath);
				preview.FooterBandHost().Fill().DrawPath(frontPath);
				break;
			case 6:
			case 7:
				frontPath = CreateFace(corners, 1, 2, 6, 5);
				preview.FooterBandHost().Stroke().FillArea(frontPath, opacity);
				sidePath = CreateFace(corners, 2, 3, 7, 6);
				preview.BodyBandHost.Stroke().FillArea(sidePath);
				if (preview.RulerTopHost().FitToPage())
				{
					SelectSides(sides, corners, 7, 3, 6, 2, 5, 1);
				}
				else
				{
					SelectSides(sides, corners, 3, 7, 2, 6, 1, 5);
				}
				DrawTickMarks(canvas, preview.RulerTopHost(), sides);
				if (preview.HorizontalBar().FitToPage())
				{
					SelectSides(sides, corners, 1, 0, 2, 3, 6, 7);
				}
				else
				{
					SelectSides(sides, corners, 0, 1, 3, 2, 7, 6);
				}
				DrawTickMarks(canvas, preview.HorizontalBar(), sides);
				if (preview.CornerBarHost().FitToPage())
				{
					SelectSides(sides, corners, 0, 3, 1, 2, 5, 6);
				}
				else
				{
					SelectSides(sides, corners, 3, 0, 2, 1, 6, 5);
				}
				DrawTickMarks(canvas, preview.CornerBarHost(), sides);
				DrawOutline(canvas, preview, corners, vertical);
				preview.BodyBandHost.Fill().DrawPath(sidePath);
				preview.FooterBandHost().Fill().DrawPath(frontPath);
				break;
			}
		}
		else
		{
			if (preview.BorderSize() >= 0)
			{
				GraphicsPath topPath = CreateFace(corners, 0, 3, 7, 4);
				preview.BrushHolder.OuterPen().FillArea(topPath, opacity);
			}
			GraphicsPath frontFace = CreateFace(corners, 0, 1, 2, 3);
			preview.FooterBandHost().Stroke().FillArea(frontFace, opacity);
			GraphicsPath sideFace = CreateFace(corners, 2, 3, 7, 6);
			preview.BodyBandHost.Stroke().FillArea(sideFace);
			if (preview.RulerTopHost().FitToPage())
			{
				SelectSides(sides, corners, 1, 0, 2, 3, 6, 7);
			}
			else
			{
				SelectSides(sides, corners, 0, 1, 3, 2, 7, 6);
			}
			DrawTickMarks(canvas, preview.RulerTopHost(), sides);
			if (preview.HorizontalBar().FitToPage())
			{
				SelectSides(sides, corners, 4, 0, 7, 3, 6, 2);
			}
			else
			{
				SelectSides(sides, corners, 0, 4, 3, 7, 2, 6);
			}
			DrawTickMarks(canvas, preview.HorizontalBar(), sides);
			DrawOutline(canvas, preview, corners, vertical);
			preview.BodyBandHost.Fill().DrawPath(sideFace);
			preview.FooterBandHost().Fill().DrawPath(frontFace);
		}
		// Offset zero means the ruler minimum sits at the start of the edge, so no extra axis line
		// is drawn.
		int offset = ComputeAxisOffset(preview.RulerTopHost(), vertical);
		if (offset == 0)
		{
			return;
		}
		// Only points 2 and 3 of this result are used. The line is shifted up by the offset in the
		// horizontal layout and right by it in the vertical one.
		PointF[] rotated = LayoutPlanner.ComputeRotatedCorners(preview);
		if (!vertical)
		{
			preview.HorizontalBar().MajorAxis().DrawLine(rotated[2].X, rotated[2].Y - offset, rotated[3].X, rotated[3].Y - offset);
		}
		else
		{
			preview.HorizontalBar().MajorAxis().DrawLine(rotated[2].X + offset, rotated[2].Y, rotated[2].X + offset, rotated[2].Y - preview.HeaderBandHost().Inset());
		}
	}

	/// <summary>
	/// Returns a new closed four-point polygon built from the given corner indexes, in that order.
	/// </summary>
	private static GraphicsPath CreateFace(PointF[] corners, int first, int second, int third, int fourth)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(new PointF[]
		{
			corners[first],
			corners[second],
			corners[third],
			corners[fourth]
		});
		return path;
	}

	/// <summary>
	/// PointF is a struct, so sides receives copies. Changing them later does not move the corners.
	/// </summary>
	private static void SelectSides(PointF[] sides, PointF[] corners, int first, int second, int third, int fourth, int fifth, int sixth)
	{
		sides[0] = corners[first];
		sides[1] = corners[second];
		sides[2] = corners[third];
		sides[3] = corners[fourth];
		sides[4] = corners[fifth];
		sides[5] = corners[sixth];
	}

	/// <summary>
	/// Maps the axis Minimum to pixels along the inset, or along the width in the vertical layout.
	/// For example, with range 0 to 100, Minimum 25 and length 200 the result is 50; with FitToPage
	/// it is 150. Auto-scaled axes work in ToLog values. The int cast truncates toward zero.
	/// </summary>
	private static int ComputeAxisOffset(LogarithmicAxis axis, bool vertical)
	{
		PagePreview owner = axis.Owner2();
		double value = axis.IsAutoScaled() ? axis.ToLog(axis.Minimum()) : axis.Minimum();
		double max = axis.IsAutoScaled() ? axis.ToLog(axis.LeftMargin()) : axis.LeftMargin();
		double min = axis.IsAutoScaled() ? axis.ToLog(axis.BottomMargin()) : axis.BottomMargin();
		if (axis.FitToPage())
		{
			value = max - value;
		}
		else
		{
			value -= min;
		}
		float length = owner.HeaderBandHost().Inset();
		if (vertical)
		{
			length = owner.HeaderBandHost().Width();
		}
		return (int)(value / (max - min) * length);
	}

	/// <summary>
	/// Traces the lower quadrilateral in the horizontal layout, and the face through corners 0, 3,
	/// 7 and 4 in the vertical one.
	/// </summary>
	private static void DrawOutline(Canvas canvas, PagePreview preview, PointF[] corners, bool vertical)
	{
		if (preview.BorderSize() <= 0)
		{
			return;
		}
		GraphicsPath outline = new GraphicsPath();
		if (!vertical)
		{
			outline.AddLine(corners[0], corners[1]);
			outline.AddLine(corners[1], corners[2]);
			outline.AddLine(corners[2], corners[3]);
			outline.AddLine(corners[3], corners[0]);
		}
		else
		{
			outline.AddLine(corners[0], corners[3]);
			outline.AddLine(corners[3], corners[7]);
			outline.AddLine(corners[7], corners[4]);
			outline.AddLine(corners[4], corners[0]);
		}
		preview.BrushHolder.InnerBrush().DrawPath(outline);
	}

	/// <summary>
	/// Category scaling means mode 0 with orientation 2. Positions then advance through
	/// LabelRenderer instead of plain addition.
	/// </summary>
	private static bool UsesCategoryScale(LogarithmicAxis axis)
	{
		return axis.Mode2() == 0 && axis.Orientation() == (Orientation2)2;
	}

	/// <summary>
	/// Draws major lines with MinorAxis at majorStep intervals, then minor lines with LabelAxis at
	/// minorStep intervals.
	/// </summary>
	private static void DrawTickMarks(Canvas canvas, LogarithmicAxis axis, PointF[] points)
	{
		PagePreview owner = axis.Owner2();
		ValueRange kind = axis.Kind();
		double max = axis.IsAutoScaled() ? axis.ToLog(axis.LeftMargin()) : axis.LeftMargin();
		double min = axis.IsAutoScaled() ? axis.ToLog(axis.BottomMargin()) : axis.BottomMargin();
		double majorStep = axis.IsAutoScaled() ? axis.ToLog(axis.TopMargin()) : axis.TopMargin();
		double minorStep = axis.IsAutoScaled() ? axis.ToLog(axis.RightMargin()) : axis.RightMargin();
		double count;
		// A category count adds 1 to the unit span, while a numeric count is just max minus min.
		if (UsesCategoryScale(axis))
		{
			count = LabelRenderer.GetUnitDifference(kind, (int)max, (int)min, owner.IsDirty()) + 1;
		}
		else
		{
			count = max - min;
		}
		// This is the per-unit step along the edge. For example, an edge from X 100 to 300 over a
		// range of 0 to 10 gives 20 pixels per unit.
		double stepX = (points[1].X - points[0].X) / count;
		double stepY = (points[1].Y - points[0].Y) / count;
		// On the numeric scale the loop ends only when the step is positive. On the category scale
		// it relies on AddInterval moving position forward.
		if (axis.MinorAxis().HasVisibleLine() && majorStep > 0d)
		{
			double position;
			if (UsesCategoryScale(axis))
			{
				// Category positions start from LabelRenderer.AddInterval applied to min with
				// PaperSize. The minor loop uses PaperSource instead.
				position = LabelRenderer.AddInterval(axis.Kind(), axis.PaperSize(), (int)majorStep, (int)min, owner.IsDirty());
			}
			else
			{
				// Numeric major lines start at min. With min 0, max 10 and step 2 they fall at
				// offsets 0, 2 and so on up to 10, which is X 100 through 300 in the example
				// above.
				position = min;
			}
			PointF first = ImageFormatHelper.ClonePoint(points[0]);
			PointF second = ImageFormatHelper.ClonePoint(points[2]);
			PointF third = ImageFormatHelper.ClonePoint(points[4]);
			while (position <= max)
			{
				double offset;
				if (UsesCategoryScale(axis))
				{
					offset = LabelRenderer.GetUnitDifference(kind, (int)position, (int)min, owner.IsDirty());
				}
				else
				{
					offset = position - min;
				}
				// All three anchors move by the same vector, so each tick forms two connected
				// segments across two faces.
				first.X = points[0].X + (float)(stepX * offset);
				first.Y = points[0].Y + (float)(stepY * offset);
				second.X = points[2].X + (float)(stepX * offset);
				second.Y = points[2].Y + (float)(stepY * offset);
				third.X = points[4].X + (float)(stepX * offset);
				third.Y = points[4].Y + (float)(stepY * offset);
				axis.MinorAxis().DrawLine(first, second);
				axis.MinorAxis().DrawLine(second, third);
				if (UsesCategoryScale(axis))
				{
					position = LabelRenderer.AddInterval(axis.Kind(), axis.PaperSize(), (int)majorStep, (int)position, owner.IsDirty());
				}
				else
				{
					position += majorStep;
				}
			}
		}
		if (axis.LabelAxis().HasVisibleLine() && minorStep > 0d)
		{
			double position;
			if (UsesCategoryScale(axis))
			{
				position = LabelRenderer.AddInterval(axis.Kind(), axis.PaperSource(), (int)minorStep, (int)min, owner.IsDirty());
			}
			else
			{
				// Minor lines start one step past min, so none lands on the edge itself.
				position = min + minorStep;
			}
			PointF first = ImageFormatHelper.ClonePoint(points[0]);
			PointF second = ImageFormatHelper.ClonePoint(points[2]);
			PointF third = ImageFormatHelper.ClonePoint(points[4]);
			while (position <= max)
			{
				double offset;
				if (UsesCategoryScale(axis))
				{
					offset = LabelRenderer.GetUnitDifference(kind, (int)position, (int)min, owner.IsDirty());
				}
				else
				{
					offset = position - min;
				}
				first.X = points[0].X + (float)(stepX * offset);
				first.Y = points[0].Y + (float)(stepY * offset);
				second.X = points[2].X + (float)(stepX * offset);
				second.Y = points[2].Y + (float)(stepY * offset);
				third.X = points[4].X + (float)(stepX * offset);
				third.Y = points[4].Y + (float)(stepY * offset);
				axis.LabelAxis().DrawLine(first, second);
				axis.LabelAxis().DrawLine(second, third);
				if (UsesCategoryScale(axis))
				{
					position = LabelRenderer.AddInterval(axis.Kind(), axis.PaperSource(), (int)minorStep, (int)position, axis.Owner2().IsDirty());
				}
				else
				{
					position += minorStep;
				}
			}
		}
	}

	/// <summary>
	/// Both ArrangeShape and RenderShapeOutline return at once for modes 45 and 48.
	/// </summary>
	private static bool IsSkipped(PagePreview preview)
	{
		PatternKind2 kind = preview.ViewModeValue();
		return kind == (PatternKind2)45 || kind == (PatternKind2)48;
	}

	/// <summary>
	/// These modes make ArrangeShape use the simpler scale formula, which leaves out gap and zoomY.
	/// </summary>
	internal static bool IsPlaceholder(PagePreview preview)
	{
		switch ((int)preview.ViewModeValue())
		{
		case 3:
		case 17:
		case 27:
		case 34:
		case 43:
		case 56:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns the integer box around the points. For example, (10,20) and (50,5) give X 10, Y 5,
	/// width 40 and height 15.
	/// </summary>
	private static Rectangle GetBounds(PointF[] points)
	{
		// Maxima start at zero, so if every point is negative the maximum stays 0.
		float maxY = 0f;
		float maxX = 0f;
		float minY = 2.14748365E+09f;
		float minX = 2.14748365E+09f;
		for (int i = 0; i < points.Length; i++)
		{
			PointF point = points[i];
			if (point.X < minX)
			{
				minX = point.X;
			}
			if (point.X > maxX)
			{
				maxX = point.X;
			}
			if (point.Y < minY)
			{
				minY = point.Y;
			}
			if (point.Y > maxY)
			{
				maxY = point.Y;
			}
		}
		return new Rectangle((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
	}
}
