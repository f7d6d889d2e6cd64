/*
 * Builds a straight connector shape from the tokenizer's current element and appends it to the
 * given parent. InsertConnector creates the shape and copies any character format onto it. It then
 * reads layout attributes through ShapeLineBuilder.ApplyShapeLayout, reads shape formatting
 * through ShapeConverter, and reads child frame elements before merging everything into the
 * shape's properties.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ConnectorBuilder
{
    private const int ShapeTypeKey = 4155;
    private const int AdjustValueKey = 327;

    private ConnectorBuilder()
    {
    }

    internal static void InsertConnector(DocumentWriter writer, DocumentObject parent, CharacterFormat format)
    {
        ShapeObject shape = new ShapeObject(writer.TargetDocument);

        if (format != null)
        {
            format.CopyTo(shape.CharacterFormat);
        }

        ShapeAttributes shapeFormat = new ShapeAttributes();
        ShapeAttributes connectorAttributes = new ShapeAttributes();
        // The connector type is only a default: ApplyShapeLayout runs next and replaces it if the
        // element carries a shape-type attribute.
        connectorAttributes.SetAttr(ShapeTypeKey, ShapeType.StraightConnector1);
        ShapeLineBuilder.ApplyShapeLayout(writer, connectorAttributes);
        ShapeConverter.CopyShapeFormat(writer, shapeFormat);
        ReadFrameElements(writer, connectorAttributes);
        shape.ShapePr = shapeFormat;
        connectorAttributes.CopyTo(shape.ShapePr);
        shape.SetShapeAttribute(AdjustValueKey, 10800);
        parent.AppendChild(shape);
    }

    private static void ReadFrameElements(DocumentWriter writer, ShapeAttributes attributes)
    {
        StreamContentReader reader = writer.CurrentTokenizer;

        // Children the writer cannot apply as frame attributes are skipped, so unknown elements
        // are consumed rather than left for the caller.
        while (reader.ReadChild(""))
        {
            if (!writer.ApplyFrameAttribute(attributes))
            {
                reader.Skip();
            }
        }
    }
}
