/// <summary>
/// Builds a shape object from the reader's tokens and attaches it to an owner. AppendShape takes
/// the end token first and copies any given character format into the new shape. It then fills one
/// property set, preset to Rectangle, through ReadShapeProperties, while ShapeFormatter fills the
/// set that becomes ShapePr. ReadUntil hands later tokens to context.wwv and skips any it rejects
/// until the end token. Finally the read set goes through dcn with ShapePr. ReadShapeProperties
/// tries three handlers on each token and keeps the value after the last | token as the name.
/// </summary>
internal class ShapeBuilder2
{
	private ShapeBuilder2()
	{
	}

	internal static void AppendShape(DocumentContext8 context, WelriTec.DocumentObject owner, WelriTec.Formatting.CharacterFormat characterFormat)
	{
		string endToken = context.wxa().jhl();
		WelriTec.Fields.ShapeObject shapeObject = new WelriTec.Fields.ShapeObject(context.wwy());
		if (characterFormat != null)
		{
			characterFormat.dcn(shapeObject.CharacterFormat);
		}
		ShapeProperties shapeProperties = new ShapeProperties();
		ShapeProperties readProperties = new ShapeProperties();
		readProperties.SetAttr(4155, WelriTec.Documents.ShapeType.Rectangle);
		ReadShapeProperties(context, readProperties);
		ShapeFormatter.ApplyStyleToRange(context, shapeProperties);
		ReadUntil(context, endToken, readProperties);
		shapeObject.ShapePr = shapeProperties;
		readProperties.dcn(shapeObject.ShapePr);
		owner.apl(shapeObject);
	}

	private static void ReadUntil(DocumentContext8 context, string endToken, ShapeProperties properties)
	{
		while (context.wxa().jht(endToken))
		{
			if (!context.wwv(properties))
			{
				context.wxa().jht();
			}
		}
	}

	private static void ReadShapeProperties(DocumentContext8 context, ShapeProperties properties)
	{
		context.wwx(null);
		StreamDocumentReader reader = context.wxa();
		string name = "";
		while (reader.jhw())
		{
			if (DocumentContext8.wwv(context, properties))
			{
				continue;
			}
			if (DocumentContext8.wwx(context, properties))
			{
				continue;
			}
			if (context.www(reader, properties))
			{
				continue;
			}
			string token = reader.jhl();
			if (token == null)
			{
				continue;
			}
			if (token == "")
			{
				continue;
			}
			if (token == "|")
			{
				name = reader.jhn();
			}
		}
		DocumentContext8.wwv(properties, name);
	}
}
