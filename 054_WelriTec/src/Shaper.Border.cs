/*
 * Draws one border line between two BorderShape junctions onto a RenderPass. Initialize stores the
 * endpoints and gap flags, then runs a fixed pipeline on the shared x1/y1/x2/y2 fields: gap
 * adjustment, trimming at corners and tees, a shift for horizontal inner lines, one path or tile
 * group per solid line of the dash pattern, and an optional shadow. The border type is worked out
 * again on each access from the edge flags of both shapes and from gapBottom, and most geometry
 * and pattern choices switch on it. Line settings come from the start shape's right arm, or its
 * down arm for vertical types. The steps change the coordinate fields in place, so their order
 * matters, and DrawShadow reloads the coordinates before it uses them.
 */
using System;
using System.Drawing;

using RD = WelriTec.Documents;
using BorderType = WelriTec.Fields.Shape.BorderType;

/// <summary>
/// Initialize overwrites all eight instance fields, so one instance can draw many segments, one
/// call at a time.
/// </summary>
internal class BorderRenderer2
{
	private BorderShape start;
	private BorderShape end;
	/// <summary>
	/// Working endpoint coordinates. They start at the shape locations and are moved in place by
	/// each pipeline step and by OffsetLine during DrawLines.
	/// </summary>
	private Single x1;
	private Single y1;
	private Single x2;
	private Single y2;
	/// <summary>
	/// gapTop turns on the half-width shift in CalculateCoordinates and blocks end trimming for
	/// vertical types. gapBottom picks Vertical over Horizontal when the two shapes share no outer
	/// edge.
	/// </summary>
	private Boolean gapTop;
	private Boolean gapBottom;

	/// <summary>
	/// Per-line counts for SumLast. Entry i says how many trailing entries of the joining pattern
	/// push line i outward at a junction. DrawLines reads only the even entries, which are the
	/// lines. SelectOffsets picks among the A, B and C tables as its first, second and both
	/// arguments.
	/// </summary>
	private static readonly Int32[] ThreeLinesA = new Int32[] { 3, 0, 1 };
	private static readonly Int32[] ThreeLinesB = new Int32[] { 1, 0, 3 };
	private static readonly Int32[] ThreeLinesC = new Int32[] { 1, 0, 1 };
	private static readonly Int32[] FiveLinesA = new Int32[] { 5, 0, 3, 0, 1 };
	private static readonly Int32[] FiveLinesB = new Int32[] { 1, 0, 3, 0, 5 };
	private static readonly Int32[] FiveLinesC = new Int32[] { 1, 0, 3, 0, 1 };

	internal void Initialize(BorderShape start, BorderShape end, Boolean gapTop, Boolean gapBottom,
		RenderPass page)
	{
		// The shapes are stored first because BorderType, Settings and every property derived from
		// them read start and end.
		this.start = start;
		this.end = end;
		this.gapTop = gapTop;
		this.gapBottom = gapBottom;

		this.x1 = start.Location.X;
		this.y1 = start.Location.Y;
		this.x2 = end.Location.X;
		this.y2 = end.Location.Y;

		CalculateCoordinates();
		TrimEnds();
		OffsetCoordinates();
		DrawLines(page);
		if (IsShadowed)
			DrawShadow(page);
	}

	/// <summary>
	/// Only the Horizontal type moves here, with both y values growing by the full BorderSize.
	/// </summary>
	void OffsetCoordinates()
	{
		if (BorderType == BorderType.Horizontal)
		{
			y1 += BorderSize;
			y2 += BorderSize;
		}
	}
	/// <summary>
	/// Returns at once unless gapTop is set. For Top, Bottom and Horizontal, each end first moves
	/// outward by half the crossing arm width. Example: a start arm width of 4 lowers x1 by 2. A
	/// per-type perpendicular adjustment then follows.
	/// </summary>
	void CalculateCoordinates()
	{
		if (!gapTop)
			return;
		if (IsHorizontal)
		{
			PointF p1 = ShiftStart(GetBorderSize(start) / 2f);
			x1 = p1.X;
			y1 = p1.Y;
			PointF p2 = ShiftEnd(GetBorderSize(end) / 2f);
			x2 = p2.X;
			y2 = p2.Y;
		}
		switch (BorderType)
		{
			case BorderType.Bottom:
				// Both y values become end's y plus BorderSize, so the line stays level even when
				// start's y differed.
				y1 = y2;
				y1 += BorderSize;
				y2 += BorderSize;
				break;
			case BorderType.Left:
				x1 -= BorderSize / 2f;
				x2 -= BorderSize / 2f;
				break;
			case BorderType.Right:
				ShiftRight();
				break;
			case BorderType.Vertical:
				// For a bottom-edge end with a right arm, the line is stretched to the y of
				// end.Neighbor.
				if (end.IsOnBottomEdge && end.HasRightArm)
					y2 = end.Neighbor.Location.Y;
				ShiftRight();
				break;
		}
	}
	void ShiftRight()
	{
		x1 += BorderSize / 2f;
		x2 += BorderSize / 2f;
	}

