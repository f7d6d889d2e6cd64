/*
 * Builds the drawable shapes for one border segment running from a start node to an end node, and
 * adds them to a ShapeContainer2. Initialize is the only entry point: it copies the two node
 * locations into the endpoint fields, shifts them for adjacent cells, pulls them inward past
 * joined lines, emits one shape per stroke of the compound line, and adds a shadow line when the
 * border has one. Nearly every helper switches on LineType, which is recomputed from the node
 * flags on each access. The two endpoint fields are shared mutable state: the adjust steps and
 * MoveAcross change them in place, so results depend on call order, and DrawExtraBorder resets
 * them from the node locations before drawing.
 */
using System;
using System.Drawing;
using BorderStyle = WelriTec.Documents.BorderStyle;
using BorderType = WelriTec.Fields.Shape.BorderType;
using PageBorderArtElementPosition = WelriTec.Fields.Shape.PageBorderArtElementPosition;

internal class BorderLayout
{
    /// <summary>
    /// Shared by every switch default, by SelectPattern's default and by CreateLine when no style
    /// case matches.
    /// </summary>
    private const string UnknownBorderTypeMessage = "Unknown border type, cannot draw in adjacent cell mode.";

    /// <summary>
    /// Start node; its anchor is CurrentLine, so style, width, color and shadow all come from this
    /// node.
    /// </summary>
    private BorderNode m_leftOfStart;
    private BorderNode m_rightOfStart;
    /// <summary>
    /// Working endpoints of the segment; both are shifted in place by the adjust steps and stepped
    /// sideways by MoveAcross while strokes are drawn.
    /// </summary>
    private PointF m_startOfLeftRightAppeared;
    private PointF m_endOfLeftRightAppeared;
    /// <summary>
    /// Gates AdjustAppearedStartEndPosition and the vertical case of ShouldMoveEnd; m_isEndAdjacent
    /// instead chooses Vertical over Horizontal in LineType.
    /// </summary>
    private bool m_isStartAdjacent;
    private bool m_isEndAdjacent;

    /// <summary>
    /// Join patterns: entry i is how many of the last widths of the joined side's width array
    /// extend stroke i at that end; odd entries are 0 because only even strokes are drawn. With
    /// widths {1,2,1}, s_threeLineFirstSide extends stroke 0 by 1+2+1=4 and stroke 2 by 1.
    /// </summary>
    private static readonly int[] s_threeLineFirstSide = new int[] { 3, 0, 1 };
    private static readonly int[] s_threeLineSecondSide = new int[] { 1, 0, 3 };
    private static readonly int[] s_threeLineBothSides = new int[] { 1, 0, 1 };
    private static readonly int[] s_fiveLineFirstSide = new int[] { 5, 0, 3, 0, 1 };
    private static readonly int[] s_fiveLineSecondSide = new int[] { 1, 0, 3, 0, 5 };
    private static readonly int[] s_fiveLineBothSides = new int[] { 1, 0, 3, 0, 1 };

    /// <summary>
    /// Both nodes must be non-null; each step below reads the endpoint fields left by the one
    /// before it.
    /// </summary>
    internal void Initialize(BorderNode leftOfStart, BorderNode rightOfStart, bool isStartAdjacent,
        bool isEndAdjacent, ShapeContainer2 container)
    {
        m_leftOfStart = leftOfStart;
        m_rightOfStart = rightOfStart;
        m_isStartAdjacent = isStartAdjacent;
        m_isEndAdjacent = isEndAdjacent;
        m_startOfLeftRightAppeared.X = m_leftOfStart.Location.X;
        m_startOfLeftRightAppeared.Y = m_leftOfStart.Location.Y;
        m_endOfLeftRightAppeared.X = m_rightOfStart.Location.X;
        m_endOfLeftRightAppeared.Y = m_rightOfStart.Location.Y;
        // Adjacency shifts run before the join retraction, because MoveStart and MoveEnd measure
        // from the current field values.
        AdjustAppearedStartEndPosition();
        ModifyBorderLinesForJoining();
        AdjustAppearedLeftRightSegment();
        // Drawing leaves the endpoints offset by the full compound width, which is why
        // DrawExtraBorder starts again from the node locations.
        DrawBorderLines(container);
        if (HasShadow)
        {
            DrawExtraBorder(container);
        }
    }

