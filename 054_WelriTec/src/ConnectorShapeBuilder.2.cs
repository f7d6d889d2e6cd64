/*
 * Builds a straight-connector shape from the importer's current element and appends it to a parent
 * object. Position, size and type attributes go into one attribute set, and borders go into a
 * separate set. After the child elements are read, the first set is copied onto the shape's
 * property set.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ConnectorShapeBuilder
{
	private ConnectorShapeBuilder()
	{
	}

	internal static void AddConnector(DocumentImporter A_0, DocumentObject A_1, CharacterFormat A_2)
	{
		ShapeObject shapeObject = new ShapeObject(A_0.Document());
		if (A_2 != null)
		{
			A_2.CopyTo(shapeObject.CharacterFormat);
		}
		ShapeAttributes shapeAttributes = new ShapeAttributes();
		ShapeAttributes connectorAttributes = new ShapeAttributes();
		// The connector type is set first so that a type attribute handled by ApplyShapeProperties
		// can replace it.
		connectorAttributes.SetAttr(4155, ShapeType.StraightConnector1);
		LineShapeBuilder.ApplyShapeProperties(A_0, connectorAttributes);
		BorderWriter.ApplyBorders(A_0, shapeAttributes);
		ReadChildElements(A_0, connectorAttributes);
		shapeObject.ShapePr = shapeAttributes;
		connectorAttributes.CopyTo(shapeObject.ShapePr);
		shapeObject.SetShapeAttribute(327, 10800);
		A_1.AddChild(shapeObject);
	}

	private static void ReadChildElements(DocumentImporter A_0, ShapeAttributes A_1)
	{
		AttributeReader reader = A_0.Tokenizer();
		// Children that ReadIndentation does not accept are skipped whole, so the reader stays
		// aligned on the next sibling.
		while (reader.ReadChild(BookmarkStart.DecodeString("Т", 17)))
		{
			if (!A_0.ReadIndentation(A_1))
			{
				reader.SkipElement();
			}
		}
	}
}