	/// <summary>
	/// A negative distance pulls an end inward by the crossing arm width. The start moves toward
	/// larger coordinates, and the end toward smaller ones.
	/// </summary>
	void TrimEnds()
	{
		if (TrimsStart())
		{
			PointF p1 = ShiftStart(-GetBorderSize(start));
			x1 = p1.X;
			y1 = p1.Y;
		}
		if (TrimsEnd())
		{
			PointF p2 = ShiftEnd(-GetBorderSize(end));
			x2 = p2.X;
			y2 = p2.Y;
		}
	}
	/// <summary>
	/// Vertical types always trim the start. The other types trim it only at a tee or a corner.
	/// </summary>
	Boolean TrimsStart()
	{
		if (IsVertical)
			return true;
		if (start.IsTee)
			return true;
		return start.IsCorner;
	}
	/// <summary>
	/// Vertical types trim the end only on the bottom edge and only without gapTop. The other types
	/// trim it at a corner or a tee.
	/// </summary>
	Boolean TrimsEnd()
	{
		if (IsVertical)
		{
			if (!end.IsOnBottomEdge)
				return false;
			return !gapTop;
		}
		if (end.IsCorner)
			return true;
		return end.IsTee;
	}

	/// <summary>
	/// Returns the width of the arm crossing this border at the shape. Edge types use the arm
	/// facing into the box. Inner lines use whichever perpendicular arm exists, trying up or right
	/// first. Any other type throws.
	/// </summary>
	Single GetBorderSize(BorderShape shape)
	{
		switch (BorderType)
		{
			case BorderType.Bottom:
				return shape.UpArm.TotalWidth;
			case BorderType.Left:
				return shape.RightArm.TotalWidth;
			case BorderType.Right:
				return shape.LeftArm.TotalWidth;
			case BorderType.Top:
				return shape.DownArm.TotalWidth;
			case BorderType.Horizontal:
				return shape.HasUpArm ? shape.UpArm.TotalWidth : shape.DownArm.TotalWidth;
			case BorderType.Vertical:
				return shape.HasRightArm ? shape.RightArm.TotalWidth : shape.LeftArm.TotalWidth;
		}
		throw new InvalidOperationException("This should never happen.");
	}

	void DrawLines(RenderPass page)
	{
		Single[] startPattern = null;
		Int32[] startOffsets = null;
		Boolean joinStart = StartJoined;
		if (joinStart)
		{
			// Reversal is the XOR of four flags. An even number of true flags keeps the order, and
			// an odd number reverses it.
			Boolean reverse = start.IsReversed ^ StartReversed ^ StartFramed ^ InnerReversed;
			startPattern = GetDashPattern(reverse);
			startOffsets = GetOffsets(start);
		}
		Single[] endPattern = null;
		Int32[] endOffsets = null;
		Boolean joinEnd = EndJoined;
		if (joinEnd)
		{
			Boolean reverse = end.IsReversed ^ EndReversed ^ EndFramed ^ InnerReversed;
			endPattern = GetDashPattern(reverse);
			endOffsets = GetOffsets(end);
		}

		Single[] pattern = GetDashPattern(InnerReversed);
		for (Int32 i = 0; i < pattern.Length; i++)
		{
			Single half = pattern[i] / 2f;
			OffsetLine(half);
			if (!LongMath.IsOdd(i))
			{
				// At a joined end, line i is pushed out by the sum of the last startOffsets[i]
				// entries of the joining pattern. A count of 0 sums to 0, so that line keeps the
				// trimmed endpoint.
				PointF from = joinStart ? ShiftStart(SumLast(startOffsets[i], startPattern)) : new PointF(x1, y1);
				PointF to = joinEnd ? ShiftEnd(SumLast(endOffsets[i], endPattern)) : new PointF(x2, y2);
				IPathItem item;
				// Extended styles become a group of picture tiles. All other styles become one
				// stroked path per line.
				if (IsComplexStyle)
					item = BuildGroup(from, to, pattern[i]);
				else
					item = BuildSegment(from, to, i, pattern);
				page.Add(item);
			}
			OffsetLine(half);
		}
	}

