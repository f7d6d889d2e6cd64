/*
 * For each shape, reports the size that ShapeLayoutEngine.ComputeShapeBounds gives its text box. A
 * render context is built from the shape and the combined transform of its enclosing shape groups,
 * and GetGroupTransform collects that transform by walking up the parent chain recursively. Also
 * gives the rotation to apply to a text box's layout.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;


internal class ShapeSizeCalculator : Interface78
{
    /// <summary>
    /// The result has the same length and order as the input, and an empty input gives an empty
    /// array.
    /// </summary>
    public SizeF[] GetSizes(ShapeObject[] shapes)
    {
        SizeF[] sizes = new SizeF[shapes.Length];
        for (int i = 0; i < sizes.Length; i++)
        {
            sizes[i] = this.GetSize(shapes[i]);
        }
        return sizes;
    }

    private SizeF GetSize(ShapeObject shape)
    {
        RenderTransform transform = this.GetGroupTransform(shape);
        RenderContext context = new RenderContext(new ShapeContext(shape), transform, null);
        float angle = ShapeLayoutEngine.GetTextRotation(shape);
        RectangleF bounds = ShapeLayoutEngine.ComputeShapeBounds(context, angle);
        return bounds.Size;
    }

    /// <summary>
    /// A shape defers to its parent. An object that is not a group gets the default smethod_0
    /// transform. A group composes its own matrix with its parent group's transform, adds the
    /// rotations, and turns size over coord size, scaled, into per-unit factors.
    /// </summary>
    private RenderTransform GetGroupTransform(DocumentObject documentObject)
    {
        if (documentObject.DocumentObjectType == DocumentObjectType.Shape)
        {
            return this.GetGroupTransform(documentObject.ParentObject);
        }
        ShapeGroup shapeGroup = (documentObject.DocumentObjectType == DocumentObjectType.ShapeGroup) ? ((ShapeGroup)documentObject) : null;
        if (shapeGroup == null)
        {
            return RenderTransform.smethod_0();
        }
        DocumentObject parentObject = shapeGroup.ParentObject;
        RenderTransform parentTransform = RenderTransform.smethod_0();
        if (parentObject != null && parentObject.DocumentObjectType == DocumentObjectType.ShapeGroup)
        {
            parentTransform = this.GetGroupTransform(parentObject);
        }
        SizeF size = shapeGroup.Size;
        spr䎮 matrix = ShapeGeometryHelper.smethod_11(shapeGroup, size, false);
        matrix.ᜀ(parentTransform.method_0(), MatrixOrder.Append);
        ShapeGeometryHelper.smethod_11(shapeGroup, size, true).ᜀ(parentTransform.method_0(), MatrixOrder.Append);
        SizeF scale = ShapeGeometryHelper.smethod_0(shapeGroup, parentTransform.method_1(), parentTransform.method_2());
        float scaleX = scale.Width;
        float scaleY = scale.Height;
        // For example, width 200 over coord width 1000 at scale 1 gives 0.2 per coordinate unit.
        float width = (float)(size.Width / shapeGroup.CoordSizeWidth) * scaleX;
        float height = (float)(size.Height / shapeGroup.CoordSizeHeight) * scaleY;
        float angle = (float)(shapeGroup.Rotation + parentTransform.method_3());
        return new RenderTransform(matrix, width, height, angle);
    }

    private static bool IsVerticalDirection(TextDirection textDirection)
    {
        return textDirection == TextDirection.BottomToTop || textDirection == TextDirection.TopToBottom || textDirection == TextDirection.TopToBottomRotated || textDirection == TextDirection.LeftToRightRotated;
    }

    /// <summary>
    /// Returns 0 for text boxes that are not shapes and for vertical layout flows. Otherwise the
    /// angle comes from Class1429.method_1.
    /// </summary>
    internal static float GetTextLayoutRotation(ITextBox textBox)
    {
        ShapeObject shape = textBox as ShapeObject;
        if (shape == null)
        {
            return 0f;
        }
        if (IsVerticalDirection(textBox.Format.LayoutFlowAlt))
        {
            return 0f;
        }
        Class1429 rotationInfo = new Class1429(shape);
        return (float)rotationInfo.method_1();
    }
}
