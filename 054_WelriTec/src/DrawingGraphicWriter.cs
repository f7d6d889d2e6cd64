/*
 * Serializes one ShapeObject tree as DrawingML-style XML through a DrawingXmlWriter2 taken from
 * the DocumentContext. WriteShape is the entry point. Chart, diagram, content-part and chartEx
 * shapes are copied from their stored XML by WriteRawDrawing. Every other shape is wrapped in
 * a:graphic and a:graphicData, whose uri and body depend on the shape kind: picture, locked
 * canvas, canvas, group or auto shape. Groups and canvases recurse into their children and share
 * helpers for transform, fill, outline, effects, 3D and color. Every helper writes through the one
 * writer field, and the XML nests correctly only while each helper's method_8 calls are matched by
 * later method_11 or method_12 calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DrawingGraphicWriter
{
	/// <summary>
	/// Taken once from context.method_92() in the constructor. WriteRawDrawing and
	/// WriteGraphicFrame call context.method_92() again instead of reading this field.
	/// </summary>
	private readonly DrawingXmlWriter2 writer;

	/// <summary>
	/// Root shape given to the constructor. WriteShape serializes it, and WriteGraphicData reads
	/// its ShapeType and key 1280 even when its argument is a different object.
	/// </summary>
	private readonly ShapeObject shape;

	/// <summary>
	/// Kept for the text box body visit, for the relationship lookups in WriteBlip and for the
	/// raw-XML paths.
	/// </summary>
	private readonly DocumentContext context;

	/// <summary>
	/// The context must already be able to supply its writer through method_92, because the
	/// constructor fetches it immediately.
	/// </summary>
	internal DrawingGraphicWriter(ShapeObject target, DocumentContext documentContext)
	{
		shape = target;
		context = documentContext;
		writer = documentContext.method_92();
	}

	private DocumentContext Context
	{
		get
		{
			return context;
		}
	}

	/// <summary>
	/// Only shapes that are not chart, diagram, content part or chartEx go through the generic
	/// graphic path. Any one of those four flags sends the shape to WriteRawDrawing, which writes
	/// stored XML instead of building elements.
	/// </summary>
	internal void WriteShape()
	{
		if (!shape.IsChart && !shape.IsDiagram && !shape.IsContentPart && !shape.IsChartEx)
		{
			writer.method_8("a:graphic");
			WriteGraphicData(shape);
			writer.method_11();
			return;
		}
		WriteRawDrawing(shape);
	}

	/// <summary>
	/// The uri comes from GetGraphicDataUri. The body branch is chosen from the root shape field,
	/// while the data comes from the argument. Image and lockedCanvas are tested before the
	/// ShapeGroup checks, and the canvas test comes before the plain group test, because a canvas
	/// here is also a ShapeGroup.
	/// </summary>
	private void WriteGraphicData(ShapeObject shapeObject)
	{
		writer.method_8("a:graphicData");
		writer.method_49("uri", GetGraphicDataUri(shapeObject));
		if (shape.ShapeType == ShapeType.Image)
		{
			WritePicture(shapeObject);
		}
		else if (shape.ShapeType == ShapeType.lockedCanvas)
		{
			WriteLockedCanvas(shapeObject);
		}
		else if (shapeObject is ShapeGroup && (ImageEffectKind)shape.imethod_2(1280) == ImageEffectKind.const_2)
		{
			WriteCanvas(shapeObject);
		}
		else if (shapeObject is ShapeGroup)
		{
			WriteGroup(shapeObject);
		}
		else
		{
			WriteAutoShape(shapeObject);
		}
		writer.method_11();
	}

	/// <summary>
	/// Writes the background first, then the whole element, then each child. Image children set
	/// ImageData.IsShape before being written as pictures. Group children go to WriteGroup and
	/// everything else becomes an auto shape. Unlike WriteGroup, graphic frames get no separate
	/// branch here.
	/// </summary>
	private void WriteCanvas(ShapeObject shapeObject)
	{
		writer.method_8("");
		WriteCanvasBackground(shapeObject);
		WriteCanvasWhole(shapeObject);
		if (shapeObject.ChildObjects.Count > 0)
		{
			foreach (ShapeObject item in shapeObject.ChildObjects)
			{
				if (item.ShapeType == ShapeType.Image)
				{
					DocPicture imageData = item.ImageData;
					imageData.IsShape = true;
					WritePicture(imageData);
				}
				else if (item is ShapeGroup)
				{
					WriteGroup(item);
				}
				else
				{
					WriteAutoShape(item);
				}
			}
		}
		writer.method_11();
	}

	/// <summary>
	/// The three fill checks are independent, so several fill elements can be written if more than
	/// one of keys 443, 6015 and 6012 is present. The effect list follows inside the same wrapper.
	/// </summary>
	private void WriteCanvasBackground(ShapeObject shapeObject)
	{
		writer.method_8("");
		if (shapeObject.imethod_5(443))
		{
			writer.method_8("a:noFill");
			writer.method_11();
		}
		if (shapeObject.imethod_5(6015))
		{
			writer.method_8("a:solidFill");
			WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(6015));
			writer.method_11();
		}
		if (shapeObject.imethod_5(6012))
		{
			writer.method_8("a:gradFill");
			WriteGradientStops(shapeObject);
			WriteLinearGradient(shapeObject);
			writer.method_11();
		}
		WriteEffectList(shapeObject);
		writer.method_11();
	}

	/// <summary>
	/// a:lin is written only when key 6013 or 6014 exists. Inside it, ang (6013) is written before
	/// scaled (6014), and each only when its own key is present.
	/// </summary>
	private void WriteLinearGradient(ShapeObject shapeObject)
	{
		if (shapeObject.imethod_5(6014) || shapeObject.imethod_5(6013))
		{
			writer.method_8("a:lin");
			if (shapeObject.imethod_5(6013))
			{
				writer.method_47("ang", shapeObject.imethod_2(6013));
			}
			if (shapeObject.imethod_5(6014))
			{
				writer.method_47("scaled", shapeObject.imethod_2(6014));
			}
			writer.method_11();
		}
	}

	/// <summary>
	/// Reads key 6012 as a List&lt;GradientStop&gt;; callers only get here after checking that key.
	/// Each stop becomes an a:gs element: pos is written when the stop holds key 1, and a color
	/// when method_58 is non-null. An empty list still produces the wrapper, with no stops in it.
	/// </summary>
	private void WriteGradientStops(ShapeObject shapeObject)
	{
		List<GradientStop> list = (List<GradientStop>)shapeObject.imethod_2(6012);
		writer.method_8("");
		for (int i = 0; i < list.Count; i++)
		{
			writer.method_8("a:gs");
			GradientStop stop = list[i];
			if (stop.HasKey(1))
			{
				writer.method_47("pos", stop[1]);
			}
			if (stop.method_58() != null)
			{
				WriteColor(shapeObject, stop.method_58());
			}
			writer.method_11();
		}
		writer.method_11();
	}

	/// <summary>
	/// wpc:whole is written even when key 6016 is absent; in that case it is empty. Outline and
	/// effect list go inside only when 6016 is present.
	/// </summary>
	private void WriteCanvasWhole(ShapeObject shapeObject)
	{
		writer.method_8("wpc:whole");
		if (shapeObject.imethod_5(6016))
		{
			WriteOutline(shapeObject);
			WriteEffectList(shapeObject);
		}
		writer.method_11();
	}

	/// <summary>
	/// A locked canvas holds group non-visual properties, group shape properties and exactly one
	/// a:sp built from the same shape object.
	/// </summary>
	private void WriteLockedCanvas(ShapeObject shapeObject)
	{
		writer.method_8("lc:lockedCanvas");
		WriteNonVisualGroupProperties(shapeObject);
		WriteGroupShapeProperties(shapeObject);
		WriteLockedCanvasShape(shapeObject);
		writer.method_11();
	}

	/// <summary>
	/// Drawing properties use prefix "a", so the inner element is a:cNvPr. It is followed by an
	/// empty method_17 call inside the same wrapper.
	/// </summary>
	private void WriteNonVisualGroupProperties(ShapeObject shapeObject)
	{
		writer.method_8("");
		WriteNonVisualDrawingProperties(shapeObject, "a");
		writer.method_17("");
		writer.method_11();
	}

	/// <summary>
	/// Passes includeFlipAndRotation false, so only offsets and the transform helpers are written
	/// here, never flipH, flipV or rot.
	/// </summary>
	private void WriteGroupShapeProperties(ShapeObject shapeObject)
	{
		writer.method_8("");
		WriteTransform(shapeObject, includeFlipAndRotation: false);
		writer.method_11();
	}

	private void WriteNonVisualShapeProperties(ShapeObject shapeObject)
	{
		writer.method_8("");
		WriteNonVisualDrawingProperties(shapeObject, "a");
		writer.method_17("");
		writer.method_11();
	}

	/// <summary>
	/// txBody holds bodyPr, lstStyle and a single paragraph, in that order. a:useSpRect comes after
	/// txBody closes, inside the outer wrapper.
	/// </summary>
	private void WriteTextBody(ShapeObject shapeObject)
	{
		writer.method_8("");
		writer.method_8("a:txBody");
		WriteTextBodyProperties(shapeObject);
		WriteListStyle(shapeObject);
		WriteParagraph(shapeObject);
		writer.method_11();
		writer.method_17("a:useSpRect");
		writer.method_11();
	}

	/// <summary>
	/// One a:p is written; it has no runs, only optional alignment and end-paragraph run
	/// properties.
	/// </summary>
	private void WriteParagraph(ShapeObject shapeObject)
	{
		writer.method_8("a:p");
		if (shapeObject.imethod_5(6046))
		{
			writer.method_8("");
			// Maps the string form of key 6046: "center"→"ctr", "right"→"r", "left"→"l". Any other
			// value, for example "justify", is written unchanged as algn.
			string text = DocumentUtil.smethod_29(shapeObject.imethod_2(6046));
			if (!(text == "center"))
			{
				if (!(text == "right"))
				{
					if (text == "left")
					{
						text = "l";
					}
				}
				else
				{
					text = "r";
				}
			}
			else
			{
				text = "ctr";
			}
			writer.method_49("algn", text);
			writer.method_11();
		}
		// endParaRPr carries only lang, taken from key 6047.
		if (shapeObject.imethod_5(6047))
		{
			writer.method_8("a:endParaRPr");
			writer.method_47("lang", shapeObject.imethod_2(6047));
			writer.method_11();
		}
		writer.method_11();
	}

	/// <summary>
	/// Default run properties (key 6029) come first, then levels 1 to 9 taken from keys 6020 to
	/// 6028 in ascending order. Levels whose key is absent are skipped, so the list may be empty.
	/// </summary>
	private void WriteListStyle(ShapeObject shapeObject)
	{
		writer.method_8("a:lstStyle");
		if (shapeObject.imethod_5(6029))
		{
			WriteDefaultRunProperties(shapeObject, (RunPropertiesData)shapeObject.imethod_2(6029));
		}
		if (shapeObject.imethod_5(6020))
		{
			WriteLevelParagraphProperties(shapeObject, (ParagraphLevelData)shapeObject.imethod_2(6020), "a:lvl1pPr");
		}
		if (shapeObject.imethod_5(6021))
		{
			WriteLevelParagraphProperties(shapeObject, (ParagraphLevelData)shapeObject.imethod_2(6021), "a:lvl2pPr");
		}
		if (shapeObject.imethod_5(6022))
		{
			WriteLevelParagraphProperties(shapeObject, (ParagraphLevelData)shapeObject.imethod_2(6022), "a:lvl3pPr");
		}
		if (shapeObject.imethod_5(6023))
		{
			WriteLevelParagraphProperties(shapeObject, (ParagraphLevelData)shapeObject.imethod_2(6023), "a:lvl4pPr");
		}
		if (shapeObject.imethod_5(6024))
		{
			WriteLevelParagraphProperties(shapeObject, (ParagraphLevelData)shapeObject.imethod_2(6024), "a:lvl5pPr");
		}
		if (shapeObject.imethod_5(6025))
		{
			WriteLevelParagraphProperties(shapeObject, (ParagraphLevelData)shapeObject.imethod_2(6025), "a:lvl6pPr");
		}
		if (shapeObject.imethod_5(6026))
		{
			WriteLevelParagraphProperties(shapeObject, (ParagraphLevelData)shapeObject.imethod_2(6026), "a:lvl7pPr");
		}
		if (shapeObject.imethod_5(6027))
		{
			WriteLevelParagraphProperties(shapeObject, (ParagraphLevelData)shapeObject.imethod_2(6027), "a:lvl8pPr");
		}
		if (shapeObject.imethod_5(6028))
		{
			WriteLevelParagraphProperties(shapeObject, (ParagraphLevelData)shapeObject.imethod_2(6028), "a:lvl9pPr");
		}
		writer.method_11();
	}

	/// <summary>
	/// The attributes lang (20), sz (21) and kern (22) are written before any child element.
	/// Children follow in the order solidFill, latin, ea, cs. The solidFill branch is gated on
	/// method_68 being non-null but takes its color from method_5(26).
	/// </summary>
	private void WriteDefaultRunProperties(ShapeObject shapeObject, RunPropertiesData runProperties)
	{
		writer.method_8("");
		writer.method_8("");
		if (runProperties.HasKey(20))
		{
			writer.method_47("lang", runProperties[20]);
		}
		if (runProperties.HasKey(21))
		{
			writer.method_47("sz", runProperties[21]);
		}
		if (runProperties.HasKey(22))
		{
			writer.method_47("kern", runProperties[22]);
		}
		if (runProperties.method_68() != null)
		{
			writer.method_8("a:solidFill");
			WriteColor(shapeObject, (ColorDescriptor)runProperties.method_5(26));
			writer.method_11();
		}
		if (runProperties.HasKey(25))
		{
			writer.method_8("a:latin");
			writer.method_47("typeface", runProperties[25]);
			writer.method_11();
		}
		if (runProperties.HasKey(24))
		{
			writer.method_8("a:ea");
			writer.method_47("typeface", runProperties[24]);
			writer.method_11();
		}
		if (runProperties.HasKey(23))
		{
			writer.method_8("a:cs");
			writer.method_47("typeface", runProperties[23]);
			writer.method_11();
		}
		writer.method_11();
		writer.method_11();
	}

	/// <summary>
	/// Called once per list level with element names a:lvl1pPr to a:lvl9pPr. Attributes are written
	/// in the order marL, algn, defTabSz, rtl, eaLnBrk, latinLnBrk, hangingPunct. Nested default
	/// run properties from method_70 follow the attributes.
	/// </summary>
	private void WriteLevelParagraphProperties(ShapeObject shapeObject, ParagraphLevelData levelProperties, string elementName)
	{
		writer.method_8(elementName);
		if (levelProperties.HasKey(10))
		{
			writer.method_47("marL", levelProperties[10]);
		}
		if (levelProperties.HasKey(11))
		{
			// Same mapping as WriteParagraph, with the left and right tests in the other order:
			// "center"→"ctr", "left"→"l", "right"→"r", and any other value is kept as is.
			string text = DocumentUtil.smethod_29(levelProperties[11]);
			if (!(text == "center"))
			{
				if (!(text == "left"))
				{
					if (text == "right")
					{
						text = "r";
					}
				}
				else
				{
					text = "l";
				}
			}
			else
			{
				text = "ctr";
			}
			writer.method_49("algn", text);
		}
		if (levelProperties.HasKey(13))
		{
			writer.method_47("defTabSz", levelProperties[13]);
		}
		if (levelProperties.HasKey(12))
		{
			writer.method_47("rtl", levelProperties[12]);
		}
		if (levelProperties.HasKey(14))
		{
			writer.method_47("eaLnBrk", levelProperties[14]);
		}
		if (levelProperties.HasKey(15))
		{
			writer.method_47("latinLnBrk", levelProperties[15]);
		}
		if (levelProperties.HasKey(16))
		{
			writer.method_47("hangingPunct", levelProperties[16]);
		}
		if (levelProperties.method_70() != null)
		{
			WriteDefaultRunProperties(shapeObject, levelProperties.method_70());
		}
		writer.method_11();
	}

	/// <summary>
	/// rtlCol (key 140) and anchor (key 135) are written unconditionally. The anchor value is
	/// converted through DocumentUtil.smethod_7, the same way WriteShapeBodyProperties does it.
	/// </summary>
	private void WriteTextBodyProperties(ShapeObject shapeObject)
	{
		writer.method_8("a:bodyPr");
		writer.method_47("rtlCol", shapeObject.imethod_2(140));
		writer.method_49("anchor", DocumentUtil.smethod_7((TextAnchor)shapeObject.imethod_2(135)));
		writer.method_11();
	}

	/// <summary>
	/// The style is written with prefix "a", giving a:style, whereas auto shapes use "wps".
	/// </summary>
	private void WriteLockedCanvasShape(ShapeObject shapeObject)
	{
		writer.method_8("a:sp");
		WriteNonVisualShapeProperties(shapeObject);
		WriteShapeProperties(shapeObject, "");
		WriteTextBody(shapeObject);
		WriteStyle(shapeObject, "a");
		writer.method_11();
	}

	/// <summary>
	/// The checks run in a fixed order. A shape with ImageEffectKind.const_2 under key 1280 gets
	/// the canvas URI even though it is also a ShapeGroup. Any other group gets the group URI, then
	/// images and locked canvases get their own, and everything else gets the shape URI.
	/// </summary>
	private string GetGraphicDataUri(ShapeObject shapeObject)
	{
		if (shapeObject.imethod_5(1280) && (ImageEffectKind)shapeObject.imethod_2(1280) == ImageEffectKind.const_2)
		{
			return "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas";
		}
		if (shapeObject is ShapeGroup)
		{
			return "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup";
		}
		if (shapeObject.ShapeType == ShapeType.Image)
		{
			return "http://schemas.openxmlformats.org/drawingml/2006/picture";
		}
		if (shapeObject.ShapeType == ShapeType.lockedCanvas)
		{
			return "http://schemas.openxmlformats.org/drawingml/2006/lockedCanvas";
		}
		return "http://schemas.microsoft.com/office/word/2010/wordprocessingShape";
	}

	/// <summary>
	/// Online-worker or online-XML shapes are written by DocumentSerializer.smethod_4. Any other
	/// shape has its stored XmlDoc converted by XmlDocumentHelper.smethod_7 and passed to method_23
	/// of the underlying writer.
	/// </summary>
	private void WriteRawDrawing(ShapeObject shapeObject)
	{
		if (!shapeObject.IsOnlineWorker && !shapeObject.IsOnlineXml)
		{
			context.method_92().method_0()
				.method_23(XmlDocumentHelper.smethod_7(shapeObject.XmlDoc));
		}
		else
		{
			DocumentSerializer.smethod_4(context.method_92(), shapeObject);
		}
	}

	/// <summary>
	/// The blip fill is written with isPicture true, so the image bytes come from key 4102 and the
	/// full blip effect chain is written. Shape properties close the pic:pic element.
	/// </summary>
	internal void WritePicture(ShapeObject shapeObject)
	{
		writer.method_8("pic:pic");
		WriteNonVisualPictureProperties(shapeObject, "pic");
		WriteBlipFill(shapeObject, "pic", isPicture: true);
		WriteShapeProperties(shapeObject, "");
		writer.method_11();
	}

	/// <summary>
	/// A shape counts as having a text box when its ChildObjects is a BodyRegionCollection.
	/// normalEastAsianFlow is set only for such shapes whose layout flow (key 136) is
	/// HorizontalIdeographic. The body properties are written after the text box.
	/// </summary>
	internal void WriteAutoShape(ShapeObject shapeObject)
	{
		bool hasTextBox = shapeObject.ChildObjects is BodyRegionCollection;
		writer.method_8("");
		if (hasTextBox && (Shape.LayoutFlow)shapeObject.imethod_2(136) == Shape.LayoutFlow.HorizontalIdeographic)
		{
			writer.vmethod_1("normalEastAsianFlow", true);
		}
		WriteNonVisualShapeDrawing(shapeObject);
		WriteShapeProperties(shapeObject, "");
		WriteStyle(shapeObject, "wps");
		if (hasTextBox)
		{
			WriteTextBox(shapeObject);
		}
		WriteShapeBodyProperties(shapeObject);
		writer.method_11();
	}

	private void WriteNonVisualShapeDrawing(ShapeObject shapeObject)
	{
		writer.method_8("");
		writer.method_11();
	}

	/// <summary>
	/// A style element is written only if at least one of the four ref keys exists. Each ref
	/// carries idx and an optional color from its own companion key. fillRef reuses key 6015, the
	/// same value used for solid fills elsewhere.
	/// </summary>
	private void WriteStyle(ShapeObject shapeObject, string prefix)
	{
		if (shapeObject.imethod_5(6045) || shapeObject.imethod_5(6044) || shapeObject.imethod_5(6043) || shapeObject.imethod_5(6041))
		{
			writer.method_8(prefix + ":style");
			if (shapeObject.imethod_5(6045))
			{
				writer.method_8("a:lnRef");
				writer.method_47("idx", shapeObject.imethod_2(6045));
				if (shapeObject.imethod_5(6050))
				{
					WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(6050));
				}
				writer.method_11();
			}
			if (shapeObject.imethod_5(6044))
			{
				writer.method_8("a:fillRef");
				writer.method_47("idx", shapeObject.imethod_2(6044));
				if (shapeObject.imethod_5(6015))
				{
					WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(6015));
				}
				writer.method_11();
			}
			if (shapeObject.imethod_5(6043))
			{
				writer.method_8("a:effectRef");
				writer.method_47("idx", shapeObject.imethod_2(6043));
				if (shapeObject.imethod_5(6042))
				{
					WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(6042));
				}
				writer.method_11();
			}
			if (shapeObject.imethod_5(6041))
			{
				writer.method_8("a:fontRef");
				writer.method_47("idx", shapeObject.imethod_2(6041));
				if (shapeObject.imethod_5(6040))
				{
					WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(6040));
				}
				writer.method_11();
			}
			writer.method_11();
		}
	}

	private void WriteTextBox(ShapeObject shapeObject)
	{
		writer.method_8("");
		WriteTextBoxContent(shapeObject);
		writer.method_11();
	}

	/// <summary>
	/// Reads the inner text box through InternerTextbox. If that text box is an online worker, its
	/// whole subtree is marked before Body.Accept(Context) writes the body through the context.
	/// </summary>
	private void WriteTextBoxContent(ShapeObject shapeObject)
	{
		writer.method_8("w:txbxContent");
		TextBox innerTextbox = shapeObject.InternerTextbox;
		if (innerTextbox.IsOnlineWorker)
		{
			MarkOnlineWorker(innerTextbox);
		}
		innerTextbox.Body.Accept(Context);
		writer.method_11();
	}

	/// <summary>
	/// Walks the tree depth first. It sets IsOnlineWorker on every DocPicture and Field it reaches
	/// and recurses into the children of any object. A null object matches neither type and fails
	/// the null guard, so the recursion stops there.
	/// </summary>
	private void MarkOnlineWorker(DocumentObject documentObject)
	{
		if (documentObject is DocPicture)
		{
			((DocPicture)documentObject).IsOnlineWorker = true;
		}
		if (documentObject is Field)
		{
			((Field)documentObject).IsOnlineWorker = true;
		}
		if (documentObject != null && documentObject.ChildObjects != null && documentObject.ChildObjects.Count > 0)
		{
			for (int i = 0; i < documentObject.ChildObjects.Count; i++)
			{
				MarkOnlineWorker(documentObject.ChildObjects[i]);
			}
		}
	}

	/// <summary>
	/// The element prefix comes from ContentWriter.method_83 for the shape's document. The wrapper
	/// is grpSp when IsGrpSp is set, wgp when IsWgp is set, and grpSp again when the group is
	/// nested in another ShapeObject. Otherwise nothing is opened and flag records that.
	/// </summary>
	private void WriteGroup(ShapeObject shapeObject)
	{
		string text = (writer as ContentWriter).method_83(shapeObject.Document);
		bool flag = true;
		if ((shapeObject as ShapeGroup).IsGrpSp)
		{
			writer.method_8(text + ":grpSp");
		}
		else if ((shapeObject as ShapeGroup).IsWgp)
		{
			writer.method_8(text + ":wgp");
		}
		else if (shapeObject.Owner is ShapeObject)
		{
			writer.method_8(text + ":grpSp");
		}
		else
		{
			flag = false;
		}
		WriteNonVisualGroupDrawing(shapeObject);
		WriteShapeProperties(shapeObject, text + ":grpSpPr");
		// Each child inherits IsOnlineWorker from the group before it is written. Images that are
		// not graphic frames become pictures, groups recurse, graphic frames are copied raw, and
		// the rest become auto shapes.
		if (shapeObject.ChildObjects.Count > 0)
		{
			foreach (ShapeObject item in shapeObject.ChildObjects)
			{
				item.IsOnlineWorker = shapeObject.IsOnlineWorker;
				if (item.ShapeType == ShapeType.Image && !item.IsGraphicFrame)
				{
					DocPicture imageData = item.ImageData;
					imageData.IsShape = true;
					imageData.IsOnlineWorker = shapeObject.IsOnlineWorker;
					WritePicture(imageData);
				}
				else if (item is ShapeGroup)
				{
					WriteGroup(item);
				}
				else if (item.IsGraphicFrame)
				{
					WriteGraphicFrame(item);
				}
				else
				{
					WriteAutoShape(item);
				}
			}
		}
		// For a shape that is not an online worker, method_11 is called whatever flag says. For an
		// online worker it is called only when a wrapper was opened above.
		if (!shapeObject.IsOnlineWorker)
		{
			writer.method_11();
		}
		else if (flag)
		{
			writer.method_11();
		}
	}

	/// <summary>
	/// Binds the "wpg" prefix to the namespace URI that the underlying writer's method_1 map holds
	/// for "wpg". It then selects the first wpg:graphicFrame anywhere in the shape's XmlDoc and
	/// writes its OuterXml raw.
	/// </summary>
	private void WriteGraphicFrame(ShapeObject shapeObject)
	{
		DrawingXmlWriter2 documentWriter = context.method_92();
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
		xmlNamespaceManager.AddNamespace("wpg", documentWriter.method_0().method_1()["wpg"]);
		documentWriter.method_0().method_23(shapeObject.XmlDoc.SelectSingleNode("//wpg:graphicFrame", xmlNamespaceManager).OuterXml);
	}

	/// <summary>
	/// Uses the same document-derived prefix as WriteGroup, so the name matches the surrounding
	/// group element.
	/// </summary>
	private void WriteNonVisualGroupDrawing(ShapeObject shapeObject)
	{
		writer.method_8((writer as ContentWriter).method_83(shapeObject.Document) + ":cNvGrpSpPr");
		writer.method_11();
	}

	/// <summary>
	/// rot comes from imethod_0(4), or is "0" when that is null. spcFirstLastPara and both overflow
	/// attributes are fixed values. Insets are written from keys 129, 130, 131 and 132 as lIns,
	/// tIns, rIns and bIns. upright is the negation of the bool at key 189. The wrapper is closed
	/// with method_12("") after the autofit child.
	/// </summary>
	private void WriteShapeBodyProperties(ShapeObject shapeObject)
	{
		writer.method_8("");
		object rotation = shapeObject.imethod_0(4);
		string rotationText;
		if (rotation != null)
		{
			int num = (int)rotation;
			rotationText = num.ToString();
		}
		else
		{
			rotationText = "0";
		}
		writer.method_49("rot", rotationText);
		writer.method_49("spcFirstLastPara", "0");
		writer.method_49("vertOverflow", "overflow");
		writer.method_49("horzOverflow", "overflow");
		writer.method_49("vert", DocumentUtil.smethod_11((TextDirection)shapeObject.imethod_2(136)));
		writer.method_49("wrap", DocumentUtil.smethod_9((Choice42)shapeObject.imethod_2(133)));
		writer.method_47("lIns", shapeObject.imethod_2(129));
		writer.method_47("tIns", shapeObject.imethod_2(130));
		writer.method_47("rIns", shapeObject.imethod_2(131));
		writer.method_47("bIns", shapeObject.imethod_2(132));
		writer.method_49("anchor", DocumentUtil.smethod_7((TextAnchor)shapeObject.imethod_2(135)));
		writer.vmethod_1("upright", !(bool)shapeObject.imethod_2(189));
		WriteAutoFit(shapeObject);
		writer.method_12("");
	}

	/// <summary>
	/// When the bool at key 190 is false, a:noAutofit is written; when it is true, a:spAutoFit.
	/// Each is opened with method_8 and closed with method_12 under the same name.
	/// </summary>
	private void WriteAutoFit(ShapeObject shapeObject)
	{
		if (!(bool)shapeObject.imethod_2(190))
		{
			writer.method_8("a:noAutofit");
			writer.method_12("a:noAutofit");
			return;
		}
		writer.method_8("a:spAutoFit");
		writer.method_12("a:spAutoFit");
	}

	private void WriteNonVisualPictureProperties(ShapeObject shapeObject, string prefix)
	{
		writer.method_8(prefix + ":nvPicPr");
		WriteNonVisualDrawingProperties(shapeObject, prefix);
		WriteNonVisualPictureDrawing(shapeObject, prefix);
		writer.method_11();
	}

	/// <summary>
	/// preferRelativeResize is written only when key 827 is present. Otherwise cNvPicPr is empty.
	/// </summary>
	private void WriteNonVisualPictureDrawing(ShapeObject shapeObject, string prefix)
	{
		writer.method_8(prefix + ":cNvPicPr");
		if (shapeObject.imethod_5(827))
		{
			DocxBaseWriter.smethod_1(writer, "preferRelativeResize", shapeObject.imethod_0(827));
		}
		writer.method_11();
	}

	/// <summary>
	/// id is the fixed string "0". name comes from key 896 and falls back to an empty string, and
	/// it goes through method_0().method_4 rather than method_49. descr is written only when key
	/// 4103 holds a value.
	/// </summary>
	private void WriteNonVisualDrawingProperties(ShapeObject shapeObject, string prefix)
	{
		writer.method_8(prefix + ":cNvPr");
		writer.method_49("id", "0");
		object obj = shapeObject.imethod_0(896);
		writer.method_0().method_4("name", (obj != null) ? ((string)obj) : string.Empty);
		object obj2 = shapeObject.imethod_0(4103);
		if (obj2 != null)
		{
			writer.method_49("descr", (obj2 != null) ? ((string)obj2) : string.Empty);
		}
		writer.method_11();
	}

	/// <summary>
	/// The order is fixed: the rotWithShape attribute first, then blip, srcRect, stretch and tile.
	/// </summary>
	private void WriteBlipFill(ShapeObject shapeObject, string prefix, bool isPicture)
	{
		writer.method_8(prefix + ":blipFill");
		if (shapeObject.imethod_5(442))
		{
			DocxBaseWriter.smethod_1(writer, "rotWithShape", shapeObject.imethod_0(442));
		}
		WriteBlip(shapeObject, isPicture);
		WriteSourceRect(shapeObject);
		WriteStretch(shapeObject);
		WriteTile(shapeObject);
		writer.method_11();
	}

	/// <summary>
	/// With isPicture false and key 4111 present, only r:embed is written and the method returns
	/// without any blip effects. The bytes are turned into a relationship id by Context.imethod_1
	/// when the shape is not an online worker and ConfigSettings bool_0 is false. Otherwise they
	/// are Base64-encoded, for example {1,2,3} becomes "AQID". Null or empty bytes leave a:blip
	/// without an attribute.
	/// </summary>
	private void WriteBlip(ShapeObject shapeObject, bool isPicture)
	{
		writer.method_8("a:blip");
		if (!isPicture && shapeObject.imethod_5(4111))
		{
			if (!shapeObject.IsOnlineWorker && !ConfigSettings.smethod_0().bool_0)
			{
				writer.method_49("r:embed", Context.imethod_1((byte[])shapeObject.imethod_2(4111)));
				writer.method_11();
				return;
			}
			byte[] array = (byte[])shapeObject.imethod_2(4111);
			if (array != null && array.Length != 0)
			{
				writer.method_49("r:embed", Convert.ToBase64String(array));
				writer.method_11();
			}
			else
			{
				writer.method_11();
			}
		}
		else
		{
			if (isPicture && shapeObject.imethod_5(4102))
			{
				// Picture bytes come from key 4102. When that value is null,
				// StringUtils.smethod_14() supplies them, and the same choice between relationship
				// id and Base64 is applied.
				object obj = shapeObject.imethod_2(4102);
				byte[] array2;
				if (obj != null)
				{
					array2 = (byte[])obj;
				}
				else
				{
					array2 = StringUtils.smethod_14();
				}
				if (!shapeObject.IsOnlineWorker && !ConfigSettings.smethod_0().bool_0)
				{
					writer.method_49("r:embed", Context.imethod_1(array2));
				}
				else
				{
					writer.method_49("r:embed", Convert.ToBase64String(array2));
				}
			}
			// r:link is written only for shapes that are not online workers, with the relationship
			// id taken from the context for the string at key 4104.
			if (shapeObject.imethod_5(4104) && !shapeObject.IsOnlineWorker)
			{
				writer.method_49("r:link", Context.__ne552242cec0f4a9380fbd2e6((string)shapeObject.imethod_2(4104)));
			}
			// Child effects follow a fixed order: color replace, color change, duotone, grayscale,
			// biLevel, alphaModFix, luminance, then the extension list.
			WriteColorReplace(shapeObject);
			WriteColorChange(shapeObject);
			WriteDuotone(shapeObject);
			if (shapeObject.imethod_5(317))
			{
				writer.method_8("a:grayscl");
				writer.method_11();
			}
			if (shapeObject.imethod_5(318))
			{
				writer.method_8("a:biLevel");
				if (shapeObject.imethod_5(4201))
				{
					// The biLevel threshold is read as a double and converted by
					// DrawingUnitConverter.smethod_1 before being written.
					writer.method_25("thresh", DrawingUnitConverter.smethod_1((double)shapeObject.imethod_2(4201)).ToString());
				}
				writer.method_11();
			}
			if (shapeObject.imethod_5(4202))
			{
				writer.method_8("a:alphaModFix");
				writer.method_25("amt", shapeObject.imethod_2(4202).ToString());
				writer.method_11();
			}
			WriteLuminance(shapeObject);
			WriteImageExtensions(shapeObject);
			writer.method_11();
		}
	}

	/// <summary>
	/// num ends up equal to the number of recognized keys among shapePr.method_18(), because it is
	/// incremented for every key and decremented in the else branch. With keys {4180, 999}, num is
	/// 1. When it is 0, nothing is written.
	/// </summary>
	private void WriteImageExtensions(ShapeObject shapeObject)
	{
		string text = null;
		string text2 = null;
		string text3 = null;
		string text4 = null;
		string text5 = null;
		int num = 0;
		ShapeAttributes shapePr = shapeObject.ShapePr;
		foreach (int item in shapePr.method_18())
		{
			shapePr.method_19(item);
			num++;
			if (item == 4204)
			{
				// Contrast (4204) goes through smethod_7 and brightness (4203) through smethod_5,
				// the same conversions WriteLuminance applies to keys 264 and 265.
				int num4 = DrawingUnitConverter.smethod_7((int)shapeObject.imethod_2(4204));
				text4 = num4.ToString();
			}
			else if (item == 4203)
			{
				int num4 = DrawingUnitConverter.smethod_5((int)shapeObject.imethod_2(4203));
				text3 = num4.ToString();
			}
			else if (item == 4180)
			{
				text = shapeObject.imethod_2(4180).ToString();
			}
			else if (item == 4181)
			{
				text2 = shapeObject.imethod_2(4181).ToString();
			}
			else if (item == 4184)
			{
				text5 = DocumentUtil.smethod_55((ArtisticEffect)shapeObject.imethod_2(4184));
			}
			else
			{
				num--;
			}
		}
		if (num == 0)
		{
			return;
		}
		// The image-properties extension holds one layer. Its effects come in the order
		// saturation, color temperature, brightness/contrast and artistic effect, and the artistic
		// element name is built from the smethod_55 result.
		writer.method_8("");
		writer.method_8("a:ext");
		writer.method_25("uri", "{BEBA8EAE-BF5A-486C-A8C5-ECC9F3942E4B}");
		writer.method_8("a14:imgProps");
		writer.method_25("xmlns:a14", "http://schemas.microsoft.com/office/drawing/2010/main");
		writer.method_8("a14:imgLayer");
		if (text2 != null)
		{
			writer.method_8("a14:imgEffect");
			writer.method_41("a14:saturation", "sat", text2);
			writer.method_11();
		}
		if (text != null)
		{
			writer.method_8("a14:imgEffect");
			writer.method_41("a14:colorTemperature", "colorTemp", text);
			writer.method_11();
		}
		if (text3 != null || text4 != null)
		{
			writer.method_8("a14:imgEffect");
			writer.method_8("a14:brightnessContrast");
			if (text3 != null)
			{
				writer.method_25("bright", text3);
			}
			if (text4 != null)
			{
				writer.method_25("contrast", text4);
			}
			writer.method_11();
			writer.method_11();
		}
		if (!string.IsNullOrEmpty(text5))
		{
			writer.method_8("a14:imgEffect");
			writer.method_8($"a14:{text5}");
			if (shapeObject.imethod_5(4185))
			{
				writer.method_25("trans", shapeObject.imethod_2(4185).ToString());
			}
			if (shapeObject.imethod_5(4186))
			{
				writer.method_25("size", shapeObject.imethod_2(4186).ToString());
			}
			if (shapeObject.imethod_5(4187))
			{
				writer.method_25("pencilSize", shapeObject.imethod_2(4187).ToString());
			}
			if (shapeObject.imethod_5(4188))
			{
				writer.method_25("radius", shapeObject.imethod_2(4188).ToString());
			}
			if (shapeObject.imethod_5(4189))
			{
				writer.method_25("smoothness", shapeObject.imethod_2(4189).ToString());
			}
			if (shapeObject.imethod_5(4190))
			{
				writer.method_25("crackSpacing", shapeObject.imethod_2(4190).ToString());
			}
			if (shapeObject.imethod_5(4191))
			{
				writer.method_25("pressure", shapeObject.imethod_2(4191).ToString());
			}
			if (shapeObject.imethod_5(4192))
			{
				writer.method_25("intensity", shapeObject.imethod_2(4192).ToString());
			}
			if (shapeObject.imethod_5(4193))
			{
				writer.method_25("gridSize", shapeObject.imethod_2(4193).ToString());
			}
			if (shapeObject.imethod_5(4194))
			{
				writer.method_25("grainSize", shapeObject.imethod_2(4194).ToString());
			}
			if (shapeObject.imethod_5(4195))
			{
				writer.method_25("scaling", shapeObject.imethod_2(4195).ToString());
			}
			if (shapeObject.imethod_5(4196))
			{
				writer.method_25("numberOfShades", shapeObject.imethod_2(4196).ToString());
			}
			writer.method_11();
			writer.method_11();
		}
		// The three method_11 calls close the image layer, the image properties and the first
		// extension. The second extension, with a14:useLocalDpi val "0", follows whenever the
		// first one was written.
		writer.method_11();
		writer.method_11();
		writer.method_11();
		writer.method_8("a:ext");
		writer.method_25("uri", "{28A0092B-C50C-407E-A947-70E740481C1C}");
		writer.method_41("a14:useLocalDpi", "xmlns:a14", "http://schemas.microsoft.com/office/drawing/2010/main", "val", "0");
		writer.method_11();
		writer.method_11();
	}

	/// <summary>
	/// Without key 446 nothing is written. With it, a:fillRect is written even when none of the
	/// inset keys 401 to 404 exist.
	/// </summary>
	private void WriteStretch(ShapeObject shapeObject)
	{
		if (shapeObject.imethod_5(446))
		{
			writer.method_8("a:stretch");
			WriteFillRect(shapeObject);
			writer.method_11();
		}
	}

	private void WriteFillRect(ShapeObject shapeObject)
	{
		writer.method_8("a:fillRect");
		if (shapeObject.imethod_5(401) || shapeObject.imethod_5(402) || shapeObject.imethod_5(403) || shapeObject.imethod_5(404))
		{
			if (shapeObject.imethod_5(401))
			{
				// Fill-rect insets are written as the raw int values, unlike WriteSourceRect,
				// which converts each value through smethod_3.
				writer.method_52("l", (int)shapeObject.imethod_0(401));
			}
			if (shapeObject.imethod_5(402))
			{
				writer.method_52("t", (int)shapeObject.imethod_0(402));
			}
			if (shapeObject.imethod_5(403))
			{
				writer.method_52("r", (int)shapeObject.imethod_0(403));
			}
			if (shapeObject.imethod_5(404))
			{
				writer.method_52("b", (int)shapeObject.imethod_0(404));
			}
		}
		writer.method_11();
	}

	/// <summary>
	/// Once key 5530 is present, the tile's flip attribute is written from it. Alignment, scale
	/// (sx, sy) and translation (tx, ty) are written only when their keys exist, using each value's
	/// ToString().
	/// </summary>
	private void WriteTile(ShapeObject shapeObject)
	{
		if (shapeObject.imethod_5(5530))
		{
			writer.method_8("a:tile");
			writer.method_49("flip", DocumentUtil.smethod_5((FlipMode)shapeObject.imethod_0(5530)));
			if (shapeObject.imethod_5(5531))
			{
				writer.method_49("algn", DocumentUtil.smethod_3((AlignmentMode)shapeObject.imethod_0(5531)));
			}
			if (shapeObject.imethod_5(5532))
			{
				writer.method_49("sx", shapeObject.imethod_0(5532).ToString());
			}
			if (shapeObject.imethod_5(5533))
			{
				writer.method_49("sy", shapeObject.imethod_0(5533).ToString());
			}
			if (shapeObject.imethod_5(5534))
			{
				writer.method_49("tx", shapeObject.imethod_0(5534).ToString());
			}
			if (shapeObject.imethod_5(5535))
			{
				writer.method_49("ty", shapeObject.imethod_0(5535).ToString());
			}
			writer.method_11();
		}
	}

	private void WriteColorReplace(ShapeObject shapeObject)
	{
	}

	/// <summary>
	/// Only a non-empty Color produces a:clrChange. The same color is passed for both clrFrom and
	/// clrTo; only the final bool argument differs.
	/// </summary>
	private void WriteColorChange(ShapeObject shapeObject)
	{
		if (shapeObject.imethod_5(263))
		{
			Color empty = (Color)shapeObject.imethod_0(263);
			if (!empty.IsEmpty)
			{
				writer.method_8("a:clrChange");
				DocxBaseWriter.smethod_0("a:clrFrom", empty, writer, false);
				DocxBaseWriter.smethod_0("a:clrTo", empty, writer, true);
				writer.method_11();
			}
		}
	}

	/// <summary>
	/// a:lum is written if either brightness (265) or contrast (264) exists. Each attribute is
	/// converted before writing, brightness by smethod_5 and contrast by smethod_7.
	/// </summary>
	private void WriteLuminance(ShapeObject shapeObject)
	{
		if (!shapeObject.imethod_5(265) && !shapeObject.imethod_5(264))
		{
			return;
		}
		writer.method_8("a:lum");
		if (shapeObject.imethod_5(265))
		{
			writer.method_25("bright", DrawingUnitConverter.smethod_5((int)shapeObject.imethod_2(265)).ToString());
		}
		if (shapeObject.imethod_5(264))
		{
			writer.method_25("contrast", DrawingUnitConverter.smethod_7((int)shapeObject.imethod_2(264)).ToString());
		}
		writer.method_11();
	}

	/// <summary>
	/// The duotone colors are written in list order inside a:duotone.
	/// </summary>
	private void WriteDuotone(ShapeObject shapeObject)
	{
		if (shapeObject.imethod_5(4179))
		{
			writer.method_8("a:duotone");
			WriteDuotoneColors(shapeObject, (DuotoneData)shapeObject.imethod_2(4179));
			writer.method_11();
		}
	}

	/// <summary>
	/// srcRect attributes come in the order l, t, r, b from keys 258, 256, 259 and 257. Each int
	/// goes through DrawingUnitConverter.smethod_3.
	/// </summary>
	private void WriteSourceRect(ShapeObject shapeObject)
	{
		if (shapeObject.imethod_5(258) || shapeObject.imethod_5(256) || shapeObject.imethod_5(259) || shapeObject.imethod_5(257))
		{
			writer.method_8("a:srcRect");
			if (shapeObject.imethod_5(258))
			{
				writer.method_52("l", DrawingUnitConverter.smethod_3((int)shapeObject.imethod_0(258)));
			}
			if (shapeObject.imethod_5(256))
			{
				writer.method_52("t", DrawingUnitConverter.smethod_3((int)shapeObject.imethod_0(256)));
			}
			if (shapeObject.imethod_5(259))
			{
				writer.method_52("r", DrawingUnitConverter.smethod_3((int)shapeObject.imethod_0(259)));
			}
			if (shapeObject.imethod_5(257))
			{
				writer.method_52("b", DrawingUnitConverter.smethod_3((int)shapeObject.imethod_0(257)));
			}
			writer.method_11();
		}
	}

	/// <summary>
	/// elementName is "" for shapes and pictures and "&lt;prefix&gt;:grpSpPr" for groups. If key
	/// 4199 is present, its string is written by method_15 in place of the preset geometry. Only
	/// one fill is written, chosen in this order: noFill (443 present and false), gradient,
	/// pattern, blip, solid.
	/// </summary>
	private void WriteShapeProperties(ShapeObject shapeObject, string elementName)
	{
		writer.method_8(elementName);
		if (shapeObject.imethod_5(772))
		{
			writer.method_49("bwMode", DocumentUtil.smethod_13((BlackWhiteMode2)shapeObject.imethod_0(772)));
		}
		WriteTransform(shapeObject, includeFlipAndRotation: true);
		if (shapeObject.imethod_5(4199))
		{
			string value = (string)shapeObject.imethod_2(4199);
			writer.method_15(value);
		}
		else
		{
			WritePresetGeometry(shapeObject);
		}
		if (shapeObject.imethod_5(443) && !(bool)shapeObject.imethod_0(443))
		{
			writer.method_8("a:noFill");
			writer.method_11();
		}
		else if (shapeObject.imethod_5(6012))
		{
			writer.method_8("a:gradFill");
			WriteGradientStops(shapeObject);
			WriteLinearGradient(shapeObject);
			writer.method_11();
		}
		else if (shapeObject.imethod_5(6054))
		{
			WritePatternFill(shapeObject);
		}
		else if (shapeObject.imethod_5(4111))
		{
			WriteBlipFill(shapeObject, "a", isPicture: false);
		}
		else if (shapeObject.imethod_5(6015))
		{
			// A solid fill whose first color component is empty is skipped, unless the shape is an
			// online worker.
			Color empty = (Color)((ColorDescriptor)shapeObject.imethod_2(6015))[0];
			if (!empty.IsEmpty || shapeObject.IsOnlineWorker)
			{
				writer.method_8("a:solidFill");
				WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(6015));
				writer.method_11();
			}
		}
		// Outline, effects, scene and 3D shape are written after the fill, in that order, for
		// every element name.
		WriteOutline(shapeObject);
		WriteEffectList(shapeObject);
		WriteScene3D(shapeObject);
		WriteShape3D(shapeObject);
		writer.method_11();
	}

	/// <summary>
	/// prst is mapped from key 6054. Two color wrappers follow, taken from keys 6015 and 6053, each
	/// written only when its key exists.
	/// </summary>
	private void WritePatternFill(ShapeObject shapeObject)
	{
		writer.method_8("a:pattFill");
		if (shapeObject.imethod_5(6054))
		{
			writer.method_49("prst", DocumentUtil.smethod_57((PatternPreset)shapeObject.imethod_2(6054)));
		}
		if (shapeObject.imethod_5(6015))
		{
			writer.method_8("");
			WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(6015));
			writer.method_11();
		}
		if (shapeObject.imethod_5(6053))
		{
			writer.method_8("");
			WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(6053));
			writer.method_11();
		}
		writer.method_11();
	}

	/// <summary>
	/// Written when either glow key is counted in WriteEffectList. The radius and color are each
	/// written only when their own key is present.
	/// </summary>
	private void WriteGlow(ShapeObject shapeObject)
	{
		writer.method_8("a:glow");
		if (shapeObject.imethod_5(4177))
		{
			writer.method_25("rad", shapeObject.imethod_2(4177).ToString());
		}
		if (shapeObject.imethod_5(4178))
		{
			WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(4178));
		}
		writer.method_11();
	}

	/// <summary>
	/// Nothing is written when ShapePr.method_66() reports Group. Image shapes take their preset
	/// from key 6011 and other shapes from key 4155, both mapped through DocumentUtil.smethod_1.
	/// Guides from key 6030 are written as a:gd with optional name and fmla.
	/// </summary>
	private void WritePresetGeometry(ShapeObject shapeObject)
	{
		string text = string.Empty;
		List<ShapeGuide> list;
		if (shapeObject.ShapePr.method_66() != ShapeType.Group)
		{
			if (shapeObject.ShapePr.method_66() == ShapeType.Image)
			{
				text = DocumentUtil.smethod_1((ShapeType)shapeObject.imethod_2(6011));
			}
			else
			{
				text = DocumentUtil.smethod_1((ShapeType)shapeObject.imethod_2(4155));
			}
			writer.method_8("");
			writer.method_49("prst", text);
			writer.method_8("");
			if (shapeObject.imethod_5(6030))
			{
				list = (List<ShapeGuide>)shapeObject.imethod_2(6030);
				for (int i = 0; i < list.Count; i++)
				{
					writer.method_8("a:gd");
					ShapeGuide guide = list[i];
					if (guide.HasKey(1))
					{
						writer.method_47("name", guide[1]);
					}
					if (guide.HasKey(2))
					{
						writer.method_47("fmla", guide[2]);
					}
					writer.method_11();
				}
			}
			writer.method_11();
			writer.method_11();
		}
	}

	/// <summary>
	/// The flip value is tested bit by bit, so a value holding both const_1 and const_2 writes both
	/// flipH and flipV. Rotation goes through AngleConverter.smethod_3. Groups also get a child
	/// offset and the method_56 output.
	/// </summary>
	private void WriteTransform(ShapeObject shapeObject, bool includeFlipAndRotation)
	{
		writer.method_8("");
		if (includeFlipAndRotation && shapeObject.imethod_5(4096))
		{
			FlipMode flip = (FlipMode)shapeObject.imethod_0(4096);
			if ((flip & FlipMode.const_1) == FlipMode.const_1)
			{
				DocxBaseWriter.smethod_1(writer, "flipH", true);
			}
			if ((flip & FlipMode.const_2) == FlipMode.const_2)
			{
				DocxBaseWriter.smethod_1(writer, "flipV", true);
			}
		}
		if (includeFlipAndRotation && shapeObject.imethod_5(4))
		{
			writer.method_52("rot", AngleConverter.smethod_3((int)shapeObject.imethod_0(4)));
		}
		WriteOffset(shapeObject);
		method_54(shapeObject);
		if (shapeObject is ShapeGroup)
		{
			WriteChildOffset(shapeObject);
			method_56(shapeObject);
		}
		writer.method_11();
	}

	/// <summary>
	/// Only shapes owned by another ShapeObject get non-zero offsets; top-level shapes are written
	/// at 0,0. Keys 4129 and 4130 hold doubles that are truncated to int, so 1270.9 becomes 1270.
	/// </summary>
	private void WriteOffset(ShapeObject shapeObject)
	{
		bool flag = shapeObject.Owner is ShapeObject;
		object obj = shapeObject.imethod_2(4129);
		object obj2 = shapeObject.imethod_2(4130);
		int num = ((obj == null) ? 0 : (flag ? ((int)(double)obj) : 0));
		int num2 = ((obj2 == null) ? 0 : (flag ? ((int)(double)obj2) : 0));
		DocxBaseWriter.smethod_2("a:off", num, num2, writer);
	}

	/// <summary>
	/// The child offset values are read as ints from keys 4125 and 4126 and default to 0 when
	/// absent.
	/// </summary>
	private void WriteChildOffset(ShapeObject shapeObject)
	{
		object obj = shapeObject.imethod_0(4125);
		object obj2 = shapeObject.imethod_0(4126);
		int x = ((obj == null) ? 0 : ((int)obj));
		int y = ((obj2 == null) ? 0 : ((int)obj2));
		DocxBaseWriter.smethod_2("a:chOff", x, y, writer);
	}

	private void WriteShape3D(ShapeObject shapeObject)
	{
		string text = null;
		string text2 = null;
		string text3 = null;
		string text4 = null;
		string text5 = null;
		string text6 = null;
		string text8 = null;
		string text9 = null;
		string text10 = null;
		bool flag = false;
		bool flag2 = false;
		string text11 = null;
		int num = 0;
		ShapeAttributes shapePr = shapeObject.ShapePr;
		// Uses the same counting pattern as WriteImageExtensions. Keys 4200 and 4170 only set
		// flags here, and their colors are read when written.
		foreach (int item in shapePr.method_18())
		{
			shapePr.method_19(item);
			num++;
			if (item == 4200)
			{
				flag = true;
			}
			else if (item == 4163)
			{
				text = shapeObject.imethod_2(4163).ToString();
			}
			else if (item == 4165)
			{
				text3 = shapeObject.imethod_2(4165).ToString();
			}
			else if (item == 4166)
			{
				text4 = shapeObject.imethod_2(4166).ToString();
			}
			else if (item == 4167)
			{
				text5 = shapeObject.imethod_2(4167).ToString();
			}
			else if (item == 4168)
			{
				text6 = shapeObject.imethod_2(4168).ToString();
			}
			else if (item == 4169)
			{
				text2 = shapeObject.imethod_2(4169).ToString();
			}
			else if (item == 4170)
			{
				flag2 = true;
			}
			else if (item == 4171)
			{
				text11 = shapeObject.imethod_2(4171).ToString();
			}
			else if (item == 4172)
			{
				text8 = DocumentUtil.smethod_51((MaterialPreset)shapeObject.imethod_2(4172));
			}
			else if (item == 4182)
			{
				text9 = DocumentUtil.smethod_53((BevelPreset)shapeObject.imethod_2(4182));
			}
			else if (item == 4183)
			{
				text10 = DocumentUtil.smethod_53((BevelPreset)shapeObject.imethod_2(4183));
			}
			else
			{
				num--;
			}
		}
		if (num == 0)
		{
			return;
		}
		// Attributes are written in the order z, extrusionH, contourW, prstMaterial. The top and
		// bottom bevels come next, each passing width, height and preset to method_41 even when
		// some of those values are null. The extrusion and contour colors follow.
		writer.method_8("");
		if (text != null)
		{
			writer.method_25("z", text);
		}
		if (text2 != null)
		{
			writer.method_25("extrusionH", text2);
		}
		if (text11 != null)
		{
			writer.method_25("contourW", text11);
		}
		if (text8 != null)
		{
			writer.method_25("prstMaterial", text8);
		}
		writer.method_41("a:bevelT", "w", text3, "h", text4, "prst", text9);
		writer.method_41("a:bevelB", "w", text5, "h", text6, "prst", text10);
		if (flag)
		{
			writer.method_8("a:extrusionClr");
			WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(4200));
			writer.method_11();
		}
		if (flag2)
		{
			ColorDescriptor contourColor = (ColorDescriptor)shapeObject.imethod_2(4170);
			writer.method_8("a:contourClr");
			WriteColor(shapeObject, contourColor);
			writer.method_11();
		}
		writer.method_11();
	}

	private void WriteScene3D(ShapeObject shapeObject)
	{
		int num = 0;
		ShapeAttributes shapePr = shapeObject.ShapePr;
		string text = null;
		string text2 = null;
		string text3 = null;
		string text4 = null;
		string text5 = null;
		string text6 = null;
		string text7 = null;
		string text8 = null;
		string text9 = null;
		// Same counting pattern. Camera data comes from keys 4164, 4162, 715, 716 and 717; light
		// rig data from 4173 to 4176.
		foreach (int item in shapePr.method_18())
		{
			shapePr.method_19(item);
			num++;
			switch (item)
			{
			case 4162:
				text2 = shapeObject.imethod_2(4162).ToString();
				break;
			case 715:
				text3 = shapeObject.imethod_2(715).ToString();
				break;
			case 716:
				text4 = shapeObject.imethod_2(716).ToString();
				break;
			case 717:
				text5 = shapeObject.imethod_2(717).ToString();
				break;
			case 4173:
				text6 = DocumentUtil.smethod_49((LightRigPreset)shapeObject.imethod_2(4173));
				break;
			case 4174:
				text7 = shapeObject.imethod_2(4174).ToString();
				break;
			case 4175:
				text8 = shapeObject.imethod_2(4175).ToString();
				break;
			case 4176:
				text9 = shapeObject.imethod_2(4176).ToString();
				break;
			case 4164:
				text = DocumentUtil.smethod_47((CameraPreset)shapeObject.imethod_2(4164));
				break;
			default:
				num--;
				break;
			}
		}
		if (num == 0)
		{
			return;
		}
		writer.method_8("a:scene3d");
		// The camera is written only when at least one of its values is present. Its rotation
		// takes lat from 716, lon from 715 and rev from 717.
		if (text != null || text2 != null || text3 != null || text4 != null || text5 != null)
		{
			writer.method_8("a:camera");
			if (text != null)
			{
				writer.method_25("prst", text);
			}
			if (text2 != null)
			{
				writer.method_25("fov", text2);
			}
			writer.method_41("a:rot", "lat", text4, "lon", text3, "rev", text5);
			writer.method_11();
		}
		// The light rig uses "threePt" when key 4173 is absent, and its dir is the fixed value
		// "t". For example, if only 4174 is set, the output is a lightRig with rig="threePt",
		// dir="t" and a rot holding only lon.
		if (text6 != null || text7 != null || text8 != null || text9 != null)
		{
			writer.method_8("a:lightRig");
			writer.method_25("rig", (text6 == null) ? "threePt" : text6);
			writer.method_25("dir", "t");
			writer.method_41("a:rot", "lat", text8, "lon", text7, "rev", text9);
			writer.method_11();
		}
		writer.method_11();
	}

	private void WriteDuotoneColors(ShapeObject shapeObject, DuotoneData duotone)
	{
		for (int i = 0; i < duotone.method_1().Count; i++)
		{
			WriteColor(shapeObject, duotone.method_1()[i]);
		}
	}

	/// <summary>
	/// Returns without output for the ColorDescriptor.sprぎ_0 instance or a null shape. flag2 is set
	/// when the document theme holds an entry for the descriptor's name (method_66) whose color
	/// differs from the stored color; in that case the const_1 scheme path is skipped.
	/// </summary>
	private void WriteColor(ShapeObject shapeObject, ColorDescriptor colorDescriptor)
	{
		if (ReferenceEquals(colorDescriptor, ColorDescriptor.sprぎ_0) || shapeObject == null)
		{
			return;
		}
		bool flag = false;
		Color color = (Color)colorDescriptor[0];
		bool flag2 = false;
		ThemeColors documentTheme = shapeObject.DocumentTheme;
		bool flag3;
		if (documentTheme != null && documentTheme.method_8().ContainsKey(colorDescriptor.method_66()))
		{
			Color color2 = documentTheme.method_8()[colorDescriptor.method_66()].method_0();
			flag3 = !color2.Equals(color);
		}
		else
		{
			flag3 = false;
		}
		flag2 = flag3;
		if (colorDescriptor.method_68() == ColorSourceKind.const_1 && !flag2)
		{
			writer.method_8("a:schemeClr");
			writer.method_25("val", colorDescriptor.method_66());
			WriteColorTransforms(colorDescriptor);
			writer.method_11();
			flag = true;
		}
		// For ColorSourceKind.const_2, the named element is written only if the name resolves
		// through smethod_34, or through the theme, to exactly the stored color.
		if (!flag && colorDescriptor.method_68() == ColorSourceKind.const_2)
		{
			Color color3 = DocumentUtil.smethod_34(colorDescriptor.method_66());
			bool matches = !color3.IsEmpty && color3.Equals(color);
			if (!matches && documentTheme != null && documentTheme.method_8().ContainsKey(colorDescriptor.method_66()))
			{
				Color color4 = documentTheme.method_8()[colorDescriptor.method_66()].method_0();
				matches = color4.Equals(color);
			}
			if (matches)
			{
				writer.method_8("");
				writer.method_25("val", colorDescriptor.method_66());
				WriteColorTransforms(colorDescriptor);
				writer.method_11();
				flag = true;
			}
		}
		// The fallback writes the color as six uppercase hex digits, R, G and B, with alpha
		// dropped; (255,128,0) gives "FF8000". An empty color writes nothing.
		if (!flag)
		{
			if (color.IsEmpty)
			{
				return;
			}
			writer.method_8("");
			writer.method_25("val", color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2"));
			WriteColorTransforms(colorDescriptor);
			writer.method_11();
		}
	}

	/// <summary>
	/// Transforms are written in the fixed order tint, satMod, satOff, redMod, redOff, gamma,
	/// lumMod, lumOff, alpha, shade, using keys 4, 6, 5, 7, 8, 9, 11, 12, 3 and 10. Each value is
	/// written through ToString().
	/// </summary>
	private void WriteColorTransforms(ColorDescriptor colorDescriptor)
	{
		if (colorDescriptor.HasKey(4))
		{
			writer.method_41("a:tint", "val", colorDescriptor[4].ToString());
		}
		if (colorDescriptor.HasKey(6))
		{
			writer.method_41("a:satMod", "val", colorDescriptor[6].ToString());
		}
		if (colorDescriptor.HasKey(5))
		{
			writer.method_41("a:satOff", "val", colorDescriptor[5].ToString());
		}
		if (colorDescriptor.HasKey(7))
		{
			writer.method_41("a:redMod", "val", colorDescriptor[7].ToString());
		}
		if (colorDescriptor.HasKey(8))
		{
			writer.method_41("a:redOff", "val", colorDescriptor[8].ToString());
		}
		if (colorDescriptor.HasKey(9))
		{
			writer.method_41("a:gamma", "val", colorDescriptor[9].ToString());
		}
		if (colorDescriptor.HasKey(11))
		{
			writer.method_41("a:lumMod", "val", colorDescriptor[11].ToString());
		}
		if (colorDescriptor.HasKey(12))
		{
			writer.method_41("a:lumOff", "val", colorDescriptor[12].ToString());
		}
		if (colorDescriptor.HasKey(3))
		{
			writer.method_41("a:alpha", "val", colorDescriptor[3].ToString());
		}
		if (colorDescriptor.HasKey(10))
		{
			writer.method_41("a:shade", "val", colorDescriptor[10].ToString());
		}
	}

	/// <summary>
	/// Counts the recognized effect keys and returns when there are none. Glow is written if either
	/// glow key (4177 or 4178) is counted, shadow if 574 is present, reflection if 6000 is present,
	/// and the soft-edge radius comes from key 643. The children follow that same order.
	/// </summary>
	private void WriteEffectList(ShapeObject shapeObject)
	{
		bool flag = false;
		bool flag2 = false;
		string text = null;
		ShapeAttributes shapePr = shapeObject.ShapePr;
		int num = 0;
		int num2 = 0;
		foreach (int item in shapePr.method_18())
		{
			shapePr.method_19(item);
			num++;
			switch (item)
			{
			case 643:
				text = shapeObject.imethod_2(643).ToString();
				break;
			case 574:
				flag2 = true;
				break;
			case 6000:
				flag = true;
				break;
			case 4178:
				num2++;
				break;
			case 4177:
				DocumentUtil.smethod_47((CameraPreset)shapeObject.imethod_2(4164));
				num2++;
				break;
			default:
				num--;
				break;
			}
		}
		if (num == 0)
		{
			return;
		}
		writer.method_8("a:effectLst");
		if (num2 != 0)
		{
			WriteGlow(shapeObject);
		}
		if (flag2)
		{
			WriteShadow(shapeObject);
		}
		if (flag)
		{
			WriteReflection(shapeObject);
		}
		if (text != null)
		{
			writer.method_41("a:softEdge", "rad", text);
		}
		writer.method_11();
	}

	private void WriteShadow(ShapeObject shapeObject)
	{
		// The shadow element is written only if at least one of the listed keys exists. The bool
		// at key 574 then chooses outer (true) or inner (false).
		if (shapeObject.imethod_5(6010) || shapeObject.imethod_5(6018) || shapeObject.imethod_5(515) || shapeObject.imethod_5(527) || shapeObject.imethod_5(522) || shapeObject.imethod_5(524) || shapeObject.imethod_5(526) || shapeObject.imethod_5(525) || shapeObject.imethod_5(5531) || shapeObject.imethod_5(575))
		{
			if ((bool)shapeObject.imethod_2(574))
			{
				writer.method_8("a:outerShdw");
			}
			else if (!(bool)shapeObject.imethod_2(574))
			{
				writer.method_8("a:innerShdw");
			}
			if (shapeObject.imethod_5(6018))
			{
				writer.method_47("blurRad", shapeObject.imethod_2(6018));
			}
			if (shapeObject.imethod_5(527))
			{
				writer.method_47("dist", shapeObject.imethod_2(527));
			}
			if (shapeObject.imethod_5(515))
			{
				writer.method_47("dir", shapeObject.imethod_2(515));
			}
			if (shapeObject.imethod_5(521))
			{
				writer.method_47("sx", shapeObject.imethod_2(521));
			}
			if (shapeObject.imethod_5(524))
			{
				writer.method_47("sy", shapeObject.imethod_2(524));
			}
			if (shapeObject.imethod_5(525))
			{
				writer.method_47("kx", shapeObject.imethod_2(525));
			}
			if (shapeObject.imethod_5(526))
			{
				writer.method_47("ky", shapeObject.imethod_2(526));
			}
			if (shapeObject.imethod_5(5531))
			{
				writer.method_49("algn", DocumentUtil.smethod_3((AlignmentMode)shapeObject.imethod_2(5531)));
			}
			// rotWithShape is written as "1" or "0" from the bool at key 575, and only when that
			// key is present.
			if (shapeObject.imethod_5(575))
			{
				if ((bool)shapeObject.imethod_2(575))
				{
					writer.method_49("rotWithShape", "1");
				}
				else
				{
					writer.method_49("rotWithShape", "0");
				}
			}
			if (shapeObject.imethod_5(6010))
			{
				WriteColor(shapeObject, (ColorDescriptor)shapeObject.imethod_2(6010));
			}
			writer.method_11();
		}
	}

	private void WriteReflection(ShapeObject shapeObject)
	{
		// Attributes are written in the order blurRad, stA, endPos, dist, endA, dir, sy, algn and
		// rotWithShape, each only when its key exists.
		if (shapeObject.imethod_5(6000))
		{
			writer.method_8("a:reflection");
			if (shapeObject.imethod_5(6005))
			{
				writer.method_47("blurRad", shapeObject.imethod_2(6005));
			}
			if (shapeObject.imethod_5(6001))
			{
				writer.method_47("stA", shapeObject.imethod_2(6001));
			}
			if (shapeObject.imethod_5(6004))
			{
				writer.method_47("endPos", shapeObject.imethod_2(6004));
			}
			if (shapeObject.imethod_5(6003))
			{
				writer.method_47("dist", shapeObject.imethod_2(6003));
			}
			if (shapeObject.imethod_5(6002))
			{
				writer.method_47("endA", shapeObject.imethod_2(6002));
			}
			if (shapeObject.imethod_5(6007))
			{
				writer.method_47("dir", shapeObject.imethod_2(6007));
			}
			if (shapeObject.imethod_5(6009))
			{
				writer.method_47("sy", shapeObject.imethod_2(6009));
			}
			if (shapeObject.imethod_5(5531))
			{
				writer.method_49("algn", DocumentUtil.smethod_3((AlignmentMode)shapeObject.imethod_2(5531)));
			}
			if (shapeObject.imethod_5(6008))
			{
				writer.method_47("rotWithShape", shapeObject.imethod_2(6008));
			}
			writer.method_11();
		}
	}

	/// <summary>
	/// Without key 511 nothing is written. If key 508 is present and false, the line gets only
	/// a:noFill and none of the width, cap, dash, join or end settings.
	/// </summary>
	private void WriteOutline(ShapeObject shapeObject)
	{
		if (shapeObject.imethod_5(511))
		{
			writer.method_8("a:ln");
			if (shapeObject.imethod_5(508) && !(bool)shapeObject.imethod_2(508))
			{
				writer.method_17("a:noFill");
			}
			else
			{
				if (shapeObject.imethod_5(459))
				{
					writer.method_52("w", (int)shapeObject.imethod_2(459));
				}
				if (shapeObject.imethod_5(471))
				{
					writer.method_49("cap", DocumentUtil.smethod_17((ColorMode2)shapeObject.imethod_2(471)));
				}
				if (shapeObject.imethod_5(461))
				{
					writer.method_49("cmpd", DocumentUtil.smethod_15((ShapeLineStyle)shapeObject.imethod_2(461)));
				}
				if (shapeObject.imethod_5(505))
				{
					writer.method_49("algn", DocumentUtil.smethod_19((bool)shapeObject.imethod_2(505)));
				}
				if (shapeObject.imethod_5(6050))
				{
					writer.method_8("a:solidFill");
					object obj = shapeObject.imethod_2(6050);
					WriteColor(shapeObject, (ColorDescriptor)obj);
					writer.method_11();
				}
				if (shapeObject.imethod_5(462))
				{
					writer.method_8("");
					writer.method_49("val", DocumentUtil.smethod_39((LineDashing)shapeObject.imethod_2(462)));
					writer.method_11();
				}
				// The join type from key 470 picks the element: Value1 gives a:miter, with lim
				// read from key 460 and converted through smethod_3; the default value gives
				// a:bevel; Value2 gives a:round.
				if (shapeObject.imethod_5(470))
				{
					if ((ImageKind)shapeObject.imethod_2(470) == ImageKind.Value1)
					{
						writer.method_8("a:miter");
						writer.method_52("lim", DrawingUnitConverter.smethod_3((int)shapeObject.imethod_2(460)));
						writer.method_11();
					}
					if ((ImageKind)shapeObject.imethod_2(470) == default(ImageKind))
					{
						writer.method_17("a:bevel");
					}
					if ((ImageKind)shapeObject.imethod_2(470) == ImageKind.Value2)
					{
						writer.method_17("a:round");
					}
				}
				// The head and tail ends are written independently, each only when at least one of
				// its type, length or width keys exists.
				if (shapeObject.imethod_5(464) || shapeObject.imethod_5(467) || shapeObject.imethod_5(466))
				{
					writer.method_8("a:headEnd");
					if (shapeObject.imethod_5(464))
					{
						writer.method_49("type", DocumentUtil.smethod_45((JustifyMode)shapeObject.imethod_2(464)));
					}
					if (shapeObject.imethod_5(467))
					{
						writer.method_49("len", DocumentUtil.smethod_43((WrapMode)shapeObject.imethod_2(467)));
					}
					if (shapeObject.imethod_5(466))
					{
						writer.method_49("w", DocumentUtil.smethod_41((AnchorKind)shapeObject.imethod_2(466)));
					}
					writer.method_11();
				}
				if (shapeObject.imethod_5(465) || shapeObject.imethod_5(469) || shapeObject.imethod_5(468))
				{
					writer.method_8("a:tailEnd");
					if (shapeObject.imethod_5(465))
					{
						writer.method_49("type", DocumentUtil.smethod_45((JustifyMode)shapeObject.imethod_2(465)));
					}
					if (shapeObject.imethod_5(469))
					{
						writer.method_49("len", DocumentUtil.smethod_43((WrapMode)shapeObject.imethod_2(469)));
					}
					if (shapeObject.imethod_5(468))
					{
						writer.method_49("w", DocumentUtil.smethod_41((AnchorKind)shapeObject.imethod_2(468)));
					}
					writer.method_11();
				}
			}
			writer.method_11();
		}
	}
}