    /// <summary>
    /// Only Horizontal lines move here, one full line width toward larger Y; this runs after the
    /// join retraction, so only the Y of the retracted points changes.
    /// </summary>
    private void AdjustAppearedLeftRightSegment()
    {
        if (LineType == BorderType.Horizontal)
        {
            m_startOfLeftRightAppeared.Y += LineWidth;
            m_endOfLeftRightAppeared.Y += LineWidth;
        }
    }

    /// <summary>
    /// Runs only for an adjacent start. Lines of the horizontal family first push each endpoint
    /// outward by half the joined width at its node; for example, a joined width of 2 moves the
    /// start X back by 1. The switch then shifts by type, and Top and Horizontal get no further
    /// change.
    /// </summary>
    private void AdjustAppearedStartEndPosition()
    {
        if (!m_isStartAdjacent)
        {
            return;
        }
        if (IsHorizontalLine)
        {
            m_startOfLeftRightAppeared = MoveStart(GetJoinedLineWidth(m_leftOfStart) / 2f);
            m_endOfLeftRightAppeared = MoveEnd(GetJoinedLineWidth(m_rightOfStart) / 2f);
        }
        switch (LineType)
        {
            case BorderType.Bottom:
                // Bottom copies the end Y onto the start so both endpoints share one Y before
                // dropping by a full width.
                m_startOfLeftRightAppeared.Y = m_endOfLeftRightAppeared.Y;
                m_startOfLeftRightAppeared.Y += LineWidth;
                m_endOfLeftRightAppeared.Y += LineWidth;
                break;
            case BorderType.Left:
                m_startOfLeftRightAppeared.X -= LineWidth / 2f;
                m_endOfLeftRightAppeared.X -= LineWidth / 2f;
                break;
            case BorderType.Right:
                MoveHalfWidthRight();
                break;
            case BorderType.Vertical:
                // For a vertical interior line whose end node has no bottom but has a right side,
                // the end Y comes from the location of that node's Left.
                if (m_rightOfStart.HasNoBottom && m_rightOfStart.HasRightSide)
                {
                    m_endOfLeftRightAppeared.Y = m_rightOfStart.Left.Location.Y;
                }
                MoveHalfWidthRight();
                break;
        }
    }

    private void MoveHalfWidthRight()
    {
        m_startOfLeftRightAppeared.X += LineWidth / 2f;
        m_endOfLeftRightAppeared.X += LineWidth / 2f;
    }

    /// <summary>
    /// Passing a negated width moves each endpoint toward the other: a start at X=10 with a joined
    /// width of 3 moves to X=13, and the end moves back by its own joined width. DrawBorderLines
    /// later extends each stroke outward again by the join pattern.
    /// </summary>
    private void ModifyBorderLinesForJoining()
    {
        if (ShouldMoveStart())
        {
            m_startOfLeftRightAppeared = MoveStart(-GetJoinedLineWidth(m_leftOfStart));
        }
        if (ShouldMoveEnd())
        {
            m_endOfLeftRightAppeared = MoveEnd(-GetJoinedLineWidth(m_rightOfStart));
        }
    }

    /// <summary>
    /// Vertical-family lines always retract the start; other lines retract it only when the start
    /// node is regular or a vertical continuation.
    /// </summary>
    private bool ShouldMoveStart()
    {
        if (IsVerticalLine)
        {
            return true;
        }
        if (m_leftOfStart.IsRegular)
        {
            return true;
        }
        return m_leftOfStart.IsVerticalContinue;
    }

    /// <summary>
    /// A vertical-family line retracts its end only when the end node has no bottom and the start
    /// is not adjacent.
    /// </summary>
    private bool ShouldMoveEnd()
    {
        if (IsVerticalLine)
        {
            if (!m_rightOfStart.HasNoBottom)
            {
                return false;
            }
            return !m_isStartAdjacent;
        }
        if (m_rightOfStart.IsVerticalContinue)
        {
            return true;
        }
        return m_rightOfStart.IsRegular;
    }

    /// <summary>
    /// Chooses which anchor of the node crosses this line, and so how far the endpoint must clear
    /// it; for interior lines the anchor depends on whether the node has a top or a right side.
    /// </summary>
    private float GetJoinedLineWidth(BorderNode node)
    {
        switch (LineType)
        {
            case BorderType.Bottom:
                return node.EndAnchor.Width;
            case BorderType.Left:
                return node.LeftAnchor.Width;
            case BorderType.Right:
                return node.StartAnchor.Width;
            case BorderType.Top:
                return node.BottomAnchor.Width;
            case BorderType.Horizontal:
                return node.HasTopSide ? node.EndAnchor.Width : node.BottomAnchor.Width;
            case BorderType.Vertical:
                return node.HasRightSide ? node.LeftAnchor.Width : node.StartAnchor.Width;
            default:
                throw new InvalidOperationException(UnknownBorderTypeMessage);
        }
    }

