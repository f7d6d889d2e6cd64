/*
 * Turns document shapes into OpenDocument drawing markup in two passes. VisitShape opens a shape's
 * element and writes its content, and VisitShapeWithText later closes whatever VisitShape opened,
 * so both methods test groups, lines, connectors, empty rectangles, ellipses, custom shapes and
 * frames in the same order. Shapes that IsRenderedAsImage accepts get no markup here, and no shape
 * gets any during the MathML stage. Simplified output goes to OpenDocumentWriter, and the
 * StrokeDashForHeadersFooters stage only registers stroke dash and arrow styles. The converter
 * given to the constructor is shared with every helper writer and supplies the current writer,
 * stage and style collections.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;
using FlipOrientation = WelriTec.Core.DataStreamParser.Escher.FlipOrientation;
using ShapeType = WelriTec.Fields.Shape.ShapeType;

internal class ShapeTransformer
{
	private readonly DocumentConverter converter;

	private readonly ParagraphConverter paragraphConverter;

	private readonly OpenDocumentWriter documentWriter;

	private readonly ImageWriter imageWriter;

	private readonly ShapeImageWriter shapeImageWriter;

	/// <summary>
	/// Every helper is built on the same converter, so all of them write through one writer and one
	/// set of style collections.
	/// </summary>
	internal ShapeTransformer(DocumentConverter documentConverter)
	{
		converter = documentConverter;
		paragraphConverter = new ParagraphConverter(converter);
		documentWriter = new OpenDocumentWriter(converter);
		imageWriter = new ImageWriter(converter);
		shapeImageWriter = new ShapeImageWriter(converter);
	}

	/// <summary>
	/// Start-of-shape visit. The order of the early returns matters: the MathML check comes first,
	/// and a text path counts as written even for shapes that would otherwise be rendered as
	/// images. Elements opened by WriteLine, WriteRectangle, WriteFrame, WriteGroupFrame and the
	/// optional link wrapper stay open until VisitShapeWithText closes them.
	/// </summary>
	internal VisitorAction VisitShape(ShapeBase shape)
	{
		if (converter.GetWritingStage() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		// A text path is written as one complete element, so the caller is told to skip the
		// shape's children.
		if (TryWriteTextPath(shape))
		{
			return VisitorAction.SkipThisElement;
		}
		if (IsRenderedAsImage(shape))
		{
			return VisitorAction.Continue;
		}
		// The inline and drawn tests are independent. A shape that passes both is written twice,
		// once with true and once with false.
		if (converter.IsSimplifiedOutput())
		{
			if (IsInlineContentShape(shape))
			{
				documentWriter.WriteShape(shape, true);
			}
			if (IsDrawnShape(shape))
			{
				documentWriter.WriteShape(shape, false);
			}
			WriteWordArtParagraphs(shape);
			return VisitorAction.Continue;
		}
		// In this stage no element is written. Only the styles that later markup refers to are
		// registered.
		if (converter.GetWritingStage() == OpenDocumentWritingStage.StrokeDashForHeadersFooters)
		{
			WriteStrokeStyles(shape);
			WriteWordArtParagraphs(shape);
			return VisitorAction.Continue;
		}
		ElementWriter writer = converter.GetWriter();
		if (IsInlineContentShape(shape))
		{
			paragraphConverter.WriteBookmarkPair();
		}
		// This chain must match the one in VisitShapeWithText, because each branch opens exactly
		// one element there that the end visit closes.
		if (shape is ShapeGroup)
		{
			WriteGroupFrame(shape);
		}
		else if (shape.ShapeType == ShapeType.Line)
		{
			WriteLine((ShapeObject)shape, BookmarkStart.b("", 11));
		}
		else if (IsConnectorType(shape.ShapeType))
		{
			WriteLine((ShapeObject)shape, BookmarkStart.b("", 11));
		}
		else if (IsEmptyRectangle(shape))
		{
			WriteRectangle((ShapeObject)shape, BookmarkStart.b("", 11));
		}
		else if (shape.ShapeType == ShapeType.Ellipse)
		{
			WriteRectangle((ShapeObject)shape, BookmarkStart.b("", 11));
		}
		else if (IsCustomShape(shape))
		{
			WriteCustomShape((ShapeObject)shape);
		}
		else if (ShouldWriteFrame(shape))
		{
			// A link wrapper is opened only for shapes with an HRef that are not inside a
			// ShapeGroup. The end visit tests the same condition to close it.
			if (Utilities2.HasText(shape.HRef) && !(shape.ParentObject is ShapeGroup))
			{
				writer.WriteStartElement(BookmarkStart.b("", 11));
				writer.WriteAttribute(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
				writer.WriteAttribute(BookmarkStart.b("", 11), shape.HRef);
				writer.WriteAttributeIfNotEmpty(BookmarkStart.b("", 11), shape.Target);
			}
			WriteFrame(shape, BookmarkStart.b("", 11));
		}
		// The text box element opened here is closed by CloseElement at the start of
		// VisitShapeWithText.
		if (shape is TextBox)
		{
			writer.OpenElement(BookmarkStart.b("", 11));
			// The extra value is written only when property 4132 is absent from the shape
			// properties.
			if (shape.ShapePr.GetProperty(4132) == null)
			{
				writer.WriteElementValue(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
			}
		}
		ShapeObject shapeObject = shape as ShapeObject;
		if (shapeObject != null)
		{
			// OLE shapes take precedence over the image path, even when they also hold image
			// bytes.
			if (shapeObject.IsOle)
			{
				shapeImageWriter.WriteShape(shapeObject);
			}
			else if (shapeObject.IsImage || shapeObject.HasImageBytes)
			{
				imageWriter.WriteImage(BookmarkStart.b("", 11), shapeObject);
			}
		}
		WriteWordArtParagraphs(shape);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Writes the shape as a single self-closed text element. It only does so when the shape is a
	/// ShapeObject, the output is not simplified, the stage is not the stroke-dash stage, property
	/// 952 is present and true, and ScriptType equals the expected fixed string. Otherwise it
	/// returns false and writes nothing.
	/// </summary>
	private bool TryWriteTextPath(ShapeBase shape)
	{
		if (!(shape is ShapeObject))
		{
			return false;
		}
		if (converter.IsSimplifiedOutput())
		{
			return false;
		}
		if (converter.GetWritingStage() == OpenDocumentWritingStage.StrokeDashForHeadersFooters)
		{
			return false;
		}
		ShapeObject shapeObject = (ShapeObject)shape;
		object textPathOn = shape.ShapePr.GetProperty(952);
		if (textPathOn == null || !(bool)textPathOn)
		{
			return false;
		}
		if (!(shapeObject.ScriptType == BookmarkStart.b("", 6)))
		{
			return false;
		}
		ElementWriter writer = converter.GetWriter();
		writer.WriteStartElement(BookmarkStart.b("", 6));
		writer.WriteAttributeIfNotEmpty(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		writer.WriteString(shapeObject.ScriptText);
		writer.WriteEndElement(BookmarkStart.b("", 6));
		return true;
	}

	/// <summary>
	/// Runs only for custom shapes whose WordArt is on and has text. Each line of that text becomes
	/// a temporary Paragraph owned by the shape and is visited by the converter, so it passes
	/// through normal paragraph output. For example, "A\nB" gives two paragraphs, and "A\n" gives
	/// "A" plus an empty paragraph.
	/// </summary>
	private void WriteWordArtParagraphs(ShapeBase shape)
	{
		if (!(shape is ShapeObject) || !IsCustomShape(shape))
		{
			return;
		}
		ShapeObject shapeObject = (ShapeObject)shape;
		if (!shapeObject.WordArt.On || !Utilities2.HasText(shapeObject.WordArt.Text))
		{
			return;
		}
		string[] array = shapeObject.WordArt.Text.Split('\n');
		foreach (string s in array)
		{
			Paragraph paragraph = new Paragraph(converter.GetDocument());
			((OwnerHolder)paragraph).SetOwner(shapeObject);
			paragraph.ChildObjects.Add(new TextRange((IDocument)converter.GetDocument(), s, new CharacterFormat()));
			paragraph.Accept(converter);
		}
	}

	/// <summary>
	/// The in-shape-text flag set here stays on until the custom-shape branch of VisitShapeWithText
	/// clears it. ShapeTextBuilder then writes the shape's text inside the frame opened just
	/// before.
	/// </summary>
	private void WriteCustomShape(ShapeObject shape)
	{
		converter.SetInShapeText(true);
		WriteFrame(shape, BookmarkStart.b("", 11));
		new ShapeTextBuilder(converter).Build(shape);
	}

	/// <summary>
	/// Decides whether this class leaves the shape to the image path. An empty group returns true,
	/// and so does a group whose ShapeBase children all return true. Children that are not
	/// ShapeBase are ignored. A group with at least one non-image child falls through to the checks
	/// that apply to every shape.
	/// </summary>
	private bool IsRenderedAsImage(ShapeBase shape)
	{
		if (shape is ShapeGroup)
		{
			if (shape.ChildObjects.Count == 0)
			{
				return true;
			}
			bool allChildrenRendered = true;
			foreach (DocumentObject childObject in shape.ChildObjects)
			{
				if (childObject is ShapeBase && !IsRenderedAsImage(childObject as ShapeBase))
				{
					allChildrenRendered = false;
					break;
				}
			}
			if (allChildrenRendered)
			{
				return true;
			}
		}
		if (shape is ShapeObject && RequiresImageFallback((ShapeObject)shape))
		{
			return true;
		}
		if (converter.RenderAllShapesAsImages())
		{
			return true;
		}
		// The comment test is computed here but only applied after the non-native check, so that
		// check can return true first.
		bool inComment = shape.Owner != null && shape.GetAncestor(DocumentObjectType.Comment) != null;
		if (!DocumentConverter.IsNativeObject(shape) && converter.RenderShapesAsImages())
		{
			return true;
		}
		if (inComment)
		{
			return true;
		}
		ShapeObject shapeObject = shape as ShapeObject;
		if (shapeObject == null)
		{
			return false;
		}
		DocPicture imageData = shapeObject.ImageData;
		// Only images and OLE controls reach the byte check. Those with null or zero-length image
		// bytes are treated as images, while every other ShapeObject gets markup.
		if (!shape.IsImage && !shape.IsOleControl)
		{
			return false;
		}
		return imageData.ImageBytes == null || imageData.ImageBytes.Length == 0;
	}

	/// <summary>
	/// Walks the shape properties by index and skips null values. For a dash value that is not
	/// Solid, a stroke dash style is added only when no style with the same title exists yet, so
	/// repeated shapes share one style. Keys 464 and 465 both write an arrow style and differ only
	/// in the boolean flag passed.
	/// </summary>
	private void WriteStrokeStyles(ShapeBase shape)
	{
		ShapeProperties properties = shape.ShapePr;
		for (int i = 0; i < properties.Count; i++)
		{
			int key = properties.GetKey(i);
			object value = properties.GetValue(i);
			if (value == null)
			{
				continue;
			}
			switch (key)
			{
			case 462:
			{
				LineDashing lineDashing = (LineDashing)value;
				StoredSettings strokeDash = EnumConverter2.CreateStrokeDash(shape, converter.GetStrokeDashStyles().NextStyleIndex());
				if (lineDashing != LineDashing.Solid && converter.GetStrokeDashStyles().FindStyle(strokeDash.Title(), null, false, false) == null)
				{
					converter.GetStrokeDashStyles().AddStyle(strokeDash, false, false);
				}
				break;
			}
			case 464:
				converter.WriteArrowStyle(properties, (ArrowType)value, true);
				break;
			case 465:
				converter.WriteArrowStyle(properties, (ArrowType)value, false);
				break;
			}
		}
	}

	/// <summary>
	/// Only these three connector types count. CurvedConnector2 does not, so it is not drawn as a
	/// line.
	/// </summary>
	private static bool IsConnectorType(ShapeType shapeType)
	{
		if (shapeType != ShapeType.StraightConnector1 && shapeType != ShapeType.BentConnector3)
		{
			return shapeType == ShapeType.CurvedConnector3;
		}
		return true;
	}

	/// <summary>
	/// Returns true only for a ShapeObject that is none of the following: a text box, an image with
	/// bytes, a holder of image bytes, an OLE object, a line, a rectangle, an ellipse, a listed
	/// connector or a custom shape. For example, action buttons and the Text* types are excluded
	/// from IsCustomShape, so they fall back to an image.
	/// </summary>
	private static bool RequiresImageFallback(ShapeObject shape)
	{
		ShapeType shapeType = shape.ShapeType;
		if (IsTextBoxShape(shape))
		{
			return false;
		}
		if (shape.IsImage && shape.ImageData.ImageBytes != null)
		{
			return false;
		}
		if (shape.HasImageBytes || shape.IsOle)
		{
			return false;
		}
		if (shapeType == ShapeType.Line || shapeType == ShapeType.Rectangle || shapeType == ShapeType.Ellipse || IsConnectorType(shapeType))
		{
			return false;
		}
		return !IsCustomShape(shape);
	}

	/// <summary>
	/// Any ShapeObject holding image bytes is never custom. Otherwise every shape type not listed
	/// below counts as custom and is written as a frame with built text.
	/// </summary>
	private static bool IsCustomShape(ShapeBase shape)
	{
		ShapeObject shapeObject = shape as ShapeObject;
		if (shapeObject != null && shapeObject.HasImageBytes)
		{
			return false;
		}
		switch (shape.ShapeType)
		{
		case ShapeType.Image:
		case ShapeType.TextBox:
		case ShapeType.Group:
		case ShapeType.OleObject:
		case ShapeType.OleControl:
		case ShapeType.Rectangle:
		case ShapeType.Ellipse:
		case ShapeType.Line:
		case ShapeType.CurvedConnector2:
		case ShapeType.ActionButtonBlank:
		case ShapeType.ActionButtonHome:
		case ShapeType.ActionButtonHelp:
		case ShapeType.ActionButtonInformation:
		case ShapeType.ActionButtonForwardNext:
		case ShapeType.ActionButtonBackPrevious:
		case ShapeType.ActionButtonEnd:
		case ShapeType.ActionButtonBeginning:
		case ShapeType.ActionButtonReturn:
		case ShapeType.ActionButtonDocument:
		case ShapeType.ActionButtonSound:
		case ShapeType.ActionButtonMovie:
		case ShapeType.TextSimple:
		case ShapeType.TextOctagon:
		case ShapeType.TextHexagon:
		case ShapeType.TextCurve:
		case ShapeType.TextWave:
		case ShapeType.TextRing:
		case ShapeType.TextOnCurve:
		case ShapeType.TextOnRing:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Treats images, connectors, lines, ellipses and custom shapes as image-like. Rectangles are
	/// not included, so a rectangle with a text box can still qualify as a text box shape.
	/// </summary>
	internal static bool IsImageObject(ShapeObject shape)
	{
		ShapeType shapeType = shape.ShapeType;
		if (shape.IsImage || shape.IsConnector)
		{
			return true;
		}
		if (shapeType == ShapeType.Line || shapeType == ShapeType.Ellipse)
		{
			return true;
		}
		return IsCustomShape(shape);
	}

	/// <summary>
	/// A shape with a TextBox counts as a text box only when it is not image-like and has child
	/// elements. The TextBox shape type always qualifies.
	/// </summary>
	private static bool IsTextBoxShape(ShapeObject shape)
	{
		if (shape.ShapeType == ShapeType.TextBox)
		{
			return true;
		}
		if (shape.TextBox == null)
		{
			return false;
		}
		if (IsImageObject(shape))
		{
			return false;
		}
		return shape.HasChildElements;
	}

	/// <summary>
	/// Writes one of three fixed anchor values, checked in this order: inline, then image, OLE or
	/// text box, then page-relative on both axes. Any other shape gets no anchor attribute.
	/// </summary>
	private void WriteAnchorType(ShapeBase shape)
	{
		ElementWriter writer = converter.GetWriter();
		if (shape.IsInline)
		{
			writer.WriteAttribute(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
			return;
		}
		if (shape.IsImage || shape.IsOle || (shape is ShapeObject && IsTextBoxShape(shape as ShapeObject)))
		{
			writer.WriteAttribute(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
			return;
		}
		if (shape.VerticalOrigin == VerticalOrigin.Page && shape.HorizontalOrigin == HorizontalOrigin.Page)
		{
			writer.WriteAttribute(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
		}
	}

	/// <summary>
	/// End-of-shape visit. It repeats the start visit's early exits, apart from the text path
	/// check, and closes the text box, the shape element and the link wrapper in reverse order of
	/// opening. Alternative text is written just before the shape element closes, so it ends up
	/// inside that element.
	/// </summary>
	internal VisitorAction VisitShapeWithText(ShapeBase shape)
	{
		if (converter.GetWritingStage() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		if (IsRenderedAsImage(shape))
		{
			return VisitorAction.Continue;
		}
		ElementWriter writer = converter.GetWriter();
		if (converter.IsSimplifiedOutput())
		{
			return VisitorAction.Continue;
		}
		if (converter.GetWritingStage() == OpenDocumentWritingStage.StrokeDashForHeadersFooters)
		{
			return VisitorAction.Continue;
		}
		if (shape is TextBox)
		{
			writer.CloseElement(BookmarkStart.b("", 15));
		}
		if (Utilities2.HasText(shape.AlternativeText))
		{
			writer.WriteTextElement(BookmarkStart.b("", 15), shape.AlternativeText);
		}
		if (shape is ShapeGroup)
		{
			writer.WriteEndElement(BookmarkStart.b("", 15));
		}
		else if (shape.ShapeType == ShapeType.Line)
		{
			writer.WriteEndElement(BookmarkStart.b("", 15));
		}
		else if (IsConnectorType(shape.ShapeType))
		{
			writer.WriteEndElement(BookmarkStart.b("", 15));
		}
		else if (IsEmptyRectangle(shape))
		{
			writer.WriteEndElement(BookmarkStart.b("", 15));
		}
		else if (shape.ShapeType == ShapeType.Ellipse)
		{
			writer.WriteEndElement(BookmarkStart.b("", 15));
		}
		else if (IsCustomShape(shape))
		{
			writer.WriteEndElement(BookmarkStart.b("", 15));
			converter.SetInShapeText(false);
		}
		else if (ShouldWriteFrame(shape))
		{
			writer.WriteEndElement(BookmarkStart.b("", 15));
			if (Utilities2.HasText(shape.HRef) && !(shape.ParentObject is ShapeGroup))
			{
				writer.WriteEndElement(BookmarkStart.b("", 15));
			}
		}
		if (IsInlineContentShape(shape))
		{
			paragraphConverter.WriteEmptyBookmark();
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Each call takes a new value from NextPageCounter. The z-order is clamped at zero, so a
	/// ZOrder of -3 is written as "0".
	/// </summary>
	private void WriteCommonAttributes(ShapeBase shape)
	{
		ElementWriter writer = converter.GetWriter();
		writer.WriteAttribute(BookmarkStart.b("", 5), documentWriter.NextPageCounter());
		WriteAnchorType(shape);
		if (shape.Rotation != 0.0)
		{
			// The transform moves the shape's centre to the origin, rotates it by the negated
			// angle in radians, and moves it back to its absolute centre. For a 90 degree
			// rotation, the angle passed to RadianFormatter is π·-90/180 = -π/2.
			PointF pointF = shape.GetAbsolutePosition(new PointF((float)shape.Left, (float)shape.Top));
			writer.WriteAttribute(BookmarkStart.b("", 5), string.Format("translate({0},{1}) rotate({2}) translate({3},{4})", DocumentFormatHelper.FormatRoundedValue3(DocumentFormatHelper.PointsToCentimeters(-shape.SizeInPoints.Width) / 2.0), DocumentFormatHelper.FormatRoundedValue3(DocumentFormatHelper.PointsToCentimeters(-shape.SizeInPoints.Height) / 2.0), RadianFormatter.Format(3.141592653589793 * -shape.Rotation / 180.0), DocumentFormatHelper.FormatRoundedValue3(DocumentFormatHelper.PointsToCentimeters(pointF.X) + DocumentFormatHelper.PointsToCentimeters(shape.SizeInPoints.Width) / 2.0), DocumentFormatHelper.FormatRoundedValue3(DocumentFormatHelper.PointsToCentimeters(pointF.Y) + DocumentFormatHelper.PointsToCentimeters(shape.SizeInPoints.Height) / 2.0)));
		}
		writer.WriteAttributeIfNotEmpty(BookmarkStart.b("", 5), (shape.ZOrder < 0 ? 0 : shape.ZOrder).ToString());
	}

	/// <summary>
	/// Both end points start at the absolute top-left corner, and the flip decides which
	/// coordinates get the width and height. For a shape at (10,20) sized 100x50, no flip gives
	/// (10,20) to (110,70), Both gives (110,70) to (10,20), Vertical gives (10,70) to (110,20), and
	/// Horizontal gives (110,20) to (10,70). The element stays open for VisitShapeWithText.
	/// </summary>
	private void WriteLine(ShapeObject shape, string elementName)
	{
		PointF pointF = shape.GetAbsolutePosition(new PointF((float)shape.Left, (float)shape.Top));
		double x1 = pointF.X;
		double x2 = pointF.X;
		double y1 = pointF.Y;
		double y2 = pointF.Y;
		double width = ClampSize(shape, shape.SizeInPoints.Width);
		double height = ClampSize(shape, shape.SizeInPoints.Height);
		switch (shape.FlipOrientation)
		{
		case FlipOrientation.Both:
			x1 += width;
			y1 += height;
			break;
		case FlipOrientation.Vertical:
			x2 += width;
			y1 += height;
			break;
		case FlipOrientation.Horizontal:
			x1 += width;
			y2 += height;
			break;
		default:
			x2 += width;
			y2 += height;
			break;
		}
		ElementWriter writer = converter.GetWriter();
		writer.WriteStartElement(elementName);
		writer.WriteAttribute(BookmarkStart.b("", 4), EnumConverter2.ToShapeName(shape.ShapeType));
		writer.WriteAttribute(BookmarkStart.b("", 4), DocumentFormatHelper.FormatPointsAsInches(x1));
		writer.WriteAttribute(BookmarkStart.b("", 4), DocumentFormatHelper.FormatPointsAsInches(y1));
		writer.WriteAttribute(BookmarkStart.b("", 4), DocumentFormatHelper.FormatPointsAsInches(x2));
		writer.WriteAttribute(BookmarkStart.b("", 4), DocumentFormatHelper.FormatPointsAsInches(y2));
		WriteCommonAttributes(shape);
	}

	private void WriteRectangle(ShapeObject shape, string elementName)
	{
		ElementWriter writer = converter.GetWriter();
		writer.WriteStartElement(elementName);
		// When the shape is rotated, the position attributes get fixed values, because the rotate
		// transform in WriteCommonAttributes already carries the absolute position.
		if (shape.Rotation != 0.0)
		{
			writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
			writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		}
		else
		{
			PointF pointF = shape.GetAbsolutePosition(new PointF((float)shape.Left, (float)shape.Top));
			writer.WriteAttribute(BookmarkStart.b("", 12), DocumentFormatHelper.FormatPointsAsInches(pointF.X));
			writer.WriteAttribute(BookmarkStart.b("", 12), DocumentFormatHelper.FormatPointsAsInches(pointF.Y));
		}
		if (shape.HorizontalRule.IsEnabled())
		{
			PageSetup pageSetup = shape.Owner.GetOwnerSection().PageSetup;
			SizeF pageSize = pageSetup.PageSize;
			// A horizontal rule takes a percentage of the text width between the margins. For
			// example, a 612-point page with 72-point margins at 50 percent gives
			// (612-72-72)*50*0.01 = 234 points.
			double width = (pageSize.Width - pageSetup.Margins.Left - pageSetup.Margins.Right) * shape.HorizontalRule.GetWidthPercent() * 0.01;
			writer.WriteAttribute(BookmarkStart.b("", 12), DocumentFormatHelper.FormatPointsAsInches(width));
		}
		else
		{
			writer.WriteAttribute(BookmarkStart.b("", 12), DocumentFormatHelper.FormatPointsAsInches(ClampSize(shape, shape.SizeInPoints.Width)));
		}
		writer.WriteAttribute(BookmarkStart.b("", 12), DocumentFormatHelper.FormatPointsAsInches(ClampSize(shape, shape.SizeInPoints.Height)));
		WriteCommonAttributes(shape);
	}

	/// <summary>
	/// The frame position is shifted up and left by the stroke weight when the shape is stroked.
	/// For example, x 100 with weight 2 is written as 98. A zero width or height gets a fixed value
	/// instead of a measurement. Picture sizes are scaled by percent, so a width of 200 at
	/// WidthScale 50 gives 100.
	/// </summary>
	private void WriteFrame(ShapeBase shape, string elementName)
	{
		ElementWriter writer = converter.GetWriter();
		writer.WriteStartElement(elementName);
		if (shape.Rotation != 0.0)
		{
			writer.WriteAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
			writer.WriteAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
		}
		else
		{
			PointF pointF = shape.GetAbsolutePosition(new PointF((float)shape.Left, (float)shape.Top));
			ShapeObject shapeObject = shape as ShapeObject;
			double strokeOffset = (shapeObject != null && shapeObject.Stroked) ? shapeObject.StrokeWeight : 0.0;
			writer.WriteAttribute(BookmarkStart.b("", 5), DocumentFormatHelper.FormatPointsAsInches(pointF.X - strokeOffset));
			double y = pointF.Y - strokeOffset;
			writer.WriteAttribute(BookmarkStart.b("", 5), DocumentFormatHelper.FormatPointsAsInches(y));
		}
		DocPicture picture = shape as DocPicture;
		if (shape.SizeInPoints.Width == 0f)
		{
			writer.WriteAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
		}
		else
		{
			float width = (picture != null) ? (shape.SizeInPoints.Width * (float)picture.WidthScale / 100f) : shape.SizeInPoints.Width;
			writer.WriteAttribute(BookmarkStart.b("", 5), DocumentFormatHelper.FormatPointsAsInches(width));
		}
		if (shape.SizeInPoints.Height == 0f)
		{
			writer.WriteAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
		}
		else
		{
			float height = (picture != null) ? (shape.SizeInPoints.Height * (float)picture.HeightScale / 100f) : shape.SizeInPoints.Height;
			writer.WriteAttribute(BookmarkStart.b("", 5), DocumentFormatHelper.FormatPointsAsInches(height));
		}
		WriteCommonAttributes(shape);
	}

	/// <summary>
	/// The group element is left open, so child shapes are written inside it until
	/// VisitShapeWithText closes it.
	/// </summary>
	private void WriteGroupFrame(ShapeBase shape)
	{
		converter.GetWriter().WriteStartElement(BookmarkStart.b("", 1));
		WriteCommonAttributes(shape);
	}

	/// <summary>
	/// Returns false only when the shape is an image and the sole child of a paragraph inside a
	/// text-box ShapeObject that has at most one child and sits in a ShapeGroup. Any other shape
	/// gets its own frame.
	/// </summary>
	private static bool ShouldWriteFrame(ShapeBase shape)
	{
		Paragraph paragraph = shape.ParentObject as Paragraph;
		if (paragraph == null)
		{
			return true;
		}
		if (paragraph.ChildObjects.Count != 1)
		{
			return true;
		}
		if (!(paragraph.ParentObject is ShapeObject))
		{
			return true;
		}
		if (!IsTextBoxShape((ShapeObject)paragraph.ParentObject))
		{
			return true;
		}
		if (!shape.IsImage)
		{
			return true;
		}
		if (paragraph.ParentObject.ChildObjects.Count > 1)
		{
			return true;
		}
		return !(paragraph.ParentObject.ParentObject is ShapeGroup);
	}

	/// <summary>
	/// Requires an inline, top-level shape. Non-image shapes qualify at once. An image, OLE object
	/// or shape with image bytes qualifies only when its paragraph's parent has more than one child
	/// and is itself inside a ShapeGroup.
	/// </summary>
	private static bool IsInlineContentShape(ShapeBase shape)
	{
		Paragraph paragraph = shape.ParentObject as Paragraph;
		if (!shape.IsInline || !shape.IsTopLevel)
		{
			return false;
		}
		if (!shape.IsImage && !shape.IsOle && !(shape is ShapeObject && ((ShapeObject)shape).HasImageBytes))
		{
			return true;
		}
		if (paragraph == null || paragraph.ParentObject == null)
		{
			return false;
		}
		if (paragraph.ParentObject.ChildObjects.Count <= 1)
		{
			return false;
		}
		return paragraph.ParentObject.ParentObject is ShapeGroup;
	}

	/// <summary>
	/// Drawn shapes in simplified output are groups, lines, ellipses, rectangles without text
	/// content, and any shape ShouldWriteFrame accepts.
	/// </summary>
	private static bool IsDrawnShape(ShapeBase shape)
	{
		if (shape is ShapeGroup)
		{
			return true;
		}
		if (shape.ShapeType == ShapeType.Line || shape.ShapeType == ShapeType.Ellipse)
		{
			return true;
		}
		if (shape.ShapeType == ShapeType.Rectangle && (((ShapeObject)shape).TextBox == null || !shape.HasChildElements))
		{
			return true;
		}
		return ShouldWriteFrame(shape);
	}

	/// <summary>
	/// A rectangle counts as empty when it has no TextBox or no child elements. The cast assumes
	/// every Rectangle shape is a ShapeObject.
	/// </summary>
	private static bool IsEmptyRectangle(ShapeBase shape)
	{
		if (shape.ShapeType != ShapeType.Rectangle)
		{
			return false;
		}
		if (((ShapeObject)shape).TextBox == null)
		{
			return true;
		}
		return !shape.HasChildElements;
	}

	/// <summary>
	/// Sizes above MaxSize are capped only for shapes with a parent object. Sizes at or below
	/// MaxSize, and shapes without a parent, keep their value.
	/// </summary>
	private static double ClampSize(ShapeObject shape, double size)
	{
		if (size > ShapeBase.MaxSize && shape.ParentObject != null)
		{
			return ShapeBase.MaxSize;
		}
		return size;
	}
}
