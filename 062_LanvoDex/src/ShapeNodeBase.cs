/// <summary>
/// Base for drawing nodes that carry a path builder, line style, shape style and layout. Each
/// getter creates a default the first time it finds the field null, so none of them returns null.
/// CreateScaler builds a ChartElement from this node, the document and Format, copies the layout
/// bounds, and takes margin, spacing and padding from the info's width, height and depth. It then
/// sizes a ShapeScaler from the layout and hands it the builder's guide context, the same object
/// that BuildShapes and BuildPath reset. ApplyTransform scales against the parent's bounds when a
/// parent exists, and otherwise against its own. It gives every ShapePath child the path transform
/// and sets the node's parent transform.
/// </summary>
internal abstract class ShapeNodeBase : DrawingNode
{
    private PathBuilder builder;

    private ILineStyle style;

    private ShapeStyle format;

    private Transformable layout;

    public PathBuilder Builder()
    {
        if (builder != null)
        {
            return builder;
        }
        builder = new PathBuilder();
        return builder;
    }

    public void SetBuilder(PathBuilder value)
    {
        builder = value;
    }

    public ILineStyle Style()
    {
        if (style == null)
        {
            style = new LineStyle();
        }
        return style;
    }

    public void SetStyle(ILineStyle value)
    {
        style = value;
    }

    public ShapeStyle Format()
    {
        if (format == null)
        {
            format = new ShapeStyle();
        }
        return format;
    }

    public void SetFormat(ShapeStyle value)
    {
        format = value;
    }

    public override Transformable Layout()
    {
        if (layout != null)
        {
            return layout;
        }
        layout = new Transformable();
        return layout;
    }

    public void SetLayout(Transformable value)
    {
        layout = value;
    }

    protected ShapeScaler CreateScaler(LayoutInfo info)
    {
        ChartElement element = new ChartElement(this, info.get_Document(), Format());
        element.Bounds = Layout().Bounds;
        element.Margin = info.get_Width();
        element.Spacing = info.get_Height();
        element.Padding = info.get_Depth();
        ShapeScaler result = new ShapeScaler(Layout().Width, Layout().Height, Style(), Adjustments(), element, Builder().EmptyShape());
        return result;
    }

    protected void ApplyTransform(TransformStack transforms, DocumentNode node)
    {
        System.Drawing.RectangleF bounds;
        if (ParentNode() != null)
        {
            bounds = ParentNode().Layout().get_Bounds();
        }
        else
        {
            bounds = Layout().Bounds;
        }
        ScaleTransform scale = transforms.GetScale(bounds);
        for (int i = 0; i < node.GetCount(); i++)
        {
            DrawingItem item = node.GetItem(i);
            if (item == null)
            {
                continue;
            }
            if (item is ShapePath)
            {
                ((ShapePath)item).AssignOwner(scale.PathTransform());
            }
        }
        node.SetParent(scale.NodeTransform());
    }
}
