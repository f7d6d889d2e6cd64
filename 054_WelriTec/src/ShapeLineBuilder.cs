/*
 * Builds line shapes from the tokenizer's current element and provides the layout parsing that
 * connectors reuse. ApplyShapeLayout walks the attributes and lets the writer's dimension and
 * positioning handlers claim each one first. It collects the endpoint coordinates and a size spec,
 * then turns the endpoints into a bounding box and flip flag. InsertShape records the element name
 * before reading so that ReadFrameElements reads children of that element only.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ShapeLineBuilder
{
    private const int FlipKey = 4096;
    private const int LeftKey = 4129;
    private const int TopKey = 4130;
    private const int WidthKey = 4131;
    private const int HeightKey = 4132;
    private const int ShapeTypeKey = 4155;

    private ShapeLineBuilder()
    {
    }

    internal static void InsertShape(DocumentWriter writer, DocumentObject parent, CharacterFormat format)
    {
        // The name must be captured now, before attribute reading moves the tokenizer.
        string elementName = writer.CurrentTokenizer.GetName();
        ShapeObject shape = new ShapeObject(writer.TargetDocument);

        if (format != null)
        {
            format.CopyTo(shape.CharacterFormat);
        }

        ShapeAttributes shapeFormat = new ShapeAttributes();
        ShapeAttributes lineAttributes = new ShapeAttributes();
        // Line is only a default; a shape-type attribute read in ApplyShapeLayout replaces it.
        lineAttributes.SetAttr(ShapeTypeKey, ShapeType.Line);
        ApplyShapeLayout(writer, lineAttributes);
        ShapeConverter.CopyShapeFormat(writer, shapeFormat);
        shape.ShapePr = shapeFormat;
        lineAttributes.CopyTo(shape.ShapePr);
        ReadFrameElements(writer, elementName, lineAttributes);
        parent.AppendChild(shape);
    }

    private static void ReadFrameElements(DocumentWriter writer, string elementName, ShapeAttributes attributes)
    {
        while (writer.CurrentTokenizer.ReadChild(elementName))
        {
            if (!writer.ApplyFrameAttribute(attributes))
            {
                writer.CurrentTokenizer.Skip();
            }
        }
    }

    internal static void ApplyShapeLayout(DocumentWriter writer, ShapeAttributes attributes)
    {
        writer.SetStyleContext((string)null);
        StreamContentReader reader = writer.CurrentTokenizer;
        // An endpoint coordinate that is absent stays 0, so a line with only a to-point is
        // measured from the origin.
        double fromX = 0d;
        double fromY = 0d;
        double toX = 0d;
        double toY = 0d;
        string sizeSpec = "";

        while (reader.MoveToNextAttribute())
        {
            // Attributes claimed by the dimension or positioning handlers never reach the name
            // checks below.
            if (DocumentWriter.ApplyDimensionAttributes(writer, attributes))
            {
                continue;
            }

            if (DocumentWriter.ApplyShapePositioning(writer, attributes))
            {
                continue;
            }

            string name = reader.GetName();
            if (name == null)
            {
                continue;
            }

            if (name == "")
            {
                attributes.SetAttr(ShapeTypeKey, DocEnumConverter.ParseShapeType(reader.GetValue()));
            }
            else if (name == "")
            {
                fromX = UnitConverter3.ParseLength(reader.GetValue());
            }
            else if (name == "")
            {
                fromY = UnitConverter3.ParseLength(reader.GetValue());
            }
            else if (name == "")
            {
                toX = UnitConverter3.ParseLength(reader.GetValue());
            }
            else if (name == "")
            {
                toY = UnitConverter3.ParseLength(reader.GetValue());
            }
            else if (name == "")
            {
                sizeSpec = reader.GetValue();
            }
        }

        // Size spec parsing runs before SetLineBounds, so left, top, width and height taken from
        // the endpoints are written last.
        DocumentWriter.ParseSizeSpec(attributes, sizeSpec);
        SetLineBounds(attributes, fromX, fromY, toX, toY);
    }

    /// <summary>
    /// Turns two endpoints into a box plus flip. For example, from (10,20) to (4,8) gives left 4,
    /// top 8, width 6, height 12, and Both flip. From (2,5) to (7,1) gives left 2, top 1, width 5,
    /// height 4, and Vertical flip.
    /// </summary>
    private static void SetLineBounds(ShapeAttributes attributes, double fromX, double fromY, double toX, double toY)
    {
        attributes.SetAttr(LeftKey, Math.Min(fromX, toX));
        attributes.SetAttr(TopKey, Math.Min(fromY, toY));
        attributes.SetAttr(WidthKey, Math.Abs(fromX - toX));
        attributes.SetAttr(HeightKey, Math.Abs(fromY - toY));

        // Both is tested first because the single-axis branches would otherwise catch it. Equal
        // coordinates set no flip and give zero width or height.
        if (fromX > toX && fromY > toY)
        {
            attributes.SetAttr(FlipKey, FlipMode2.Both);
        }
        else if (fromX > toX)
        {
            attributes.SetAttr(FlipKey, FlipMode2.Horizontal);
        }
        else if (fromY > toY)
        {
            attributes.SetAttr(FlipKey, FlipMode2.Vertical);
        }
    }
}