    /// <summary>
    /// Walks the compound width array across the line: each entry is stepped over in two halves, so
    /// a stroke is drawn on its centre line. With widths {1,2,1}, stroke 0 is drawn 0.5 across and
    /// stroke 2 at 2.5, and the endpoints finish 4 across. Joined ends extend each stroke by its
    /// own pattern entry.
    /// </summary>
    private void DrawBorderLines(ShapeContainer2 container)
    {
        float[] startWidths = null;
        int[] startPattern = null;
        bool startJoined = IsStartJoined;
        if (startJoined)
        {
            // Each true flag flips the width order once, so two true flags cancel out; the result
            // lines this end's widths up with the joined node's side.
            bool reverse = m_leftOfStart.IsLineStyleMirror ^ IsStartSideReversed ^ IsStartLineReversed ^ IsCompoundReversed;
            startWidths = GetCompoundWidths(reverse);
            // GetJoinPattern returns a table only for 3-stroke or 5-stroke lines.
            startPattern = GetJoinPattern(m_leftOfStart);
        }
        float[] endWidths = null;
        int[] endPattern = null;
        bool endJoined = IsEndJoined;
        if (endJoined)
        {
            bool reverse = m_rightOfStart.IsLineStyleMirror ^ IsEndSideReversed ^ IsEndLineReversed ^ IsCompoundReversed;
            endWidths = GetCompoundWidths(reverse);
            endPattern = GetJoinPattern(m_rightOfStart);
        }
        // All three width arrays come from CurrentLine's style and StrokeUnit; they differ only in
        // order.
        float[] widths = GetCompoundWidths(IsCompoundReversed);
        for (int i = 0; i < widths.Length; i++)
        {
            float halfWidth = widths[i] / 2f;
            MoveAcross(halfWidth);
            // Indexes where TextHelper.IsOdd is false are drawn; the others are only stepped over
            // by MoveAcross, leaving gaps.
            if (!TextHelper.IsOdd((long)i))
            {
                // MoveStart with a positive distance moves backward, away from the end, so joined
                // strokes reach past the retracted endpoint by the summed widths.
                PointF start = startJoined
                    ? MoveStart(SumLastWidths(startPattern[i], startWidths))
                    : m_startOfLeftRightAppeared;
                PointF end = endJoined
                    ? MoveEnd(SumLastWidths(endPattern[i], endWidths))
                    : m_endOfLeftRightAppeared;
                ShapeElement element;
                // Art borders tile images along the stroke, using the stroke width as tile
                // thickness.
                if (IsArt)
                {
                    element = CreateArtLine(start, end, widths[i]);
                }
                else
                {
                    element = CreateLine(start, end, i, widths);
                }
                container.Add(element);
            }
            MoveAcross(halfWidth);
        }
    }

    /// <summary>
    /// Fixed per-type flag XORed into the start-side reversal; IsEndSideReversed is its exact
    /// complement for every type.
    /// </summary>
    private bool IsStartSideReversed
    {
        get
        {
            switch (LineType)
            {
                case BorderType.Bottom:
                case BorderType.Right:
                case BorderType.Horizontal:
                case BorderType.Vertical:
                    return true;
                case BorderType.Left:
                case BorderType.Top:
                    return false;
                default:
                    throw new InvalidOperationException(UnknownBorderTypeMessage);
            }
        }
    }

    private bool IsEndSideReversed
    {
        get
        {
            switch (LineType)
            {
                case BorderType.Left:
                case BorderType.Top:
                    return true;
                case BorderType.Bottom:
                case BorderType.Right:
                case BorderType.Horizontal:
                case BorderType.Vertical:
                    return false;
                default:
                    throw new InvalidOperationException(UnknownBorderTypeMessage);
            }
        }
    }

    /// <summary>
    /// Start-side reversal follows the line's own IsReversed only for Bottom and Right borders.
    /// </summary>
    private bool IsStartLineReversed
    {
        get
        {
            switch (LineType)
            {
                case BorderType.Bottom:
                case BorderType.Right:
                    return CurrentLine.IsReversed;
                case BorderType.Left:
                case BorderType.Top:
                case BorderType.Horizontal:
                case BorderType.Vertical:
                    return false;
                default:
                    throw new InvalidOperationException(UnknownBorderTypeMessage);
            }
        }
    }