	/// <summary>
	/// This and the next three switches give fixed per-type flags that DrawLines XORs to orient
	/// junction patterns. The Framed variants also depend on Settings.Frame, and an unknown type
	/// throws.
	/// </summary>
	Boolean StartReversed
	{
		get
		{
			switch (BorderType)
			{
				case BorderType.Bottom: return true;
				case BorderType.Left: return false;
				case BorderType.Right: return true;
				case BorderType.Top: return false;
				case BorderType.Horizontal: return true;
				case BorderType.Vertical: return true;
			}
			throw new InvalidOperationException("This should never happen.");
		}
	}
	Boolean EndReversed
	{
		get
		{
			switch (BorderType)
			{
				case BorderType.Bottom: return false;
				case BorderType.Left: return true;
				case BorderType.Right: return false;
				case BorderType.Top: return true;
				case BorderType.Horizontal: return false;
				case BorderType.Vertical: return false;
			}
			throw new InvalidOperationException("This should never happen.");
		}
	}
	Boolean StartFramed
	{
		get
		{
			switch (BorderType)
			{
				case BorderType.Bottom: return Settings.Frame;
				case BorderType.Left: return false;
				case BorderType.Right: return Settings.Frame;
				case BorderType.Top: return false;
				case BorderType.Horizontal: return false;
				case BorderType.Vertical: return false;
			}
			throw new InvalidOperationException("This should never happen.");
		}
	}
	Boolean EndFramed
	{
		get
		{
			switch (BorderType)
			{
				case BorderType.Bottom: return false;
				case BorderType.Left: return end.IsOnBottomEdge && Settings.Frame;
				case BorderType.Right: return !end.IsOnBottomEdge && Settings.Frame;
				case BorderType.Top: return Settings.Frame;
				case BorderType.Horizontal: return Settings.Frame;
				case BorderType.Vertical: return false;
			}
			throw new InvalidOperationException("This should never happen.");
		}
	}
	/// <summary>
	/// This flag also orders the border's own pattern and the 3D colour list.
	/// </summary>
	Boolean InnerReversed
	{
		get
		{
			switch (BorderType)
			{
				case BorderType.Bottom: return !Settings.Frame;
				case BorderType.Left: return false;
				case BorderType.Right: return !Settings.Frame;
				case BorderType.Top: return false;
				case BorderType.Horizontal: return true;
				case BorderType.Vertical: return true;
			}
			throw new InvalidOperationException("This should never happen.");
		}
	}

	Single[] GetDashPattern(Boolean reverse)
	{
		Single[] pattern = BorderSettings2.GetAbsolutePattern(Style, LineWidth);
		if (reverse)
			Array.Reverse(pattern);
		return pattern;
	}
	/// <summary>
	/// The style's pattern is scaled by 1. A null result leaves the stroke's dash untouched.
	/// </summary>
	void SetDashPattern(CurveTension stroke)
	{
		Single[] dashPattern = BorderSettings2.GetScaledPattern(Style, 1f);
		if (dashPattern != null)
			stroke.SetDashPattern(dashPattern);
	}

