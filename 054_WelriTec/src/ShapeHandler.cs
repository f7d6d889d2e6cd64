/*
 * Converts document shapes into OpenDocument drawing markup while a shared OpenDocumentVisitor
 * walks the document tree. VisitShape opens each shape's element and VisitShapeMarkup later closes
 * it, so both must pick the same branch for a shape for start and end tags to pair. Which branch
 * is taken depends on the visitor's writing stage and shape-collection mode: normal writing emits
 * elements, the header/footer stroke-dash stage only registers line and arrow styles, and
 * collection mode hands shapes to OpenDocumentContentWriter. The visitor's writing-custom-shape
 * flag is set while a custom shape is open and cleared when it closes.
 */
using System;
using System.Drawing;
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents.Converters.OpenDocument.Output;

/// <summary>
///  Generate the shape in odf.
/// </summary>
internal class ShapeHandler
{
	/// <summary>
	/// Shared walker that supplies the current ElementWriter, the writing stage and the style
	/// manager; the helpers below are all built over this same instance.
	/// </summary>
	private readonly OpenDocumentVisitor m_visitor;
	private readonly ParagraphExporter m_paragraphExporter;
	private readonly OpenDocumentContentWriter m_contentWriter;
	private readonly ImageWriter m_imageWriter;
	private readonly ImageWriter2 m_shapeImageWriter;

	/// <summary>
	/// Every helper gets the same visitor, so all output goes to the writer that visitor returns at
	/// the time of each call.
	/// </summary>
	internal ShapeHandler(OpenDocumentVisitor visitor)
	{
		m_visitor = visitor;
		m_paragraphExporter = new ParagraphExporter(m_visitor);
		m_contentWriter = new OpenDocumentContentWriter(m_visitor);
		m_imageWriter = new ImageWriter(m_visitor);
		m_shapeImageWriter = new ImageWriter2(m_visitor);
	}

