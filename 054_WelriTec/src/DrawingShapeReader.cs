/*
 * Reads DrawingML shape markup from a shared cursor (IShapeRegistry) and writes what it finds onto
 * a ShapeObject as numbered shape attributes. Internal entry methods, one per container element,
 * set the target shape and dispatch by local name to private readers. Each private reader follows
 * the same order: attributes through MoveToNextAttribute first, then child elements through a
 * ReadToNextChild loop. Groups and canvases build a new ShapeObject and a new DrawingShapeReader
 * on the same cursor and host for every nested shape, then add the result to the parent's
 * ChildObjects. The target shape, the picture flag and normalEastAsianFlow live on the instance,
 * so one reader works on one shape at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

/// <summary>
/// Each entry method retargets the instance; nested shapes get their own instance so the parent's
/// shape field still points at the parent when its loop continues.
/// </summary>
internal class DrawingShapeReader
{
	/// <summary>
	/// Resolves embed and link values from blip attributes; child readers are built with the child
	/// shape's GetPartReader() rather than with this one.
	/// </summary>
	private readonly DocxPartReader partReader;

	/// <summary>
	/// Cursor over the markup, handed unchanged to every child reader created here, so a child read
	/// moves the same position the parent loop continues from.
	/// </summary>
	private readonly IShapeRegistry reader;

	/// <summary>
	/// Chooses the key for embedded image bytes in ReadBlip: 4102 when true, 4111 otherwise. Only
	/// ReadPicture sets it to true; the other entry methods clear it.
	/// </summary>
	private bool isPicture;

	/// <summary>
	/// ReadGroup sets it to true, and each child reader built by a group or canvas copies it from
	/// the reader that created it.
	/// </summary>
	internal bool isNestedInGroup;

	/// <summary>
	/// Taken from the wsp element's attribute in ReadWordShape and used by ReadBodyProperties when
	/// vert holds a value other than vert, vert270 or eaVert.
	/// </summary>
	private bool normalEastAsianFlow;

	/// <summary>
	/// Receives every attribute write; each entry method sets it before any child element is read.
	/// </summary>
	private WelriTec.Fields.ShapeObject shape;

	/// <summary>
	/// Receives text box content through InsertShape and decides the header/footer namespace scope.
	/// The two-argument constructor leaves it unset, so a txbx needs a reader built with a host or
	/// one that has run ReadWpcCanvas.
	/// </summary>
	private IShapeHost host;

	internal DrawingShapeReader(DocxPartReader documentPartReader, IShapeRegistry shapeReader)
	{
		partReader = documentPartReader;
		reader = shapeReader;
	}

	/// <summary>
	/// Groups and canvases use this form so nested readers pass text box content to the same host
	/// as their parent.
	/// </summary>
	internal DrawingShapeReader(DocxPartReader documentPartReader, IShapeRegistry shapeReader, IShapeHost shapeHost)
		: this(documentPartReader, shapeReader)
	{
		host = shapeHost;
	}

	/// <summary>
	/// Reads a pic element into target, marking this reader as a picture reader so a blip embed
	/// lands on 4102. blipFill, nvPicPr, spPr and AlternateContent are read; names that appear
	/// nowhere in the chain are skipped.
	/// </summary>
	internal void ReadPicture(WelriTec.Fields.ShapeObject target)
	{
		string name = null;
		shape = target;
		isPicture = true;
		while (reader.ReadToNextChild("pic"))
		{
			name = reader.GetLocalName();
			if (!(name == "blipFill"))
			{
				if (!(name == "extLst"))
				{
					if (!(name == "nvPicPr"))
					{
						if (!(name == "spPr"))
						{
							if (!(name == "style"))
							{
								if (!(name == "AlternateContent"))
								{
									reader.Skip();
								}
								else
								{
									ReadAlternateContent();
								}
							}
						}
						else
						{
							ReadShapeProperties("spPr");
						}
					}
					else
					{
						ReadNonVisualPictureProperties();
					}
				}
			}
			else
			{
				ReadBlipFill();
			}
		}
	}

	/// <summary>
	/// Reads only name, description and title from cNvPr and position and size from xfrm; any other
	/// child of the graphicFrame, including its graphic data, goes to Skip.
	/// </summary>
	internal void ReadGraphicFrame(WelriTec.Fields.ShapeObject target)
	{
		string name = null;
		shape = target;
		isPicture = false;
		while (reader.ReadToNextChild("graphicFrame"))
		{
			name = reader.GetLocalName();
			if (!(name == "cNvPr"))
			{
				if (!(name == "xfrm"))
				{
					reader.Skip();
				}
				else
				{
					ReadTransform();
				}
			}
			else
			{
				ReadNonVisualDrawingProperties();
			}
		}
	}

	/// <summary>
	/// Reads a wsp element. Its attributes come before any child, so normalEastAsianFlow is already
	/// known when bodyPr is reached.
	/// </summary>
	internal void ReadWordShape(WelriTec.Fields.ShapeObject target)
	{
		string name = null;
		shape = target;
		isPicture = false;
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "normalEastAsianFlow")
			{
				normalEastAsianFlow = reader.GetBoolValue();
			}
		}
		// Child order decides which write wins where two handlers share a key: spPr and style both
		// reach the fill and line colors, and txbx and bodyPr both write key 189.
		while (reader.ReadToNextChild("wsp"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "blipFill":
				ReadBlipFill();
				break;
			case "spPr":
				ReadShapeProperties("spPr");
				break;
			case "AlternateContent":
				ReadAlternateContent();
				break;
			case "extLst":
				break;
			case "style":
				ReadStyle();
				break;
			case "txbx":
				ReadTextBox();
				break;
			case "bodyPr":
				ReadBodyProperties();
				break;
			case "cNvPr":
				ReadNonVisualDrawingProperties();
				break;
			case "nvPicPr":
				ReadNonVisualPictureProperties();
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Reads a group whose element name is passed in; the name is both the loop's end marker and
	/// what selects IsWgp or IsGrpSp, and an empty name sets neither flag.
	/// </summary>
	internal void ReadGroup(WelriTec.Fields.ShapeObject target, string elementName)
	{
		string name = null;
		WelriTec.Fields.TextBox textBox = null;
		WelriTec.Fields.DocPicture docPicture = null;
		shape = target;
		isPicture = false;
		// Set before any child reader is built so each one inherits it.
		isNestedInGroup = true;
		if (elementName == "wgp")
		{
			(target as WelriTec.Fields.ShapeGroup).IsWgp = true;
		}
		else if (elementName == "grpSp")
		{
			(target as WelriTec.Fields.ShapeGroup).IsGrpSp = true;
		}
		// Moves over the group's attributes without storing any of them.
		while (reader.MoveToNextAttribute())
		{
			reader.GetLocalName();
		}
		while (reader.ReadToNextChild(elementName))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "wsp":
			{
				// The child shares the group's Document, XmlDoc and RelatedDataCollection but gets
				// its own reader, so this reader's shape field keeps pointing at the group.
				WelriTec.Fields.ShapeObject childShape = new WelriTec.Fields.ShapeObject(target.Document, target.XmlDoc, target.RelatedDataCollection);
				DrawingShapeReader shapeReader = new DrawingShapeReader(childShape.GetPartReader(), reader, host);
				shapeReader.isNestedInGroup = isNestedInGroup;
				// IsOnlineWorker is copied only for the length of the child read, where it selects
				// base64 image decoding and the gray scheme-color fallback, and is cleared
				// afterwards.
				childShape.IsOnlineWorker = shape.IsOnlineWorker;
				shapeReader.ReadWordShape(childShape);
				childShape.IsOnlineWorker = false;
				// A TextBox shape that has an internal text box is replaced in the group by that
				// TextBox object; any other shape is added as it is.
				if (childShape.ShapeType == WelriTec.Documents.ShapeType.TextBox && childShape.HasInternalTextbox)
				{
					textBox = childShape.InternerTextbox;
					shape.ChildObjects.Add(textBox);
				}
				else
				{
					shape.ChildObjects.Add(childShape);
				}
				break;
			}
			case "blipFill":
				ReadBlipFill();
				break;
			case "spPr":
				ReadShapeProperties("spPr");
				break;
			case "cNvGrpSpPr":
			case "extLst":
				break;
			case "pic":
			{
				WelriTec.Fields.ShapeObject pictureShape = new WelriTec.Fields.ShapeObject(target.Document, target.XmlDoc, target.RelatedDataCollection);
				// Typing the shape as Image before the read makes ReadPresetGeometry keep a
				// non-rect preset under 6011 instead of replacing the type.
				pictureShape.SetShapeType(WelriTec.Documents.ShapeType.Image);
				pictureShape.IsOnlineWorker = shape.IsOnlineWorker;
				pictureShape.IsOnlineXml = shape.IsOnlineXml;
				new DrawingShapeReader(pictureShape.GetPartReader(), reader, host)
				{
					isNestedInGroup = isNestedInGroup
				}.ReadPicture(pictureShape);
				pictureShape.IsOnlineWorker = false;
				pictureShape.IsOnlineXml = false;
				// The ShapeObject itself is kept only when the read moved its type away from Image
				// and it has no image; otherwise its ImageData is added, marked IsShape. For
				// example a pic whose spPr holds custGeom and no image becomes CustomShape and is
				// added as a shape, while a pic still typed Image contributes its DocPicture.
				if (pictureShape.ShapeType != WelriTec.Documents.ShapeType.Image && !pictureShape.HasImage)
				{
					shape.ChildObjects.Add(pictureShape);
					break;
				}
				docPicture = pictureShape.ImageData;
				docPicture.IsShape = true;
				shape.ChildObjects.Add(docPicture);
				break;
			}
			case "AlternateContent":
				ReadAlternateContent();
				break;
			case "graphicFrame":
			{
				WelriTec.Fields.ShapeObject frameShape = new WelriTec.Fields.ShapeObject(target.Document, target.XmlDoc, target.RelatedDataCollection);
				// ReadGraphicFrame reads only cNvPr and xfrm, so this flag is what marks the child
				// as a frame.
				frameShape.IsGraphicFrame = true;
				new DrawingShapeReader(frameShape.GetPartReader(), reader, host)
				{
					isNestedInGroup = isNestedInGroup
				}.ReadGraphicFrame(frameShape);
				shape.ChildObjects.Add(frameShape);
				break;
			}
			case "grpSp":
			{
				WelriTec.Fields.ShapeGroup childGroup = new WelriTec.Fields.ShapeGroup(target.Document, target.XmlDoc, target.RelatedDataCollection);
				DrawingShapeReader groupReader = new DrawingShapeReader(childGroup.GetPartReader(), reader, host);
				groupReader.isNestedInGroup = isNestedInGroup;
				childGroup.IsOnlineWorker = shape.IsOnlineWorker;
				childGroup.IsOnlineXml = shape.IsOnlineXml;
				// The nested group is read with an empty element name, so neither IsWgp nor
				// IsGrpSp is set on it.
				groupReader.ReadGroup(childGroup, "");
				shape.ChildObjects.Add(childGroup);
				break;
			}
			// grpSpPr contributes only its xfrm; because this shape is a ShapeGroup, ReadTransform
			// also stores chOff and chExt.
			case "grpSpPr":
				ReadGroupShapeProperties();
				break;
			case "nvPicPr":
				ReadNonVisualPictureProperties();
				break;
			case "style":
				ReadStyle();
				break;
			case "bodyPr":
				ReadBodyProperties();
				break;
			case "cNvPr":
				ReadNonVisualDrawingProperties();
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Reads a wpc drawing canvas into target and keeps shapeHost for this and later reads. The
	/// cursor's current namespace is registered as uri in the document scope before any child is
	/// read. bg and whole set canvas-level fill, line and effects, while wsp, pic and wgp children
	/// become child objects built the way ReadGroup builds them.
	/// </summary>
	internal void ReadWpcCanvas(WelriTec.Fields.ShapeObject target, IShapeHost shapeHost)
	{
		WelriTec.Fields.ShapeObject childShape = null;
		WelriTec.Fields.ShapeObject pictureShape = null;
		WelriTec.Fields.ShapeGroup shapeGroup = null;
		string name = null;
		WelriTec.Fields.TextBox textBox = null;
		WelriTec.Fields.DocPicture docPicture = null;
		host = shapeHost;
		shape = target;
		isPicture = false;
		target.Document.DocxNameSpace.AddNamespace("document", "uri", reader.GetNamespaceUri());
		while (reader.ReadToNextChild("wpc"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "bg":
				ReadCanvasBackground();
				break;
			case "whole":
				ReadCanvasWhole();
				break;
			case "wsp":
				childShape = new WelriTec.Fields.ShapeObject(target.Document, target.XmlDoc, target.RelatedDataCollection);
				new DrawingShapeReader(childShape.GetPartReader(), reader, host)
				{
					isNestedInGroup = isNestedInGroup
				}.ReadWordShape(childShape);
				// Any child typed TextBox is replaced by its InternerTextbox.
				if (childShape.ShapeType == WelriTec.Documents.ShapeType.TextBox)
				{
					textBox = childShape.InternerTextbox;
					shape.ChildObjects.Add(textBox);
				}
				else
				{
					shape.ChildObjects.Add(childShape);
				}
				break;
			case "pic":
				pictureShape = new WelriTec.Fields.ShapeObject(target.Document, target.XmlDoc, target.RelatedDataCollection);
				pictureShape.SetShapeType(WelriTec.Documents.ShapeType.Image);
				new DrawingShapeReader(pictureShape.GetPartReader(), reader, host)
				{
					isNestedInGroup = isNestedInGroup
				}.ReadPicture(pictureShape);
				// Same rule as in ReadGroup: the ShapeObject stays only if its type left Image and
				// it has no image.
				if (pictureShape.ShapeType != WelriTec.Documents.ShapeType.Image && !pictureShape.HasImage)
				{
					shape.ChildObjects.Add(pictureShape);
					break;
				}
				docPicture = pictureShape.ImageData;
				docPicture.IsShape = true;
				shape.ChildObjects.Add(docPicture);
				break;
			// wgp is read with its own name, so the child group gets IsWgp.
			case "wgp":
				shapeGroup = new WelriTec.Fields.ShapeGroup(target.Document, target.XmlDoc, target.RelatedDataCollection);
				new DrawingShapeReader(shapeGroup.GetPartReader(), reader, host)
				{
					isNestedInGroup = isNestedInGroup
				}.ReadGroup(shapeGroup, "wgp");
				shape.ChildObjects.Add(shapeGroup);
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// The canvas background writes to the same keys spPr uses: noFill sets 443 to false and
	/// solidFill fills the color stored under 6015.
	/// </summary>
	private void ReadCanvasBackground()
	{
		string name = null;
		while (reader.ReadToNextChild("bg"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "noFill":
				shape.SetShapeAttr(443, false);
				break;
			case "solidFill":
				ReadColorInto("solidFill", 6015);
				break;
			case "gradFill":
				ReadGradientFill();
				break;
			case "effectLst":
				ReadEffectList();
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// prst is parsed before the child loop. The foreground color shares 6015 with solidFill, so a
	/// pattern and a solid fill in one spPr fill one color object; the background color goes to
	/// 6053.
	/// </summary>
	private void ReadPatternFill()
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "prst")
			{
				shape.SetShapeAttr(6054, DrawingValueParser.ParsePatternType(reader.GetValue()));
			}
		}
		while (reader.ReadToNextChild("pattFill"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "fgClr":
				ReadColorInto("fgClr", 6015);
				break;
			case "bgClr":
				ReadColorInto("bgClr", 6053);
				break;
			default:
				reader.SkipCurrent();
				break;
			}
		}
	}

	/// <summary>
	/// gsLst is stored as a list under 6012; lin's ang and scaled go to 6013 and 6014 as integers,
	/// and other children are skipped.
	/// </summary>
	private void ReadGradientFill()
	{
		string name = null;
		string attributeName = null;
		while (reader.ReadToNextChild("gradFill"))
		{
			name = reader.GetLocalName();
			if (name == "gsLst")
			{
				shape.SetShapeAttr(6012, ReadGradientStops());
			}
			else if (name == "lin")
			{
				while (reader.MoveToNextAttribute())
				{
					attributeName = reader.GetLocalName();
					switch (attributeName)
					{
					case "ang":
						shape.SetShapeAttr(6013, reader.GetIntValue());
						break;
					case "scaled":
						shape.SetShapeAttr(6014, reader.GetIntValue());
						break;
					default:
						reader.Skip();
						break;
					}
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Builds one GradientStop per gs in document order: pos goes to stop attribute 1 and the color
	/// comes from ReadColor over the gs children. An empty gsLst returns an empty list, which the
	/// caller still stores.
	/// </summary>
	private List<GradientStop> ReadGradientStops()
	{
		List<GradientStop> list = new List<GradientStop>();
		while (reader.ReadToNextChild(""))
		{
			if (reader.GetLocalName() == "gs")
			{
				GradientStop gradientStop = new GradientStop();
				while (reader.MoveToNextAttribute())
				{
					if (reader.GetLocalName() == "pos")
					{
						gradientStop.SetAttr(1, reader.GetIntValue());
					}
					else
					{
						reader.Skip();
					}
				}
				ColorFormat color = ReadColor("gs");
				gradientStop.SetColor(color);
				list.Add(gradientStop);
			}
		}
		return list;
	}

	/// <summary>
	/// 6016 is set inside the loop, so it becomes true only when whole has at least one child; ln
	/// goes through ReadLine and effectLst through ReadEffectList.
	/// </summary>
	private void ReadCanvasWhole()
	{
		string name = null;
		while (reader.ReadToNextChild("whole"))
		{
			shape.SetShapeAttr(6016, true);
			name = reader.GetLocalName();
			if (!(name == "ln"))
			{
				if (name != "effectLst")
				{
					reader.Skip();
				}
				else
				{
					ReadEffectList();
				}
			}
			else
			{
				ReadLine();
			}
		}
	}

	/// <summary>
	/// Reads a lockedCanvas after registering the current namespace as lc in the document scope.
	/// Its nvGrpSpPr, grpSpPr and sp children all write onto target itself, not onto child objects.
	/// </summary>
	internal void ReadLockedCanvas(WelriTec.Fields.ShapeObject target)
	{
		string name = null;
		shape = target;
		isPicture = false;
		target.Document.DocxNameSpace.AddNamespace("document", "lc", reader.GetNamespaceUri());
		while (reader.ReadToNextChild("lockedCanvas"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "nvGrpSpPr":
				ReadGroupNonVisualProperties();
				break;
			case "grpSpPr":
				ReadGroupShapeProperties();
				break;
			case "sp":
				ReadLockedCanvasShape();
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Only cNvPr is read from the group's non-visual properties.
	/// </summary>
	private void ReadGroupNonVisualProperties()
	{
		string name = null;
		while (reader.ReadToNextChild(""))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "cNvPr":
				ReadNonVisualDrawingProperties();
				break;
			case "cNvGrpSpPr":
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Keeps only the transform from a group's shape properties; other children are skipped.
	/// </summary>
	private void ReadGroupShapeProperties()
	{
		while (reader.ReadToNextChild(""))
		{
			if (reader.GetLocalName() == "xfrm")
			{
				ReadTransform();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Each sp child is routed by name; nvSpPr has no reader of its own, so its children are walked
	/// inline and only cNvPr is read from them. Every sp writes to the same shape, so with several
	/// sp children later values replace earlier ones key by key.
	/// </summary>
	private void ReadLockedCanvasShape()
	{
		string name = null;
		string childName = null;
		while (reader.ReadToNextChild("sp"))
		{
			name = reader.GetLocalName();
			if (name != "nvSpPr")
			{
				if (!(name == "spPr"))
				{
					if (!(name == "txSp"))
					{
						if (!(name == "style"))
						{
							reader.Skip();
							continue;
						}
						ReadStyle();
					}
					else
					{
						ReadTextShape();
					}
				}
				else
				{
					ReadShapeProperties("spPr");
				}
				continue;
			}
			while (reader.ReadToNextChild(""))
			{
				childName = reader.GetLocalName();
				switch (childName)
				{
				case "cNvPr":
					ReadNonVisualDrawingProperties();
					break;
				default:
					reader.Skip();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only txBody is entered. From each paragraph, pPr algn and endParaRPr lang are written to the
	/// shape, not per paragraph, so the last paragraph that carries them wins; bodyPr and lstStyle
	/// go to their own readers.
	/// </summary>
	private void ReadTextShape()
	{
		string name = null;
		string bodyChild = null;
		string paragraphChild = null;
		string attributeName = null;
		while (reader.ReadToNextChild("txSp"))
		{
			name = reader.GetLocalName();
			if (name != "txBody")
			{
				reader.Skip();
				continue;
			}
			while (reader.ReadToNextChild("txBody"))
			{
				bodyChild = reader.GetLocalName();
				if (bodyChild == "bodyPr")
				{
					ReadBodyProperties();
				}
				else if (bodyChild == "lstStyle")
				{
					ReadListStyle();
				}
				else if (bodyChild == "p")
				{
					while (reader.ReadToNextChild("p"))
					{
						paragraphChild = reader.GetLocalName();
						if (paragraphChild == "pPr")
						{
							while (reader.MoveToNextAttribute())
							{
								attributeName = reader.GetLocalName();
								if (!(attributeName == "algn"))
								{
									reader.Skip();
									continue;
								}
								string alignment = reader.GetValue();
								// ctr, l and r are renamed to center, left and right before
								// ParseAlignment; any other value, for example just, is passed
								// unchanged.
								switch (alignment)
								{
								case "ctr":
									alignment = "center";
									break;
								case "l":
									alignment = "left";
									break;
								case "r":
									alignment = "right";
									break;
								}
								shape.SetShapeAttr(6046, DrawingValueParser.ParseAlignment(alignment));
							}
						}
						else if (paragraphChild == "endParaRPr")
						{
							while (reader.MoveToNextAttribute())
							{
								attributeName = reader.GetLocalName();
								if (attributeName == "lang")
								{
									shape.SetShapeAttr(6047, reader.GetValue());
								}
								else
								{
									reader.Skip();
								}
							}
						}
						else
						{
							reader.Skip();
						}
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
	}

	/// <summary>
	/// lvl1pPr to lvl9pPr map in order to keys 6020 to 6028, so lvl4pPr goes to 6023; defPPr
	/// contributes only its defRPr, under 6029.
	/// </summary>
	private void ReadListStyle()
	{
		string name = null;
		while (reader.ReadToNextChild("lstStyle"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "lvl1pPr":
				shape.SetShapeAttr(6020, ReadParagraphProperties(""));
				break;
			case "lvl2pPr":
				shape.SetShapeAttr(6021, ReadParagraphProperties(""));
				break;
			case "lvl3pPr":
				shape.SetShapeAttr(6022, ReadParagraphProperties(""));
				break;
			case "lvl4pPr":
				shape.SetShapeAttr(6023, ReadParagraphProperties(""));
				break;
			case "lvl5pPr":
				shape.SetShapeAttr(6024, ReadParagraphProperties(""));
				break;
			case "lvl6pPr":
				shape.SetShapeAttr(6025, ReadParagraphProperties(""));
				break;
			case "lvl7pPr":
				shape.SetShapeAttr(6026, ReadParagraphProperties(""));
				break;
			case "lvl8pPr":
				shape.SetShapeAttr(6027, ReadParagraphProperties(""));
				break;
			case "lvl9pPr":
				shape.SetShapeAttr(6028, ReadParagraphProperties(""));
				break;
			case "defPPr":
				while (reader.ReadToNextChild("defPPr"))
				{
					if (reader.GetLocalName() == "defRPr")
					{
						shape.SetShapeAttr(6029, ReadRunProperties("defRPr"));
					}
					else
					{
						reader.Skip();
					}
				}
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// sz, lang and kern are kept as raw attribute strings, not numbers. Typefaces come from the
	/// ea, cs and latin children into run attributes 24, 23 and 25, and solidFill sets the run fill
	/// from a fresh ColorFormat built by ReadColor.
	/// </summary>
	private TextRunFormat ReadRunProperties(string elementName)
	{
		TextRunFormat runFormat = new TextRunFormat();
		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetLocalName();
			switch (name)
			{
			case "sz":
				runFormat.SetAttr(21, reader.GetValue());
				break;
			case "lang":
				runFormat.SetAttr(20, reader.GetValue());
				break;
			case "kern":
				runFormat.SetAttr(22, reader.GetValue());
				break;
			default:
				reader.Skip();
				break;
			}
		}
		while (reader.ReadToNextChild(elementName))
		{
			string childName = reader.GetLocalName();
			switch (childName)
			{
			case "ea":
				while (reader.MoveToNextAttribute())
				{
					if (reader.GetLocalName() == "typeface")
					{
						runFormat.SetAttr(24, reader.GetValue());
					}
					else
					{
						reader.Skip();
					}
				}
				break;
			case "solidFill":
				runFormat.SetFillColor(ReadColor("solidFill"));
				break;
			case "cs":
				while (reader.MoveToNextAttribute())
				{
					if (reader.GetLocalName() == "typeface")
					{
						runFormat.SetAttr(23, reader.GetValue());
					}
					else
					{
						reader.Skip();
					}
				}
				break;
			case "latin":
				while (reader.MoveToNextAttribute())
				{
					if (reader.GetLocalName() == "typeface")
					{
						runFormat.SetAttr(25, reader.GetValue());
					}
					else
					{
						reader.Skip();
					}
				}
				break;
			default:
				reader.Skip();
				break;
			}
		}
		return runFormat;
	}

	/// <summary>
	/// Every paragraph attribute is stored as its raw string except algn, which is renamed as in
	/// ReadTextShape and then parsed. A defRPr child becomes the default run format.
	/// </summary>
	private TextParagraphFormat ReadParagraphProperties(string elementName)
	{
		TextParagraphFormat paragraphFormat = new TextParagraphFormat();
		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetLocalName();
			switch (name)
			{
			case "latinLnBrk":
				paragraphFormat.SetAttr(15, reader.GetValue());
				break;
			case "hangingPunct":
				paragraphFormat.SetAttr(16, reader.GetValue());
				break;
			case "eaLnBrk":
				paragraphFormat.SetAttr(14, reader.GetValue());
				break;
			case "algn":
			{
				string alignment = reader.GetValue();
				switch (alignment)
				{
				case "l":
					alignment = "left";
					break;
				case "r":
					alignment = "right";
					break;
				case "ctr":
					alignment = "center";
					break;
				}
				paragraphFormat.SetAttr(11, DrawingValueParser.ParseAlignment(alignment));
				break;
			}
			case "marL":
				paragraphFormat.SetAttr(10, reader.GetValue());
				break;
			case "defTabSz":
				paragraphFormat.SetAttr(13, reader.GetValue());
				break;
			case "rtl":
				paragraphFormat.SetAttr(12, reader.GetValue());
				break;
			default:
				reader.Skip();
				break;
			}
		}
		while (reader.ReadToNextChild(elementName))
		{
			if (reader.GetLocalName() == "defRPr")
			{
				TextRunFormat runFormat = ReadRunProperties("defRPr");
				if (runFormat != null)
				{
					paragraphFormat.SetDefaultRunFormat(runFormat);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		return paragraphFormat;
	}

	/// <summary>
	/// Reads the theme references of a style element. Each reference's idx is stored as a string; a
	/// line or fill color is taken from the reference only when spPr values read earlier have not
	/// already supplied one.
	/// </summary>
	private void ReadStyle()
	{
		string name = null;
		string lineIndex = null;
		bool hasLine = false;
		string fillIndex = null;
		bool hasFill = false;
		while (reader.ReadToNextChild("style"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "lnRef":
				lineIndex = string.Empty;
				while (reader.MoveToNextAttribute())
				{
					if (reader.GetLocalName() == "idx")
					{
						lineIndex = reader.GetValue();
						shape.SetShapeAttr(6045, lineIndex);
					}
					else
					{
						reader.Skip();
					}
				}
				// An idx of 0 skips the color; a missing idx leaves lineIndex empty, which counts
				// as non-zero. The color is read when the line has not been turned off (508 absent
				// or true, and ReadLine's noFill sets it false) and no line color 6050 is present
				// yet.
				if (lineIndex != "0")
				{
					hasLine = !shape.HasShapeAttr(508) || (bool)shape.GetShapeAttr(508);
					if (!shape.HasShapeAttr(6050) && hasLine)
					{
						ReadColorInto("lnRef", 6050);
					}
				}
				break;
			case "fillRef":
				fillIndex = string.Empty;
				while (reader.MoveToNextAttribute())
				{
					if (reader.GetLocalName() == "idx")
					{
						fillIndex = reader.GetValue();
						shape.SetShapeAttr(6044, reader.GetValue());
					}
					else
					{
						reader.Skip();
					}
				}
				// Same rule for the fill: 443 is the key noFill sets to false, and 6015 is the key
				// solidFill fills.
				if (fillIndex != "0")
				{
					hasFill = !shape.HasShapeAttr(443) || (bool)shape.GetShapeAttr(443);
					if (!shape.HasShapeAttr(6015) && hasFill)
					{
						ReadColorInto("fillRef", 6015);
					}
				}
				break;
			// Font and effect references read their color, into 6040 and 6042, whatever their idx.
			case "fontRef":
				while (reader.MoveToNextAttribute())
				{
					if (reader.GetLocalName() == "idx")
					{
						shape.SetShapeAttr(6041, reader.GetValue());
					}
					else
					{
						reader.Skip();
					}
				}
				ReadColorInto("fontRef", 6040);
				break;
			case "effectRef":
				while (reader.MoveToNextAttribute())
				{
					if (reader.GetLocalName() == "idx")
					{
						shape.SetShapeAttr(6043, reader.GetValue());
					}
					else
					{
						reader.Skip();
					}
				}
				ReadColorInto("effectRef", 6042);
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// The shape becomes a TextBox, with 189 set true, only when it has no type yet or its type is
	/// Rectangle; a shape with another type keeps it and still gets the text content.
	/// ReadPresetGeometry never writes 4155 for rect, which is what lets a rect shape pass this
	/// test.
	/// </summary>
	private void ReadTextBox()
	{
		if (!shape.HasShapeAttr(4155) || shape.ShapePr.GetShapeType() == WelriTec.Documents.ShapeType.Rectangle)
		{
			shape.SetShapeAttr(4155, WelriTec.Documents.ShapeType.TextBox);
			shape.SetShapeAttr(189, true);
		}
		while (reader.ReadToNextChild("txbx"))
		{
			if (reader.GetLocalName() == "txbxContent")
			{
				ReadTextBoxContent();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// The host consumes txbxContent from the shared cursor and attaches it to the shape; this
	/// reader does not parse the paragraphs.
	/// </summary>
	private void ReadTextBoxContent()
	{
		host.InsertShape(reader, shape);
	}

	/// <summary>
	/// Maps bodyPr attributes to text keys: insets to 129-132 as integers, anchor and wrap through
	/// the parser, rtlCol to 140, and upright inverted into 189, so upright="1" stores false.
	/// Attributes not listed are ignored.
	/// </summary>
	private void ReadBodyProperties()
	{
		string vertical = null;
		string name = null;
		WelriTec.Documents.TextDirection textDirection = WelriTec.Documents.TextDirection.TopToBottom;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "anchor":
				shape.SetShapeAttr(135, DrawingValueParser.ParseTextAnchor(reader.GetValue()));
				break;
			case "rtlCol":
				shape.SetShapeAttr(140, reader.GetIntValue());
				break;
			case "lIns":
				shape.SetShapeAttr(129, reader.GetIntValue());
				break;
			case "bIns":
				shape.SetShapeAttr(132, reader.GetIntValue());
				break;
			case "upright":
				shape.SetShapeAttr(189, !reader.GetBoolValue());
				break;
			case "rIns":
				shape.SetShapeAttr(131, reader.GetIntValue());
				break;
			case "tIns":
				shape.SetShapeAttr(130, reader.GetIntValue());
				break;
			case "vert":
				vertical = reader.GetValue();
				// vert maps to RightToLeft, vert270 to LeftToRight and eaVert to
				// RightToLeftRotated; any other value, such as horz, gives TopToBottomRotated when
				// the wsp had normalEastAsianFlow and TopToBottom otherwise. An empty value stores
				// nothing.
				if (!string.IsNullOrEmpty(vertical))
				{
					textDirection = WelriTec.Documents.TextDirection.TopToBottom;
					switch (vertical)
					{
					case "vert":
						textDirection = WelriTec.Documents.TextDirection.RightToLeft;
						break;
					case "vert270":
						textDirection = WelriTec.Documents.TextDirection.LeftToRight;
						break;
					case "eaVert":
						textDirection = WelriTec.Documents.TextDirection.RightToLeftRotated;
						break;
					default:
						textDirection = (normalEastAsianFlow ? WelriTec.Documents.TextDirection.TopToBottomRotated : WelriTec.Documents.TextDirection.TopToBottom);
						break;
					}
					shape.SetShapeAttr(136, textDirection);
				}
				break;
			case "wrap":
				shape.SetShapeAttr(133, DrawingValueParser.ParseTextWrap(reader.GetValue()));
				break;
			}
		}
		// noAutofit stores false and spAutoFit true under 190; scene3d is read and other children
		// are skipped.
		while (reader.ReadToNextChild("bodyPr"))
		{
			name = reader.GetLocalName();
			if (!(name == "noAutofit"))
			{
				if (name != "spAutoFit")
				{
					if (name != "scene3d")
					{
						reader.Skip();
					}
					else
					{
						ReadScene3D();
					}
				}
				else
				{
					shape.SetShapeAttr(190, true);
				}
			}
			else
			{
				shape.SetShapeAttr(190, false);
			}
		}
	}

	/// <summary>
	/// Every Choice branch is skipped and only Fallback is read, and from Fallback only blipFill,
	/// so the image comes from the fallback markup.
	/// </summary>
	private void ReadAlternateContent()
	{
		string name = null;
		while (reader.ReadToNextChild("AlternateContent"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "Choice":
				reader.Skip();
				break;
			case "Fallback":
				ReadFallback();
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	private void ReadFallback()
	{
		while (reader.ReadToNextChild("Fallback"))
		{
			if (reader.GetLocalName() == "blipFill")
			{
				ReadBlipFill();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Serves nvPicPr: cNvPicPr goes to the picture-lock reader and cNvPr to the name, description
	/// and title reader.
	/// </summary>
	private void ReadNonVisualPictureProperties()
	{
		string name = null;
		while (reader.ReadToNextChild(""))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "cNvPicPr":
				ReadNonVisualPictureDrawingProperties();
				break;
			case "cNvPr":
				ReadNonVisualDrawingProperties();
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// preferRelativeResize goes to 827; picLocks is handed to DrawingElementReader together with
	/// the shape's property set.
	/// </summary>
	private void ReadNonVisualPictureDrawingProperties()
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "preferRelativeResize")
			{
				shape.SetShapeAttr(827, reader.GetBoolValue());
			}
		}
		while (reader.ReadToNextChild(""))
		{
			name = reader.GetLocalName();
			if (!(name == "extLst"))
			{
				if (name != "picLocks")
				{
					reader.Skip();
				}
				else
				{
					DrawingElementReader.ReadPictureLocks(reader, shape.ShapePr);
				}
			}
		}
	}

	/// <summary>
	/// descr and title are stored as given; name is stored only when StringUtils.HasText accepts
	/// it, so an empty name leaves any existing 896 value in place.
	/// </summary>
	private void ReadNonVisualDrawingProperties()
	{
		string elementName = null;
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "descr":
				shape.SetShapeAttr(897, reader.GetValue());
				break;
			case "title":
				shape.SetShapeAttr(4103, reader.GetValue());
				break;
			default:
				if (name == "name")
				{
					string shapeName = reader.GetValue();
					if (StringUtils.HasText(shapeName))
					{
						shape.SetShapeAttr(896, shapeName);
					}
				}
				break;
			}
		}
		// Returning to the element after its attributes lets its own local name serve as the
		// loop's end marker, so one method serves cNvPr under pic, wsp, groups, graphic frames and
		// locked canvases.
		reader.MoveToElement();
		elementName = reader.GetLocalName();
		while (reader.ReadToNextChild(elementName))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "hlinkHover":
				break;
			case "hlinkClick":
				break;
			default:
				if (!(name == "extLst"))
				{
					reader.Skip();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Only rotWithShape is kept from the attributes, under 442. stretch, blip and srcRect are
	/// read; tile and anything else are skipped.
	/// </summary>
	private void ReadBlipFill()
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			if (!(name == "dpi") && name == "rotWithShape")
			{
				shape.SetShapeAttr(442, reader.GetBoolValue());
			}
		}
		while (reader.ReadToNextChild("blipFill"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "stretch":
				ReadStretch();
				break;
			case "tile":
				reader.Skip();
				break;
			case "blip":
				ReadBlip();
				break;
			case "srcRect":
				ReadSourceRect();
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// embed becomes image bytes in one of two ways: in online worker or online XML mode, or when
	/// ConfigSettings asks for base64 images, the attribute itself is decoded as base64, and
	/// Convert.FromBase64String throws FormatException if it is not valid base64; otherwise the
	/// value is passed to partReader.GetImageData. isPicture picks 4102 or 4111 on both paths, and
	/// link goes through GetLinkTarget into 4104.
	/// </summary>
	private void ReadBlip()
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "cstate":
				break;
			case "embed":
				if (shape.IsOnlineWorker || shape.IsOnlineXml || ConfigSettings.GetInstance().UseBase64Images)
				{
					if (isPicture)
					{
						shape.SetShapeAttr(4102, Convert.FromBase64String(reader.GetValue()));
					}
					else
					{
						shape.SetShapeAttr(4111, Convert.FromBase64String(reader.GetValue()));
					}
				}
				else if (isPicture)
				{
					shape.SetShapeAttr(4102, partReader.GetImageData(reader.GetValue()));
				}
				else
				{
					shape.SetShapeAttr(4111, partReader.GetImageData(reader.GetValue()));
				}
				break;
			case "link":
				shape.SetShapeAttr(4104, partReader.GetLinkTarget(reader.GetValue()));
				break;
			}
		}
		// The six alpha effects share one handler and one key, 4202, so a later one replaces an
		// earlier amount.
		while (reader.ReadToNextChild("blip"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "alphaMod":
			case "alphaFloor":
			case "alphaModFix":
			case "alphaCeiling":
			case "alphaInv":
			case "alphaBiLevel":
				ReadAlphaAmount();
				break;
			case "duotone":
				ReadDuotone();
				break;
			case "grayscl":
				shape.SetShapeAttr(317, true);
				break;
			case "extLst":
				ReadBlipExtensions();
				break;
			case "lum":
				ReadLuminance();
				break;
			case "clrChange":
				ReadColorChange();
				break;
			case "biLevel":
				ReadBiLevel();
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	private void ReadAlphaAmount()
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "amt")
			{
				shape.SetShapeAttr(4202, reader.GetIntValue());
			}
			else
			{
				reader.SkipCurrent();
			}
		}
	}

	private void ReadBlipExtensions()
	{
		while (reader.ReadToNextChild("extLst"))
		{
			if (reader.GetLocalName() == "ext")
			{
				ReadBlipExtension();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// imgProps leads on to image effects. useLocalDpi is read only for its namespace: a14 is
	/// registered in the header/footer scope when the host is a HeaderFooterContext reporting
	/// IsHeaderFooter, and in the document scope otherwise.
	/// </summary>
	private void ReadBlipExtension()
	{
		string namespaceUri = null;
		string name = null;
		while (reader.ReadToNextChild("ext"))
		{
			name = reader.GetLocalName();
			if (!(name == "imgProps"))
			{
				if (!(name == "useLocalDpi"))
				{
					reader.Skip();
					continue;
				}
				namespaceUri = reader.GetNamespaceUri();
				bool isHeaderFooter = host is HeaderFooterContext headerFooter && headerFooter.IsHeaderFooter();
				if (isHeaderFooter)
				{
					shape.Document.DocxNameSpace.AddNamespace("headerfooter", "a14", namespaceUri);
				}
				else
				{
					shape.Document.DocxNameSpace.AddNamespace("document", "a14", namespaceUri);
				}
				NamespaceRegistry registry = new NamespaceRegistry();
				if (isHeaderFooter)
				{
					// ContainsKey is checked first, so a second useLocalDpi does not call Add for
					// a prefix that is already present.
					if (!registry.GetNamespaces()["headerfooter"].ContainsKey("a14"))
					{
						registry.GetNamespaces()["headerfooter"].Add("a14", namespaceUri);
					}
				}
				else if (!registry.GetNamespaces()["document"].ContainsKey("a14"))
				{
					registry.GetNamespaces()["document"].Add("a14", namespaceUri);
				}
				reader.Skip();
			}
			else
			{
				ReadImageProperties();
			}
		}
	}

	/// <summary>
	/// Registers a14 with the same scope choice as ReadBlipExtension, then reads each imgLayer.
	/// </summary>
	private void ReadImageProperties()
	{
		if (host is HeaderFooterContext && ((HeaderFooterContext)host).IsHeaderFooter())
		{
			shape.Document.DocxNameSpace.AddNamespace("headerfooter", "a14", reader.GetNamespaceUri());
		}
		else
		{
			shape.Document.DocxNameSpace.AddNamespace("document", "a14", reader.GetNamespaceUri());
		}
		while (reader.ReadToNextChild("imgProps"))
		{
			if (reader.GetLocalName() == "imgLayer")
			{
				ReadImageLayer();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadImageLayer()
	{
		while (reader.ReadToNextChild("imgLayer"))
		{
			if (reader.GetLocalName() == "imgEffect")
			{
				ReadImageEffect();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Three effect names have their own readers; any other child of imgEffect is treated as an
	/// artistic effect named by its local name.
	/// </summary>
	private void ReadImageEffect()
	{
		string name = null;
		while (reader.ReadToNextChild("imgEffect"))
		{
			name = reader.GetLocalName();
			if (!(name == "colorTemperature"))
			{
				if (!(name == "saturation"))
				{
					if (!(name == "brightnessContrast"))
					{
						ReadArtisticEffect(reader.GetLocalName());
					}
					else
					{
						ReadBrightnessContrast();
					}
				}
				else
				{
					ReadSaturation();
				}
			}
			else
			{
				ReadColorTemperature();
			}
		}
	}

	/// <summary>
	/// The effect type goes to 4184 first, then each known parameter is stored as an integer under
	/// its own key; no two parameters share a key.
	/// </summary>
	private void ReadArtisticEffect(string effectName)
	{
		string name = null;
		shape.SetShapeAttr(4184, DrawingValueParser.ParseArtisticEffect(effectName));
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "pencilSize":
				shape.SetShapeAttr(4187, reader.GetIntValue());
				break;
			case "grainSize":
				shape.SetShapeAttr(4194, reader.GetIntValue());
				break;
			case "radius":
				shape.SetShapeAttr(4188, reader.GetIntValue());
				break;
			case "trans":
				shape.SetShapeAttr(4185, reader.GetIntValue());
				break;
			case "size":
				shape.SetShapeAttr(4186, reader.GetIntValue());
				break;
			case "numberOfShades":
				shape.SetShapeAttr(4196, reader.GetIntValue());
				break;
			case "intensity":
				shape.SetShapeAttr(4192, reader.GetIntValue());
				break;
			case "crackSpacing":
				shape.SetShapeAttr(4190, reader.GetIntValue());
				break;
			case "scaling":
				shape.SetShapeAttr(4195, reader.GetIntValue());
				break;
			case "smoothness":
				shape.SetShapeAttr(4189, reader.GetIntValue());
				break;
			case "pressure":
				shape.SetShapeAttr(4191, reader.GetIntValue());
				break;
			case "gridSize":
				shape.SetShapeAttr(4193, reader.GetIntValue());
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// bright and contrast go through ParsePercentage and then the converter's brightness or
	/// contrast scale, into 4203 and 4204.
	/// </summary>
	private void ReadBrightnessContrast()
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "bright":
				shape.SetShapeAttr(4203, DrawingUnitConverter.ToBrightness(ParsePercentage(reader.GetValue())));
				break;
			case "contrast":
				shape.SetShapeAttr(4204, DrawingUnitConverter.ToContrast(ParsePercentage(reader.GetValue())));
				break;
			}
		}
	}

	private void ReadColorTemperature()
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "colorTemp")
			{
				shape.SetShapeAttr(4180, reader.GetIntValue());
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadSaturation()
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "sat")
			{
				shape.SetShapeAttr(4181, reader.GetIntValue());
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// 446 is set before the children are read, so a stretch with no fillRect still sets it.
	/// </summary>
	private void ReadStretch()
	{
		shape.SetShapeAttr(446, true);
		while (reader.ReadToNextChild("stretch"))
		{
			if (reader.GetLocalName() == "fillRect")
			{
				ReadFillRect();
			}
		}
	}

	/// <summary>
	/// Rectangle.IsEmpty is true only when X, Y, Width and Height are all zero, so an all-zero
	/// fillRect stores nothing. Right and Bottom are the Rectangle's computed X + Width and Y +
	/// Height.
	/// </summary>
	private void ReadFillRect()
	{
		Rectangle rectangle = DrawingElementReader.ReadRelativeRect(reader);
		if (!rectangle.IsEmpty)
		{
			shape.SetShapeAttr(401, rectangle.Left);
			shape.SetShapeAttr(402, rectangle.Top);
			shape.SetShapeAttr(403, rectangle.Right);
			shape.SetShapeAttr(404, rectangle.Bottom);
		}
	}

	/// <summary>
	/// 318 is set even when thresh is absent; thresh is parsed as a percentage by the reader,
	/// converted by ToThreshold and stored through SetShapeAttrValue.
	/// </summary>
	private void ReadBiLevel()
	{
		double threshold = 0.0;
		shape.SetShapeAttr(318, true);
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "thresh")
			{
				threshold = DrawingUnitConverter.ToThreshold(reader.ParsePercentValue(reader.GetValue()));
				shape.SetShapeAttrValue(4201, threshold);
			}
		}
	}

	/// <summary>
	/// useA is true unless the attribute says otherwise; both colors are resolved against the
	/// document theme.
	/// </summary>
	private void ReadColorChange()
	{
		bool useAlpha = true;
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "useA")
			{
				useAlpha = reader.GetBoolValue();
			}
		}
		Color fromColor = Color.Empty;
		Color toColor = Color.Empty;
		while (reader.ReadToNextChild("clrChange"))
		{
			string name = reader.GetLocalName();
			switch (name)
			{
			case "clrFrom":
				fromColor = DrawingElementReader.ReadColor(reader, shape.DocumentTheme);
				break;
			case "clrTo":
				toColor = DrawingElementReader.ReadColor(reader, shape.DocumentTheme);
				break;
			default:
				reader.Skip();
				break;
			}
		}
		// Only an alpha-only change is kept: both colors present, equal R, G and B, different A.
		// White at alpha 255 to white at alpha 0 stores white under 263; red to blue stores
		// nothing.
		if (useAlpha && !fromColor.IsEmpty && !toColor.IsEmpty && fromColor.R == toColor.R && fromColor.G == toColor.G && fromColor.B == toColor.B && fromColor.A != toColor.A)
		{
			shape.SetShapeAttr(263, fromColor);
		}
	}

	/// <summary>
	/// Same conversion as ReadBrightnessContrast, stored under 265 and 264.
	/// </summary>
	private void ReadLuminance()
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "bright":
				shape.SetShapeAttr(265, DrawingUnitConverter.ToBrightness(ParsePercentage(reader.GetValue())));
				break;
			case "contrast":
				shape.SetShapeAttr(264, DrawingUnitConverter.ToContrast(ParsePercentage(reader.GetValue())));
				break;
			}
		}
	}

	/// <summary>
	/// A value ending in % is scaled by 1000, so 50% gives 50000; a plain integer such as -20000 is
	/// returned unchanged; a value TryParse rejects, such as abc, gives 0.
	/// </summary>
	private int ParsePercentage(string value)
	{
		int result = 0;
		if (value.EndsWith("%"))
		{
			return int.Parse(value.Replace("%", "")) * 1000;
		}
		if (int.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
		{
			return int.Parse(value);
		}
		return 0;
	}

	/// <summary>
	/// Duotone colors are stored under 4179 as one ColorCollection.
	/// </summary>
	private void ReadDuotone()
	{
		ReadColorList("duotone", shape.ShapePr, 4179);
	}

	/// <summary>
	/// Same empty-rectangle rule as ReadFillRect; each edge is converted by FixedToFraction, and
	/// the keys run 258, 256, 259, 257 for left, top, right, bottom.
	/// </summary>
	private void ReadSourceRect()
	{
		Rectangle rectangle = DrawingElementReader.ReadRelativeRect(reader);
		if (!rectangle.IsEmpty)
		{
			shape.SetShapeAttr(258, DrawingUnitConverter.FixedToFraction(rectangle.Left));
			shape.SetShapeAttr(256, DrawingUnitConverter.FixedToFraction(rectangle.Top));
			shape.SetShapeAttr(259, DrawingUnitConverter.FixedToFraction(rectangle.Right));
			shape.SetShapeAttr(257, DrawingUnitConverter.FixedToFraction(rectangle.Bottom));
		}
	}

	/// <summary>
	/// Uses an explicit loop instead of while (ReadToNextChild) because custGeom is read with
	/// ReadOuterXml.
	/// </summary>
	private void ReadShapeProperties(string elementName)
	{
		bool readAhead = false;
		string geometryXml = null;
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "bwMode")
			{
				shape.SetShapeAttr(772, DrawingValueParser.ParseBlackWhiteMode(reader.GetValue()));
			}
		}
		readAhead = false;
		// The first child is fetched once here; the loop then runs until the current node carries
		// the element's own name.
		reader.ReadToNextChild(elementName);
		while (reader.GetLocalName() != elementName)
		{
			readAhead = false;
			name = reader.GetLocalName();
			switch (name)
			{
			case "blipFill":
				ReadBlipFill();
				break;
			case "solidFill":
				ReadColorInto("solidFill", 6015);
				break;
			case "effectLst":
				ReadEffectList();
				break;
			case "custGeom":
				// ReadOuterXml consumes the whole custGeom, whose markup is stored raw under 4199
				// with the type set to CustomShape; readAhead stops the bottom of the loop from
				// advancing again, so the node ReadOuterXml ended on is examined next.
				geometryXml = reader.ReadOuterXml();
				shape.SetShapeAttr(4199, geometryXml);
				shape.SetShapeAttr(4155, WelriTec.Documents.ShapeType.CustomShape);
				readAhead = true;
				break;
			case "sp3d":
				ReadShape3D();
				break;
			case "extLst":
				reader.SkipCurrent();
				break;
			case "prstGeom":
				ReadPresetGeometry();
				break;
			case "noFill":
				shape.SetShapeAttr(443, false);
				break;
			case "ln":
				ReadLine();
				break;
			case "gradFill":
				ReadGradientFill();
				break;
			case "pattFill":
				ReadPatternFill();
				break;
			case "xfrm":
				ReadTransform();
				break;
			case "scene3d":
				ReadScene3D();
				break;
			default:
				reader.Skip();
				break;
			}
			// For every other child the next one is fetched here, and the loop ends when there is
			// none.
			if (!readAhead && !reader.ReadToNextChild(elementName))
			{
				break;
			}
		}
	}

	/// <summary>
	/// A rect preset writes nothing, leaving the type for ReadTextBox to change. Other presets
	/// replace the type under 4155, except on an Image shape, where the preset goes under 6011 and
	/// the shape stays an image.
	/// </summary>
	private void ReadPresetGeometry()
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "prst")
			{
				WelriTec.Documents.ShapeType shapeType = DrawingValueParser.ParseShapeType(reader.GetValue());
				if (shapeType != WelriTec.Documents.ShapeType.Rectangle)
				{
					if (shape.ShapePr.GetShapeType() == WelriTec.Documents.ShapeType.Image)
					{
						shape.SetShapeAttr(6011, DrawingValueParser.ParseShapeType(reader.GetValue()));
					}
					else
					{
						shape.SetShapeAttr(4155, shapeType);
					}
				}
			}
			else
			{
				reader.Skip();
			}
		}
		while (reader.ReadToNextChild("prstGeom"))
		{
			if (reader.GetLocalName() == "avLst")
			{
				// Adjust guides are kept as name and formula strings, unevaluated, in document
				// order under 6030; an empty avLst stores an empty list.
				List<ShapeGuide> list = new List<ShapeGuide>();
				while (reader.ReadToNextChild(""))
				{
					if (reader.GetLocalName() == "gd")
					{
						ShapeGuide guide = new ShapeGuide();
						while (reader.MoveToNextAttribute())
						{
							string name = reader.GetLocalName();
							switch (name)
							{
							case "name":
								guide.SetAttr(1, reader.GetValue());
								break;
							case "fmla":
								guide.SetAttr(2, reader.GetValue());
								break;
							default:
								reader.Skip();
								break;
							}
						}
						list.Add(guide);
					}
					else
					{
						reader.Skip();
					}
				}
				shape.SetShapeAttr(6030, list);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadSoftEdge()
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "rad")
			{
				shape.SetShapeAttr(643, reader.GetIntValue());
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// rad is read before ReadColorInto, which moves into the glow's children for the color under
	/// 4178.
	/// </summary>
	private void ReadGlow()
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "rad")
			{
				shape.SetShapeAttr(4177, reader.GetIntValue());
			}
			else
			{
				reader.Skip();
			}
		}
		ReadColorInto("glow", 4178);
	}

	/// <summary>
	/// Depth, extrusion height and contour width are stored as integers and the material goes
	/// through the parser; bevels and the extrusion and contour colors come from children.
	/// </summary>
	private void ReadShape3D()
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "z":
				shape.SetShapeAttr(4163, reader.GetIntValue());
				break;
			case "extrusionH":
				shape.SetShapeAttr(4169, reader.GetIntValue());
				break;
			case "contourW":
				shape.SetShapeAttr(4171, reader.GetIntValue());
				break;
			case "prstMaterial":
				shape.SetShapeAttr(4172, DrawingValueParser.ParseMaterial(reader.GetValue()));
				break;
			}
		}
		while (reader.ReadToNextChild("sp3d"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "bevelT":
				ReadTopBevel();
				break;
			case "bevelB":
				ReadBottomBevel();
				break;
			case "extrusionClr":
				ReadColorInto("extrusionClr", 4200);
				break;
			case "contourClr":
				ReadColorInto("contourClr", 4170);
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Each color child gets its own ColorFormat in the collection, in document order; the
	/// collection is stored under attributeKey even when it is empty.
	/// </summary>
	private void ReadColorList(string elementName, WelriTec.Formatting.FormatBase format, int attributeKey)
	{
		ColorCollection colors = new ColorCollection();
		while (reader.ReadToNextChild(elementName))
		{
			string name = reader.GetLocalName();
			switch (name)
			{
			case "srgbClr":
			{
				ColorFormat rgbColor = new ColorFormat();
				ReadRgbColor(reader, rgbColor);
				colors.Add(rgbColor);
				break;
			}
			case "schemeClr":
			{
				ColorFormat schemeColor = new ColorFormat();
				ReadSchemeColor(reader, schemeColor, shape);
				colors.Add(schemeColor);
				break;
			}
			case "prstClr":
			{
				ColorFormat presetColor = new ColorFormat();
				ReadPresetColor(reader, presetColor, shape);
				colors.Add(presetColor);
				break;
			}
			default:
				reader.Skip();
				break;
			}
		}
		shape.SetShapeAttr(attributeKey, colors);
	}

	/// <summary>
	/// Returns a new ColorFormat. When the element has more than one color child, each is read into
	/// the same object, so later values replace earlier ones key by key.
	/// </summary>
	private ColorFormat ReadColor(string elementName)
	{
		ColorFormat color = new ColorFormat();
		while (reader.ReadToNextChild(elementName))
		{
			string name = reader.GetLocalName();
			switch (name)
			{
			case "srgbClr":
				ReadRgbColor(reader, color);
				break;
			case "prstClr":
				ReadPresetColor(reader, color, shape);
				break;
			case "schemeClr":
				ReadSchemeColor(reader, color, shape);
				break;
			default:
				reader.Skip();
				break;
			}
		}
		return color;
	}

	/// <summary>
	/// Unlike ReadColor it allocates nothing and never calls SetShapeAttr: it fills in place the
	/// object GetShapeAttr returns, so the key must already hold a ColorFormat.
	/// </summary>
	private void ReadColorInto(string elementName, int attributeKey)
	{
		ColorFormat color = (ColorFormat)shape.GetShapeAttr(attributeKey);
		while (reader.ReadToNextChild(elementName))
		{
			string name = reader.GetLocalName();
			switch (name)
			{
			case "srgbClr":
				ReadRgbColor(reader, color);
				break;
			case "schemeClr":
				ReadSchemeColor(reader, color, shape);
				break;
			case "prstClr":
				ReadPresetColor(reader, color, shape);
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Marks the color Preset and stores the name under 1. A name ParsePresetColor knows gives that
	/// color; otherwise the name is looked up among the theme colors, and Color.Empty is stored
	/// when neither has it. Modifier children follow through ReadColorTransforms.
	/// </summary>
	private void ReadPresetColor(IShapeRegistry source, ColorFormat color, WelriTec.Fields.ShapeObject owner)
	{
		string value = null;
		Color presetColor = Color.Empty;
		ThemeColors theme = null;
		color.SetAttr(2, ColorType.Preset);
		while (source.MoveToNextAttribute())
		{
			if (source.GetLocalName() == "val")
			{
				value = source.GetValue();
				color.SetAttr(1, value);
				presetColor = DrawingValueParser.ParsePresetColor(value);
				if (!(presetColor != Color.Empty))
				{
					theme = owner.DocumentTheme;
					if (theme != null && theme.GetColors().ContainsKey(value))
					{
						color.SetAttr(0, theme.GetColors()[value].ToColor());
					}
					else
					{
						color.SetAttr(0, Color.Empty);
					}
				}
				else
				{
					color.SetAttr(0, presetColor);
				}
			}
			else
			{
				source.Skip();
			}
		}
		ReadColorTransforms(source, "", color);
	}

	/// <summary>
	/// The scheme name goes to 1 and, when the theme defines that name, its color to 0. In online
	/// worker mode a color that still has no value under 0 gets Color.Gray.
	/// </summary>
	private void ReadSchemeColor(IShapeRegistry source, ColorFormat color, WelriTec.Fields.ShapeObject owner)
	{
		string value = null;
		ThemeColors theme = null;
		color.SetAttr(2, ColorType.Scheme);
		while (source.MoveToNextAttribute())
		{
			if (source.GetLocalName() == "val")
			{
				value = source.GetValue();
				theme = owner.DocumentTheme;
				color.SetAttr(1, value);
				if (theme != null && theme.GetColors().ContainsKey(value))
				{
					color.SetAttr(0, theme.GetColors()[value].ToColor());
				}
				if (owner.IsOnlineWorker && !color.HasKey(0))
				{
					color.SetAttr(0, Color.Gray);
				}
			}
			else
			{
				source.Skip();
			}
		}
		ReadColorTransforms(source, "", color);
	}

	/// <summary>
	/// val is parsed as hex by ColorParser before the modifier children are read.
	/// </summary>
	private void ReadRgbColor(IShapeRegistry source, ColorFormat color)
	{
		color.SetAttr(2, ColorType.Rgb);
		while (source.MoveToNextAttribute())
		{
			if (source.GetLocalName() == "val")
			{
				color.SetAttr(0, ColorParser.ParseHex(source.GetValue()));
			}
			else
			{
				source.Skip();
			}
		}
		ReadColorTransforms(source, "", color);
	}

	/// <summary>
	/// Each modifier's integer val goes to its own ColorFormat key, for example alpha to 3 and
	/// lumMod to 11; a repeated modifier keeps only its last value, and unknown ones are skipped.
	/// </summary>
	private void ReadColorTransforms(IShapeRegistry source, string elementName, ColorFormat color)
	{
		string name = null;
		while (source.ReadToNextChild(elementName))
		{
			name = source.GetLocalName();
			switch (name)
			{
			case "redMod":
				color.SetAttr(7, ReadValAttribute(source));
				break;
			case "redOff":
				color.SetAttr(8, ReadValAttribute(source));
				break;
			case "alpha":
				color.SetAttr(3, ReadValAttribute(source));
				break;
			case "tint":
				color.SetAttr(4, ReadValAttribute(source));
				break;
			case "lumMod":
				color.SetAttr(11, ReadValAttribute(source));
				break;
			case "shade":
				color.SetAttr(10, ReadValAttribute(source));
				break;
			case "lumOff":
				color.SetAttr(12, ReadValAttribute(source));
				break;
			case "satOff":
				color.SetAttr(5, ReadValAttribute(source));
				break;
			case "satMod":
				color.SetAttr(6, ReadValAttribute(source));
				break;
			case "gamma":
				color.SetAttr(9, ReadValAttribute(source));
				break;
			default:
				source.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Returns 0 when the element has no val attribute.
	/// </summary>
	private int ReadValAttribute(IShapeRegistry source)
	{
		int result = 0;
		while (source.MoveToNextAttribute())
		{
			if (source.GetLocalName() == "val")
			{
				result = source.GetIntValue();
			}
		}
		return result;
	}

	/// <summary>
	/// Circle is stored before the attributes, so a bevelT without prst still gets Circle; w and h
	/// go to 4165 and 4166.
	/// </summary>
	private void ReadTopBevel()
	{
		string name = null;
		shape.SetShapeAttr(4182, BevelPreset.Circle);
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "w":
				shape.SetShapeAttr(4165, reader.GetIntValue());
				break;
			case "h":
				shape.SetShapeAttr(4166, reader.GetIntValue());
				break;
			case "prst":
				shape.SetShapeAttr(4182, DrawingValueParser.ParseBevelType(reader.GetValue()));
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Same as ReadTopBevel with keys 4183, 4167 and 4168.
	/// </summary>
	private void ReadBottomBevel()
	{
		string name = null;
		shape.SetShapeAttr(4183, BevelPreset.Circle);
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "w":
				shape.SetShapeAttr(4167, reader.GetIntValue());
				break;
			case "h":
				shape.SetShapeAttr(4168, reader.GetIntValue());
				break;
			case "prst":
				shape.SetShapeAttr(4183, DrawingValueParser.ParseBevelType(reader.GetValue()));
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	private void ReadScene3D()
	{
		string name = null;
		while (reader.ReadToNextChild("scene3d"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "camera":
				ReadCamera();
				break;
			case "lightRig":
				ReadLightRig();
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// rig goes to 4173 and a rot child to 4174-4176 through ReadRotation.
	/// </summary>
	private void ReadLightRig()
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "rig")
			{
				shape.SetShapeAttr(4173, DrawingValueParser.ParseLightRig(reader.GetValue()));
			}
			else
			{
				reader.Skip();
			}
		}
		while (reader.ReadToNextChild("lightRig"))
		{
			if (reader.GetLocalName() == "rot")
			{
				ReadRotation(4174, 4175, 4176);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// prst and fov are stored, then a rot child is read into 715, 716 and 717.
	/// </summary>
	private void ReadCamera()
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "prst":
				shape.SetShapeAttr(4164, DrawingValueParser.ParseCameraPreset(reader.GetValue()));
				break;
			case "fov":
				shape.SetShapeAttr(4162, reader.GetIntValue());
				break;
			default:
				reader.Skip();
				break;
			}
		}
		while (reader.ReadToNextChild("camera"))
		{
			if (reader.GetLocalName() == "rot")
			{
				ReadRotation(715, 716, 717);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Callers pass the three keys, so one reader serves both camera and light rig; each of lon,
	/// lat and rev is stored as an integer only when present.
	/// </summary>
	private void ReadRotation(int longitudeKey, int latitudeKey, int revolutionKey)
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "lon":
				shape.SetShapeAttr(longitudeKey, reader.GetIntValue());
				break;
			case "lat":
				shape.SetShapeAttr(latitudeKey, reader.GetIntValue());
				break;
			case "rev":
				shape.SetShapeAttr(revolutionKey, reader.GetIntValue());
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Outer and inner shadows share every shadow key and differ only in 574, true for outer and
	/// false for inner; when both are present, the later one sets 574 and replaces each value it
	/// carries.
	/// </summary>
	private void ReadEffectList()
	{
		string name = null;
		while (reader.ReadToNextChild("effectLst"))
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "outerShdw":
				shape.SetShapeAttr(574, true);
				ReadShadow("outerShdw");
				break;
			case "reflection":
				shape.SetShapeAttr(6000, true);
				ReadReflection();
				break;
			case "innerShdw":
				shape.SetShapeAttr(574, false);
				ReadShadow("innerShdw");
				break;
			case "glow":
				ReadGlow();
				break;
			case "softEdge":
				ReadSoftEdge();
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Numeric attributes are stored as integers except blurRad, which is kept as its raw string
	/// under 6018; algn shares 5531 with reflection. The color is read last, from the shadow's
	/// children, into 6010.
	/// </summary>
	private void ReadShadow(string elementName)
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "dist":
				shape.SetShapeAttr(527, reader.GetIntValue());
				break;
			case "kx":
				shape.SetShapeAttr(525, reader.GetIntValue());
				break;
			case "sx":
				shape.SetShapeAttr(521, reader.GetIntValue());
				break;
			case "ky":
				shape.SetShapeAttr(526, reader.GetIntValue());
				break;
			case "sy":
				shape.SetShapeAttr(524, reader.GetIntValue());
				break;
			case "rotWithShape":
				shape.SetShapeAttr(575, reader.GetBoolValue());
				break;
			case "dir":
				shape.SetShapeAttr(515, reader.GetIntValue());
				break;
			case "blurRad":
				shape.SetShapeAttr(6018, reader.GetValue());
				break;
			case "algn":
				shape.SetShapeAttr(5531, DrawingValueParser.ParseRectAlignment(reader.GetValue()));
				break;
			default:
				reader.Skip();
				break;
			}
		}
		ReadColorInto(elementName, 6010);
	}

	/// <summary>
	/// Every attribute except algn is stored as its raw string, unparsed; algn shares 5531 with the
	/// shadows.
	/// </summary>
	private void ReadReflection()
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "dist":
				shape.SetShapeAttr(6003, reader.GetValue());
				break;
			case "sy":
				shape.SetShapeAttr(6009, reader.GetValue());
				break;
			case "rotWithShape":
				shape.SetShapeAttr(6008, reader.GetValue());
				break;
			case "stA":
				shape.SetShapeAttr(6001, reader.GetValue());
				break;
			case "endPos":
				shape.SetShapeAttr(6004, reader.GetValue());
				break;
			case "endA":
				shape.SetShapeAttr(6002, reader.GetValue());
				break;
			case "dir":
				shape.SetShapeAttr(6007, reader.GetValue());
				break;
			case "blurRad":
				shape.SetShapeAttr(6005, reader.GetValue());
				break;
			case "algn":
				shape.SetShapeAttr(5531, DrawingValueParser.ParseRectAlignment(reader.GetValue()));
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// rot is converted by AngleConverter.FromDrawingAngle into key 4. flipH and flipV are
	/// combined, so both give Horizontal | Vertical, and nothing is stored when neither is true,
	/// which leaves any earlier flip value.
	/// </summary>
	private void ReadTransform()
	{
		FlipMode flipMode = FlipMode.None;
		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetLocalName();
			switch (name)
			{
			case "rot":
				shape.SetShapeAttr(4, AngleConverter.FromDrawingAngle(reader.GetIntValue()));
				break;
			case "flipH":
				if (reader.GetBoolValue())
				{
					flipMode |= FlipMode.Horizontal;
				}
				break;
			case "flipV":
				if (reader.GetBoolValue())
				{
					flipMode |= FlipMode.Vertical;
				}
				break;
			}
		}
		if (flipMode != 0)
		{
			shape.SetShapeAttr(4096, flipMode);
		}
		while (reader.ReadToNextChild("xfrm"))
		{
			string childName = reader.GetLocalName();
			switch (childName)
			{
			// off and ext go to 4129-4132 as doubles.
			case "off":
			{
				Point offset = DrawingElementReader.ReadPoint(reader);
				shape.ShapePr.SetAttr(4129, (double)offset.X);
				shape.ShapePr.SetAttr(4130, (double)offset.Y);
				break;
			}
			case "ext":
			{
				Size extent = DrawingElementReader.ReadSize(reader);
				shape.ShapePr.SetAttr(4131, (double)extent.Width);
				shape.ShapePr.SetAttr(4132, (double)extent.Height);
				break;
			}
			// chOff and chExt, the child coordinate space, are stored only for a ShapeGroup, as
			// plain integers.
			case "chOff":
				if (shape is WelriTec.Fields.ShapeGroup)
				{
					Point location = DrawingElementReader.ReadPoint(reader);
					shape.ShapePr.SetAttr(4125, location.X);
					shape.ShapePr.SetAttr(4126, location.Y);
				}
				break;
			case "chExt":
				if (shape is WelriTec.Fields.ShapeGroup)
				{
					Size childSize = DrawingElementReader.ReadSize(reader);
					shape.ShapePr.SetAttr(4127, childSize.Width);
					shape.ShapePr.SetAttr(4128, childSize.Height);
				}
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// 511 is cleared on entry. A Borders object over ShapePr collects width and style so the four
	/// border keys can be filled at the end.
	/// </summary>
	private void ReadLine()
	{
		shape.SetShapeAttr(511, false);
		WelriTec.Documents.Borders borders = new WelriTec.Documents.Borders(shape.ShapePr, 5500);
		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetLocalName();
			switch (name)
			{
			case "align":
			case "algn":
				shape.SetShapeAttr(505, DrawingValueParser.ParseLineAlignment(reader.GetValue()));
				break;
			case "cap":
				shape.SetShapeAttr(471, DrawingValueParser.ParseLineCap(reader.GetValue()));
				break;
			case "cmpd":
			{
				WelriTec.Documents.ShapeLineStyle shapeLineStyle = DrawingValueParser.ParseCompoundLineStyle(reader.GetValue());
				shape.SetShapeAttr(461, shapeLineStyle);
				break;
			}
			case "w":
			{
				int width = reader.GetIntValue();
				shape.SetShapeAttr(459, width);
				// w is in EMUs, 12700 per point: w 12700 gives 1 pt and w 9525 gives 0.75 pt. The
				// raw integer is also kept under 459.
				borders.LineWidth = (float)width / 12700f;
				break;
			}
			}
		}
		while (reader.ReadToNextChild("ln"))
		{
			string childName = reader.GetLocalName();
			switch (childName)
			{
			case "miter":
				ReadMiterJoin();
				break;
			// After the line color is filled into 6050, the value under 448 is copied to the four
			// keys 923-926.
			case "solidFill":
			{
				ReadColorInto("solidFill", 6050);
				Color lineColor = (Color)shape.GetShapeAttr(448);
				shape.SetShapeAttr(923, lineColor);
				shape.SetShapeAttr(926, lineColor);
				shape.SetShapeAttr(924, lineColor);
				shape.SetShapeAttr(925, lineColor);
				break;
			}
			case "headEnd":
				ReadLineEnd(464, 467, 466);
				break;
			case "noFill":
				// noFill also sets the border to None, unless a later prstDash or a cmpd attribute
				// sets another style.
				shape.SetShapeAttr(508, false);
				borders.BorderType = WelriTec.Documents.BorderStyle.None;
				break;
			case "round":
				shape.SetShapeAttr(470, ImageKind.Value2);
				break;
			case "prstDash":
			{
				WelriTec.LineDashing lineDashing = DrawingValueParser.ParseDashStyle(reader.GetValAttribute());
				shape.SetShapeAttr(462, lineDashing);
				// Dashing values not listed, such as solid, leave the border type unchanged.
				switch (lineDashing)
				{
				case WelriTec.LineDashing.Dot:
				case WelriTec.LineDashing.DotGEL:
					borders.BorderType = WelriTec.Documents.BorderStyle.Dot;
					break;
				case WelriTec.LineDashing.Dash:
				case WelriTec.LineDashing.DashGEL:
				case WelriTec.LineDashing.LongDashGEL:
					borders.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
					break;
				case WelriTec.LineDashing.DashDot:
				case WelriTec.LineDashing.LongDashDotGEL:
					borders.BorderType = WelriTec.Documents.BorderStyle.DotDash;
					break;
				case WelriTec.LineDashing.DashDotDot:
				case WelriTec.LineDashing.LongDashDotDotGEL:
					borders.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
					break;
				}
				break;
			}
			case "bevel":
				shape.SetShapeAttr(470, ImageKind.Value0);
				break;
			case "tailEnd":
				ReadLineEnd(465, 469, 468);
				break;
			default:
				reader.Skip();
				break;
			}
		}
		// A cmpd attribute overrides any border type chosen above, combining the compound style
		// with the dashing under 462. The border sides are copied to 4106-4109 only when the
		// Borders object is no longer default.
		if (shape.HasShapeAttr(461))
		{
			borders.BorderType = BorderStyleConverter.ToBorderStyle((WelriTec.Documents.ShapeLineStyle)shape.GetShapeAttr(461), (WelriTec.LineDashing)shape.GetShapeAttr(462));
		}
		if (!borders.IsDefault)
		{
			shape.SetShapeAttr(4108, borders.Bottom);
			shape.SetShapeAttr(4107, borders.Left);
			shape.SetShapeAttr(4109, borders.Right);
			shape.SetShapeAttr(4106, borders.Top);
		}
	}

	/// <summary>
	/// Sets the join to Value1 (round uses Value2 and bevel Value0) and converts lim with
	/// FixedToFraction into 460.
	/// </summary>
	private void ReadMiterJoin()
	{
		shape.SetShapeAttr(470, ImageKind.Value1);
		while (reader.MoveToNextAttribute())
		{
			if (reader.GetLocalName() == "lim")
			{
				shape.SetShapeAttr(460, DrawingUnitConverter.FixedToFraction(reader.GetIntValue()));
			}
		}
	}

	/// <summary>
	/// headEnd and tailEnd share this reader with different keys; type, len and w each go through
	/// their own parser.
	/// </summary>
	private void ReadLineEnd(int typeKey, int lengthKey, int widthKey)
	{
		string name = null;
		while (reader.MoveToNextAttribute())
		{
			name = reader.GetLocalName();
			switch (name)
			{
			case "type":
				shape.SetShapeAttr(typeKey, DrawingValueParser.ParseArrowType(reader.GetValue()));
				break;
			case "len":
				shape.SetShapeAttr(lengthKey, DrawingValueParser.ParseArrowLength(reader.GetValue()));
				break;
			case "w":
				shape.SetShapeAttr(widthKey, DrawingValueParser.ParseArrowWidth(reader.GetValue()));
				break;
			}
		}
	}
}
