/*
 * Turns a line element into a line shape on a parent object. ApplyShapeProperties walks the
 * element's attributes, collecting two endpoints and a transform string. ApplyBounds converts the
 * endpoints into a bounding box plus a flip setting. ConnectorShapeBuilder also uses
 * ApplyShapeProperties, so changes here affect connectors too.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using FlipOrientation = WelriTec.Core.DataStreamParser.Escher.FlipOrientation;

internal class LineShapeBuilder
{
	private LineShapeBuilder()
	{
	}

	internal static void AddLine(DocumentImporter A_0, DocumentObject A_1, CharacterFormat A_2)
	{
		// The element name is captured before the attributes are read, so that the child loop can
		// stop at this element's end.
		string elementName = A_0.Tokenizer().LocalName();
		WelriTec.Fields.ShapeObject shapeObject = new WelriTec.Fields.ShapeObject(A_0.Document());
		if (A_2 != null)
		{
			A_2.CopyTo(shapeObject.CharacterFormat);
		}
		ShapeAttributes shapeAttributes = new ShapeAttributes();
		ShapeAttributes lineAttributes = new ShapeAttributes();
		lineAttributes.SetAttr(4155, ShapeType.Line);
		ApplyShapeProperties(A_0, lineAttributes);
		BorderWriter.ApplyBorders(A_0, shapeAttributes);
		shapeObject.ShapePr = shapeAttributes;
		lineAttributes.CopyTo(shapeObject.ShapePr);
		ReadChildElements(A_0, elementName, lineAttributes);
		A_1.AddChild(shapeObject);
	}

	private static void ReadChildElements(DocumentImporter A_0, string A_1, ShapeAttributes A_2)
	{
		while (A_0.Tokenizer().ReadChild(A_1))
		{
			if (!A_0.ReadIndentation(A_2))
			{
				A_0.Tokenizer().SkipElement();
			}
		}
	}

	internal static void ApplyShapeProperties(DocumentImporter A_0, ShapeAttributes A_1)
	{
		// Generic handlers get the first chance at each attribute. Only attributes they do not
		// consume are matched by local name. Missing coordinates stay 0, and a missing transform
		// stays an empty string.
		A_0.CurrentTextSetter(null);
		AttributeReader reader = A_0.Tokenizer();
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		double num4 = 0.0;
		string transform = "";
		while (reader.MoveToNextAttribute())
		{
			if (DocumentImporter.ReadNamedValue(A_0, A_1) || DocumentImporter.ApplyFloatingDefaults(A_0, A_1))
			{
				continue;
			}
			string text = reader.LocalName();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.DecodeString("ТѦд", 1))
			{
				A_1.SetAttr(4155, EnumConverter2.ToShapeType(reader.Value()));
			}
			else if (text == BookmarkStart.DecodeString("Т", 1))
			{
				num = DocumentFormatHelper.ParseLengthToPoints(reader.Value());
			}
			else if (text == BookmarkStart.DecodeString("ТѦмИо", 1))
			{
				num2 = DocumentFormatHelper.ParseLengthToPoints(reader.Value());
			}
			else if (text == BookmarkStart.DecodeString("Т", 1))
			{
				num3 = DocumentFormatHelper.ParseLengthToPoints(reader.Value());
			}
			else if (text == BookmarkStart.DecodeString("Тѥ", 1))
			{
				num4 = DocumentFormatHelper.ParseLengthToPoints(reader.Value());
			}
			else if (text == BookmarkStart.DecodeString("я", 1))
			{
				transform = reader.Value();
			}
		}
		// The transform is applied after the loop, so the attributes can appear in any order.
		DocumentImporter.ParseTransform(A_1, transform);
		ApplyBounds(A_1, num, num2, num3, num4);
	}

	/// <summary>
	/// (A_1,A_2) and (A_3,A_4) are the two endpoints. With (100,20) and (40,80), the left is 40,
	/// the top is 20, and the width and height are both 60. Only the horizontal flip is set,
	/// because only the x values are reversed. When neither axis is reversed, no flip attribute is
	/// written.
	/// </summary>
	private static void ApplyBounds(ShapeAttributes A_0, double A_1, double A_2, double A_3, double A_4)
	{
		A_0.SetAttr(4129, Math.Min(A_1, A_3));
		A_0.SetAttr(4130, Math.Min(A_2, A_4));
		A_0.SetAttr(4131, Math.Abs(A_1 - A_3));
		A_0.SetAttr(4132, Math.Abs(A_2 - A_4));
		if (A_1 > A_3 && A_2 > A_4)
		{
			A_0.SetAttr(4096, FlipOrientation.Both);
		}
		else if (A_1 > A_3)
		{
			A_0.SetAttr(4096, FlipOrientation.Horizontal);
		}
		else if (A_2 > A_4)
		{
			A_0.SetAttr(4096, FlipOrientation.Vertical);
		}
	}
}
