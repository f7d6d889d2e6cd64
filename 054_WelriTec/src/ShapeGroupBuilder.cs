/// <summary>
/// Builds a ShapeGroup from the document stream and attaches it to a parent object.
/// CopyShapeGroupFormat drives the sequence: ReadShapeAttributes fills the group's shape
/// properties, anchor and character formatting are copied in, ReadChildShapes reads nested shapes
/// into the group, and UpdateGroupBounds sizes the group around its children before it is added.
/// Every step reads from the same DocumentContext4 stream reader, so the call order matters.
/// </summary>
internal class ShapeGroupBuilder
{
    private ShapeGroupBuilder()
    {
    }
    internal static void CopyShapeGroupFormat(DocumentContext4 context, WelriTec.DocumentObject parent, WelriTec.Formatting.CharacterFormat characterFormat)
    {
        WelriTec.Fields.ShapeGroup group = new WelriTec.Fields.ShapeGroup(context.wwd());
        ReadShapeAttributes(context, group);
        // The cast result may be null, or may have no Anchor; in either case the anchor formatting
        // copy is skipped.
        Bounds bounds = (Bounds)context.wwg().dgi(context.wwj(), "", context.wwm(), true);
        if (bounds != null && bounds.Anchor != null)
            bounds.Anchor.dbw(group.ShapePr);
        if (characterFormat != null)
            characterFormat.dbw(group.CharacterFormat);
        ReadChildShapes(context, group, characterFormat);
        // An empty group nested inside another ShapeGroup is dropped, while an empty group under
        // any other parent is still added with its size unchanged.
        if (group.ChildObjects.Count <= 0 && parent is WelriTec.Fields.ShapeGroup)
            return;
        UpdateGroupBounds(group);
        parent.apf(group);
    }

    /// <summary>
    /// Fits the shape to the union rectangle of its children: the size becomes the union's size,
    /// and both the coordinate origin and Left/Top become its top-left corner.
    /// </summary>
    private static void UpdateGroupBounds(WelriTec.Fields.Shape.ShapeBase shape)
    {
        if (shape.ChildObjects.Count <= 0)
            return;
        // Starting from the extreme doubles makes the first child replace every bound.
        double left = double.MaxValue;
        double top = double.MaxValue;
        double right = double.MinValue;
        double bottom = double.MinValue;
        foreach (WelriTec.Fields.Shape.ShapeBase child in shape.ChildObjects)
        {
            left = System.Math.Min(child.Left, left);
            top = System.Math.Min(child.Top, top);
            right = System.Math.Max(child.Right, right);
            bottom = System.Math.Max(child.Bottom, bottom);
        }
        // Children spanning Left 10 to Right 110 and Top 5 to Bottom 45 give a 100 by 40 size and
        // origin (10, 5); fractions are truncated by the int casts.
        System.Drawing.Size size = new System.Drawing.Size((int)(right - left), (int)(bottom - top));
        // A zero or negative size, such as children collapsed to one point, leaves CoordSize,
        // Width and Height untouched, but the origin and position are still updated.
        if (size.Height > 0 && size.Width > 0)
        {
            shape.CoordSize = size;
            shape.Width = size.Width;
            shape.Height = size.Height;
        }
        shape.CoordOriginX = (int)left;
        shape.CoordOriginY = (int)top;
        shape.Left = shape.CoordOriginX;
        shape.Top = shape.CoordOriginY;
    }

    /// <summary>
    /// Attributes taken by either wwc call are skipped; of the rest, one sets a numeric shape
    /// attribute and one captures a style string.
    /// </summary>
    private static void ReadShapeAttributes(DocumentContext4 context, WelriTec.Fields.ShapeGroup group)
    {
        DocumentStreamReader reader = context.wwf();
        string style = "";
        while (reader.jhb())
        {
            if (context.wwc(reader))
                continue;
            if (DocumentContext4.wwc(context, group.ShapePr))
                continue;
            string name = reader.jgq();
            if (name == null)
                continue;
            if (name == "")
                group.ShapePr.SetAttr(4154, (long)reader.jgt());
            else if (name == "")
                style = reader.jgs();
        }
        // This style call runs once after the loop, even when no style attribute was read.
        DocumentContext4.wwa(group.ShapePr, style);
    }

    private static void ReadChildShapes(DocumentContext4 context, WelriTec.Fields.ShapeGroup group, WelriTec.Formatting.CharacterFormat characterFormat)
    {
        DocumentStreamReader reader = context.wwf();
        // Reads child elements until jgr returns false, and the result of DocumentContext4.wwa for
        // each element chooses which context call follows.
        while (reader.jgr("", Attributes3.Element))
        {
            if (!DocumentContext4.wwa(context, group, characterFormat, (WelriTec.Documents.Style)null))
                context.wwa(group.ShapePr);
            else
                context.wwc(true);
        }
    }
}
