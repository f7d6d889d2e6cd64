/*
 * Builds a ShapeObject for a graphic element. It seeds attributes and link data, reads the
 * element's graphic properties, applies the graphic style found by name, and then loads the frame
 * content, which sets the shape type and may return a height. When that style node is not found,
 * the shape and its style name are queued in context.hashtable_3. ApplyPendingShapes later repeats
 * the lookup for each queued shape and applies its style and margins. LoadFrame brackets text-box
 * building with method_56 and skips a text box whenever method_55 reports true.
 */
using System.Collections;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ShapeConverter
{
	private ShapeConverter()
	{
	}

	internal static void BuildShape(ConversionContext context, DocumentObject owner, CharacterFormat characterFormat)
	{
		ShapeObject shapeObject = new ShapeObject(context.method_9());
		shapeObject.ShapePr.SetAttr(508, false);
		shapeObject.ShapePr.Remove(459);
		if (StringUtils.smethod_16(context.method_48()))
		{
			shapeObject.HRef = context.method_48();
		}
		if (StringUtils.smethod_16(context.method_50()))
		{
			shapeObject.Target = context.method_50();
		}
		context.method_17(null);
		ShapeAttributes attributes = ReadGraphicProperties(context);
		// When no node is found, the shape is queued under the name from context.method_16(), so
		// ApplyPendingShapes can repeat this lookup.
		ShapeNode shapeNode = (ShapeNode)context.method_13().method_2(context.method_16(), "graphic", context.method_20(), true);
		if (shapeNode == null)
		{
			context.hashtable_3.Add(shapeObject, context.method_16());
		}
		ApplyGraphicStyle(context, shapeObject.ShapePr);
		if (characterFormat != null)
		{
			characterFormat.method_43(shapeObject.CharacterFormat);
		}
		// NaN comes back when the owner is excluded or no text box returned a height; attribute
		// 4132 then falls back to 2.54cm unless already set, while a real height is stored and 190
		// is set to true.
		double frameHeight = LoadFrame(context, owner, shapeObject, attributes);
		if (double.IsNaN(frameHeight) && shapeObject.ShapePr.method_34(4132) == null)
		{
			shapeObject.ShapePr.SetAttr(4132, UnitConverter2.smethod_41("2.54cm"));
		}
		if (!double.IsNaN(frameHeight) && shapeObject.ShapePr.method_34(4132) == null)
		{
			shapeObject.ShapePr.SetAttr(4132, frameHeight);
			shapeObject.ShapePr.SetAttr(190, true);
		}
		// Properties read from the element are applied after the graphic style and the height
		// defaults.
		attributes.method_43(shapeObject.ShapePr);
		ApplyShapeStyle(shapeObject, shapeNode);
		// ApplyShapeStyle is called even with a null node, but margins need the node.
		if (shapeNode != null)
		{
			ApplyShapeMargins(shapeObject, shapeNode);
		}
		if (shapeObject.ShapePr.method_34(4131) == null)
		{
			shapeObject.TextBox.method_13(Choice42.Value2);
		}
	}

	internal static void ApplyGraphicStyle(ConversionContext context, ShapeAttributes attributes)
	{
		ShapeNode shapeNode = (ShapeNode)context.method_13().method_2(context.method_16(), "graphic", context.method_20(), true);
		if (shapeNode != null && shapeNode.method_43() != null)
		{
			shapeNode.method_43().method_43(attributes);
		}
	}

	/// <summary>
	/// Each property token goes to the first of three handlers that accepts it, tried in order;
	/// only tokens that none accept reach context.method_2.
	/// </summary>
	private static ShapeAttributes ReadGraphicProperties(ConversionContext context)
	{
		TokenReader reader = context.method_11();
		ShapeAttributes attributes = new ShapeAttributes();
		while (reader.method_27())
		{
			if (!ConversionContext.smethod_7(context, attributes) && !ConversionContext.smethod_6(context, attributes) && !ConversionContext.smethod_5(reader, attributes))
			{
				context.method_2(reader, attributes);
			}
		}
		return attributes;
	}

	internal static double LoadFrame(ConversionContext context, DocumentObject owner, ShapeObject shapeObject, ShapeAttributes attributes)
	{
		// Shapes nested in a non-group shape, or placed in a table cell, get no frame handling
		// here, and none of their frame children are read.
		if ((owner is ShapeObject && !(owner is WelriTec.Fields.ShapeGroup)) || owner is TableCell)
		{
			return double.NaN;
		}
		double result = double.NaN;
		TokenReader reader = context.method_11();
		while (reader.method_16("frame"))
		{
			// Tokens taken by method_5 go into the same attributes as the graphic properties.
			if (context.method_5(attributes))
			{
				continue;
			}
			string text = context.method_11().method_6();
			if (!(text == "text-box"))
			{
				if (!(text == "image"))
				{
					if (!(text == "object"))
					{
						if (!(text == "object-ole"))
						{
							reader.vmethod_1();
							continue;
						}
						shapeObject.SetShapeType(WelriTec.Documents.ShapeType.OleObject);
						ImageBuilder.smethod_0(context, owner, shapeObject);
					}
					else
					{
						// The OleBuilder instance is not kept, and the shape type is left
						// unchanged.
						new OleBuilder(context);
					}
					continue;
				}
				// An image that follows an object-ole keeps the OleObject type.
				if (shapeObject.ShapeType != WelriTec.Documents.ShapeType.OleObject)
				{
					shapeObject.SetShapeType(WelriTec.Documents.ShapeType.Image);
				}
				_ = shapeObject.ImageData;
				ImageBuilder.smethod_0(context, owner, shapeObject);
			}
			else
			{
				if (context.method_55())
				{
					reader.vmethod_1();
					continue;
				}
				context.method_56(true);
				shapeObject.SetShapeType(WelriTec.Documents.ShapeType.TextBox);
				// When one frame holds several text boxes, the height returned by the last one is
				// used.
				result = TextBoxBuilder.smethod_0(context, owner, shapeObject);
				context.method_56(false);
			}
		}
		return result;
	}

	internal static void ApplyShapeMargins(ShapeObject shapeObject, ShapeNode shapeNode)
	{
		// Each of the four node values is multiplied by 12700 before formatting; a value of 2
		// becomes 25400.
		shapeObject.SetShapeAttr(129, NumberFormatter2.smethod_5(shapeNode.method_37().method_4() * 12700.0));
		shapeObject.SetShapeAttr(130, NumberFormatter2.smethod_5(shapeNode.method_37().method_0() * 12700.0));
		shapeObject.SetShapeAttr(131, NumberFormatter2.smethod_5(shapeNode.method_37().method_6() * 12700.0));
		shapeObject.SetShapeAttr(132, NumberFormatter2.smethod_5(shapeNode.method_37().method_2() * 12700.0));
	}

	internal static void ApplyStroke(ShapeObject shapeObject, ShapeNode shapeNode)
	{
		// The width is treated as centimetres and converted to points: 2.54 gives 72.
		shapeObject.StrokeWeight = shapeNode.method_35().method_4().method_0() / 2.54 * 72.0;
		shapeObject.StrokeColor = shapeNode.method_35().method_4().method_4();
	}

	internal static void ApplyPendingShapes(ConversionContext context)
	{
		// Entries are read but not removed, so a second call applies the styles again; entries
		// whose key is not a ShapeObject are ignored.
		foreach (DictionaryEntry item in context.hashtable_3)
		{
			if (item.Key is ShapeObject)
			{
				ShapeObject shapeObject = item.Key as ShapeObject;
				ShapeNode shapeNode = (ShapeNode)context.method_13().method_2(item.Value.ToString(), "graphic", context.method_20(), true);
				if (shapeNode != null && shapeNode.method_43() != null)
				{
					shapeNode.method_43().method_43(shapeObject.ShapePr);
				}
				ApplyShapeStyle(shapeObject, shapeNode);
				if (shapeNode != null)
				{
					ApplyShapeMargins(shapeObject, shapeNode);
				}
			}
		}
	}
}
