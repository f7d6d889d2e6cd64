/// <summary>
/// Collects one source and turns it into a single PointPolygon on demand. The source is drawing
/// elements, image bytes with an area, or an element group with an area. Each setter picks a
/// BuilderState, and Compute switches on it to fill an ElementList, merges it with ElementUtil.qgl
/// and runs ContourBuilder unless image bytes are set. Any exception during computing yields a
/// rectangle polygon from the source's measured bounds, and a warning is sent to the context.
/// GetImage computes once and then returns the cached result.
/// </summary>
internal class ShapeBuilder
{
    /// <summary>
    /// Set by the most recent setter; Compute and GetSourceGroup both switch on it to choose the
    /// source.
    /// </summary>
    private BuilderState state;
    private byte[] imageBytes;
    private System.Drawing.RectangleF bounds;
    private ElementGroup sourceGroup;
    private ElementList polygons;
    /// <summary>
    /// Cached by GetImage; only a null value triggers Compute, and none of the setters assign this
    /// field.
    /// </summary>
    private PointPolygon result;
    private readonly RenderContext context;
    private readonly System.Collections.ArrayList elements = new System.Collections.ArrayList();

    internal ShapeBuilder(RenderContext context)
    {
        this.context = context;
    }

    internal void ResetWithElement(DrawingElement element)
    {
        if (object.ReferenceEquals(element, null))
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 18));
        }
        // Repeated calls in the same state accumulate elements; coming from another state first
        // discards the old elements and image bytes. Two calls give two elements, but
        // SetImageBytes followed by this call starts a new list.
        if (state != BuilderState.Elements)
        {
            elements.Clear();
            imageBytes = null;
            state = BuilderState.Elements;
        }
        AddElement(element);
    }

    /// <summary>
    /// Leaves the element list as it is, so elements added earlier are tried by TraceImage before
    /// any tracing.
    /// </summary>
    internal void SetImageBytes(byte[] imageData, System.Drawing.RectangleF area)
    {
        if (imageData == null)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 13));
        }
        if (area.IsEmpty)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 13));
        }
        state = BuilderState.Image;
        imageBytes = imageData;
        bounds = area;
    }

    internal void ResetWithLinkedElement(DrawingElement element)
    {
        if (object.ReferenceEquals(element, null))
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 18));
        }
        if (state != BuilderState.LinkedElements)
        {
            elements.Clear();
            imageBytes = null;
            state = BuilderState.LinkedElements;
        }
        AddElement(element);
    }

    internal void SetSourceGroup(ElementGroup group, System.Drawing.RectangleF area)
    {
        if (object.ReferenceEquals(group, null))
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 7));
        }
        // Unlike SetImageBytes, this drops any collected elements, so only the group is used.
        elements.Clear();
        imageBytes = null;
        state = BuilderState.Group;
        sourceGroup = group;
        bounds = area;
    }

    /// <summary>
    /// A null polygon gives an empty group; otherwise the group holds one element built from the
    /// polygon's points and filled by the brush below.
    /// </summary>
    internal static ElementGroup CreateGroupFromImage(PointPolygon polygon)
    {
        ElementGroup group = new ElementGroup();
        if (polygon == null)
        {
            return group;
        }
        DrawingElement element = DrawingElement.__n454f63ac30c8322997ef025e(polygon.ToPointArray(), true);
        element.__n454f63ac30c8322997ef025e(new BrushOperation(ArgbColor.__n2fca346db656187102ce806a, 0.1f));
        ((ElementContainer)group).__n454f63ac30c8322997ef025e((IVisitable)element);
        return group;
    }

    internal PointPolygon GetImage()
    {
        if (result == null)
        {
            Compute();
        }
        return result;
    }

    private void AddElement(DrawingElement element)
    {
        elements.Add(element);
    }

    private void Compute()
    {
        try
        {
            switch (state)
            {
                case BuilderState.Elements:
                case BuilderState.LinkedElements:
                    CollectElementPolygons();
                    break;
                case BuilderState.Image:
                    TraceImage();
                    break;
                case BuilderState.Group:
                    ClipGroup();
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 18));
            }
            // Gives qgl an empty list rather than null when no step produced polygons.
            if (polygons == null)
            {
                polygons = new ElementList();
            }
            result = ElementUtil.qgl(polygons);
            // Only Image state leaves imageBytes non-null, because the other setters clear it, so
            // contours are built for every state except Image.
            if (imageBytes == null)
            {
                ContourBuilder.Build(result);
            }
        }
        catch
        {
            // The fallback polygon is the bounds of the group GetSourceGroup rebuilds for the
            // current state.
            result = new PointPolygon(GetBounds());
            context.__n5feceb66ffc86f38d952786c((LanvoDex.General.Paper.Base.WarningTypeCore)2, (LanvoDex.General.Paper.Base.WarningSourceCore)1, WelriTec.BookmarkStart.b("", 18));
        }
    }

    private void CollectElementPolygons()
    {
        DrawingElement[] items = GetElements();
        for (int i = 0; i < items.Length; i++)
        {
            ElementList list = PolygonBuilder.CreateFrom(items[i]);
            // The first element's list becomes the collection, and each later list is appended to
            // it.
            if (polygons != null)
            {
                polygons.AddRange(list);
            }
            else
            {
                polygons = new ElementList(list);
            }
        }
    }

    private void TraceImage()
    {
        // Earlier elements take precedence; the image is traced only when they yield no polygons.
        if (elements.Count != 0)
        {
            CollectElementPolygons();
            if (polygons != null && polygons.Count() != 0)
            {
                return;
            }
        }
        polygons = ContourTracer.TraceRegion(imageBytes, bounds);
        // When tracing finds nothing, the whole area is used instead.
        if (polygons.Count() == 0)
        {
            UseBoundsRectangle();
        }
    }

    private void UseBoundsRectangle()
    {
        // Corners run top-left, top-right, bottom-right, bottom-left, forming one closed
        // rectangle.
        System.Drawing.PointF[] corners = new System.Drawing.PointF[4];
        corners[0] = new System.Drawing.PointF(bounds.Left, bounds.Top);
        corners[1] = new System.Drawing.PointF(bounds.Right, bounds.Top);
        corners[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
        corners[3] = new System.Drawing.PointF(bounds.Left, bounds.Bottom);
        polygons = new ElementList(new PointPolygon(corners));
    }

    private void ClipGroup()
    {
        polygons = ClipPathFactory.jzi(sourceGroup, bounds);
    }

    private System.Drawing.RectangleF GetBounds()
    {
        ElementGroup group = GetSourceGroup();
        BoundsMeasurer measurer = new BoundsMeasurer();
        return measurer.__nf5ca38f748a1d6eaf726b8a4((IVisitable)group);
    }

    private ElementGroup GetSourceGroup()
    {
        switch (state)
        {
            case BuilderState.Elements:
            case BuilderState.LinkedElements:
                return CreateElementGroup();
            case BuilderState.Image:
                return CreateImageGroup();
            case BuilderState.Group:
                return sourceGroup;
            default:
                throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 12));
        }
    }

    private ElementGroup CreateElementGroup()
    {
        ElementGroup group = new ElementGroup();
        ((ElementContainer)group).__n454f63ac30c8322997ef025e((IVisitable[])GetElements());
        return group;
    }

    private ElementGroup CreateImageGroup()
    {
        // The image is placed at the area's top-left corner with the area's size, so its measured
        // bounds equal that area.
        ElementGroup group = new ElementGroup();
        ((ElementContainer)group).__n454f63ac30c8322997ef025e((IVisitable)new ImageElement(new System.Drawing.PointF(bounds.Left, bounds.Top), new System.Drawing.SizeF(bounds.Width, bounds.Height), imageBytes));
        return group;
    }

    private DrawingElement[] GetElements()
    {
        return (DrawingElement[])elements.ToArray(typeof(DrawingElement));
    }
}
