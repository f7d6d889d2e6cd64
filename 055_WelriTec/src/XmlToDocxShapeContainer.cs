/*
 * Builds a group DocumentShape from the current element. Attributes set its properties, and any
 * container data on the node found by shapeId is applied to it. Child elements are converted into
 * it, and its bounds are then fitted to its children before it joins the owner. An empty group
 * whose owner is itself a DocumentShape is dropped.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents.Converters;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class XmlToDocxShapeContainer
{
    private XmlToDocxShapeContainer()
    {
    }

    internal static void InsertShapeObject(XmlConverterContext context, DocumentObject owner, CharacterFormat characterFormat)
    {
        DocumentShape container = new DocumentShape(context.Document);
        ProcessAttributes(context, container);

        Bounds bounds = (Bounds)context.NodeMap.FindNode(context.NodePath, StringTable.shapeId, context.CurrentScope, true);
        if (bounds != null && bounds.Container != null)
            bounds.Container.ApplyTo(container.ShapePr);

        if (characterFormat != null)
            characterFormat.ApplyBase(container.CharacterFormat);

        ProcessShapeContent(context, container, characterFormat);

        if (container.ChildObjects.Count <= 0 && owner is DocumentShape)
            return;

        UpdateGroupBounds(container);
        owner.AddChildObject(container);
    }

    /// <summary>
    /// Fits the group to the union of its children's rectangles, truncated to integers. For
    /// children spanning (10,20)-(110,70) and (50,0)-(80,40), the union is left 10, top 0, right
    /// 110, bottom 70, giving size 100 by 70 and origin (10,0).
    /// </summary>
    private static void UpdateGroupBounds(ShapeBase shape)
    {
        // With no children the extremes would stay at MaxValue and MinValue, so nothing is
        // changed.
        if (shape.ChildObjects.Count <= 0)
            return;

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

        Size size = new Size((int)(right - left), (int)(bottom - top));
        // The size is kept only when both sides are positive, but the origin and position are set
        // regardless.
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

    private static void ProcessAttributes(XmlConverterContext context, DocumentShape container)
    {
        AttributeReader reader = context.NodeReader;
        String typeName = "";
        while (reader.MoveToNextAttribute())
        {
            // Common and stroke handlers claim attributes first; stroked is stored as a long under
            // key 4154, and the type is applied once after the loop.
            if (context.ProcessCommonAttribute(reader))
                continue;

            if (XmlConverterContext.ProcessStrokeAttribute(context, container.ShapePr))
                continue;

            String attribute = reader.Name;
            if (attribute == null)
                continue;

            switch (attribute)
            {
                case "stroked":
                    container.ShapePr.SetAttr(4154, (long)reader.ValueAsInt());
                    break;
                case "type":
                    typeName = reader.Value;
                    break;
                default:
                    break;
            }
        }
        XmlConverterContext.ApplyShapeType(container.ShapePr, typeName);
    }

    private static void ProcessShapeContent(XmlConverterContext context, DocumentShape container, CharacterFormat characterFormat)
    {
        AttributeReader reader = context.NodeReader;
        // Reads child elements until the Shape element ends; anything ProcessChildElement does not
        // convert is treated as a shape property element.
        while (reader.ReadChildElement(StringTable.Shape, XmlDocumentTextHandling.TextAndSignificantAndIgnorable))
        {
            if (XmlConverterContext.ProcessChildElement(context, container, characterFormat, null))
                context.SetContentHandled(true);
            else
                context.ProcessShapeProperties(container.ShapePr);
        }
    }
}