    /// <summary>
    /// For Left and Right borders the end reversal also depends on whether the end node has a
    /// bottom, with opposite conditions for the two types.
    /// </summary>
    private bool IsEndLineReversed
    {
        get
        {
            switch (LineType)
            {
                case BorderType.Bottom:
                case BorderType.Vertical:
                    return false;
                case BorderType.Left:
                    if (!m_rightOfStart.HasNoBottom)
                    {
                        return false;
                    }
                    return CurrentLine.IsReversed;
                case BorderType.Right:
                    if (m_rightOfStart.HasNoBottom)
                    {
                        return false;
                    }
                    return CurrentLine.IsReversed;
                case BorderType.Top:
                case BorderType.Horizontal:
                    return CurrentLine.IsReversed;
                default:
                    throw new InvalidOperationException(UnknownBorderTypeMessage);
            }
        }
    }

    /// <summary>
    /// Also read by Get3DStroke, so 3D colors are reversed together with the widths and stay
    /// matched to them by index.
    /// </summary>
    private bool IsCompoundReversed
    {
        get
        {
            switch (LineType)
            {
                case BorderType.Bottom:
                case BorderType.Right:
                    return !CurrentLine.IsReversed;
                case BorderType.Left:
                case BorderType.Top:
                    return false;
                case BorderType.Horizontal:
                case BorderType.Vertical:
                    return true;
                default:
                    throw new InvalidOperationException(UnknownBorderTypeMessage);
            }
        }
    }

    /// <summary>
    /// Width array for the current style scaled by StrokeUnit, reversed in place when requested.
    /// </summary>
    private float[] GetCompoundWidths(bool reverse)
    {
        float[] widths = BorderLine.GetLineWidths(Style, StrokeUnit);
        if (reverse)
        {
            Array.Reverse(widths);
        }
        return widths;
    }

    /// <summary>
    /// A null pattern leaves the stroke solid.
    /// </summary>
    private void ApplyDashPattern(StrokeStyle stroke)
    {
        float[] pattern = BorderLine.GetDashPattern(Style, 1f);
        if (pattern != null)
        {
            stroke.SetDashPattern(pattern);
        }
    }

    /// <summary>
    /// Shadow line: starting from the raw node locations, the negative MoveAcross shifts it outward
    /// by half a width, for Bottom toward larger Y. MoveStart(-LineWidth) moves the start one width
    /// toward the end. A Bottom line from X=0 to X=100 with width 2 gives a shadow from (2, y+1) to
    /// (100, y+1); a Right line also extends one width past its end.
    /// </summary>
    private void DrawExtraBorder(ShapeContainer2 container)
    {
        m_startOfLeftRightAppeared.X = m_leftOfStart.Location.X;
        m_startOfLeftRightAppeared.Y = m_leftOfStart.Location.Y;
        m_endOfLeftRightAppeared.X = m_rightOfStart.Location.X;
        m_endOfLeftRightAppeared.Y = m_rightOfStart.Location.Y;
        MoveAcross(-LineWidth / 2f);
        PointF start = MoveStart(-LineWidth);
        float extension = IsHorizontalLine ? 0 : 1;
        PointF end = MoveEnd(LineWidth * extension);
        GraphicsPath2 path = GraphicsPath2.CreateLine(start, end);
        path.Add(new StrokeStyle(ArgbColor.Black, LineWidth));
        container.Add((ShapeElement)path);
    }

    /// <summary>
    /// Steps both endpoints across the line in a fixed direction per type: Bottom and Horizontal
    /// toward smaller Y, Left toward larger X, Right and Vertical toward smaller X, Top toward
    /// larger Y.
    /// </summary>
    private void MoveAcross(float distance)
    {
        switch (LineType)
        {
            case BorderType.Bottom:
            case BorderType.Horizontal:
                m_startOfLeftRightAppeared.Y -= distance;
                m_endOfLeftRightAppeared.Y -= distance;
                break;
            case BorderType.Left:
                m_startOfLeftRightAppeared.X += distance;
                m_endOfLeftRightAppeared.X += distance;
                break;
            case BorderType.Right:
            case BorderType.Vertical:
                m_startOfLeftRightAppeared.X -= distance;
                m_endOfLeftRightAppeared.X -= distance;
                break;
            case BorderType.Top:
                m_startOfLeftRightAppeared.Y += distance;
                m_endOfLeftRightAppeared.Y += distance;
                break;
            default:
                throw new InvalidOperationException(UnknownBorderTypeMessage);
        }
    }

