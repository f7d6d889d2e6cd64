/*
 * Builds a straight-connector shape from the reader's current element and attaches it to the
 * parent. Line geometry comes from LineShapeWriter.ConfigureLine, general shape properties from
 * RtfImageWriter.ReadShapeProperties and child values from ReadConnectorChildren. The line
 * attributes are then merged into the shape's properties before the shape is added.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Documents;

internal class ConnectorShapeWriter
{
    private ConnectorShapeWriter()
    {
    }

    internal static void AddConnector(RtfDocumentReader reader, DocumentObject parent, WelriTec.Formatting.CharacterFormat characterFormat)
    {
        ShapeObject shapeObject = new ShapeObject(reader.DocumentModel());
        if (characterFormat != null)
        {
            characterFormat.CopyPropertiesTo(shapeObject.CharacterFormat);
        }
        ShapeAttributes shapeAttributes = new ShapeAttributes();
        ShapeAttributes lineAttributes = new ShapeAttributes();
        // The type is set before ConfigureLine runs, so a type attribute on the element can
        // replace it.
        lineAttributes.SetAttr(4155, ShapeType.StraightConnector1);
        LineShapeWriter.ConfigureLine(reader, lineAttributes);
        RtfImageWriter.ReadShapeProperties(reader, shapeAttributes);
        ReadConnectorChildren(reader, lineAttributes);
        shapeObject.ShapePr = shapeAttributes;
        lineAttributes.CopyPropertiesTo(shapeObject.ShapePr);
        shapeObject.SetShapeAttribute(327, 10800);
        parent.AddChild(shapeObject);
    }

    private static void ReadConnectorChildren(RtfDocumentReader reader, ShapeAttributes attributes)
    {
        BookmarkReader tokenReader = reader.CurrentToken();
        // Loops over each matching child; any child that ReadCellWidth does not consume is
        // skipped.
        while (tokenReader.ReadChildOf(BookmarkStart.b("", 15)))
        {
            if (!reader.ReadCellWidth(attributes))
            {
                tokenReader.Skip();
            }
        }
    }
}
