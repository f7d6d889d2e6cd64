/*
 * Builds a shape group from the document stream and attaches it to a parent object.
 * AppendShapeGroup creates the group and reads its attributes. It then copies shape properties
 * from a node looked up through the context, copies the given character format and reads the child
 * elements. FitToChildren then derives the group's coordinate space from the children's bounds, so
 * it has to run after ReadGroupChildren.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

/// <summary>
/// Builds shape groups read from the document stream.
/// </summary>
internal class ShapeGroupBuilder
{
    private ShapeGroupBuilder()
    {
    }

    internal static void AppendShapeGroup(DocumentContext8 context, DocumentObject parent, CharacterFormat characterFormat)
    {
        int key = 7;
        ShapeGroup group = new ShapeGroup(context.wwy());
        ReadGroupAttributes(context, group);
        ShapeNode node = (ShapeNode)context.wxb().dgz(context.wxe(), BookmarkStart.b("", key), context.wxh(), true);

        // If the node or its pvx() result is null, no shape properties are copied.
        if (node != null && node.pvx() != null)
            node.pvx().dcn(group.ShapePr);

        if (characterFormat != null)
            characterFormat.dcn(group.CharacterFormat);

        ReadGroupChildren(context, group, characterFormat);

        // An empty group nested in another group is not added.
        if (group.ChildObjects.Count <= 0 && parent is ShapeGroup)
            return;

        FitToChildren(group);
        parent.apl(group);
    }

    /// <summary>
    /// Sets the coordinate space of the shape to the bounds of its children.
    /// </summary>
    private static void FitToChildren(ShapeBase shape)
    {
        if (shape.ChildObjects.Count <= 0)
            return;

        // Starting at the extreme values lets the first child set every bound; for example,
        // children spanning 10..50 and 20..80 horizontally give left 10 and right 80.
        double left = double.MaxValue;
        double top = double.MaxValue;
        double right = double.MinValue;
        double bottom = double.MinValue;

        foreach (ShapeBase child in shape.ChildObjects)
        {
            left = Math.Min(child.Left, left);
            top = Math.Min(child.Top, top);
            right = Math.Max(child.Right, right);
            bottom = Math.Max(child.Bottom, bottom);
        }

        // The int casts truncate, and a zero or negative span leaves CoordSize, Width and Height
        // unchanged while the origin below is still set.
        Size size = new Size((int)(right - left), (int)(bottom - top));
        if (size.Height > 0 && size.Width > 0)
        {
            shape.CoordSize = size;
            shape.Width = size.Width;
            shape.Height = size.Height;
        }

        shape.CoordOriginX = (int)left;
        shape.CoordOriginY = (int)top;
        // Left and Top move to the origin, so the group starts where its leftmost and topmost
        // children begin.
        shape.Left = shape.CoordOriginX;
        shape.Top = shape.CoordOriginY;
    }

    private static void ReadGroupAttributes(DocumentContext8 context, ShapeGroup group)
    {
        int key = 10;
        StreamDocumentReader reader = context.wxa();
        string style = "";

        while (reader.jhw())
        {
            if (context.wwx(reader))
                continue;
            // Entries consumed by either context check are skipped before the name is compared.
            if (DocumentContext8.wwx(context, group.ShapePr))
                continue;

            string name = reader.jhl();
            if (name == null)
                continue;

            if (name == BookmarkStart.b("", key))
            {
                group.ShapePr.SetAttr(4154, (long)reader.jho());
            }
            else if (name == BookmarkStart.b("", key))
            {
                style = reader.jhn();
            }
        }

        // The style is applied once, after all attributes are read; if no attribute matched, the
        // initial value is passed.
        DocumentContext8.wwv(group.ShapePr, style);
    }

    private static void ReadGroupChildren(DocumentContext8 context, ShapeGroup group, CharacterFormat characterFormat)
    {
        int key = 19;
        StreamDocumentReader reader = context.wxa();

        while (reader.jhm(BookmarkStart.b("", key), ShapeFlagKind.Group))
        {
            // When the wwv call returns true, context.wwx(true) runs; otherwise the group's shape
            // properties are passed to context.wwv.
            if (DocumentContext8.wwv(context, group, characterFormat, (Style)null))
                context.wwx(true);
            else
                context.wwv(group.ShapePr);
        }
    }
}