	/// <summary>
	/// Only Bottom and Right reach this, through IsShadowed. The coordinates are reloaded because
	/// DrawLines left them shifted. OffsetLine with a negative half-size moves the line half a
	/// BorderSize outward. The start then moves BorderSize toward the end. The end moves BorderSize
	/// further only for Right, so a Right shadow slides along its length and a Bottom shadow is
	/// only cut back at its start.
	/// </summary>
	void DrawShadow(RenderPass page)
	{
		this.x1 = start.Location.X;
		this.y1 = start.Location.Y;
		this.x2 = end.Location.X;
		this.y2 = end.Location.Y;
		OffsetLine(-BorderSize / 2f);
		PointF from = ShiftStart(-BorderSize);
		Single factor = IsHorizontal ? 0f : 1f;
		PointF to = ShiftEnd(BorderSize * factor);
		FitContext shadow = FitContext.Create(from, to);
		shadow.Add(new CurveTension(ArgbColor.Black, BorderSize));
		page.Add(shadow);
	}

	/// <summary>
	/// A positive distance raises x for Left and y for Top, and lowers them for the other types. An
	/// unknown type throws.
	/// </summary>
	void OffsetLine(Single distance)
	{
		switch (BorderType)
		{
			case BorderType.Bottom:
			case BorderType.Horizontal:
				y1 -= distance;
				y2 -= distance;
				return;
			case BorderType.Left:
				x1 += distance;
				x2 += distance;
				return;
			case BorderType.Right:
			case BorderType.Vertical:
				x1 -= distance;
				x2 -= distance;
				return;
			case BorderType.Top:
				y1 += distance;
				y2 += distance;
				return;
		}
		throw new InvalidOperationException("This should never happen.");
	}
	/// <summary>
	/// ShiftStart and ShiftEnd move along the line. A positive distance lengthens it, with the
	/// start going toward smaller coordinates and the end toward larger ones.
	/// </summary>
	PointF ShiftStart(Single distance)
	{
		if (IsVertical)
			return new PointF(x1, y1 - distance);
		return new PointF(x1 - distance, y1);
	}
	PointF ShiftEnd(Single distance)
	{
		if (IsVertical)
			return new PointF(x2, y2 + distance);
		return new PointF(x2 + distance, y2);
	}

	/// <summary>
	/// Offsets exist only for 3- or 5-line patterns. Any other count gives null.
	/// </summary>
	Int32[] GetOffsets(BorderShape shape)
	{
		switch (Settings.GetPatternCount())
		{
			case 3:
				return SelectOffsets(shape, ThreeLinesA, ThreeLinesB, ThreeLinesC);
			case 5:
				return SelectOffsets(shape, FiveLinesA, FiveLinesB, FiveLinesC);
		}
		return null;
	}
	/// <summary>
	/// Example for Horizontal with three arms: up and down gives both, up alone gives first, and no
	/// up gives second. Four arms always give both. Edge types get first for two or three arms. Any
	/// other arm count throws.
	/// </summary>
	Int32[] SelectOffsets(BorderShape shape, Int32[] first, Int32[] second, Int32[] both)
	{
		switch (shape.ArmCount)
		{
			case 2:
				switch (BorderType)
				{
					case BorderType.Horizontal:
						return shape.HasUpArm ? first : second;
					case BorderType.Vertical:
						return shape.HasLeftArm ? first : second;
				}
				return first;
			case 3:
				switch (BorderType)
				{
					case BorderType.Horizontal:
						if (!shape.HasUpArm)
							return second;
						return shape.HasDownArm ? both : first;
					case BorderType.Vertical:
						if (!shape.HasLeftArm)
							return second;
						return shape.HasRightArm ? both : first;
				}
				return first;
			case 4:
				return both;
		}
		throw new InvalidOperationException("This should never happen.");
	}
	/// <summary>
	/// Adds the last count entries, walking back from the end. Example: count 2 over {1, 0.5, 2}
	/// gives 2.5, and count 0 gives 0.
	/// </summary>
	static Single SumLast(Int32 count, Single[] pattern)
	{
		Single sum = 0f;
		Int32 index = pattern.Length - 1;
		while (count > 0)
		{
			sum += pattern[index];
			index--;
			count--;
		}
		return sum;
	}

	/// <summary>
	/// Horizontal types test start's right arm and end's left arm. Vertical types test start's down
	/// arm and end's up arm.
	/// </summary>
	Boolean StartJoined
	{
		get
		{
			if (!IsVertical)
				return start.HasRightArm;
			return start.HasDownArm;
		}
	}
	Boolean EndJoined
	{
		get
		{
			if (!IsVertical)
				return end.HasLeftArm;
			return end.HasUpArm;
		}
	}

