/*
 * Builds a line shape from the reader's current element and appends the result to parent.
 * Attributes supply the shape type, the two endpoints and a position string, and the endpoints are
 * turned into a bounding box plus a flip. The collected attributes are copied into the new shape's
 * ShapePr. The connector builder also uses ReadShapeProperties, so a change to it affects both
 * shape kinds.
 */
using System;

internal class LineShapeBuilder
{
	private LineShapeBuilder()
	{
	}

	internal static void AddLineShape(RtfDocumentReader reader, WelriTec.DocumentObject parent,
		WelriTec.Formatting.CharacterFormat format)
	{
		// The name is captured before the attribute walk moves the cursor, because the child loop
		// later needs the element's own name to find where its children end.
		string elementName = reader.CurrentToken().GetLocalName();
		WelriTec.Fields.ShapeObject shape = new WelriTec.Fields.ShapeObject(reader.TargetDocument());
		if (format != null)
		{
			format.CopyTo(shape.CharacterFormat);
		}
		ShapeAttributes shapeFormat = new ShapeAttributes();
		ShapeAttributes lineAttributes = new ShapeAttributes();
		lineAttributes.SetAttr(4155, WelriTec.Documents.ShapeType.Line);
		ReadShapeProperties(reader, lineAttributes);
		RtfParagraphFormatter.ReadShapeFormat(reader, shapeFormat);
		shape.ShapePr = shapeFormat;
		lineAttributes.CopyTo(shape.ShapePr);
		// Children are read after lineAttributes has been copied into ShapePr, whereas the
		// connector builder reads them before the copy.
		ReadChildElements(reader, elementName, lineAttributes);
		parent.AppendChild(shape);
	}

	private static void ReadChildElements(RtfDocumentReader reader, string elementName,
		ShapeAttributes attributes)
	{
		while (reader.CurrentToken().ReadChildOf(elementName))
		{
			if (!reader.ReadFontAttribute(attributes))
			{
				reader.CurrentToken().Skip();
			}
		}
	}

	internal static void ReadShapeProperties(RtfDocumentReader reader,
		ShapeAttributes attributes)
	{
		int key = 5;
		reader.LastText(null);
		NodeCursor cursor = reader.CurrentToken();
		double fromX = 0;
		double fromY = 0;
		double toX = 0;
		double toY = 0;
		string position = "";
		// Each attribute goes first to the dimension reader and then to the floating-position
		// reader. Only attributes that neither claims are matched by name, and any endpoint that
		// is not given stays 0.
		while (cursor.MoveToNextAttribute())
		{
			if (RtfDocumentReader.ReadDimensionAttribute(reader, attributes))
				continue;
			if (RtfDocumentReader.ReadFloatingPosition(reader, attributes))
				continue;
			string name = cursor.GetLocalName();
			if (name == null)
				continue;
			if (name == WelriTec.BookmarkStart.b("", key))
				attributes.SetAttr(4155, ValueConverter2.ToShapeType(cursor.GetValue()));
			else if (name == WelriTec.BookmarkStart.b("", key))
				fromX = DocumentFormatHelper.ParseMeasurementToInches(cursor.GetValue());
			else if (name == WelriTec.BookmarkStart.b("", key))
				fromY = DocumentFormatHelper.ParseMeasurementToInches(cursor.GetValue());
			else if (name == WelriTec.BookmarkStart.b("", key))
				toX = DocumentFormatHelper.ParseMeasurementToInches(cursor.GetValue());
			else if (name == WelriTec.BookmarkStart.b("", key))
				toY = DocumentFormatHelper.ParseMeasurementToInches(cursor.GetValue());
			else if (name == WelriTec.BookmarkStart.b("", key))
				position = cursor.GetValue();
		}
		RtfDocumentReader.ParsePositionValues(attributes, position);
		ApplyLineCoordinates(attributes, fromX, fromY, toX, toY);
	}

	private static void ApplyLineCoordinates(ShapeAttributes attributes,
		double fromX, double fromY, double toX, double toY)
	{
		// Left and top take the smaller coordinates, and width and height take the distances. For
		// example, a line from (3, 1) to (1, 2) gives a box at (1, 1) sized 2 by 1.
		attributes.SetAttr(4129, Math.Min(fromX, toX));
		attributes.SetAttr(4130, Math.Min(fromY, toY));
		attributes.SetAttr(4131, Math.Abs(fromX - toX));
		attributes.SetAttr(4132, Math.Abs(fromY - toY));
		// A start to the right of the end gives a horizontal flip, one below it a vertical flip,
		// and both give a flip on both axes. No flip attribute is set when the start is at or
		// above-left of the end.
		if (fromX > toX && fromY > toY)
		{
			attributes.SetAttr(4096, WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Both);
		}
		else if (fromX > toX)
		{
			attributes.SetAttr(4096, WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Horizontal);
		}
		else if (fromY > toY)
		{
			attributes.SetAttr(4096, WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Vertical);
		}
	}
}
