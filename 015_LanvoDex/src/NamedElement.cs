/*
 * A named element that keeps an ordered list of action results and turns them into drawing output.
 * Render appends every action into one shared path and returns null when nothing was appended.
 * Layout instead asks each action for its own path and collects the non-null paths into a stream.
 * Both first initialize the style with the context's scale and offset. Layout can then reshape a
 * single three-segment figure when marker adjustment is enabled and the name matches one fixed
 * value.
 */
using System.Collections;
using System.Drawing;

internal class NamedElement
{
    public NamedElement()
    {
    }

    public ShapeStyle Style
    {
        get { return this.style; }
    }

    public string Name
    {
        // A null name reads back as an empty string.
        get
        {
            if (this.name == null)
            {
                return "";
            }

            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    internal ArrayList Points
    {
        get { return this.points; }
    }

    internal ShapePath Render(DrawContext context)
    {
        this.Style.Initialize(context.GetScale(), context.GetOffset());
        ShapePath result = new ShapePath();
        foreach (object obj in this.Points)
        {
            ActionResult action = (ActionResult)obj;
            action.AppendTo(result, context);
        }
        if (result.GetCount() != 0)
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Null actions are dropped, so this method never adds a null entry to Points.
    /// </summary>
    internal void AddVisitor(ActionResult action)
    {
        if (action == null)
        {
            return;
        }
        this.points.Add(action);
    }

    internal ContentStream Layout(DrawContext context)
    {
        this.Style.Initialize(context.GetScale(), context.GetOffset());
        ContentStream stream = new ContentStream();
        foreach (object obj in this.Points)
        {
            ActionResult action = (ActionResult)obj;
            ShapePath path = action.CreatePath(context);
            if (path != null)
            {
                stream.Add((ContentElement)path);
            }
        }
        this.AdjustMarker(stream, context);
        return stream;
    }

    /// <summary>
    /// Runs only when all of these hold: adjustment is enabled, the name matches the value from
    /// PdfNamedAction.b, the stream holds exactly one path, that path holds exactly one figure, and
    /// the path has an Owner. A figure of exactly three segments then has each segment's two
    /// endpoints shifted by successive corners of a square whose side is the Owner's size. For
    /// example, size 10 gives half 5, so segment 0 moves by (-5,-5) and (5,-5).
    /// </summary>
    private void AdjustMarker(ContentStream stream, DrawContext context)
    {
        if (!context.IsMarkerAdjustmentEnabled())
        {
            return;
        }
        string encoded = "";
        short key = 10;
        if (this.Name != LanvoDex.Actions.PdfNamedAction.b(encoded, key))
        {
            return;
        }
        if (stream.GetCount() != 1)
        {
            return;
        }
        ShapePath path = (ShapePath)stream.GetItem(0);
        if (path.GetCount() != 1)
        {
            return;
        }
        if (path.Owner == null)
        {
            return;
        }
        // The cast assumes that the path's only item is a PathFigure2.
        PathFigure2 figure = (PathFigure2)((ElementContainer)path).GetItem(0);
        if (figure.GetCount() == 3)
        {
            float half = path.Owner.GetSize() / 2f;
            this.OffsetSegment(figure, 0, -half, -half, half, -half);
            this.OffsetSegment(figure, 1, half, -half, half, half);
            this.OffsetSegment(figure, 2, half, half, -half, half);
        }
    }

    private void OffsetSegment(PathFigure2 figure, int index, float startX, float startY, float endX, float endY)
    {
        // Segments that are not a PointList are left unchanged; a PointList needs at least two
        // points, or the indexing throws.
        ContentElement element = ((ElementContainer)figure).GetItem(index);
        if (element is PointList)
        {
            PointList pointList = (PointList)element;
            this.OffsetPoint(pointList.GetPoints(), 0, startX, startY);
            this.OffsetPoint(pointList.GetPoints(), 1, endX, endY);
        }
    }

    /// <summary>
    /// PointF is a struct, so the shifted value must be stored back into the list; changing a copy
    /// would leave the list as it was.
    /// </summary>
    private void OffsetPoint(ArrayList list, int index, float dx, float dy)
    {
        PointF pointF = (PointF)list[index];
        list[index] = new PointF(pointF.X + dx, pointF.Y + dy);
    }

    private readonly ShapeStyle style = new ShapeStyle();

    private readonly ArrayList points = new ArrayList();

    private string name;
}
