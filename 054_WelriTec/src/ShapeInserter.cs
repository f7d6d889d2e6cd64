/// <summary>
/// Builds a ShapeObject from the current element and adds it to owner through apf, after passing
/// any given characterFormat to dbw with the shape's own format. Two ShapeProperties sets are
/// filled. One is filled by ShapeFormatter.ApplyRunFormat. The other starts as shape type Rectangle
/// and is filled from the element's attributes and child elements. The first becomes ShapePr, and
/// the parsed set is then passed to dbw with it.
/// </summary>
internal class ShapeInserter
{
	private ShapeInserter()
	{
	}

	internal static void InsertShape(DocumentContext4 context, WelriTec.DocumentObject owner, WelriTec.Formatting.CharacterFormat characterFormat)
	{
		string text = context.wwf().jgq();
		global::ShapeObject shapeObject = new global::ShapeObject(context.wwd());
		if (characterFormat != null)
		{
			characterFormat.dbw(shapeObject.CharacterFormat);
		}
		ShapeProperties properties = new ShapeProperties();
		ShapeProperties parsedProperties = new ShapeProperties();
		parsedProperties.SetAttr(4155, WelriTec.Documents.ShapeType.Rectangle);
		ReadShapeProperties(context, parsedProperties);
		ShapeFormatter.ApplyRunFormat(context, properties);
		SkipElements(context, text, parsedProperties);
		shapeObject.ShapePr = properties;
		parsedProperties.dbw(shapeObject.ShapePr);
		owner.apf(shapeObject);
	}

	private static void SkipElements(DocumentContext4 context, string elementName, ShapeProperties properties)
	{
		while (context.wwf().jgy(elementName))
		{
			// Children that context.wwa does not consume are skipped with jgy(), so the loop keeps
			// moving through the element.
			if (!context.wwa(properties))
			{
				context.wwf().jgy();
			}
		}
	}

	private static void ReadShapeProperties(DocumentContext4 context, ShapeProperties properties)
	{
		string name;
		context.wwc((string)null);
		DocumentStreamReader reader = context.wwf();
		string value = "";
		while (reader.jhb())
		{
			if (DocumentContext4.wwa(context, properties))
			{
				continue;
			}
			if (DocumentContext4.wwc(context, properties))
			{
				continue;
			}
			if (context.wwb(reader, properties))
			{
				continue;
			}
			if ((name = reader.jgq()) == null)
			{
				continue;
			}
			if (name == "")
			{
				continue;
			}
			if (name != "l")
			{
				continue;
			}
			value = reader.jgs();
		}
		// Only the last "l" entry's value is kept; with none, value stays empty and is still
		// passed on.
		DocumentContext4.wwa(properties, value);
	}
}
