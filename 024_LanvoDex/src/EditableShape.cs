/*
 * Models an axis-aligned rectangle with optional fill and stroke colors, which can draw itself and
 * split its area against another rectangle. Instances come from a four-point path, a plain
 * rectangle, a page size or another shape. Corners and Edges are built lazily from the bounds and
 * cached, and most of the splitting helpers work on these cached edges. ClipToIntersection counts
 * how many corners of the second shape lie inside the first and picks a splitting helper from that
 * count. The helpers return pieces styled like the shape being split, and RemoveEmpty then drops
 * any piece with zero width or height.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal partial class EditableShape : ElementBase3
{
    // Fields
    private const float Tolerance = 0.01f;
    /// <summary>
    /// ClipToIntersection requires an overlap strictly larger than this on both sides, while
    /// IsTooSmall treats a side equal to it as too small, so a 3-unit side is rejected by both.
    /// </summary>
    internal const float MinSize = 3f;
    /// <summary>
    /// Draw checks hasFillColor, not this value, so a fill color with the flag unset is never
    /// painted.
    /// </summary>
    private Color fillColor;
    private Color strokeColor;
    private RectangleF bounds;
    /// <summary>
    /// Stays zero unless TryCreateBorder sets it on a new border, and Edges copies it into each
    /// edge when the edges are first built.
    /// </summary>
    private float strokeWidth;
    private bool hasStrokeColor;
    private bool hasFillColor;
    /// <summary>
    /// Cached by Edges on first call and not rebuilt afterwards, so a later stroke change or bounds
    /// change does not reach existing edges.
    /// </summary>
    private LineSegment[] edges;
    /// <summary>
    /// Cached by Corners on first call; the copy constructor leaves it null so a copy builds its
    /// own corners from the copied bounds.
    /// </summary>
    private PointF[] corners;
    private ShapeGroup2 parent;

    // Methods
    internal EditableShape(LineShape shape)
    {
        // An empty rectangle results when the path is not a rectangle, and the fill flag is set
        // only when ColorOf returns a real color.
        this.bounds = GetQuadBounds(shape);
        this.fillColor = ColorOf(shape);
        if (this.fillColor != Color.Empty)
        {
            this.hasFillColor = true;
        }
    }

    /// <summary>
    /// Neither flag is set, so Draw paints nothing until FillColor or StrokeColor is assigned.
    /// </summary>
    internal EditableShape(RectangleF rect)
    {
        this.fillColor = Color.Empty;
        this.strokeColor = Color.Empty;
        this.bounds = rect;
    }

    /// <summary>
    /// The bounds start at the origin and use the page's width and height, with a white fill marked
    /// as present.
    /// </summary>
    internal EditableShape(PageSizeItem page)
    {
        this.fillColor = Color.Empty;
        this.strokeColor = Color.Empty;
        this.bounds = new RectangleF(0f, 0f, page.Width(), page.Height());
        this.hasFillColor = true;
        this.fillColor = Color.White;
    }

    /// <summary>
    /// Copies colors, flags, bounds and parent but not the stroke width, which stays zero on the
    /// copy.
    /// </summary>
    internal EditableShape(EditableShape source)
    {
        this.fillColor = Color.Empty;
        this.strokeColor = Color.Empty;
        this.CopyStyleFrom(source);
        this.bounds = source.bounds;
        this.parent = source.Parent();
    }

    /// <summary>
    /// The rectangle is shifted by the offset before painting; the fill is painted first so the
    /// stroke is drawn on top of it.
    /// </summary>
    internal override void Draw(Graphics graphics, PointF offset)
    {
        RectangleF rect = this.Bounds();
        rect.X -= offset.X;
        rect.Y -= offset.Y;
        if (this.HasFillColor())
        {
            using (SolidBrush brush = new SolidBrush(this.FillColor()))
            {
                graphics.FillRectangle(brush, rect);
            }
        }
        if (this.HasStrokeColor())
        {
            using (Pen pen = new Pen(this.StrokeColor(), this.StrokeWidth()))
            {
                Utilities.DrawRectangle(graphics, pen, rect);
            }
        }
    }

    /// <summary>
    /// Only colors and their flags are copied; stroke width and bounds are left as they are.
    /// </summary>
    internal void CopyStyleFrom(EditableShape source)
    {
        this.fillColor = source.FillColor();
        this.hasFillColor = source.HasFillColor();
        this.strokeColor = source.StrokeColor();
        this.hasStrokeColor = source.HasStrokeColor();
    }

    /// <summary>
    /// Each bound is compared with NearlyEqual, so edges within 0.01 of each other match, and the
    /// stroke and fill colors go through Utilities.AreColorsSimilar; an object that is not an
    /// EditableShape gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        bool flag = false;
        EditableShape other = obj as EditableShape;
        if (AreNotEqual(other, null))
        {
            flag = (((NearlyEqual(this.Bounds().Left, other.Bounds().Left) && NearlyEqual(this.Bounds().Right, other.Bounds().Right)) && NearlyEqual(this.Bounds().Top, other.Bounds().Top)) && NearlyEqual(this.Bounds().Bottom, other.Bounds().Bottom)) && (Utilities.AreColorsSimilar(this.StrokeColor(), other.StrokeColor()) && Utilities.AreColorsSimilar(this.FillColor(), other.FillColor()));
        }
        return flag;
    }

    /// <summary>
    /// Combines the exact bounds and both colors with XOR.
    /// </summary>
    public override int GetHashCode3() => 
        ((this.bounds.GetHashCode() ^ this.StrokeColor().GetHashCode()) ^ this.FillColor().GetHashCode());

    /// <summary>
    /// Returns true when both arguments are null, false when only the left is null, and otherwise
    /// the result of left.Equals(right).
    /// </summary>
    [SpecialName]
    public static bool AreEqual(EditableShape left, EditableShape right)
    {
        if (left != null)
        {
            return left.Equals(right);
        }
        return (right == null);
    }

    [SpecialName]
    public static bool AreNotEqual(EditableShape left, EditableShape right)
    {
        return !AreEqual(left, right);
    }

    /// <summary>
    /// Builds a border only when a parent exists and IsFrame finds this shape's bounds close to the
    /// parent's bounds.
    /// </summary>
    internal bool TryCreateBorder(out EditableShape border)
    {
        double deviation;
        bool flag = false;
        border = null;
        // For example, bounds inset by 2 on every side of the parent's bounds give four offsets of
        // 2, so the border is a copy of the parent with stroke width 2, stroke colored with the
        // parent's fill and fill colored with this shape's fill.
        if (AreNotEqual((EditableShape) this.Parent(), null) && IsFrame(this.Bounds(), this.Parent().Bounds(), out deviation))
        {
            border = new EditableShape((EditableShape) this.Parent());
            border.strokeWidth = (float) deviation;
            border.StrokeColor(this.Parent().FillColor());
            border.FillColor(this.FillColor());
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// True when this shape's bounds lie within other's bounds: the union equals other's bounds
    /// only if nothing of this shape lies outside them, so (10,10,5,5) against (0,0,100,100) gives
    /// true.
    /// </summary>
    internal bool ContainsShape(EditableShape other) => 
        (RectangleF.Union(this.Bounds(), other.Bounds()) == other.Bounds());

    /// <summary>
    /// The bounds are inclusive on all four sides, so a point on an edge counts as inside.
    /// </summary>
    internal bool Contains(PointF point)
    {
        return ((((point.X >= this.Bounds().Left) && (point.X <= this.Bounds().Right)) && (point.Y >= this.Bounds().Top)) && (point.Y <= this.Bounds().Bottom));
    }

    /// <summary>
    /// Adds the four cached edges in corner order: top, right, bottom, left.
    /// </summary>
    internal BoxLayout ToPolygon()
    {
        BoxLayout layout = new BoxLayout();
        for (int i = 0; i < this.Edges().Length; i++)
        {
            layout.AddBox(this.Edges()[i]);
        }
        return layout;
    }

    /// <summary>
    /// Returns pieces of other that the helpers produce around the part covered by shape; the
    /// result is null when the overlap is too small, and an empty list when all four of other's
    /// corners lie inside shape.
    /// </summary>
    internal static ShapeList ClipToIntersection(EditableShape shape, EditableShape other)
    {
        ShapeList pieces = null;
        RectangleF overlap = RectangleF.Intersect(shape.Bounds(), other.Bounds());
        if ((overlap.Width > MinSize) && (overlap.Height > MinSize))
        {
            pieces = new ShapeList();
            ArrayList inside = new ArrayList(4);
            PointF[] points = other.Corners();
            // Corners are tested with the inclusive IsInside, so a corner lying on shape's border
            // counts as inside.
            for (int i = 0; i < 4; i++)
            {
                if (IsInside(points[i], shape))
                {
                    inside.Add(points[i]);
                }
            }
            // For example, shape (0,0)-(100,100) and other (50,50)-(150,150) overlap by 50 on each
            // side and only other's corner (50,50) lies inside, so the count is 1 and
            // SplitAtCorner is used.
            switch (inside.Count)
            {
                case 0:
                    pieces = SubtractOverlap(shape, other);
                    break;

                case 1:
                    pieces = SplitAtCorner(shape, other, (PointF) inside[0]);
                    break;

                // With two corners inside, the helper depends on whether the first of them lies on
                // one of shape's edges.
                case 2:
                    if (shape.HitTestEdges((PointF) inside[0]))
                    {
                        pieces = SplitAtEdgeCorners(shape, other, (PointF) inside[0], (PointF) inside[1]);
                    }
                    else
                    {
                        pieces = SplitAtInnerCorners(shape, other, (PointF) inside[0], (PointF) inside[1]);
                    }
                    break;

                case 4:
                    break;

                // Any other count, including three, throws; for axis-aligned rectangles two
                // diagonal corners inside force all four inside.
                default:
                    throw new ArgumentOutOfRangeException(PdfNamedAction.b("\x0006eȗ˓\x0006͕ѳӫ׭\x0006Ѝ۟\x0006ۡۧ⫡ੲ", 5));
            }
        }
        // Runs on every path; when the overlap was too small, pieces is still null here.
        RemoveEmpty(pieces);
        return pieces;
    }

    /// <summary>
    /// Drops pieces whose width or height is exactly zero; a null list is left alone.
    /// </summary>
    private static void RemoveEmpty(ShapeList pieces)
    {
        if (pieces != null)
        {
            // Walks from the last index down, so removing an item does not shift the items still
            // to be visited.
            for (int i = pieces.__n5feceb66ffc86f38d952786c() - 1; i >= 0; i--)
            {
                if (pieces[i].Bounds().Width == 0f)
                {
                    pieces.__n5feceb66ffc86f38d952786c(i);
                }
                else if (pieces[i].Bounds().Height == 0f)
                {
                    pieces.__n5feceb66ffc86f38d952786c(i);
                }
            }
        }
    }

    /// <summary>
    /// Used when two corners of other lie on shape's edges: the edges of other meeting at those
    /// corners are passed to ContainsAll, and exactly one edge of other must remain afterwards.
    /// </summary>
    private static ShapeList SplitAtEdgeCorners(EditableShape shape, EditableShape other, PointF first, PointF second)
    {
        BoxLayout items = other.ToPolygon();
        items.ContainsAll(other.SplitAtPoint(first));
        items.ContainsAll(other.SplitAtPoint(second));
        if (items.BoxCount() != 1)
        {
            throw new InvalidOperationException("");
        }
        PointF[] points = new PointF[4];
        int count = 0;
        // Collects the endpoints of shape's edges that run across the remaining edge, two edges
        // giving four points.
        for (int i = 0; i < shape.Edges().Length; i++)
        {
            if (items.agnp(0).IsHorizontal() != shape.Edges()[i].IsHorizontal())
            {
                points[count++] = shape.Edges()[i].Start();
                points[count++] = shape.Edges()[i].End();
            }
        }
        // The piece spans the remaining edge plus the point from shape's edges nearest that edge's
        // start, and takes other's style.
        EditableShape piece = new EditableShape(BoundsOf(items.agnp(0).End(), items.agnp(0).Start(), Nearest(items.agnp(0).Start(), points)));
        piece.CopyStyleFrom(other);
        ShapeList pieces = new ShapeList(1);
        pieces.__n5feceb66ffc86f38d952786c(piece);
        return pieces;
    }

    /// <summary>
    /// Returns true at the first of the four edges whose point overload of
    /// __n5feceb66ffc86f38d952786c accepts the point.
    /// </summary>
    internal bool HitTestEdges(PointF point)
    {
        bool flag = false;
        for (int i = 0; i < 4; i++)
        {
            if (this.Edges()[i].__n5feceb66ffc86f38d952786c(point))
            {
                return true;
            }
        }
        return flag;
    }

    /// <summary>
    /// Packs the three points into a list for the list overload, which requires at least three
    /// points.
    /// </summary>
    internal static RectangleF BoundsOf(PointF first, PointF second, PointF third)
    {
        ArrayList points = new ArrayList(3);
        points.Add(first);
        points.Add(second);
        points.Add(third);
        return BoundsOf(points);
    }

    /// <summary>
    /// Cuts shape into four rectangles meeting at point, each styled like shape.
    /// </summary>
    internal static ShapeList SplitAround(EditableShape shape, PointF point)
    {
        LineSegment[] shapeEdges = shape.Edges();
        ShapeList pieces = new ShapeList(4);
        float[] values = new float[12];
        int count = 0;
        int index = 0;
        // Each edge contributes three values: its own coordinate, point's matching coordinate, and
        // its coordinate again; both endpoints of an edge share that coordinate, so either
        // endpoint gives it.
        while (index < 4)
        {
            if (shapeEdges[index].IsHorizontal())
            {
                values[count++] = shapeEdges[index].LeftPoint().Y;
                values[count++] = point.X;
                values[count++] = shapeEdges[index].RightPoint().Y;
            }
            else
            {
                values[count++] = shapeEdges[index].TopPoint().X;
                values[count++] = point.Y;
                values[count++] = shapeEdges[index].BottomPoint().X;
            }
            index++;
        }
        // For bounds (0,0)-(100,50) and point (40,20) the values are 0,40,0, 100,20,100, 50,40,50,
        // 0,20,0, giving pieces (0,0)-(40,20), (40,0)-(100,20), (40,20)-(100,50) and
        // (0,20)-(40,50); this relies on the top, right, bottom, left order of Edges.
        pieces.__n5feceb66ffc86f38d952786c(new EditableShape(RectangleF.FromLTRB(values[11], values[0], values[1], values[10])));
        pieces.__n5feceb66ffc86f38d952786c(new EditableShape(RectangleF.FromLTRB(values[1], values[2], values[3], values[4])));
        pieces.__n5feceb66ffc86f38d952786c(new EditableShape(RectangleF.FromLTRB(values[7], values[4], values[5], values[6])));
        pieces.__n5feceb66ffc86f38d952786c(new EditableShape(RectangleF.FromLTRB(values[9], values[10], values[7], values[8])));
        for (int i = 0; i < pieces.__n5feceb66ffc86f38d952786c(); i++)
        {
            pieces[i].CopyStyleFrom(shape);
        }
        return pieces;
    }

    /// <summary>
    /// Returns the edges accepted by the line overload of __n5feceb66ffc86f38d952786c, together
    /// with one crossing point per edge.
    /// </summary>
    internal BoxLayout FindCrossingEdges(LineSegment line, out PointF[] crossings)
    {
        BoxLayout crossed = new BoxLayout();
        for (int i = 0; i < 4; i++)
        {
            if (this.Edges()[i].__n5feceb66ffc86f38d952786c(line))
            {
                crossed.AddBox(this.Edges()[i]);
            }
        }
        // crossings is null when no edge matched, and the loop below then does not run.
        crossings = (crossed.BoxCount() > 0) ? new PointF[crossed.BoxCount()] : null;
        for (int j = 0; j < crossed.BoxCount(); j++)
        {
            // A crossing takes the line's fixed coordinate and the crossed edge's start for the
            // other coordinate: a vertical line at x=30 against an edge starting at (0,10) gives
            // (30,10).
            if (line.IsVertical())
            {
                crossings[j].X = line.Start().X;
                crossings[j].Y = crossed.agnp(j).Start().Y;
            }
            else
            {
                crossings[j].Y = line.Start().Y;
                crossings[j].X = crossed.agnp(j).Start().X;
            }
        }
        return crossed;
    }

    /// <summary>
    /// Returns the first other edge with the same orientation as the argument, which is the
    /// opposite side when given one of this shape's edges, or null if there is none.
    /// </summary>
    internal LineSegment FindParallelEdge(LineSegment edge)
    {
        for (int i = 0; i < 4; i++)
        {
            if (this.Edges()[i] == edge)
            {
                continue;
            }
            if (this.Edges()[i].IsVertical() == edge.IsVertical())
            {
                return this.Edges()[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the edge that starts at point and the edge that ends at point, either of which may
    /// be null.
    /// </summary>
    internal BoxLayout SplitAtPoint(PointF point)
    {
        BoxLayout layout = new BoxLayout();
        LineSegment startingEdge = null;
        LineSegment endingEdge = null;
        this.GetEdgesAtPoint(point, out startingEdge, out endingEdge);
        layout.AddBox(startingEdge);
        layout.AddBox(endingEdge);
        return layout;
    }

    /// <summary>
    /// Coordinates are compared exactly; callers pass values taken from Corners, the same values
    /// the edges were built from, so a real corner always matches.
    /// </summary>
    internal void GetEdgesAtPoint(PointF point, out LineSegment startingEdge, out LineSegment endingEdge)
    {
        startingEdge = null;
        endingEdge = null;
        for (int i = 0; i < 4; i++)
        {
            if ((this.Edges()[i].Start().Y == point.Y) && (this.Edges()[i].Start().X == point.X))
            {
                startingEdge = this.Edges()[i];
                break;
            }
        }
        for (int j = 0; j < 4; j++)
        {
            if ((this.Edges()[j].End().Y == point.Y) && (this.Edges()[j].End().X == point.X))
            {
                endingEdge = this.Edges()[j];
                break;
            }
        }
    }

    /// <summary>
    /// Static form of Contains, with the same inclusive test.
    /// </summary>
    internal static bool IsInside(PointF point, EditableShape shape)
    {
        return ((((point.X >= shape.Bounds().Left) && (point.X <= shape.Bounds().Right)) && (point.Y >= shape.Bounds().Top)) && (point.Y <= shape.Bounds().Bottom));
    }

    /// <summary>
    /// Reads a color through ChildInfo only when izs().rvy() is zero; in every other case
    /// Color.Empty is returned.
    /// </summary>
    internal static Color ColorOf(LineShape shape)
    {
        if (shape.izs().rvy() == 0)
        {
            return ((ChildInfo) shape.izs()).abaz().abhj();
        }
        return Color.Empty;
    }

    /// <summary>
    /// Accepts a shape only when izs() exists with rvy() zero, izq() is null, izu() is true, and it
    /// has exactly one child that is a PdfPath2 whose first child is a PointPath of four points,
    /// which is the layout GetQuadBounds reads.
    /// </summary>
    internal static bool IsRectangleAnnotation(LineShape shape)
    {
        if ((shape.izs() == null) || (shape.izs().rvy() != 0))
        {
            return false;
        }
        return ((((shape.izq() == null) && shape.izu()) && (shape.Count() == 1))
            && ((shape.izg(0) is PdfPath2) && (((PdfPath2) shape.izg(0)).izg(0) is PointPath)))
            && (((PointPath) ((PdfPath2) shape.izg(0)).izg(0)).Points().Count == 4);
    }

    /// <summary>
    /// Returns the bounds of the four points when they trace a rectangle, otherwise
    /// RectangleF.Empty.
    /// </summary>
    internal static RectangleF GetQuadBounds(LineShape shape)
    {
        RectangleF empty = RectangleF.Empty;
        PdfPath2 path = shape.izg(0) as PdfPath2;
        PointPath quad = path.izg(0) as PointPath;
        if ((quad != null) && (quad.Points().Count == 4))
        {
            bool isRectangle = true;
            bool first = true;
            bool changesX = false;
            bool changesY = false;
            // Each side goes from point i to the next, wrapping from the fourth point to the
            // first; coordinates count as changing only beyond Tolerance under aobz.
            for (int i = 0; i < 4; i++)
            {
                int next = (i == 3) ? 0 : (i + 1);
                bool previousChangesX = changesX;
                bool previousChangesY = changesY;
                changesX = !GeometryHelper3.aobz(((PointF) quad.Points()[i]).X, ((PointF) quad.Points()[next]).X, Tolerance);
                changesY = !GeometryHelper3.aobz(((PointF) quad.Points()[i]).Y, ((PointF) quad.Points()[next]).Y, Tolerance);
                // A side must change exactly one coordinate, so a diagonal or zero-length side
                // rejects the shape.
                if (changesX == changesY)
                {
                    isRectangle = false;
                    break;
                }
                // The first side has no earlier side to compare against, so it only records which
                // coordinate changed.
                if (first)
                {
                    first = false;
                    continue;
                }
                // Consecutive sides must change different coordinates: (0,0),(10,0),(10,5),(0,5)
                // alternates and passes, while (0,0),(10,0),(20,0),... fails at the second side.
                if ((previousChangesX && changesX) || (previousChangesY && changesY))
                {
                    isRectangle = false;
                    break;
                }
            }
            if (isRectangle)
            {
                empty = BoundsOf(quad.Points());
            }
        }
        return empty;
    }

    /// <summary>
    /// Used when none of other's corners lie inside shape; if shape lies within other, no pieces
    /// are returned.
    /// </summary>
    private static ShapeList SubtractOverlap(EditableShape shape, EditableShape other)
    {
        if (shape.ContainsShape(other))
        {
            return new ShapeList(0);
        }
        BoxLayout crossedEdges = null;
        BoxLayout crossingEdges = null;
        PointF[] crossings = null;
        byte count = CollectCrossings(shape, other, out crossedEdges, out crossingEdges, out crossings);
        return BuildPieces(count, other, crossedEdges, crossingEdges, crossings);
    }

    /// <summary>
    /// For each edge of other that crosses any of shape's edges, records that edge once and each
    /// crossed edge with its crossing point; the return value counts other's crossing edges.
    /// </summary>
    private static byte CollectCrossings(EditableShape shape, EditableShape other, out BoxLayout crossedEdges, out BoxLayout crossingEdges, out PointF[] crossings)
    {
        crossedEdges = new BoxLayout();
        crossingEdges = new BoxLayout();
        crossings = new PointF[4];
        int count = 0;
        byte crossingCount = 0;
        for (int i = 0; i < other.Edges().Length; i++)
        {
            PointF[] points;
            BoxLayout items = shape.FindCrossingEdges(other.Edges()[i], out points);
            if (items.BoxCount() == 0)
            {
                continue;
            }
            crossingEdges.AddBox(other.Edges()[i]);
            crossingCount = (byte) (crossingCount + 1);
            for (int j = 0; j < items.BoxCount(); j++)
            {
                crossedEdges.AddBox(items.agnp(j));
                crossings[count++] = points[j];
            }
        }
        // Slots of crossings that were never filled keep their default point value.
        return crossingCount;
    }

    /// <summary>
    /// One crossing edge goes to SplitAcrossEdge and two to SplitBetweenEdges; any other count
    /// throws.
    /// </summary>
    private static ShapeList BuildPieces(byte crossingCount, EditableShape other, BoxLayout crossedEdges, BoxLayout crossingEdges, PointF[] crossings)
    {
        ShapeList pieces = null;
        switch (crossingCount)
        {
            case 1:
                pieces = SplitAcrossEdge(other, crossedEdges, crossingEdges, crossings);
                break;

            case 2:
                pieces = SplitBetweenEdges(other, crossingEdges, crossings);
                break;

            default:
                throw new InvalidOperationException(PdfNamedAction.b("\x0006$nࢰ\x0003঳️ඵຫ\x0001ຫথૡಯ౫", 10));
        }
        return pieces;
    }

    /// <summary>
    /// Removes the two crossing edges from other's polygon and builds one piece from each of the
    /// two remaining edges.
    /// </summary>
    private static ShapeList SplitBetweenEdges(EditableShape shape, BoxLayout crossingEdges, PointF[] crossings)
    {
        if (crossingEdges.BoxCount() < 2)
        {
            throw new ArgumentOutOfRangeException("");
        }
        ShapeList pieces = new ShapeList();
        BoxLayout items = shape.ToPolygon();
        // For other (0,0)-(100,20) whose top and bottom edges cross shape at x=40 and x=60, the
        // left and right edges remain and yield pieces (0,0)-(40,20) and (60,0)-(100,20).
        items.RemoveBox(crossingEdges.agnp(0));
        items.RemoveBox(crossingEdges.agnp(1));
        // Each piece spans the edge's two endpoints and the crossing point nearest each endpoint.
        for (int i = 0; i < 2; i++)
        {
            ArrayList points = new ArrayList(4);
            points.Add(items.agnp(i).Start());
            points.Add(Nearest(items.agnp(i).Start(), crossings));
            points.Add(items.agnp(i).End());
            points.Add(Nearest(items.agnp(i).End(), crossings));
            EditableShape piece = new EditableShape(BoundsOf(points));
            piece.CopyStyleFrom(shape);
            pieces.__n5feceb66ffc86f38d952786c(piece);
        }
        return pieces;
    }

    /// <summary>
    /// Returns the candidate with the smallest aoca value against target; ties keep the earlier
    /// candidate, and an empty array gives PointF.Empty.
    /// </summary>
    private static PointF Nearest(PointF target, PointF[] candidates)
    {
        PointF empty = PointF.Empty;
        double minDistance = double.PositiveInfinity;
        foreach (PointF candidate in candidates)
        {
            double distance = GeometryHelper3.aoca(target, candidate);
            if (distance < minDistance)
            {
                empty = candidate;
                minDistance = distance;
            }
        }
        return empty;
    }

    /// <summary>
    /// Compares with aobz at the 0.01 Tolerance, as Equals requires for each bound.
    /// </summary>
    private static bool NearlyEqual(float first, float second)
    {
        return GeometryHelper3.aobz(first, second, Tolerance);
    }

    /// <summary>
    /// Splits other around the given corner, then removes at most one piece, the last one whose
    /// bounds lie within shape.
    /// </summary>
    private static ShapeList SplitAtCorner(EditableShape shape, EditableShape other, PointF corner)
    {
        ShapeList pieces = SplitAround(other, corner);
        for (int i = pieces.__n5feceb66ffc86f38d952786c() - 1; i >= 0; i--)
        {
            if (pieces[i].ContainsShape(shape))
            {
                pieces.__n5feceb66ffc86f38d952786c(i);
                break;
            }
        }
        return pieces;
    }

    /// <summary>
    /// Handles two of other's corners inside shape but off its edges, producing one piece from two
    /// far endpoints and two crossing points.
    /// </summary>
    private static ShapeList SplitAtInnerCorners(EditableShape shape, EditableShape other, PointF first, PointF second)
    {
        PointF corner = PointF.Empty;
        PointF[] crossings = null;
        ArrayList points = new ArrayList(4);
        LineSegment startingEdge = null;
        LineSegment endingEdge = null;
        ShapeList pieces = null;
        EditableShape piece = null;
        BoxLayout items = null;
        for (int i = 0; i < 2; i++)
        {
            corner = (i == 0) ? first : second;
            other.GetEdgesAtPoint(corner, out startingEdge, out endingEdge);
            items = shape.FindCrossingEdges(startingEdge, out crossings);
            // The edge starting at the corner is tried first; its far endpoint and first crossing
            // are kept.
            if (items.BoxCount() >= 1)
            {
                points.Add((startingEdge.Start() == corner) ? startingEdge.End() : startingEdge.Start());
                points.Add(crossings[0]);
            }
            else
            {
                // When the starting edge crosses nothing the ending edge must, otherwise the call
                // throws; for other (20,80)-(60,150) inside shape (0,0)-(100,100) down to y=100,
                // the vertical edges give (20,150),(20,100),(60,150),(60,100) and the piece
                // (20,100)-(60,150).
                items = shape.FindCrossingEdges(endingEdge, out crossings);
                if (items.BoxCount() < 1)
                {
                    throw new InvalidOperationException("");
                }
                points.Add((endingEdge.Start() == corner) ? endingEdge.End() : endingEdge.Start());
                points.Add(crossings[0]);
            }
        }
        piece = new EditableShape(BoundsOf(points));
        piece.CopyStyleFrom(other);
        pieces = new ShapeList();
        pieces.__n5feceb66ffc86f38d952786c(piece);
        return pieces;
    }

    /// <summary>
    /// Collects the absolute offsets of the four sides, sets deviation from Statistics.Mean of them
    /// and calls the pair a frame when it is below 3.
    /// </summary>
    private static bool IsFrame(RectangleF inner, RectangleF outer, out double deviation)
    {
        ArrayList points = new ArrayList(4);
        points.Add((double) Math.Abs((float) (inner.Left - outer.Left)));
        points.Add((double) Math.Abs((float) (inner.Right - outer.Right)));
        points.Add((double) Math.Abs((float) (inner.Top - outer.Top)));
        points.Add((double) Math.Abs((float) (inner.Bottom - outer.Bottom)));
        deviation = Statistics.Mean(points);
        return (deviation < 3.0);
    }

    /// <summary>
    /// Every item must be a boxed PointF; the result spans the smallest and largest X and Y, so
    /// (10,5),(2,8),(6,1) give left 2, top 1, right 10, bottom 8.
    /// </summary>
    private static RectangleF BoundsOf(ArrayList points)
    {
        float left;
        float top;
        float bottom;
        // Fewer than three points throws before any bounds are computed.
        if (points.Count < 3)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("\x0006eȗ˓\x0006۝ۯॱ൳୵൷", 6));
        }
        left = float.PositiveInfinity;
        float right = float.NegativeInfinity;
        top = float.PositiveInfinity;
        bottom = float.NegativeInfinity;
        for (int i = 0; i < points.Count; i++)
        {
            PointF point = (PointF) points[i];
            if (point.X < left)
            {
                left = point.X;
            }
            if (point.X > right)
            {
                right = point.X;
            }
            if (point.Y < top)
            {
                top = point.Y;
            }
            if (point.Y > bottom)
            {
                bottom = point.Y;
            }
        }
        return RectangleF.FromLTRB(left, top, right, bottom);
    }

    [SpecialName]
    internal RectangleF Bounds() =>
        this.bounds;

    [SpecialName]
    internal Color FillColor() =>
        this.fillColor;

    /// <summary>
    /// Setting any color, including Color.Empty, also marks the fill as present.
    /// </summary>
    [SpecialName]
    internal void FillColor(Color value)
    {
        this.fillColor = value;
        this.hasFillColor = true;
    }

    [SpecialName]
    internal Color StrokeColor() =>
        this.strokeColor;

    /// <summary>
    /// Setting any color also marks the stroke as present, so Draw will draw it.
    /// </summary>
    [SpecialName]
    internal void StrokeColor(Color value)
    {
        this.strokeColor = value;
        this.hasStrokeColor = true;
    }

    [SpecialName]
    internal bool HasStrokeColor() =>
        this.hasStrokeColor;

    [SpecialName]
    internal bool HasFillColor() =>
        this.hasFillColor;

    /// <summary>
    /// Returns false here; an override returning true makes IsTooSmall always answer false.
    /// </summary>
    [SpecialName]
    internal virtual bool IsExemptFromSizeCheck() => false;

    [SpecialName]
    internal ShapeGroup2 Parent() =>
        this.parent;

    [SpecialName]
    internal void Parent(ShapeGroup2 value)
    {
        this.parent = value;
    }

    /// <summary>
    /// Built once from the bounds in the order top-left, top-right, bottom-right, bottom-left, and
    /// not refreshed if bounds change later.
    /// </summary>
    [SpecialName]
    internal PointF[] Corners()
    {
        if (this.corners == null)
        {
            this.corners = new PointF[4];
            this.corners[0].X = this.Bounds().Left;
            this.corners[0].Y = this.Bounds().Top;
            this.corners[1].X = this.Bounds().Right;
            this.corners[1].Y = this.Bounds().Top;
            this.corners[2].X = this.Bounds().Right;
            this.corners[2].Y = this.Bounds().Bottom;
            this.corners[3].X = this.Bounds().Left;
            this.corners[3].Y = this.Bounds().Bottom;
        }
        return this.corners;
    }

    /// <summary>
    /// A shape is too small when either side is at most MinSize, unless it is exempt.
    /// </summary>
    [SpecialName]
    internal bool IsTooSmall()
    {
        if (this.IsExemptFromSizeCheck())
        {
            return false;
        }
        return ((this.Bounds().Width <= MinSize) || (this.Bounds().Height <= MinSize));
    }

    /// <summary>
    /// Runs a line through the middle along the longer side, with thickness equal to the shorter
    /// side: bounds at (10,20) of size 100x6 give a line from (10,23) to (110,23) of thickness 6,
    /// and a square takes the vertical branch.
    /// </summary>
    [SpecialName]
    internal LineSegment MidLine()
    {
        PointF location = this.Bounds().Location;
        PointF end;
        float thickness;
        if (this.Bounds().Width > this.Bounds().Height)
        {
            thickness = this.Bounds().Height;
            location.Y += thickness / 2f;
            end = new PointF(this.Bounds().Right, location.Y);
        }
        else
        {
            thickness = this.Bounds().Width;
            location.X += thickness / 2f;
            end = new PointF(location.X, this.Bounds().Bottom);
        }
        LineSegment line = new LineSegment(location, end);
        line.__n5feceb66ffc86f38d952786c(this.FillColor());
        line.ijb(this.ija());
        line.__n5feceb66ffc86f38d952786c(thickness);
        return line;
    }

    /// <summary>
    /// Zero unless TryCreateBorder set it on this shape.
    /// </summary>
    [SpecialName]
    internal float StrokeWidth() =>
        this.strokeWidth;

    /// <summary>
    /// Edge i joins corner i to corner i+1, wrapping the fourth back to the first, which gives top,
    /// right, bottom, left; each edge takes the stroke color and width current at the first call.
    /// </summary>
    [SpecialName]
    internal LineSegment[] Edges()
    {
        int count;
        if (this.edges == null)
        {
            count = 4;
            this.edges = new LineSegment[count];
            for (int i = 0; i < count; i++)
            {
                int index = (i == 3) ? 0 : (i + 1);
                this.edges[i] = new LineSegment(this.Corners()[i], this.Corners()[index]);
                this.edges[i].__n5feceb66ffc86f38d952786c(this.StrokeColor());
                this.edges[i].__n5feceb66ffc86f38d952786c(this.StrokeWidth());
                this.edges[i].ijb(this.ija());
            }
        }
        return this.edges;
    }
}