    /// <summary>
    /// Returns a new point and leaves the field unchanged; a positive distance moves the start away
    /// from the end along the line's axis, and MoveEnd moves the end away from the start.
    /// </summary>
    private PointF MoveStart(float distance)
    {
        if (IsVerticalLine)
        {
            return new PointF(m_startOfLeftRightAppeared.X, m_startOfLeftRightAppeared.Y - distance);
        }
        return new PointF(m_startOfLeftRightAppeared.X - distance, m_startOfLeftRightAppeared.Y);
    }

    private PointF MoveEnd(float distance)
    {
        if (IsVerticalLine)
        {
            return new PointF(m_endOfLeftRightAppeared.X, m_endOfLeftRightAppeared.Y + distance);
        }
        return new PointF(m_endOfLeftRightAppeared.X + distance, m_endOfLeftRightAppeared.Y);
    }

    /// <summary>
    /// The table is picked by CurrentLine's stroke count; any count other than 3 or 5 yields null.
    /// </summary>
    private int[] GetJoinPattern(BorderNode node)
    {
        switch (CurrentLine.LineCount)
        {
            case 3:
                return SelectPattern(node, s_threeLineFirstSide, s_threeLineSecondSide, s_threeLineBothSides);
            case 5:
                return SelectPattern(node, s_fiveLineFirstSide, s_fiveLineSecondSide, s_fiveLineBothSides);
            default:
                return null;
        }
    }

    /// <summary>
    /// Picks a pattern by how many sides meet at the node. At 2 sides, interior lines choose by the
    /// top or left side, and border lines always use firstSide. At 3 sides, both perpendicular
    /// sides present gives bothSides. At 4 sides the result is always bothSides, and any other
    /// count throws.
    /// </summary>
    private int[] SelectPattern(BorderNode node, int[] firstSide, int[] secondSide, int[] bothSides)
    {
        switch (node.CountConnectedSides)
        {
            case 2:
                switch (LineType)
                {
                    case BorderType.Horizontal:
                        return node.HasTopSide ? firstSide : secondSide;
                    case BorderType.Vertical:
                        return node.HasLeftSide ? firstSide : secondSide;
                    default:
                        return firstSide;
                }
            case 3:
                switch (LineType)
                {
                    case BorderType.Horizontal:
                        if (node.HasTopSide && node.HasBottomSide)
                        {
                            return bothSides;
                        }
                        return node.HasTopSide ? firstSide : secondSide;
                    case BorderType.Vertical:
                        if (node.HasLeftSide && node.HasRightSide)
                        {
                            return bothSides;
                        }
                        return node.HasLeftSide ? firstSide : secondSide;
                    default:
                        return firstSide;
                }
            case 4:
                return bothSides;
            default:
                throw new InvalidOperationException(UnknownBorderTypeMessage);
        }
    }

    /// <summary>
    /// Sums entries from the end of the array backward: count 2 over {1,2,3} gives 3+2=5, and count
    /// 0 gives 0.
    /// </summary>
    private static float SumLastWidths(int count, float[] widths)
    {
        float sum = 0f;
        int index = widths.Length - 1;
        while (count > 0)
        {
            sum += widths[index];
            index--;
            count--;
        }
        return sum;
    }

    /// <summary>
    /// The start joins a neighbour when the start node continues along the line: a right side for
    /// lines of the horizontal family, a bottom side for the vertical family.
    /// </summary>
    private bool IsStartJoined
    {
        get
        {
            if (!IsVerticalLine)
            {
                return m_leftOfStart.HasRightSide;
            }
            return m_leftOfStart.HasBottomSide;
        }
    }

    /// <summary>
    /// Mirror of IsStartJoined, checking the end node's left or top side.
    /// </summary>
    private bool IsEndJoined
    {
        get
        {
            if (!IsVerticalLine)
            {
                return m_rightOfStart.HasLeftSide;
            }
            return m_rightOfStart.HasTopSide;
        }
    }

