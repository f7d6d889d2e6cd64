/*
 * Renders a chart shape that can contain a picture. The shape's properties are pushed onto the
 * context's transform stack for the whole render and popped in a finally block. The renderer
 * builds a fill group, adds the target picture placed relative to the shape, applies transforms
 * and hands the node tree to the shape builder.
 */
using System.Drawing;
using LanvoDex.Actions;

internal partial class PictureRenderer : ShapeRendererBase
{
    public PictureContent Target()
    {
        return this.target;
    }

    public void SetTarget(PictureContent value)
    {
        this.target = value;
    }

    public override ChartShape Render(RenderContext context)
    {
        context.GetTransformStack().Push(this.GetShapeProperties());
        try
        {
            FillInfo fill = this.CreateFill(context);
            ElementNode node = this.GetNodeFactory().CreateGroup(fill);
            if (this.Target() != null)
            {
                RectangleF shapeBounds = this.GetShapeProperties().GetBounds();
                // The picture defaults to covering the whole shape in shape-local coordinates.
                RectangleF area = new RectangleF(0.0f, 0.0f, shapeBounds.Width, shapeBounds.Height);
                RectangleF pictureBounds = this.Target().GetShapeProperties().GetBounds();
                if (!pictureBounds.IsEmpty)
                {
                    // A picture with its own bounds is placed relative to the shape's origin. For
                    // example, a shape at (50,20) and a picture at (60,30) of size 40x10 give the
                    // area (10,10,40,10).
                    area = new
                        RectangleF(pictureBounds.X - shapeBounds.X, pictureBounds.Y - shapeBounds.Y,
                            pictureBounds.Width, pictureBounds.Height);
                }

                node.AddChild(this.Target().Render(context, area, fill, true));
            }

            this.ApplyTransforms(context.GetTransformStack(), node);
            ChartShape shape = this.GetShapeBuilder()
                .Build(node, context.GetOptions());
            return shape;
        }
        finally
        {
            context.GetTransformStack().Pop();
        }
    }

    protected override bool IsNavigationAction()
    {
        // Compares the node factory's type name with a string produced by DecryptString using key
        // 9.
        int key = 9;
        return this.GetNodeFactory().GetTypeName() == PdfNamedAction.DecryptString("", key);
    }

    public PictureRenderer()
    {
    }
}