	/// <summary>
	/// length is this line's own width from the pattern. Wave, DoubleWave and DashDotStroker use
	/// BorderSize and the orientation instead. The 3D styles choose a colour by index, and an
	/// unlisted style throws.
	/// </summary>
	FitContext BuildSegment(PointF from, PointF to, Int32 index, Single[] pattern)
	{
		Single length = pattern[index];
		FitContext item = null;
		switch (Style)
		{
			case RD.BorderStyle.Single:
			case RD.BorderStyle.Thick:
			case RD.BorderStyle.Double:
			case RD.BorderStyle.Hairline:
			case RD.BorderStyle.Dot:
			case RD.BorderStyle.DashLargeGap:
			case RD.BorderStyle.DotDash:
			case RD.BorderStyle.DotDotDash:
			case RD.BorderStyle.Triple:
			case RD.BorderStyle.ThinThickSmallGap:
			case RD.BorderStyle.ThickThinSmallGap:
			case RD.BorderStyle.ThinThickThinSmallGap:
			case RD.BorderStyle.ThinThickMediumGap:
			case RD.BorderStyle.ThickThinMediumGap:
			case RD.BorderStyle.ThinThickThinMediumGap:
			case RD.BorderStyle.ThinThickLargeGap:
			case RD.BorderStyle.ThickThinLargeGap:
			case RD.BorderStyle.ThinThickThinLargeGap:
			case RD.BorderStyle.DashSmallGap:
			case RD.BorderStyle.Outset:
			case RD.BorderStyle.Inset:
				item = PathBuilder2.BuildStyled(from, to, length, LineColor);
				break;
			case RD.BorderStyle.Wave:
				item = PathBuilder2.BuildArrow(from, to, BorderSize, LineColor, IsHorizontal);
				break;
			case RD.BorderStyle.DoubleWave:
				item = PathBuilder2.BuildFork(from, to, BorderSize, LineColor, IsHorizontal);
				break;
			case RD.BorderStyle.DashDotStroker:
				item = PathBuilder2.BuildCoil(from, to, BorderSize, LineColor, IsHorizontal);
				break;
			case RD.BorderStyle.Emboss3D:
				item = PathBuilder2.BuildWithStyle(from, to, Get3DStroke(index, length, false));
				break;
			case RD.BorderStyle.Engrave3D:
				item = PathBuilder2.BuildWithStyle(from, to, Get3DStroke(index, length, true));
				break;
		}
		if (item == null)
			throw new InvalidOperationException("This should never happen.");
		// A single-entry pattern also receives the style's dash pattern on its stroke.
		if (pattern.Length == 1)
			SetDashPattern(item.Stroke);
		return item;
	}