    /// <summary>
    /// Plain styles draw a straight stroke at the width of this index. Wave, DoubleWave and
    /// DashDotStroker use the full LineWidth and the line's orientation. The 3D styles color each
    /// stroke by index. An unmatched style throws.
    /// </summary>
    private GraphicsPath2 CreateLine(PointF start, PointF end, int index, float[] widths)
    {
        float width = widths[index];
        GraphicsPath2 path = null;
        switch (Style)
        {
            case BorderStyle.Single:
            case BorderStyle.Thick:
            case BorderStyle.Double:
            case BorderStyle.Hairline:
            case BorderStyle.Dot:
            case BorderStyle.DashLargeGap:
            case BorderStyle.DotDash:
            case BorderStyle.DotDotDash:
            case BorderStyle.Triple:
            case BorderStyle.ThinThickSmallGap:
            case BorderStyle.ThinThinSmallGap:
            case BorderStyle.ThinThickThinSmallGap:
            case BorderStyle.ThinThickMediumGap:
            case BorderStyle.ThickThinMediumGap:
            case BorderStyle.ThickThickThinMediumGap:
            case BorderStyle.ThinThickLargeGap:
            case BorderStyle.ThickThinLargeGap:
            case BorderStyle.ThinThickThinLargeGap:
            case BorderStyle.DashSmallGap:
            case BorderStyle.Outset:
            case BorderStyle.Inset:
                path = BorderPathBuilder.CreateLine(start, end, width, LineColor);
                break;
            case BorderStyle.Wave:
                path = BorderPathBuilder.CreateWave(start, end, LineWidth, LineColor, IsHorizontalLine);
                break;
            case BorderStyle.DoubleWave:
                path = BorderPathBuilder.CreateDoubleWave(start, end, LineWidth, LineColor, IsHorizontalLine);
                break;
            case BorderStyle.DashDotStroker:
                path = BorderPathBuilder.CreateLine(start, end, LineWidth, LineColor, IsHorizontalLine);
                break;
            case BorderStyle.Emboss3D:
                path = BorderPathBuilder.CreateLine(start, end, Get3DStroke(index, width, false));
                break;
            case BorderStyle.Engrave3D:
                path = BorderPathBuilder.CreateLine(start, end, Get3DStroke(index, width, true));
                break;
        }
        if (path == null)
        {
            throw new InvalidOperationException(UnknownBorderTypeMessage);
        }
        // Dashes are applied only when the style has a single stroke.
        if (widths.Length == 1)
        {
            ApplyDashPattern(path.Stroke);
        }
        return path;
    }

    private RenderContext CreateArtLine(PointF start, PointF end, float thickness)
    {
        return CreateArtLine(start, end, thickness, IsHorizontalLine);
    }

    /// <summary>
    /// Tiles the art along the line. Horizontal lines get square First and Last corner tiles of
    /// side thickness, and every other tile is Middle, thickness*ratio long plus an equal share of
    /// the leftover. Length 105, thickness 10, ratio 2 gives int(85/20)=4 middle tiles, extra
    /// 5/4=1.25, 6 tiles in all. Vertical lines have no corner tiles.
    /// </summary>
    private RenderContext CreateArtLine(PointF start, PointF end, float thickness, bool horizontal)
    {
        PageBorderArt art = ArtStyleResolver.Resolve((WelriTec.Fields.Shape.PageBorderArt)Style);
        float length = horizontal ? end.X - start.X : end.Y - start.Y;
        // Horizontal lines use the art's StartRatio and vertical lines its EndRatio.
        float ratio = horizontal ? art.StartRatio : art.EndRatio;
        // Shrinks the ratio when even one middle tile would not fit: length 25, thickness 10 and
        // ratio 2 leave 5 free, so the ratio becomes 0.5.
        ratio = FitRatio(ratio, length, thickness, horizontal);
        int count = GetSegmentCount(length, thickness, ratio, horizontal);
        float extra = GetExtraLength(length, thickness, ratio, horizontal);
        float offset = 0f;
        RenderContext context = new RenderContext();
        for (int i = 0; i < count; i++)
        {
            PageBorderArtElementPosition position = GetArtPosition(i, count, horizontal);
            float segmentLength = GetSegmentLength(thickness, ratio, extra, position);
            SizeF size = horizontal ? new SizeF(segmentLength, thickness) : new SizeF(thickness, segmentLength);
            BorderSegment segment = new BorderSegment(GetSegmentLocation(start, offset, thickness, horizontal), size,
                art.GetArt(LineType, position));
            ((IContentGroup)context).Add((ShapeElement)segment);
            // Tiles are laid end to end, so offsets accumulate from the start point.
            offset += segmentLength;
        }
        return context;
    }