	/// <summary>
	/// Generate the shape in open document format
	/// </summary>
	internal VisitorAction VisitShape(ShapeBase shapeBase)
	{
		// In the MathML stage nothing is written, and the visit carries on into the children.
		if (m_visitor.GetWritingStage() == OpenDocumentWritingStage.MathML)
			return VisitorAction.Continue;	//Ignore shape or image in MathML

		// Script shapes are handled first, before ShouldSkipShape, so a script shape is written
		// even if it would otherwise be skipped; SkipThisElement keeps the visitor out of its
		// children.
		if (WriteScript(shapeBase))
			return VisitorAction.SkipThisElement;

		if (ShouldSkipShape(shapeBase))
			return VisitorAction.Continue;

		// In collection mode one shape can match both tests below, and is then passed to
		// WriteShape twice, once with true and once with false.
		if (m_visitor.IsShapeCollectionMode())
		{
			if (IsInlineTopLevelShape(shapeBase))
				m_contentWriter.WriteShape(shapeBase, true);
			if (IsDrawingContent(shapeBase))
				m_contentWriter.WriteShape(shapeBase, false);
		}
		else if (m_visitor.GetWritingStage() == OpenDocumentWritingStage.StrokeDashForHeadersFooters)
		{
			WriteLineStyles(shapeBase);
		}
		else
		{
			ElementWriter writer = m_visitor.GetCurrentWriter();
			if (IsInlineTopLevelShape(shapeBase))
				m_paragraphExporter.WriteBookmarkPair();

			// The order of these branches must match VisitShapeMarkup, which ends the element
			// opened here; lines and the three connector types share the line writer, and ellipses
			// share the rectangle writer.
			if (shapeBase is ShapeGroup)
			{
				WriteGroup(shapeBase);
			}
			else if (shapeBase.ShapeType == ShapeType.Line)
			{
				WriteLine((ShapeObject)shapeBase, BookmarkStart.Bookmark("", 6));
			}
			else if (IsConnectorType(shapeBase.ShapeType))
			{
				WriteLine((ShapeObject)shapeBase, BookmarkStart.Bookmark("", 6));
			}
			else if (IsPlainRectangle(shapeBase))
			{
				WriteRectangle((ShapeObject)shapeBase, BookmarkStart.Bookmark("", 6));
			}
			else if (shapeBase.ShapeType == ShapeType.Ellipse)
			{
				WriteRectangle((ShapeObject)shapeBase, BookmarkStart.Bookmark("", 6));
			}
			else if (IsCustomShape(shapeBase))
			{
				WriteCustomShape((ShapeObject)shapeBase);
			}
			else if (ShouldWriteFrame(shapeBase))
			{
				// A hyperlinked frame not inside a group is wrapped in an extra start element
				// carrying HRef and Target; VisitShapeMarkup ends this wrapper after the frame.
				if (CommonHelper.IsNotNullOrEmpty(shapeBase.HRef) && !(shapeBase.ParentObject is ShapeGroup))
				{
					writer.StartElement(BookmarkStart.Bookmark("", 6));
					writer.AddAttribute(BookmarkStart.Bookmark("", 6), BookmarkStart.Bookmark("", 6));
					writer.AddAttribute(BookmarkStart.Bookmark("", 6), shapeBase.HRef);
					writer.WriteAttributeString(BookmarkStart.Bookmark("", 6), shapeBase.Target);
				}
				WriteFrame(shapeBase, BookmarkStart.Bookmark("", 6));
			}

			// Text boxes open a child element here, closed by EndChildElement in VisitShapeMarkup;
			// a default attribute is added only when property 4132 is absent.
			if (shapeBase is TextBox)
			{
				writer.StartChildElement(BookmarkStart.Bookmark("", 6));
				if (shapeBase.ShapePr.GetEntry(4132) == null)
					writer.AddDefaultAttribute(BookmarkStart.Bookmark("", 6), BookmarkStart.Bookmark("", 6));
			}

			// OLE objects are written as shape images, and other images, or shapes holding image
			// bytes, go to ImageWriter; this runs after the element for the shape has been opened
			// above.
			if (shapeBase is ShapeObject)
			{
				ShapeObject shapeObject = shapeBase as ShapeObject;
				if (shapeObject.IsOle)
					m_shapeImageWriter.InsertShapeImage(shapeObject);
				else if (shapeObject.IsImage || shapeObject.HasImageBytes)
					m_imageWriter.WriteShape(BookmarkStart.Bookmark("", 6), shapeObject);
			}
		}

		// Word art is written in every mode and stage that reaches here, including collection mode
		// and the stroke-dash stage.
		WriteWordArt(shapeBase);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Returns true only for a ShapeObject, in normal writing, whose property 952 is a boolean true
	/// and whose ScriptType equals the expected script type; the script text is then written as a
	/// single complete element.
	/// </summary>
	private bool WriteScript(ShapeBase shapeBase)
	{
		if (!(shapeBase is ShapeObject))
			return false;
		if (m_visitor.IsShapeCollectionMode())
			return false;
		if (m_visitor.GetWritingStage() == OpenDocumentWritingStage.StrokeDashForHeadersFooters)
			return false;

		ShapeObject shapeObject = (ShapeObject)shapeBase;
		object scriptFlag = shapeBase.ShapePr.GetEntry(952);
		if (scriptFlag == null || !(bool)scriptFlag)
			return false;
		if (shapeObject.ScriptType != BookmarkStart.Bookmark("", 3))
			return false;

		ElementWriter writer = m_visitor.GetCurrentWriter();
		writer.StartElement(BookmarkStart.Bookmark("", 3));
		writer.WriteAttributeString(BookmarkStart.Bookmark("", 3), BookmarkStart.Bookmark("", 3));
		writer.WriteText(shapeObject.ScriptText);
		writer.EndElement(BookmarkStart.Bookmark("", 3));
		return true;
	}

	/// <summary>
	/// Only custom shapes with word art switched on and non-empty text take this path. The text is
	/// split on '\n' and each line becomes a new paragraph owned by the shape, with one text run in
	/// a default CharacterFormat, sent through the same visitor. So "A\nB" yields two paragraphs.
	/// </summary>
	private void WriteWordArt(ShapeBase shapeBase)
	{
		if (!(shapeBase is ShapeObject))
			return;
		if (!IsCustomShape(shapeBase))
			return;

		ShapeObject shapeObject = (ShapeObject)shapeBase;
		if (!shapeObject.WordArt.On)
			return;
		if (!CommonHelper.IsNotNullOrEmpty(shapeObject.WordArt.Text))
			return;

		string[] lines = shapeObject.WordArt.Text.Split(new char[] { '\n' });
		foreach (string line in lines)
		{
			Paragraph paragraph = new Paragraph(m_visitor.GetDocument());
			paragraph.SetOwner(shapeObject);
			paragraph.ChildObjects.Add(new TextRange((IDocument)m_visitor.GetDocument(), line, new CharacterFormat()));
			paragraph.Accept(m_visitor);
		}
	}

	/// <summary>
	/// Sets the custom-shape flag before writing; the flag stays set until VisitShapeMarkup's
	/// custom-shape branch clears it, so it covers the children written in between.
	/// </summary>
	private void WriteCustomShape(ShapeObject shapeObject)
	{
		m_visitor.SetWritingCustomShape(true);
		WriteFrame(shapeObject, BookmarkStart.Bookmark("", 13));
		GroupShapeWriter groupWriter = new GroupShapeWriter(m_visitor);
		groupWriter.WriteGroup(shapeObject);
	}

	/// <summary>
	/// A group is skipped when it has no children, or when no ShapeBase child survives this same
	/// test, checked recursively; children that are not ShapeBase do not keep a group alive. Image
	/// or OLE-control shapes whose ImageBytes are null or empty are also skipped.
	/// </summary>
	private bool ShouldSkipShape(ShapeBase shapeBase)
	{
		if (shapeBase is ShapeGroup)
		{
			if (shapeBase.ChildObjects.Count == 0)
				return true;

			bool allChildrenSkipped = true;
			foreach (DocumentObject child in shapeBase.ChildObjects)
			{
				if (child is ShapeBase && !ShouldSkipShape(child as ShapeBase))
				{
					allChildrenSkipped = false;
					break;
				}
			}
			if (allChildrenSkipped)
				return true;
		}

		if (shapeBase is ShapeObject && IsUnsupportedShape((ShapeObject)shapeBase))
			return true;

		if (m_visitor.ShouldSkipShapes())
			return true;

		// Computed before the anchor test, but it only affects the result after a shape without a
		// valid anchor has already been skipped, if the visitor skips non-anchored shapes.
		bool inComment = shapeBase.Owner != null && shapeBase.GetAncestor(DocumentObjectType.Comment) != null;

		if (!OpenDocumentVisitor.HasValidAnchor(shapeBase) && m_visitor.ShouldSkipNonAnchored())
			return true;

		if (inComment)
			return true;

		if (!(shapeBase is ShapeObject))
			return false;

		DocPicture imageData = (shapeBase as ShapeObject).ImageData;
		if (!shapeBase.IsImage && !shapeBase.IsOleControl)
			return false;
		if (imageData.ImageBytes == null)
			return true;
		return imageData.ImageBytes.Length <= 0;
	}

	/// <summary>
	/// Walks every shape property and ignores null values. Key 462 holds a LineDashing: a non-solid
	/// dash registers its dash style only if no style with the same title exists yet, so shared
	/// dashes are added once. Keys 464 and 465 hold ArrowType values, both passed to
	/// WriteArrowStyle, with true for 464 and false for 465.
	/// </summary>
	private void WriteLineStyles(ShapeBase shapeBase)
	{
		var properties = shapeBase.ShapePr;
		for (int index = 0; index < properties.Count; index++)
		{
			int key = properties.GetKey(index);
			object value = properties.GetValue(index);
			if (value == null)
				continue;

			switch (key)
			{
				case 462:
					LineDashing dashing = (LineDashing)value;
					ValueRecord dashStyle = ValueConverter2.CreateDashStyle(shapeBase, m_visitor.GetStyleManager().GetStyleContext());
					if (dashing != LineDashing.Solid && m_visitor.GetStyleManager().FindStyle(dashStyle.Title(), null, false, false) == null)
						m_visitor.GetStyleManager().AddStyle(dashStyle, false, false);
					break;
				case 464:
					m_visitor.WriteArrowStyle(properties, (ArrowType)value, true);
					break;
				case 465:
					m_visitor.WriteArrowStyle(properties, (ArrowType)value, false);
					break;
			}
		}
	}

	private static bool IsConnectorType(ShapeType shapeType)
	{
		if (shapeType == ShapeType.StraightConnector1)
			return true;
		if (shapeType == ShapeType.BentConnector3)
			return true;
		return shapeType == ShapeType.CurvedConnector3;
	}

	/// <summary>
	/// A shape counts as supported if it is a text box, an image with bytes, holds image bytes or
	/// is OLE, is a line, rectangle, ellipse or one of the connectors, or is a custom shape;
	/// anything else is unsupported and so skipped.
	/// </summary>
	private static bool IsUnsupportedShape(ShapeObject shapeObject)
	{
		ShapeType shapeType = shapeObject.ShapeType;
		if (IsTextBoxShape(shapeObject))
			return false;
		if (shapeObject.IsImage && shapeObject.ImageData.ImageBytes != null)
			return false;
		if (shapeObject.HasImageBytes || shapeObject.IsOle)
			return false;
		if (shapeType == ShapeType.Line || shapeType == ShapeType.Rectangle || shapeType == ShapeType.Ellipse)
			return false;
		if (IsConnectorType(shapeType))
			return false;
		return !IsCustomShape(shapeObject);
	}

	/// <summary>
	/// Custom means any shape type outside the listed set, unless the shape holds image bytes. For
	/// example, an Ellipse is not custom, and a type outside the list that holds image bytes is not
	/// custom either.
	/// </summary>
	private static bool IsCustomShape(ShapeBase shapeBase)
	{
		ShapeType shapeType = shapeBase.ShapeType;
		if (shapeBase is ShapeObject && (shapeBase as ShapeObject).HasImageBytes)
			return false;

		switch (shapeType)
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

	internal static bool IsImageOrConnector(ShapeObject shapeObject)
	{
		ShapeType shapeType = shapeObject.ShapeType;
		if (shapeObject.IsImage)
			return true;
		if (shapeObject.IsConnector)
			return true;
		if (shapeType == ShapeType.Line)
			return true;
		if (shapeType == ShapeType.Ellipse)
			return true;
		return IsCustomShape(shapeObject);
	}

	/// <summary>
	/// A shape typed TextBox always counts; any other shape counts only if it has a TextBox, is not
	/// an image, connector, line, ellipse or custom shape, and has child elements.
	/// </summary>
	private static bool IsTextBoxShape(ShapeObject shapeObject)
	{
		if (shapeObject.ShapeType == ShapeType.TextBox)
			return true;
		if (shapeObject.TextBox == null)
			return false;
		if (IsImageOrConnector(shapeObject))
			return false;
		return shapeObject.HasChildElements;
	}

	/// <summary>
	/// Adds an anchor-type attribute for inline shapes, then for images, OLE and text boxes, then
	/// for shapes positioned relative to the page on both axes; any other shape gets no anchor
	/// attribute.
	/// </summary>
	private void WriteAnchorType(ShapeBase shapeBase)
	{
		ElementWriter writer = m_visitor.GetCurrentWriter();
		if (shapeBase.IsInline)
		{
			writer.AddAttribute(BookmarkStart.Bookmark("", 17), BookmarkStart.Bookmark("", 17));
			return;
		}
		if (shapeBase.IsImage || shapeBase.IsOle || (shapeBase is ShapeObject && IsTextBoxShape(shapeBase as ShapeObject)))
		{
			writer.AddAttribute(BookmarkStart.Bookmark("", 17), BookmarkStart.Bookmark("", 17));
			return;
		}
		if (shapeBase.VerticalOrigin == VerticalOrigin.Page && shapeBase.HorizontalOrigin == HorizontalOrigin.Page)
			writer.AddAttribute(BookmarkStart.Bookmark("", 17), BookmarkStart.Bookmark("", 17));
	}

	/// <summary>
	/// Closes what VisitShape opened, so the skip tests and the branch order repeat VisitShape's.
	/// Alternative text is written as a child element just before the shape element closes.
	/// </summary>
	internal VisitorAction VisitShapeMarkup(ShapeBase shapeBase)
	{
		if (m_visitor.GetWritingStage() == OpenDocumentWritingStage.MathML)
			return VisitorAction.Continue;

		if (ShouldSkipShape(shapeBase))
			return VisitorAction.Continue;

		ElementWriter writer = m_visitor.GetCurrentWriter();
		if (m_visitor.IsShapeCollectionMode())
			return VisitorAction.Continue;
		if (m_visitor.GetWritingStage() == OpenDocumentWritingStage.StrokeDashForHeadersFooters)
			return VisitorAction.Continue;

		// Pairs with the StartChildElement written for text boxes in VisitShape.
		if (shapeBase is TextBox)
			writer.EndChildElement(BookmarkStart.Bookmark("", 0));

		if (CommonHelper.IsNotNullOrEmpty(shapeBase.AlternativeText))
			writer.WriteElementString(BookmarkStart.Bookmark("", 0), shapeBase.AlternativeText);

		if (shapeBase is ShapeGroup)
		{
			writer.EndElement(BookmarkStart.Bookmark("", 0));
		}
		else if (shapeBase.ShapeType == ShapeType.Line)
		{
			writer.EndElement(BookmarkStart.Bookmark("", 0));
		}
		else if (IsConnectorType(shapeBase.ShapeType))
		{
			writer.EndElement(BookmarkStart.Bookmark("", 0));
		}
		else if (IsPlainRectangle(shapeBase))
		{
			writer.EndElement(BookmarkStart.Bookmark("", 0));
		}
		else if (shapeBase.ShapeType == ShapeType.Ellipse)
		{
			writer.EndElement(BookmarkStart.Bookmark("", 0));
		}
		else if (IsCustomShape(shapeBase))
		{
			writer.EndElement(BookmarkStart.Bookmark("", 0));
			m_visitor.SetWritingCustomShape(false);
		}
		else if (ShouldWriteFrame(shapeBase))
		{
			writer.EndElement(BookmarkStart.Bookmark("", 0));
			// Ends the hyperlink wrapper that VisitShape opened around this frame.
			if (CommonHelper.IsNotNullOrEmpty(shapeBase.HRef) && !(shapeBase.ParentObject is ShapeGroup))
				writer.EndElement(BookmarkStart.Bookmark("", 0));
		}

		if (IsInlineTopLevelShape(shapeBase))
			m_paragraphExporter.WriteBookmarkClose();

		return VisitorAction.Continue;
	}

	/// <summary>
	/// Adds an id from the content writer's NextTableId counter and the anchor type. For a rotated
	/// shape, it also adds a transform built from the negated half width and height, the angle in
	/// radians and the centre. For example, Rotation 90 gives an angle of π·-90/180 ≈ -1.5708.
	/// </summary>
	private void WriteCommonAttributes(ShapeBase shapeBase)
	{
		ElementWriter writer = m_visitor.GetCurrentWriter();
		writer.AddAttribute(BookmarkStart.Bookmark("", 3), m_contentWriter.NextTableId());
		WriteAnchorType(shapeBase);

		if (shapeBase.Rotation != 0)
		{
			PointF point = shapeBase.ConvertToXmlCoordinates(new PointF((float)shapeBase.Left, (float)shapeBase.Top));
			SizeF size = shapeBase.SizeInPoints;
			object[] values = new object[5];
			values[0] = DocumentFormatHelper.FormatPointsValue(DocumentFormatHelper.ConvertPointsToCm(-size.Width) / 2);
			values[1] = DocumentFormatHelper.FormatPointsValue(DocumentFormatHelper.ConvertPointsToCm(-size.Height) / 2);
			values[2] = NumberFormatter.FormatDoubleRoundTrip(Math.PI * -shapeBase.Rotation / 180);
			values[3] = DocumentFormatHelper.FormatPointsValue(DocumentFormatHelper.ConvertPointsToCm(point.X) + DocumentFormatHelper.ConvertPointsToCm(size.Width) / 2);
			values[4] = DocumentFormatHelper.FormatPointsValue(DocumentFormatHelper.ConvertPointsToCm(point.Y) + DocumentFormatHelper.ConvertPointsToCm(size.Height) / 2);
			writer.AddAttribute(BookmarkStart.Bookmark("", 3), string.Format(BookmarkStart.Bookmark("", 3), values));
		}

		// A negative ZOrder is written as 0.
		long zOrder = shapeBase.ZOrder < 0 ? 0 : shapeBase.ZOrder;
		writer.WriteAttributeString(BookmarkStart.Bookmark("", 3), zOrder.ToString());
	}

	/// <summary>
	/// Starts from the shape's top-left point and adds the (limited) width and height to one end
	/// per axis according to the flip. With a top-left of (10,20), width 100 and height 50: no flip
	/// gives (10,20)-(110,70), Horizontal gives (110,20)-(10,70), Vertical gives (10,70)-(110,20),
	/// and Both gives (110,70)-(10,20).
	/// </summary>
	private void WriteLine(ShapeObject shapeObject, string elementName)
	{
		PointF point = shapeObject.ConvertToXmlCoordinates(new PointF((float)shapeObject.Left, (float)shapeObject.Top));
		double x1 = point.X;
		double x2 = point.X;
		double y1 = point.Y;
		double y2 = point.Y;
		double width = LimitSize(shapeObject, shapeObject.SizeInPoints.Width);
		double height = LimitSize(shapeObject, shapeObject.SizeInPoints.Height);

		switch (shapeObject.FlipOrientation)
		{
			case FlipOrientation.Horizontal:
				x1 += width;
				y2 += height;
				break;
			case FlipOrientation.Vertical:
				x2 += width;
				y1 += height;
				break;
			case FlipOrientation.Both:
				x1 += width;
				y1 += height;
				break;
			default:
				x2 += width;
				y2 += height;
				break;
		}

		ElementWriter writer = m_visitor.GetCurrentWriter();
		writer.StartElement(elementName);
		writer.AddAttribute(BookmarkStart.Bookmark("", 4), ValueConverter2.ToShapeTypeName(shapeObject.ShapeType));
		writer.AddAttribute(BookmarkStart.Bookmark("", 4), DocumentFormatHelper.FormatPointsAsInches(x1));
		writer.AddAttribute(BookmarkStart.Bookmark("", 4), DocumentFormatHelper.FormatPointsAsInches(y1));
		writer.AddAttribute(BookmarkStart.Bookmark("", 4), DocumentFormatHelper.FormatPointsAsInches(x2));
		writer.AddAttribute(BookmarkStart.Bookmark("", 4), DocumentFormatHelper.FormatPointsAsInches(y2));
		WriteCommonAttributes(shapeObject);
	}

	private void WriteRectangle(ShapeObject shapeObject, string elementName)
	{
		ElementWriter writer = m_visitor.GetCurrentWriter();
		writer.StartElement(elementName);

		// A rotated shape gets fixed position attributes, because WriteCommonAttributes puts its
		// placement in the transform.
		if (shapeObject.Rotation != 0)
		{
			writer.AddAttribute(BookmarkStart.Bookmark("", 19), BookmarkStart.Bookmark("", 19));
			writer.AddAttribute(BookmarkStart.Bookmark("", 19), BookmarkStart.Bookmark("", 19));
		}
		else
		{
			PointF point = shapeObject.ConvertToXmlCoordinates(new PointF((float)shapeObject.Left, (float)shapeObject.Top));
			writer.AddAttribute(BookmarkStart.Bookmark("", 19), DocumentFormatHelper.FormatPointsAsInches((double)point.X));
			writer.AddAttribute(BookmarkStart.Bookmark("", 19), DocumentFormatHelper.FormatPointsAsInches((double)point.Y));
		}

		// A shading horizontal rule takes its width as a percentage of the section's page width
		// minus the left and right margins. With a page width of 612, margins of 72 each and a
		// factor of 50, that is (612-144)*50*0.01 = 234 points.
		if (shapeObject.HorizontalRule.IsShading())
		{
			// Assumes the shape has an owner in a section.
			PageSetup pageSetup = shapeObject.Owner.SectionInHierarchy.PageSetup;
			SizeF textArea = pageSetup.PageSize;
			double width = (textArea.Width - pageSetup.Margins.Left - pageSetup.Margins.Right) * shapeObject.HorizontalRule.GetVerticalAlingment() * 0.01;
			writer.AddAttribute(BookmarkStart.Bookmark("", 19), DocumentFormatHelper.FormatPointsAsInches(width));
		}
		else
		{
			writer.AddAttribute(BookmarkStart.Bookmark("", 19), DocumentFormatHelper.FormatPointsAsInches(LimitSize(shapeObject, shapeObject.SizeInPoints.Width)));
		}

		writer.AddAttribute(BookmarkStart.Bookmark("", 19), DocumentFormatHelper.FormatPointsAsInches(LimitSize(shapeObject, shapeObject.SizeInPoints.Height)));
		WriteCommonAttributes(shapeObject);
	}

	private void WriteFrame(ShapeBase shapeBase, string elementName)
	{
		ElementWriter writer = m_visitor.GetCurrentWriter();
		writer.StartElement(elementName);

		if (shapeBase.Rotation != 0)
		{
			writer.AddAttribute(BookmarkStart.Bookmark("", 10), BookmarkStart.Bookmark("", 10));
			writer.AddAttribute(BookmarkStart.Bookmark("", 10), BookmarkStart.Bookmark("", 10));
		}
		else
		{
			PointF shapePoint = shapeBase.ConvertToXmlCoordinates(new PointF((float)shapeBase.Left, (float)shapeBase.Top));
			// When the shape is stroked, its StrokeWeight is subtracted from x and y; for example,
			// a left of 100 with weight 2 is written as 98.
			writer.AddAttribute(BookmarkStart.Bookmark("", 10), DocumentFormatHelper.FormatPointsAsInches(shapePoint.X - (shapeBase is ShapeObject && ((ShapeObject)shapeBase).Stroked ? ((ShapeObject)shapeBase).StrokeWeight : 0)));
			var y = shapePoint.Y - (shapeBase is ShapeObject && ((ShapeObject)shapeBase).Stroked ? ((ShapeObject)shapeBase).StrokeWeight : 0);
			writer.AddAttribute(BookmarkStart.Bookmark("", 10), DocumentFormatHelper.FormatPointsAsInches(y));
		}

		// A zero width or height gets a fixed attribute value instead of a measured length.
		if (shapeBase.SizeInPoints.Width == 0)
		{
			writer.AddAttribute(BookmarkStart.Bookmark("", 10), BookmarkStart.Bookmark("", 10));
		}
		else
		{
			// For a DocPicture the size is scaled by its percentage scale; for example, a width of
			// 200 with WidthScale 50 becomes 100.
			float width = shapeBase is DocPicture
				? shapeBase.SizeInPoints.Width * (float)((DocPicture)shapeBase).WidthScale / 100
				: shapeBase.SizeInPoints.Width;
			writer.AddAttribute(BookmarkStart.Bookmark("", 10), DocumentFormatHelper.FormatPointsAsInches((double)width));
		}

		if (shapeBase.SizeInPoints.Height == 0)
		{
			writer.AddAttribute(BookmarkStart.Bookmark("", 10), BookmarkStart.Bookmark("", 10));
		}
		else
		{
			float height = shapeBase is DocPicture
				? shapeBase.SizeInPoints.Height * (float)((DocPicture)shapeBase).HeightScale / 100
				: shapeBase.SizeInPoints.Height;
			writer.AddAttribute(BookmarkStart.Bookmark("", 10), DocumentFormatHelper.FormatPointsAsInches((double)height));
		}

		WriteCommonAttributes(shapeBase);
	}

	private void WriteGroup(ShapeBase shapeBase)
	{
		m_visitor.GetCurrentWriter().StartElement(BookmarkStart.Bookmark("", 2));
		WriteCommonAttributes(shapeBase);
	}

	/// <summary>
	/// Returns false only for an image that is the single child of a paragraph in a text-box shape,
	/// when that text box holds only that paragraph and sits directly in a ShapeGroup; every other
	/// shape gets a frame.
	/// </summary>
	private static bool ShouldWriteFrame(ShapeBase shapeBase)
	{
		Paragraph paragraph = shapeBase.ParentObject as Paragraph;
		if (paragraph == null)
			return true;
		if (paragraph.ChildObjects.Count != 1)
			return true;
		if (!(paragraph.ParentObject is ShapeObject))
			return true;
		if (!IsTextBoxShape((ShapeObject)paragraph.ParentObject))
			return true;
		if (!shapeBase.IsImage)
			return true;
		if (paragraph.ParentObject.ChildObjects.Count > 1)
			return true;
		return !(paragraph.ParentObject.ParentObject is ShapeGroup);
	}

	/// <summary>
	/// The shape must be inline and top-level. A shape that is neither an image nor OLE and holds
	/// no image bytes qualifies at once. Otherwise it qualifies only if its paragraph's parent has
	/// more than one child and that parent's parent is a ShapeGroup.
	/// </summary>
	private static bool IsInlineTopLevelShape(ShapeBase shapeBase)
	{
		Paragraph paragraph = shapeBase.ParentObject as Paragraph;
		if (!shapeBase.IsInline)
			return false;
		if (!shapeBase.IsTopLevel)
			return false;
		if (!shapeBase.IsImage && !shapeBase.IsOle)
		{
			if (!(shapeBase is ShapeObject))
				return true;
			if (!(shapeBase as ShapeObject).HasImageBytes)
				return true;
		}
		if (paragraph == null)
			return false;
		if (paragraph.ParentObject == null)
			return false;
		if (paragraph.ParentObject.ChildObjects.Count <= 1)
			return false;
		return paragraph.ParentObject.ParentObject is ShapeGroup;
	}

	/// <summary>
	/// Groups, lines, ellipses and rectangles with no text-box content count as drawing content;
	/// any other shape falls back to ShouldWriteFrame. Rectangles are cast to ShapeObject.
	/// </summary>
	private static bool IsDrawingContent(ShapeBase shapeBase)
	{
		if (shapeBase is ShapeGroup)
			return true;
		if (shapeBase.ShapeType == ShapeType.Line)
			return true;
		if (shapeBase.ShapeType == ShapeType.Ellipse)
			return true;
		if (shapeBase.ShapeType == ShapeType.Rectangle)
		{
			if (((ShapeObject)shapeBase).TextBox == null)
				return true;
			if (!shapeBase.HasChildElements)
				return true;
		}
		return ShouldWriteFrame(shapeBase);
	}

	/// <summary>
	/// A rectangle is plain when it has no TextBox or no child elements; callers rely on any
	/// Rectangle being a ShapeObject.
	/// </summary>
	private static bool IsPlainRectangle(ShapeBase shapeBase)
	{
		if (shapeBase.ShapeType != ShapeType.Rectangle)
			return false;
		if (((ShapeObject)shapeBase).TextBox == null)
			return true;
		return !shapeBase.HasChildElements;
	}

	/// <summary>
	/// A size is replaced by ShapeBase.DefaultStrokeWeight when it exceeds that value and the shape
	/// has a parent; otherwise, including for shapes with no parent, it passes through unchanged.
	/// </summary>
	private static double LimitSize(ShapeObject shapeObject, double size)
	{
		if (size > ShapeBase.DefaultStrokeWeight && shapeObject.ParentObject != null)
			return ShapeBase.DefaultStrokeWeight;
		return size;
	}
}
