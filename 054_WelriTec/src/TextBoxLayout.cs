/*
 * Lays out the content of a text box inside its shape. ComputeBounds maps the text area into shape
 * coordinates, the host lays the content out in that box, and the result is anchored, widened if
 * needed and given a rotation for vertical text flows. The bounds field is the shared state:
 * ComputeBounds sets it, ApplyAnchor and LayoutContent then move or resize it, and
 * CreateRotationTransform and MeasureTextBox read it afterwards. MeasureTextBox runs a full
 * arrangement into a throwaway group only to read the final bounds.
 */
using System;
using System.Drawing;

internal class TextBoxLayout
{
    private readonly TextBoxHost host;
    private RectangleF bounds = RectangleF.Empty;

    internal TextBoxLayout(TextBoxHost host)
    {
        this.host = host;
    }

    /// <summary>
    /// Returns bounds from a fresh arrangement, swapped for ±90 flows, plus all four insets, with
    /// the width capped at rvp().erb() and the height left as is. For example, 100x40 bounds with a
    /// 90 flow become 40x100, insets of 7.2 give 54.4x114.4, and a cap of 50 returns 50x114.4. If
    /// ArrangeShape returns before ComputeBounds runs, bounds keeps its previous value (Empty on
    /// first use), so only the insets count.
    /// </summary>
    internal SizeF MeasureTextBox(LayoutContext context)
    {
        GroupElement group = new GroupElement();
        ArrangeShape(context, group);
        TextBoxProperties properties = context.rvp().evd();
        SizeF size = bounds.Size;
        float angle = GetRotationAngle(context.rvp());

        if (angle == -90f || angle == 90f)
        {
            size = new SizeF(size.Height, size.Width);
        }

        float width = (float)(size.Width + properties.InsetLeft + properties.InsetRight);
        float height = (float)(size.Height + properties.InsetTop + properties.InsetBottom);

        if (width > context.rvp().erb())
        {
            return new SizeF((float)(context.rvp().erb()), height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Returns without touching target when there is no host, the host rejects the item, or the
    /// host yields no content. In the last case bounds has already been recomputed.
    /// </summary>
    internal void ArrangeShape(LayoutContext context, GroupElement target)
    {
        if (host == null)
        {
            return;
        }

        if (!host.__n5feceb66ffc86f38d952786c(context.rvp()))
        {
            return;
        }

        DefaultDocumentItem item = context.rvp();
        float angle = GetRotationAngle(item);
        bounds = ComputeBounds(context, angle);
        // Width is taken before LayoutContent may widen bounds, so the padding rectangle below
        // uses the computed width but the final height.
        float width = bounds.Width;

        GroupElement content = LayoutContent(context);

        if (content == null)
        {
            return;
        }

        content.__nd6d824abba4afde81129c71d(CreateRotationTransform(angle));

        // The rectangle starts padding.Width before x 0 and spans both paddings plus the width.
        // For example, paddings of 9.6 with a width of 100 give x -9.6 and a width of 119.2. The
        // transform is added to content before this rectangle.
        Dimensions padding = GetInsetPadding(item);
        content.__nd6d824abba4afde81129c71d((Drawable)(ChildNode.__n8c1f1046219ddd216a023f79(new RectangleF(-(padding.Width), 0f, padding.Width + padding.Height + width, bounds.Height))));
        ((DocumentWriter3)target).__nd6d824abba4afde81129c71d((Drawable)content);
    }

    /// <summary>
    /// Picks the two insets that lie along the text flow and adds 5 plus item.eum() to each. For
    /// example, TopToBottom with InsetTop 3.6, InsetBottom 3.6 and eum 1 gives 9.6 and 9.6.
    /// BottomToTop reverses top and bottom, and any other flow uses left and right.
    /// </summary>
    private Dimensions GetInsetPadding(DefaultDocumentItem item)
    {
        TextBoxProperties properties = item.evd();
        float before;
        float after;

        switch (properties.TextFlow)
        {
            case WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic:
            case WelriTec.Fields.Shape.LayoutFlow.TopToBottom:
                before = (float)properties.InsetTop;
                after = (float)properties.InsetBottom;
                break;
            case WelriTec.Fields.Shape.LayoutFlow.BottomToTop:
                before = (float)properties.InsetBottom;
                after = (float)properties.InsetTop;
                break;
            default:
                before = (float)properties.InsetLeft;
                after = (float)properties.InsetRight;
                break;
        }

        float extra = (float)(5d + item.eum());
        return new Dimensions(before + extra, after + extra);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsHostAvailable
    {
        get
        {
            if (host != null)
            {
                return host.__n4e07408562bedb8b60ce05c1();
            }

            return false;
        }
    }

    /// <summary>
    /// Gives the host a width and a height, both clamped at 0. The width is 0 only when WrapMode is
    /// None and AllowOverlap is set.
    /// </summary>
    private GroupElement LayoutContent(LayoutContext context)
    {
        DefaultDocumentItem item = context.rvp();
        float width = Math.Max(0f, bounds.Width);
        float height = Math.Max(0f, bounds.Height);

        host.__n6b86b273ff34fce19d6b804e(item.evd().WrapMode != WelriTec.TextBoxWrapMode.None
            ? width
            : (item.evd().AllowOverlap ? 0f : width));

        host.__n5feceb66ffc86f38d952786c(height);
        object content = host.__n5feceb66ffc86f38d952786c(item, new LayoutListener());
        // top is saved before ApplyAnchor moves bounds.Y, so the last argument below is the height
        // minus the anchor shift. For example, Y 10 and height 100 with a Middle anchor and
        // content height 40 move Y to 40 and pass 70.
        float top = bounds.Y;
        ApplyAnchor(context.rvp().evd().VerticalAnchor);
        Color fillColor;

        // Only an inline item with euf() set uses its euh() colour; every other case passes
        // Color.Empty.
        if (item.euf() && item.eux().uqm() == WelriTec.Fields.Shape.WrapType.Inline)
        {
            fillColor = item.euh();
        }
        else
        {
            fillColor = Color.Empty;
        }

        // With evs() set and IsHostAvailable false, bounds takes the host's size outright.
        // Otherwise it only grows in width when the host width is larger, and it never shrinks.
        if (item.evs() && !IsHostAvailable)
        {
            bounds = new RectangleF(bounds.Location, new SizeF(host.__nd4735e3a265e16eee03f5971(), host.__n5feceb66ffc86f38d952786c()));
        }
        else if (host.__nd4735e3a265e16eee03f5971() > bounds.Width)
        {
            bounds = new RectangleF(bounds.Location, new SizeF(host.__nd4735e3a265e16eee03f5971(), bounds.Height));
        }

        return host.__n5feceb66ffc86f38d952786c(content, new SizeF(host.__nd4735e3a265e16eee03f5971(), host.__n5feceb66ffc86f38d952786c()), bounds.Height - bounds.Y + top, fillColor);
    }

    private void ApplyAnchor(WelriTec.Fields.Shape.TextBoxAnchor anchor)
    {
        PointF location = GetAnchoredLocation(bounds, new SizeF(host.__nd4735e3a265e16eee03f5971(), host.__n5feceb66ffc86f38d952786c()), anchor);
        bounds = new RectangleF(location, bounds.Size);
    }

    /// <summary>
    /// Maps the area from context.rvq(), given in est() by esu() units, into the shape size less
    /// the insets, then multiplies by units per shape point (1 when the shape size is 0) and lets
    /// ShapeLayout.TransformPoints convert both corners. Half the line width widens every inset,
    /// and the line only counts when it is above 1 and euk() holds. Example: area 0..1000 in
    /// 1000x1000 units, a 200x100 shape, insets of 7.2 and no line give x 7.2..192.8, scaled by 5
    /// to 36..964.
    /// </summary>
    internal static RectangleF ComputeBounds(LayoutContext context, float angle)
    {
        RectangleF area = context.rvq();
        ShapeLayout layout = context.rvc();
        DefaultDocumentItem item = context.rvp();
        float lineWidth = (float)item.eum();

        if (lineWidth <= 1f || !item.euk())
        {
            lineWidth = 0f;
        }

        float halfLine = lineWidth * 0.5f;
        float left = area.X;
        float top = area.Y;
        float right = left + area.Width;
        float bottom = top + area.Height;
        SizeF shapeSize = context.rvs();
        float shapeWidth = shapeSize.Width;
        float shapeHeight = context.rvs().Height;
        float insetLeft = (float)item.evd().InsetLeft + halfLine;
        float insetTop = (float)item.evd().InsetTop + halfLine;
        float insetRight = (float)item.evd().InsetRight + halfLine;
        float insetBottom = (float)item.evd().InsetBottom + halfLine;
        float coordWidth = item.est();
        float coordHeight = item.esu();
        float innerWidth = (float)(shapeWidth - insetLeft - insetRight);
        float innerHeight = (float)(shapeHeight - insetTop - insetBottom);
        float x1 = (float)(innerWidth * (left / coordWidth)) + insetLeft;
        float x2 = (float)(innerWidth * (right / coordWidth)) + insetLeft;
        float y1 = (float)(innerHeight * (top / coordHeight)) + insetTop;
        float y2 = (float)(innerHeight * (bottom / coordHeight)) + insetTop;
        float scaleX = shapeWidth == 0f ? 1f : coordWidth / shapeWidth;
        float scaleY = shapeHeight == 0f ? 1f : coordHeight / shapeHeight;

        PointF[] points = new PointF[2];
        points[0] = new PointF(x1 * scaleX + halfLine, y1 * scaleY - halfLine);
        points[1] = new PointF(x2 * scaleX + halfLine, y2 * scaleY - halfLine);
        layout.TransformPoints(points, true);

        float width = points[1].X - points[0].X;
        float height = points[1].Y - points[0].Y;
        SizeF size = GetOrientedSize(item, width, height, angle);
        PointF location = points[0];

        // When only the sideways test holds in GetOrientedSize, the size is swapped, and moving by
        // half of height minus width keeps the centre: a 100x40 box becomes 40x100 at X+30, Y-30.
        if (ShapeLayout.IsSidewaysRotation((ShapeObject2)item))
        {
            float offset = (height - width) * 0.5f;
            location = new PointF(location.X - offset, location.Y + offset);
        }

        return new RectangleF(location, size);
    }

    /// <summary>
    /// Shifts down only when the area is taller than the content: Middle by half the spare height
    /// and Bottom by all of it, so 100 against 40 gives 30 or 60. The other listed anchors keep the
    /// top, and any unlisted value throws.
    /// </summary>
    private static PointF GetAnchoredLocation(RectangleF area, SizeF contentSize, WelriTec.Fields.Shape.TextBoxAnchor anchor)
    {
        SizeF size = area.Size;
        PointF location = area.Location;

        if (size.Height <= contentSize.Height)
        {
            return location;
        }

        switch (anchor)
        {
            case WelriTec.Fields.Shape.TextBoxAnchor.Top:
            case WelriTec.Fields.Shape.TextBoxAnchor.TopCentered:
            case WelriTec.Fields.Shape.TextBoxAnchor.MiddleCentered:
            case WelriTec.Fields.Shape.TextBoxAnchor.BottomCentered:
            case WelriTec.Fields.Shape.TextBoxAnchor.TopBaseline:
            case WelriTec.Fields.Shape.TextBoxAnchor.BottomBaseline:
            case WelriTec.Fields.Shape.TextBoxAnchor.TopCenteredBaseline:
            case WelriTec.Fields.Shape.TextBoxAnchor.BottomCenteredBaseline:
                return location;
            case WelriTec.Fields.Shape.TextBoxAnchor.Middle:
                return new PointF(location.X, location.Y + (float)((size.Height - contentSize.Height) * 0.5f));
            case WelriTec.Fields.Shape.TextBoxAnchor.Bottom:
                return new PointF(location.X, location.Y + (float)(size.Height - contentSize.Height));
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// MeasureTextBox and CreateRotationTransform test for exactly the 90 and -90 values returned
    /// here.
    /// </summary>
    internal static float GetRotationAngle(DefaultDocumentItem item)
    {
        WelriTec.Fields.Shape.LayoutFlow flow = item.evd().TextFlow;

        switch (flow)
        {
            case WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic:
            case WelriTec.Fields.Shape.LayoutFlow.TopToBottom:
                return 90f;
            case WelriTec.Fields.Shape.LayoutFlow.BottomToTop:
                return -90f;
        }

        return 0f;
    }

    private static SizeF GetOrientedSize(DefaultDocumentItem item, float width, float height, float angle)
    {
        // A vertical flow and a sideways shape cancel out, so the size is swapped only when
        // exactly one of them holds.
        if ((angle != 0f) ^ ShapeLayout.IsSidewaysRotation((ShapeObject2)item))
        {
            return new SizeF(height, width);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Steps use MatrixOrder.Append, so they apply in the order written: the angle first, then an x
    /// offset of the bounds height for 90 or a y offset of the bounds width for -90, then the
    /// bounds location. Because it reads bounds, it has to run after LayoutContent has settled
    /// them.
    /// </summary>
    private Transform2 CreateRotationTransform(float angle)
    {
        Transform2 transform = new Transform2();
        transform.__n2c624232cdd221771294dfbb(angle, System.Drawing.Drawing2D.MatrixOrder.Append);

        if (angle == 90f)
        {
            transform.__n2c624232cdd221771294dfbb(bounds.Height, 0f, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        else if (angle == -90f)
        {
            transform.__n2c624232cdd221771294dfbb(0f, bounds.Width, System.Drawing.Drawing2D.MatrixOrder.Append);
        }

        transform.__n2c624232cdd221771294dfbb(bounds.X, bounds.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        return transform;
    }
}