    private float FitRatio(float ratio, float length, float thickness, bool horizontal)
    {
        int cornerCount = horizontal ? 2 : 0;
        float available = length - cornerCount * thickness;
        if (available < thickness * ratio)
        {
            ratio = available / thickness;
        }
        return ratio;
    }

    private PageBorderArtElementPosition GetArtPosition(int index, int count, bool horizontal)
    {
        if (!horizontal)
        {
            return PageBorderArtElementPosition.Middle;
        }
        if (index == 0)
        {
            return PageBorderArtElementPosition.First;
        }
        if (index == count - 1)
        {
            return PageBorderArtElementPosition.Last;
        }
        return PageBorderArtElementPosition.Middle;
    }

    private float GetSegmentLength(float thickness, float ratio, float extra, PageBorderArtElementPosition position)
    {
        if (position == PageBorderArtElementPosition.Middle)
        {
            return thickness * ratio + extra;
        }
        return thickness;
    }

    /// <summary>
    /// Subtracting half the thickness on the cross axis centres each tile on the line.
    /// </summary>
    private PointF GetSegmentLocation(PointF start, float offset, float thickness, bool horizontal)
    {
        if (!horizontal)
        {
            return new PointF(start.X - thickness / 2f, start.Y + offset);
        }
        return new PointF(start.X + offset, start.Y - thickness / 2f);
    }

    /// <summary>
    /// The int cast truncates, dropping the fractional tile that GetExtraLength then spreads out.
    /// </summary>
    private int GetSegmentCount(float length, float thickness, float ratio, bool horizontal)
    {
        int cornerCount = horizontal ? 2 : 0;
        float cornerLength = cornerCount * thickness;
        int middleCount = (int)((length - cornerLength) / (thickness * ratio));
        return cornerCount + middleCount;
    }

    /// <summary>
    /// Spreads the remainder evenly over the middle tiles so the tiles exactly fill the length.
    /// </summary>
    private float GetExtraLength(float length, float thickness, float ratio, bool horizontal)
    {
        int cornerCount = horizontal ? 2 : 0;
        int middleCount = GetSegmentCount(length, thickness, ratio, horizontal) - cornerCount;
        float cornerLength = cornerCount * thickness;
        float middleLength = middleCount * thickness * ratio;
        return (length - cornerLength - middleLength) / middleCount;
    }

    /// <summary>
    /// Five color slots indexed by stroke index, with transparent odd slots. Engrave orders the
    /// shades 0,1,2 and emboss orders them 2,1,0, and both flip again when the compound order is
    /// reversed.
    /// </summary>
    private StrokeStyle Get3DStroke(int index, float width, bool engrave)
    {
        ArgbColor[] shades = GetShades();
        ArgbColor[] colors;
        if (engrave)
        {
            colors = new ArgbColor[5];
            colors[0] = shades[0];
            colors[1] = ArgbColor.Transparent;
            colors[2] = shades[1];
            colors[3] = ArgbColor.Transparent;
            colors[4] = shades[2];
        }
        else
        {
            colors = new ArgbColor[5];
            colors[0] = shades[2];
            colors[1] = ArgbColor.Transparent;
            colors[2] = shades[1];
            colors[3] = ArgbColor.Transparent;
            colors[4] = shades[0];
        }
        if (IsCompoundReversed)
        {
            Array.Reverse(colors);
        }
        return new StrokeStyle(colors[index], width);
    }

    /// <summary>
    /// Places LineColor in slot 0, 1 or 2 by its lightness band and fills the other slots by
    /// 85-step changes. A lightness of 100 puts LineColor in slot 1, a -85 change in slot 0 and a
    /// +85 change in slot 2.
    /// </summary>
    private ArgbColor[] GetShades()
    {
        ArgbColor[] shades = new ArgbColor[3];
        ArtVector vector = new ArtVector(LineColor);
        if (vector.Lightness < 85f)
        {
            shades[0] = LineColor;
            shades[1] = ArtVector.ChangeLightness(LineColor, 85f);
            shades[2] = ArtVector.ChangeLightness(LineColor, 170f);
        }
        else if (vector.Lightness < 170f)
        {
            shades[0] = ArtVector.ChangeLightness(LineColor, -85f);
            shades[1] = LineColor;
            shades[2] = ArtVector.ChangeLightness(LineColor, 85f);
        }
        else
        {
            shades[0] = ArtVector.ChangeLightness(LineColor, -170f);
            shades[1] = ArtVector.ChangeLightness(LineColor, -85f);
            shades[2] = LineColor;
        }
        return shades;
    }

