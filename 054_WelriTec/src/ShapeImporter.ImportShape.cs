using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class ShapeImporter
{
	private const string ImportErrorMessage = "Import of element '{0}' is not supported.";

	private static readonly char[] PairSeparators;

	private ShapeImporter()
	{
	}

	internal static ShapeObject ImportShape(DocumentContext context)
	{
		ShapeObject shapeObject = new ShapeObject(context.GetDocument(), ShapeType.Rectangle);
		context.GetDocument().RegisterShape(shapeObject);
		DocumentReader reader = context.GetReader();
		while (reader.MoveToNextAttribute())
		{
			string d = reader.GetName();
			if (d == null)
			{
				continue;
			}
			if (d == "bgcolor")
			{
				Color c = CssColorCodec.ParseColor(reader.GetValue());
				if (c != Color.White)
				{
					shapeObject.SetAttr(385, c);
				}
				continue;
			}
			if (d == "wp:align")
			{
				shapeObject.SetAttr(4147, reader.GetValue());
				continue;
			}
			if (d == "wp:posOffset")
			{
				shapeObject.SetAttr(4148, reader.GetValue());
				continue;
			}
			if (d == "wp:extent")
			{
				shapeObject.SetAttr(4149, reader.GetValue());
			}
		}
		while (reader.ReadChild(""))
		{
			string e = reader.GetName();
			if (e != null && e == "v:rect")
			{
				ImportShapeContent(context, shapeObject);
				continue;
			}
			reader.Skip();
		}
		return shapeObject;
	}

	internal static void ImportBackground(DocumentContext context)
	{
		ShapeObject shapeObject = new ShapeObject(context.GetDocument(), ShapeType.Rectangle);
		context.GetDocument().Background = new Background(context.GetDocument(), shapeObject);
		DocumentReader reader = context.GetReader();
		while (reader.ReadChild(""))
		{
			string text = reader.GetName();
			if (text == null)
			{
				continue;
			}
			if (text == "bgcolor")
			{
				context.ReadUnsupportedElement();
			}
			else if (text == "wp:align")
			{
				if (reader.GetNamespaceUri() == "wp:CT_Background")
				{
					ImportShapeStyle(context, shapeObject);
				}
				else if (reader.GetNamespaceUri() == "")
				{
					ImportShapeContent(context, shapeObject);
				}
			}
		}
	}

	private static void ImportShapeStyle(DocumentContext context, ShapeBase shape)
	{
		DocumentReader reader = context.GetReader();
		while (reader.MoveToNextAttribute())
		{
			string text = reader.GetValue();
			string text2 = reader.GetName();
			if (text2 == null)
			{
				continue;
			}
			if (text2 == "bgcolor")
			{
				if (text != "")
				{
					shape.SetAttr(385, CssColorCodec.ParseColor(text));
				}
				continue;
			}
			if (text2 == "a:blip")
			{
				shape.SetAttr(4111, context.ReadImageBytes(text));
			}
		}
	}

	internal static ShapeAttributes CreateShapeProperties(DocumentContext context)
	{
		ShapeObject shapeObject = new ShapeObject(context.GetDocument());
		ImportShapeContent(context, shapeObject);
		return shapeObject.ShapePr;
	}

	internal static ShapeBase ReadShapeReference(DocumentContext context)
	{
		DocumentReader reader = context.GetReader();
		ShapeBase shape = null;
		reader.MoveToElement();
		string text = reader.GetName();
		while (reader.ReadChild(text))
		{
			ShapeBase shape2 = ImportShapeElement(context, false);
			if (shape2 != null)
			{
				shape = shape2;
			}
		}
		return shape;
	}

	private static ShapeBase ImportShapeElement(DocumentContext context, bool isChild)
	{
		ShapeBase shape = null;
		DocumentReader reader = context.GetReader();
		string c = reader.GetName();
		if (c == null)
		{
			reader.Skip();
			return shape;
		}
		if (LookupTables.ShapeElementKinds == null)
		{
			Dictionary<string, int> kinds = new Dictionary<string, int>(16);
			kinds.Add("", 0);
			kinds.Add("", 1);
			kinds.Add("", 2);
			kinds.Add("", 3);
			kinds.Add("", 4);
			kinds.Add("", 5);
			kinds.Add("", 6);
			kinds.Add("", 7);
			kinds.Add("", 8);
			kinds.Add("", 9);
			kinds.Add("", 10);
			kinds.Add("", 11);
			kinds.Add("", 12);
			kinds.Add("", 13);
			kinds.Add("", 14);
			kinds.Add("", 15);
			LookupTables.ShapeElementKinds = kinds;
		}
		int value;
		if (!LookupTables.ShapeElementKinds.TryGetValue(c, out value))
		{
			reader.Skip();
			return shape;
		}
		switch (value)
		{
		case 0:
		{
			string text2 = reader.GetAttribute("type", null);
			ShapeAttributes shapeProperties = CreateShapeProperties(context);
			context.AddShapeType(text2, shapeProperties);
			break;
		}
		case 1:
			context.ReadUnsupportedElement();
			break;
		case 2:
			shape = new ShapeGroup(context.GetDocument());
			ApplyShapeProperties(context, shape, isChild);
			break;
		case 3:
		case 4:
			shape = new ShapeObject(context.GetDocument());
			shape.SetShapeType(ShapeType.NonPrimitive);
			ApplyShapeProperties(context, shape, isChild);
			break;
		case 5:
			shape = new ShapeObject(context.GetDocument(), ShapeType.Rectangle);
			ApplyShapeProperties(context, shape, isChild);
			break;
		case 6:
			shape = new ShapeObject(context.GetDocument(), ShapeType.RoundRectangle);
			ApplyShapeProperties(context, shape, isChild);
			break;
		case 7:
			shape = new ShapeObject(context.GetDocument(), ShapeType.Line);
			ApplyShapeProperties(context, shape, isChild);
			break;
		case 8:
			shape = new ShapeObject(context.GetDocument(), ShapeType.Ellipse);
			ApplyShapeProperties(context, shape, isChild);
			break;
		case 9:
			shape = ImportPictureShape(context);
			break;
		case 10:
		case 11:
		case 12:
			reader.Skip();
			break;
#if WELRITEC_UNSETTLED_OLESHAPEIMPORTER // OleShapeImporter held only by the out OleShapeImporter.2 (30 gaps: ResourceFile, PropertySetWriter, ...) and OleShapeImporter (52)
		case 13:
			shape = OleShapeImporter.ImportEmbeddedShape(context);
			break;
		case 14:
			shape = OleShapeImporter.ImportOleShape(context);
			break;
		case 15:
			OleShapeImporter.ApplyOleLinkProperties(context);
			break;
#else
		case 13:
		case 14:
		case 15:
			throw new System.NotSupportedException("OLE objects and controls in VML shapes cannot be imported: their importer is not built.");
#endif
		default:
			reader.Skip();
			break;
		}
		return shape;
	}

	private static ShapeObject ImportPictureShape(DocumentContext context)
	{
		ShapeObject shapeObject = new ShapeObject(context.GetDocument());
		shapeObject.SetShapeType(ShapeType.Image);
		shapeObject.SetAttr(959, false);
		shapeObject.SetAttr(508, false);
		shapeObject.SetAttr(4097, TextWrappingStyle.Inline);
		shapeObject.SetAttr(127, true);
		shapeObject.SetAttr(4096, FlipKind.None);
		shapeObject.SetAttr(4103, "r:embed");
		shapeObject.SetAttr(958, true);
		shapeObject.SetAttr(951, false);
		shapeObject.SetAttr(952, true);
		DocumentReader reader = context.GetReader();
		while (reader.ReadChild(""))
		{
			string c = reader.ReadValue();
			string a = reader.GetName();
			if (a == null)
			{
				continue;
			}
			switch (a)
			{
			case "a:prstGeom":
			{
				shapeObject.SetAttr(922, c);
				ScriptLanguage imageSourceKind = ShapeEnumConverter.ParseScriptLanguage(c);
				if (imageSourceKind != ScriptLanguage.None)
				{
					shapeObject.SetAttr(920, imageSourceKind);
				}
				break;
			}
			case "a:blip":
				shapeObject.SetAttr(919, c);
				break;
			case "a:xfrm":
				shapeObject.SetAttr(910, c);
				break;
			}
		}
		return shapeObject;
	}

	private static void ClampShapeTop(MeasurementParser context, ShapeBase shape)
	{
		if (context.IsKnownUnit)
		{
			double num = context.ToPoints() - shape.Top;
			if (shape.Top > context.ToPoints())
			{
				num = shape.Top - context.ToPoints();
				shape.Top = context.ToPoints();
			}
			shape.SetHeight(num);
		}
	}

	private static void ClampShapeLeft(MeasurementParser context, ShapeBase shape)
	{
		if (context.IsKnownUnit)
		{
			double num = context.ToPoints() - shape.Left;
			if (context.ToPoints() < shape.Left)
			{
				num = shape.Left - context.ToPoints();
				shape.Left = context.ToPoints();
			}
			shape.SetWidth(num);
		}
	}

	private static void ImportShapeContent(DocumentContext context, ShapeBase shape)
	{
		ApplyShapeProperties(context, shape, false);
	}
}
