/*
 * Builds a line shape from the current markup element and adds it to an owner object. AppendShape
 * copies any character format onto the new shape and presets a property set to the line type. It
 * fills that set from the element's attributes, calls its ᜀ with the shape's properties, then
 * reads child elements into it. Attribute reading keeps the two endpoints and turns them into a
 * box plus flip flags.
 */
using System;

internal class ShapeWriter3
{
	private ShapeWriter3()
	{
	}

	internal static void AppendShape(spr᳸ context, WelriTec.DocumentObject owner, WelriTec.Formatting.CharacterFormat characterFormat)
	{
		string elementName = context.jmm().ᜭ();
		WelriTec.Fields.ShapeObject shapeObject = new WelriTec.Fields.ShapeObject(context.ᜑ());
		if (characterFormat != null)
		{
			((WelriTec.Formatting.AttrCollection)characterFormat).ᜀ((WelriTec.Formatting.AttrCollection)shapeObject.CharacterFormat);
		}
		AttributeSet shapeProps = new AttributeSet();
		AttributeSet lineProps = new AttributeSet();
		// Set first so the set names a line before any attribute handler runs.
		lineProps.SetAttr(4155, (object)WelriTec.Documents.ShapeType.Line);
		ReadShapeAttributes(context, lineProps);
		ShapePropertyWriter.ᜀ(context, shapeProps);
		((WelriTec.Fields.Shape.ShapeBase)shapeObject).ShapePr = shapeProps;
		lineProps.ᜀ((WelriTec.Formatting.AttrCollection)shapeObject.ShapePr);
		ReadChildElements(context, elementName, lineProps);
		owner.ᜀ((WelriTec.Interface.IDocumentObject)shapeObject);
	}

	private static void ReadChildElements(spr᳸ context, string elementName, AttributeSet props)
	{
		// Runs while the reader is still inside the element; a child that context.ᜀ returns false
		// for goes to reader.ᜂ.
		while (context.jmm().ᜃ(elementName))
		{
			if (!context.ᜀ(props))
			{
				context.jmm().ᜂ();
			}
		}
	}

	internal static void ReadShapeAttributes(spr᳸ context, AttributeSet props)
	{
		context.ᜀ((string)null);
		AttributeReader reader = context.jmm();
		// Endpoints left unset stay at 0.
		double fromX = 0.0;
		double fromY = 0.0;
		double toX = 0.0;
		double toY = 0.0;
		string text = "";
		while (reader.ᜧ())
		{
			// Attributes either shared handler accepts skip the key checks below.
			if (spr᳸.ᜀ(context, props) || spr᳸.ᜁ(context, props))
			{
				continue;
			}
			string name = reader.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == "KEY030")
			{
				props.SetAttr(771, (object)DocEnumMapper.ParseConnectorType(reader.ᜪ()));
			}
			else if (name == "KEY103")
			{
				fromX = sprầ.ParseLengthValue(reader.ᜪ());
			}
			else if (name == "KEY102")
			{
				fromY = sprầ.ParseLengthValue(reader.ᜪ());
			}
			else if (name == "KEY101")
			{
				toX = sprầ.ParseLengthValue(reader.ᜪ());
			}
			else if (name == "KEY032")
			{
				toY = sprầ.ParseLengthValue(reader.ᜪ());
			}
			else if (name == "KEY031")
			{
				text = reader.ᜪ();
			}
		}
		// Called even when no KEY031 attribute appeared, and then gets an empty string.
		spr᳸.ᜀ(props, text);
		SetLineBounds(props, fromX, fromY, toX, toY);
	}

	private static void SetLineBounds(AttributeSet props, double fromX, double fromY, double toX, double toY)
	{
		// Example: from (10,5) to (2,8) gives left 2, top 5, width 8 and height 3, with a
		// Horizontal flip since only X runs backward; no flip is stored when neither does.
		props.SetAttr(4129, (object)Math.Min(fromX, toX));
		props.SetAttr(4130, (object)Math.Min(fromY, toY));
		props.SetAttr(4131, (object)Math.Abs(fromX - toX));
		props.SetAttr(4132, (object)Math.Abs(fromY - toY));
		if (fromX > toX)
		{
			if (fromY > toY)
			{
				props.SetAttr(4096, (object)WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Both);
			}
			else
			{
				props.SetAttr(4096, (object)WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Horizontal);
			}
		}
		else if (fromY > toY)
		{
			props.SetAttr(4096, (object)WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Vertical);
		}
	}
}