    /// <summary>
    /// Vertical-family lines read the start node's bottom anchor and the rest read its left anchor;
    /// many properties go through this on every access.
    /// </summary>
    private BorderLine CurrentLine
    {
        get
        {
            if (IsVerticalLine)
            {
                return m_leftOfStart.BottomAnchor;
            }
            return m_leftOfStart.LeftAnchor;
        }
    }

    /// <summary>
    /// Checks run in order and the first match wins: both nodes lacking a parent gives Left,
    /// lacking a left gives Right, lacking a top gives Top, and lacking a bottom gives Bottom.
    /// Otherwise the line is interior, Vertical when the end is adjacent. It must not read
    /// CurrentLine, which itself depends on LineType.
    /// </summary>
    private BorderType LineType
    {
        get
        {
            if (m_leftOfStart.HasNoParent && m_rightOfStart.HasNoParent)
            {
                return BorderType.Left;
            }
            if (m_leftOfStart.HasNoLeft && m_rightOfStart.HasNoLeft)
            {
                return BorderType.Right;
            }
            if (m_leftOfStart.HasNoTop && m_rightOfStart.HasNoTop)
            {
                return BorderType.Top;
            }
            if (m_leftOfStart.HasNoBottom && m_rightOfStart.HasNoBottom)
            {
                return BorderType.Bottom;
            }
            return m_isEndAdjacent ? BorderType.Vertical : BorderType.Horizontal;
        }
    }

    /// <summary>
    /// An empty color falls back to black.
    /// </summary>
    private ArgbColor LineColor
    {
        get
        {
            ArgbColor color = ArgbColor.FromColor(CurrentLine.Color);
            if (color.IsEmpty)
            {
                return ArgbColor.Black;
            }
            return color;
        }
    }

    private float CompoundUnit
    {
        get { return (float)CurrentLine.UnitWidth; }
    }

    private float LineWidth
    {
        get { return CurrentLine.Width; }
    }

    /// <summary>
    /// Unit handed to GetLineWidths: 1 for the single-weight styles listed, the line's unit width
    /// for multi-stroke and 3D styles, and the full line width for every other style.
    /// </summary>
    private float StrokeUnit
    {
        get
        {
            switch (Style)
            {
                case BorderStyle.Thick:
                case BorderStyle.Hairline:
                case BorderStyle.Outset:
                case BorderStyle.Inset:
                    return 1f;
                case BorderStyle.Double:
                case BorderStyle.Triple:
                case BorderStyle.ThinThickSmallGap:
                case BorderStyle.ThinThinSmallGap:
                case BorderStyle.ThinThickThinSmallGap:
                case BorderStyle.ThinThickMediumGap:
                case BorderStyle.ThickThinMediumGap:
                case BorderStyle.ThickThickThinMediumGap:
                case BorderStyle.ThinThickLargeGap:
                case BorderStyle.ThickThinLargeGap:
                case BorderStyle.ThinThickThinLargeGap:
                case BorderStyle.Emboss3D:
                case BorderStyle.Engrave3D:
                    return CompoundUnit;
                default:
                    return LineWidth;
            }
        }
    }

    private BorderStyle Style
    {
        get { return CurrentLine.Style; }
    }

    private bool IsArt
    {
        get { return CurrentLine.IsArt; }
    }

    /// <summary>
    /// Only Bottom and Right borders draw a shadow, and only when the line has one.
    /// </summary>
    private bool HasShadow
    {
        get
        {
            if (!CurrentLine.HasShadow)
            {
                return false;
            }
            if (LineType == BorderType.Bottom)
            {
                return true;
            }
            return LineType == BorderType.Right;
        }
    }

    /// <summary>
    /// IsHorizontalLine and IsVerticalLine split the six types between them; a value outside them
    /// is false for both.
    /// </summary>
    private bool IsHorizontalLine
    {
        get
        {
            switch (LineType)
            {
                case BorderType.Bottom:
                case BorderType.Top:
                case BorderType.Horizontal:
                    return true;
                default:
                    return false;
            }
        }
    }

    private bool IsVerticalLine
    {
        get
        {
            switch (LineType)
            {
                case BorderType.Left:
                case BorderType.Right:
                case BorderType.Vertical:
                    return true;
                default:
                    return false;
            }
        }
    }
}
