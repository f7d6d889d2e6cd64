/// <summary>
/// Builds a connector shape from the reader's current element and appends it to parent. The shape
/// type defaults to a straight connector before the element's attributes are read, so a type
/// attribute on the element can replace it. The shape format and the child elements are read next.
/// The connector attributes are copied into ShapePr only after shapeFormat has been assigned to it.
/// The private constructor keeps the class from being instantiated.
/// </summary>
internal class ConnectorShapeBuilder
{
	private ConnectorShapeBuilder()
	{
	}

	internal static void AddConnectorShape(RtfDocumentReader reader, WelriTec.DocumentObject parent,
		WelriTec.Formatting.CharacterFormat format)
	{
		WelriTec.Fields.ShapeObject shape = new WelriTec.Fields.ShapeObject(reader.TargetDocument());
		if (format != null)
		{
			format.CopyTo(shape.CharacterFormat);
		}
		ShapeAttributes shapeFormat = new ShapeAttributes();
		ShapeAttributes connectorAttributes = new ShapeAttributes();
		connectorAttributes.SetAttr(4155, WelriTec.Documents.ShapeType.StraightConnector1);
		LineShapeBuilder.ReadShapeProperties(reader, connectorAttributes);
		RtfParagraphFormatter.ReadShapeFormat(reader, shapeFormat);
		ReadConnectorContent(reader, connectorAttributes);
		shape.ShapePr = shapeFormat;
		connectorAttributes.CopyTo(shape.ShapePr);
		shape.SetShapeAttribute(327, 10800);
		parent.AppendChild(shape);
	}

	private static void ReadConnectorContent(RtfDocumentReader reader,
		ShapeAttributes attributes)
	{
		int key = 2;
		NodeCursor cursor = reader.CurrentToken();
		while (cursor.ReadChildOf(WelriTec.BookmarkStart.b("", key)))
		{
			if (!reader.ReadFontAttribute(attributes))
			{
				cursor.Skip();
			}
		}
	}
}