	GroupNode BuildGroup(PointF from, PointF to, Single length)
	{
		return BuildGroup(from, to, length, IsHorizontal);
	}
	/// <summary>
	/// The horizontal argument doubles as withEnds, so only horizontal types get start and end
	/// tiles. Each cap is length long, and each middle tile is length*unit long plus an equal share
	/// of the leftover. Example: span 100, length 4, unit 5 gives count 2+(int)(92/20) = 6 and a
	/// share of (100-8-80)/4 = 3. Each middle tile is then 23 long, and the tiles total 100.
	/// </summary>
	GroupNode BuildGroup(PointF from, PointF to, Single length, Boolean horizontal)
	{
		ShapeMetrics metrics = BorderCache.GetBorder((BorderStyleSource)Style);
		Single span = horizontal ? to.X - from.X : to.Y - from.Y;
		Single unit = horizontal ? metrics.GetTileWidth() : metrics.GetTileHeight();
		unit = FitUnit(unit, span, length, horizontal);
		Int32 count = CountTiles(span, length, unit, horizontal);
		Single middle = GetMiddleLength(span, length, unit, horizontal);
		Single position = 0f;
		GroupNode group = new GroupNode();
		for (Int32 i = 0; i < count; i++)
		{
			EdgeKind kind = GetEdgeKind(i, count, horizontal);
			Single tileLength = GetTileLength(length, unit, middle, kind);
			SizeF size = horizontal ? new SizeF(tileLength, length) : new SizeF(length, tileLength);
			// Each tile is centred across the line by placing its edge length/2 before the line.
			PictureNode picture = new PictureNode(GetTilePosition(from, position, length, horizontal), size, metrics.GetTile(BorderType, kind));
			group.Add(picture);
			position += tileLength;
		}
		return group;
	}
	/// <summary>
	/// If the space between the caps cannot hold one full middle tile, unit shrinks so that one
	/// tile fills it. Example: span 20, length 4 gives rest 12 &lt; 20, so unit becomes 3 and one
	/// middle tile is 12 long.
	/// </summary>
	Single FitUnit(Single unit, Single span, Single length, Boolean withEnds)
	{
		Int32 ends = withEnds ? 2 : 0;
		Single rest = span - ends * length;
		if (rest < length * unit)
			unit = rest / length;
		return unit;
	}
	EdgeKind GetEdgeKind(Int32 index, Int32 count, Boolean withEnds)
	{
		if (!withEnds)
			return EdgeKind.Middle;
		if (index == 0)
			return EdgeKind.Start;
		if (index == count - 1)
			return EdgeKind.End;
		return EdgeKind.Middle;
	}
	Single GetTileLength(Single length, Single unit, Single middle, EdgeKind kind)
	{
		if (kind == EdgeKind.Middle)
			return length * unit + middle;
		return length;
	}
	PointF GetTilePosition(PointF origin, Single position, Single length, Boolean horizontal)
	{
		if (!horizontal)
			return new PointF(origin.X - length / 2f, origin.Y + position);
		return new PointF(origin.X + position, origin.Y - length / 2f);
	}
	Int32 CountTiles(Single span, Single length, Single unit, Boolean withEnds)
	{
		Int32 ends = withEnds ? 2 : 0;
		Single endsLength = ends * length;
		Int32 middle = (Int32)((span - endsLength) / (length * unit));
		return ends + middle;
	}
	Single GetMiddleLength(Single span, Single length, Single unit, Boolean withEnds)
	{
		Int32 ends = withEnds ? 2 : 0;
		Int32 middle = CountTiles(span, length, unit, withEnds) - ends;
		Single endsLength = ends * length;
		Single middleLength = middle * length * unit;
		return (span - endsLength - middleLength) / middle;
	}

	/// <summary>
	/// index is the pattern position, and the transparent entries sit at odd positions, where the
	/// gaps fall. Engrave lists shades 0, 1, 2, and emboss lists 2, 1, 0. InnerReversed flips the
	/// order.
	/// </summary>
	CurveTension Get3DStroke(Int32 index, Single width, Boolean engrave)
	{
		ArgbColor[] shades = GetShades();
		ArgbColor[] colors;
		if (engrave)
			colors = new ArgbColor[] { shades[0], ArgbColor.Transparent, shades[1], ArgbColor.Transparent, shades[2] };
		else
			colors = new ArgbColor[] { shades[2], ArgbColor.Transparent, shades[1], ArgbColor.Transparent, shades[0] };
		if (InnerReversed)
			Array.Reverse(colors);
		return new CurveTension(colors[index], width);
	}
	/// <summary>
	/// Builds three shades 85 brightness apart, with LineColor at slot 0, 1 or 2 according to its
	/// band: below 85, below 170, or above. Example: brightness 100 gives LineColor-85, LineColor,
	/// LineColor+85.
	/// </summary>
	ArgbColor[] GetShades()
	{
		ArgbColor[] shades = new ArgbColor[3];
		ColorAdjuster adjuster = new ColorAdjuster(LineColor);
		if (adjuster.Brightness < 85f)
		{
			shades[0] = LineColor;
			shades[1] = ColorAdjuster.AdjustBrightness(LineColor, 85f);
			shades[2] = ColorAdjuster.AdjustBrightness(LineColor, 170f);
		}
		else if (adjuster.Brightness < 170f)
		{
			shades[0] = ColorAdjuster.AdjustBrightness(LineColor, -85f);
			shades[1] = LineColor;
			shades[2] = ColorAdjuster.AdjustBrightness(LineColor, 85f);
		}
		else
		{
			shades[0] = ColorAdjuster.AdjustBrightness(LineColor, -170f);
			shades[1] = ColorAdjuster.AdjustBrightness(LineColor, -85f);
			shades[2] = LineColor;
		}
		return shades;
	}

