/*
 * Renders an image-filled graphic element into a tree of layout nodes. The image's file format
 * decides the content. EMF and WMF data become a PaperImage inside two nested groups under a clip
 * shape. Other formats become a shape whose brush is built from Transform, and a clamped texture
 * brush is turned into the same nested image structure. PaintItem later recognizes that nested
 * shape and appends the paint brush's matrix to the inner group's transform. Render keeps the
 * source pushed on the context stack for the whole call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PaperImageRenderer : ShapeRendererBase
{
    public ActionNode2 Transform
    {
        get
        {
            return adpt;
        }
        set
        {
            adpt = value;
        }
    }

    public override TreeNode Render(RenderContext2 context)
    {
        // Paired with oqi() in the finally block, so the stack is restored even if building
        // throws.
        context.aavy().oqh(GetSource());
        try
        {
            ChartLayoutOptions2 options = CreateRenderResult(context);
            options.SetClipped(true);
            LayoutElement2 element = get_Source().usq((IPathPoint)options);
            TreeNode content = CreateContent(options);
            if (content is LineShape)
            {
                content = WrapTextureFill(options, (LineShape)content);
            }
            if (content != null)
            {
                // Inserted at index 0, so the image content comes before the element's existing
                // children.
                element.Insert(0, content);
            }
            RenderChildren(context.aavy(), element);
            return __n2c624232cdd221771294dfbb().oqk((ContainerNode2)element, context.aavx());
        }
        finally
        {
            context.aavy().oqi();
        }
    }

    protected override void PaintItem(TreeNode node, Brush2 brush)
    {
        if (!(node is LayoutElement2))
        {
            return;
        }
        LayoutElement2 outer = (LayoutElement2)node;
        // Only the outer group holding one inner group, as WrapImage builds it, is handled; any
        // other node is left alone here.
        if (outer.Count() != 1)
        {
            return;
        }
        if (!(outer.izg(0) is LayoutElement2))
        {
            return;
        }
        if (outer.__n4e07408562bedb8b60ce05c1() != null)
        {
            ApplyImageFill(outer.__n4e07408562bedb8b60ce05c1(), brush);
        }
        LayoutElement2 inner = (LayoutElement2)outer.izg(0);
        if (inner.Count() == 1 && inner.izg(0) is PaperImage)
        {
            // The brush matrix is appended after the inner group's existing transform.
            inner.Page().alhe(brush.rpg(), MatrixOrder.Append);
        }
    }

    private TreeNode CreateContent(ChartLayoutOptions2 options)
    {
        StyleContext context = options.Context();
        LanvoDex.General.Paper.Base.FileFormat format = Transform.aeyt().aavn(context.akzy());
        // Only EMF and WMF take the metafile path; every other format falls through to
        // CreateImageShape.
        switch (format)
        {
            case LanvoDex.General.Paper.Base.FileFormat.Emf:
            case LanvoDex.General.Paper.Base.FileFormat.Wmf:
                return CreateMetafileContent(options);
        }
        return CreateImageShape(options);
    }

    private TreeNode CreateMetafileContent(ChartLayoutOptions2 options)
    {
        StyleContext context = options.Context();
        byte[] data = Transform.aeyt().aavm(context.akzy());
        GraphicElement source = GetSource();
        RectangleF bounds = source.GetBounds();
        // The image is placed at the origin and sized to the source bounds; the clip shape is then
        // built from the image's own bounds.
        PaperImage image = new PaperImage(new PointF(0f, 0f), bounds.Size, data);
        CollectionMapper.TransformAll(image, Transform.aeyt().aavp(), options.Context());
        return WrapImage(image, bounds, LineShape.__n1253e9373e781b7500266caa(image.Bounds()));
    }

    private LayoutElement2 WrapImage(PaperImage image, RectangleF bounds, LineShape clip)
    {
        LayoutElement2 imageGroup = new LayoutElement2();
        imageGroup.Add3(image);
        imageGroup.SetParentElement(new TransformMatrix2());
        LayoutElement2 result = new LayoutElement2();
        result.SetElementStyle(clip);
        result.Add3(imageGroup);
        RectangleF sourceRect = Transform.aeyu(image.Size().Width, image.Size().Height);
        // The mapping is skipped only when both dimensions are zero; a rectangle with just one
        // zero dimension still builds a matrix. For example, a source rectangle (10,10,50,50) and
        // a bounds size of 100x100 build a matrix from that rectangle and (0,0,100,100).
        if (sourceRect.Width != 0f || sourceRect.Height != 0f)
        {
            TransformMatrix2 matrix = TransformMatrix2.alhe(sourceRect, new RectangleF(new PointF(0f, 0f), bounds.Size));
            imageGroup.Page().alhe(matrix, MatrixOrder.Append);
        }
        return result;
    }

    private TreeNode WrapTextureFill(ChartLayoutOptions2 options, LineShape shape)
    {
        // Only a clamped texture brush is converted; a missing brush, another brush type or
        // another wrap mode returns the shape unchanged.
        if (shape.izs() == null)
        {
            return shape;
        }
        if (shape.izs().rvy() != LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
        {
            return shape;
        }
        TextureBrush2 texture = (TextureBrush2)shape.izs();
        if (texture.rwe() != WrapMode.Clamp)
        {
            return shape;
        }
        RectangleF bounds = options.Context().alad();
        PaperImage image = new PaperImage(new PointF(0f, 0f), bounds.Size, texture.rwj(), (ImageAttributes2)null);
        // The brush is removed so the shape serves only as the clip while the texture is drawn as
        // an image.
        shape.izr((BrushElement)null);
        return WrapImage(image, bounds, shape);
    }

    private LineShape CreateImageShape(ChartLayoutOptions2 options)
    {
        StyleContext context = options.Context();
        LineShape shape = get_Source().usp((IPathPoint)options);
        if (shape == null)
        {
            return null;
        }
        // The flag is forced on only while the brush is built, and it is restored in finally, so
        // an exception leaves Transform as it was.
        bool previous = Transform.aeyw();
        try
        {
            Transform.aeyu(true);
            shape.izr(Transform.__ne629fa6598d732768f7c726b(context));
        }
        finally
        {
            Transform.aeyu(previous);
        }
        return shape;
    }
}
