/*
 * Builds a line shape from the current element. AppendShape creates the shape, fills a line
 * attribute set through FormatShape, attaches cell-format attributes, then reads child elements
 * and adds the shape to the parent. FormatShape reads start and end coordinates and a few other
 * attributes, and SetBounds turns the two points into a position, a size and a flip setting.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ShapeBuilder
{
	private ShapeBuilder()
	{
	}

	internal static void AppendShape(DocumentContext3 context, DocumentObject parent, CharacterFormat characterFormat)
	{
		// The element name captured here is what ReadChildElements later uses to bound its loop.
		string elementName = context.syy().ecd();
		ShapeObject shapeObject = new ShapeObject(context.syw());
		if (characterFormat != null)
		{
			characterFormat.ebj(shapeObject.CharacterFormat);
		}
		ShapeAttributes shapeAttributes = new ShapeAttributes();
		ShapeAttributes lineAttributes = new ShapeAttributes();
		lineAttributes.SetAttr(4155, ShapeType.Line);
		FormatShape(context, lineAttributes);
		ShapePropertyWriter.ApplyCellFormat(context, shapeAttributes);
		shapeObject.ShapePr = shapeAttributes;
		// Runs after ShapePr is assigned, so lineAttributes.ebj works with the cell-format
		// attributes just set.
		lineAttributes.ebj(shapeObject.ShapePr);
		ReadChildElements(context, elementName, lineAttributes);
		parent.anf(shapeObject);
	}

	private static void ReadChildElements(DocumentContext3 context, string elementName, ShapeAttributes attributes)
	{
		while (context.syy().__n4e07408562bedb8b60ce05c1(elementName))
		{
			// Children that context.syr does not handle go to the reader's
			// __nd4735e3a265e16eee03f5971 instead.
			if (!context.syr(attributes))
			{
				context.syy().__nd4735e3a265e16eee03f5971();
			}
		}
	}

	internal static void FormatShape(DocumentContext3 context, ShapeAttributes attributes)
	{
		context.syr((string)null);
		AttributeReader reader = context.syy();
		// Coordinates absent from the element stay at 0.
		double fromX = 0.0;
		double fromY = 0.0;
		double toX = 0.0;
		double toY = 0.0;
		string lastValue = "";
		while (reader.ecn())
		{
			// Attributes handled by syr or syv are consumed there and are not checked against the
			// names below.
			if (DocumentContext3.syr(context, attributes) || DocumentContext3.syv(context, attributes))
			{
				continue;
			}
			string text = reader.ecd();
			if (text == WelriTec.Collections.ColumnCollection.b("", 5))
			{
				attributes.SetAttr(771, DocEnumConverter.ParseConnectorType(reader.ecf()));
			}
			else if (text == WelriTec.Collections.ColumnCollection.b("", 5))
			{
				fromX = ValueConverter3.aebs(reader.ecf());
			}
			else if (text == WelriTec.Collections.ColumnCollection.b("", 5))
			{
				fromY = ValueConverter3.aebs(reader.ecf());
			}
			else if (text == WelriTec.Collections.ColumnCollection.b("", 5))
			{
				toX = ValueConverter3.aebs(reader.ecf());
			}
			else if (text == WelriTec.Collections.ColumnCollection.b("", 5))
			{
				toY = ValueConverter3.aebs(reader.ecf());
			}
			else if (text == WelriTec.Collections.ColumnCollection.b("", 5))
			{
				lastValue = reader.ecf();
			}
		}
		DocumentContext3.syr(attributes, lastValue);
		SetBounds(attributes, fromX, fromY, toX, toY);
	}

	private static void SetBounds(ShapeAttributes attributes, double fromX, double fromY, double toX, double toY)
	{
		// Example: from (10, 2) to (4, 8) sets 4129 to 4, 4130 to 2, and 4131 and 4132 to 6, with
		// a horizontal flip because only X decreases.
		attributes.SetAttr(4129, Math.Min(fromX, toX));
		attributes.SetAttr(4130, Math.Min(fromY, toY));
		attributes.SetAttr(4131, Math.Abs(fromX - toX));
		attributes.SetAttr(4132, Math.Abs(fromY - toY));
		// The both-axes check must come first; when neither axis decreases, no flip attribute is
		// set.
		if (fromX > toX && fromY > toY)
		{
			attributes.SetAttr(4096, FlipOrientation.Both);
			return;
		}
		if (fromX > toX)
		{
			attributes.SetAttr(4096, FlipOrientation.Horizontal);
			return;
		}
		if (fromY > toY)
		{
			attributes.SetAttr(4096, FlipOrientation.Vertical);
		}
	}
}