	BorderSettings2 Settings
	{
		get
		{
			if (IsVertical)
				return start.DownArm;
			return start.RightArm;
		}
	}
	/// <summary>
	/// Left, Right, Top and Bottom are tested in that order, and the first edge both shapes share
	/// wins. Ends that share no edge form an inner line.
	/// </summary>
	BorderType BorderType
	{
		get
		{
			if (start.IsOnLeftEdge && end.IsOnLeftEdge)
				return BorderType.Left;
			if (start.IsOnRightEdge && end.IsOnRightEdge)
				return BorderType.Right;
			if (start.IsOnTopEdge && end.IsOnTopEdge)
				return BorderType.Top;
			if (start.IsOnBottomEdge && end.IsOnBottomEdge)
				return BorderType.Bottom;
			return gapBottom ? BorderType.Vertical : BorderType.Horizontal;
		}
	}
	ArgbColor LineColor
	{
		get
		{
			ArgbColor color = ArgbColor.FromColor(Settings.ResolveLineColor());
			// An empty resolved colour falls back to black.
			if (color.IsEmpty)
				return ArgbColor.Black;
			return color;
		}
	}
	Single InnerWidth
	{
		get { return (Single)Settings.GetLineWidthPoints(); }
	}
	Single BorderSize
	{
		get { return Settings.GetRenderedWidth(); }
	}
	/// <summary>
	/// This width feeds GetAbsolutePattern. Single and patterned styles use BorderSize, and Thick,
	/// Hairline, Outset and Inset use 1. Multi-line and 3D styles use the point line width.
	/// Unlisted styles fall back to BorderSize.
	/// </summary>
	Single LineWidth
	{
		get
		{
			switch (Style)
			{
				case RD.BorderStyle.Single:
				case RD.BorderStyle.Dot:
				case RD.BorderStyle.DashLargeGap:
				case RD.BorderStyle.DotDash:
				case RD.BorderStyle.DotDotDash:
				case RD.BorderStyle.Wave:
				case RD.BorderStyle.DoubleWave:
				case RD.BorderStyle.DashSmallGap:
				case RD.BorderStyle.DashDotStroker:
					return BorderSize;
				case RD.BorderStyle.Thick:
				case RD.BorderStyle.Hairline:
				case RD.BorderStyle.Outset:
				case RD.BorderStyle.Inset:
					return 1f;
				case RD.BorderStyle.Double:
				case RD.BorderStyle.Triple:
				case RD.BorderStyle.ThinThickSmallGap:
				case RD.BorderStyle.ThickThinSmallGap:
				case RD.BorderStyle.ThinThickThinSmallGap:
				case RD.BorderStyle.ThinThickMediumGap:
				case RD.BorderStyle.ThickThinMediumGap:
				case RD.BorderStyle.ThinThickThinMediumGap:
				case RD.BorderStyle.ThinThickLargeGap:
				case RD.BorderStyle.ThickThinLargeGap:
				case RD.BorderStyle.ThinThickThinLargeGap:
				case RD.BorderStyle.Emboss3D:
				case RD.BorderStyle.Engrave3D:
					return InnerWidth;
			}
			return BorderSize;
		}
	}
	RD.BorderStyle Style
	{
		get { return Settings.LineStyle; }
	}
	Boolean IsComplexStyle
	{
		get { return Settings.IsExtendedStyle(); }
	}
	/// <summary>
	/// Shadows are drawn only for Bottom and Right, and only when the arm's Shadow flag is set.
	/// </summary>
	Boolean IsShadowed
	{
		get
		{
			if (!Settings.Shadow)
				return false;
			if (BorderType == BorderType.Bottom)
				return true;
			return BorderType == BorderType.Right;
		}
	}
	Boolean IsHorizontal
	{
		get
		{
			switch (BorderType)
			{
				case BorderType.Bottom:
				case BorderType.Top:
				case BorderType.Horizontal:
					return true;
			}
			return false;
		}
	}
	Boolean IsVertical
	{
		get
		{
			switch (BorderType)
			{
				case BorderType.Left:
				case BorderType.Right:
				case BorderType.Vertical:
					return true;
			}
			return false;
		}
	}
}
