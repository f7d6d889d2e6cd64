/*
 * Builds a straight-connector shape, fills its properties from the context's property reader, and
 * attaches the shape to the owner object.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ShapeBuilder
{
	private ShapeBuilder()
	{
	}

	internal static void InsertBookmarkShape(DocumentContext context, DocumentObject owner, CharacterFormat format)
	{
		ShapeObject shapeObject = new ShapeObject(context.imr());
		// A null format skips copying character formatting onto the new shape.
		if (format != null)
		{
			format.ᜀ(shapeObject.CharacterFormat);
		}
		sprᷳ shapeProperties = new sprᷳ();
		sprᷳ connectorProperties = new sprᷳ();
		connectorProperties.SetAttr(4155, ShapeType.StraightConnector1);
		sprᵴ.ᜀ(context, connectorProperties);
		ru.ᜀ(context, shapeProperties);
		ShapeBuilder.ReadProperties(context, connectorProperties);
		shapeObject.ShapePr = shapeProperties;
		connectorProperties.ᜀ(shapeObject.ShapePr);
		shapeObject.SetShapeAttribute(327, 10800);
		owner.ᜀ(shapeObject);
	}

	private static void ReadProperties(DocumentContext context, sprᷳ properties)
	{
		PropertyReader reader = context.ims();
		// Loops while the reader reports another element; any element that context.ᜀ does not
		// accept is handed to reader.ᜂ instead.
		while (reader.ᜃ(BookmarkStart.b("", 3)))
		{
			if (!context.ᜀ(properties))
			{
				reader.ᜂ();
			}
		}
	}
}
