/*
 * Exports drawing shapes through a shared DocumentContext3, choosing a write path for each shape
 * from its kind and the context's export mode. WriteShape is the opening half: it filters out
 * skipped shapes, writes scripts or geometry (line, basic shape, box, VML shape or group) with its
 * transform, then OLE or picture data and WordArt text. WriteShapeBody is the closing half and
 * walks the same branch order, so each element opened for a shape gets its matching close. The VML
 * branch of WriteShapeBody also sets context.zts back to false after WriteVmlShape set it to true.
 * The static predicates decide by ShapeType, image and OLE flags, and the shape's place in the
 * paragraph, text box and group tree.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using ShapeBase = WelriTec.Fields.Shape.ShapeBase;

internal class ShapeExporter
{
	/// <summary>
	/// Shared with the four helper writers built in the constructor, so all of them write through
	/// the same context.
	/// </summary>
	private readonly DocumentContext3 context;

	private readonly BookmarkWriter2 bookmarkWriter;

	private readonly DocumentExporter documentExporter;

	private readonly PictureWriter pictureWriter;

	private readonly OleWriter oleWriter;

	internal ShapeExporter(DocumentContext3 A_0)
	{
		context = A_0;
		bookmarkWriter = new BookmarkWriter2(context);
		documentExporter = new DocumentExporter(context);
		pictureWriter = new PictureWriter(context);
		oleWriter = new OleWriter(context);
	}

	internal WriteResult WriteShape(ShapeBase A_0)
	{
		ContentWriter2 writer = null;
		ShapeObject shapeObject = null;
		// In TextOnly mode no shape output is produced at all.
		if (context.zte() == ExportMode.TextOnly)
		{
			return WriteResult.Continue;
		}
		// Scripts are checked before IsSkipped, so a qualifying script shape is written even if
		// the skip rules would match it. SkipChildren stops the caller from visiting its children.
		if (TryWriteScript(A_0))
		{
			return WriteResult.SkipChildren;
		}
		if (IsSkipped(A_0))
		{
			return WriteResult.Continue;
		}
		// When context.ztc() is true, output goes to documentExporter instead. One shape can pass
		// both checks and be written twice, once with the inline flag true and once with it false.
		if (context.ztc())
		{
			if (IsInlineTopLevelShape(A_0))
			{
				documentExporter.WriteShape(A_0, true);
			}
			if (ShouldExportAsDrawing(A_0))
			{
				documentExporter.WriteShape(A_0, false);
			}
			WriteWordArtText(A_0);
			return WriteResult.Continue;
		}
		if (context.zte() == ExportMode.PropertiesOnly)
		{
			WriteLineStyle(A_0);
			WriteWordArtText(A_0);
			return WriteResult.Continue;
		}
		writer = context.zta();
		// Opens the bookmark pair that WriteShapeBody closes with AppendBookmarkEnd under the same
		// condition.
		if (IsInlineTopLevelShape(A_0))
		{
			bookmarkWriter.WriteBookmarkPair();
		}
		// The branch order must match WriteShapeBody. A rectangle with text box children fails
		// IsPlainRectangle and RequiresVml (false for Rectangle), so it lands in the
		// ShouldWriteBox branch.
		if (A_0 is ShapeGroup)
		{
			WriteGroup(A_0);
		}
		else if (A_0.ShapeType == ShapeType.Line)
		{
			WriteLine((ShapeObject)A_0, BookmarkStart.b("", 5));
		}
		else if (IsConnectorType(A_0.ShapeType))
		{
			WriteLine((ShapeObject)A_0, BookmarkStart.b("", 5));
		}
		else if (IsPlainRectangle(A_0))
		{
			WriteBasicShape((ShapeObject)A_0, BookmarkStart.b("", 5));
		}
		else if (A_0.ShapeType == ShapeType.Ellipse)
		{
			WriteBasicShape((ShapeObject)A_0, BookmarkStart.b("", 5));
		}
		else if (RequiresVml(A_0))
		{
			WriteVmlShape((ShapeObject)A_0);
		}
		else if (ShouldWriteBox(A_0))
		{
			// A hyperlink wrapper is opened only for a non-empty HRef outside a group.
			// WriteShapeBody writes one extra close under the same test.
			if (Utilities.IsNonEmptyString(A_0.HRef) && !(A_0.ParentObject is ShapeGroup))
			{
				writer.wuf(BookmarkStart.b("", 5));
				writer.wug(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
				writer.wug(BookmarkStart.b("", 5), A_0.HRef);
				writer.wuf(BookmarkStart.b("", 5), A_0.Target);
			}
			WriteBox(A_0, BookmarkStart.b("", 5));
		}
		if (A_0 is WelriTec.Fields.TextBox)
		{
			writer.jii(BookmarkStart.b("", 5));
			// The default attribute is written only when property 4132 is absent.
			if (A_0.ShapePr.dcj(4132) == null)
			{
				writer.pwl(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
			}
		}
		if (A_0 is ShapeObject)
		{
			shapeObject = A_0 as ShapeObject;
			// OLE takes precedence: an OLE shape that also carries image bytes is written only by
			// oleWriter.
			if (A_0.IsOle)
			{
				oleWriter.aezx(shapeObject);
			}
			else if (A_0.IsImage || shapeObject.HasImageBytes)
			{
				pictureWriter.WriteShapeImage(BookmarkStart.b("", 5), shapeObject);
			}
		}
		WriteWordArtText(A_0);
		return WriteResult.Continue;
	}

	private bool TryWriteScript(ShapeBase A_0)
	{
		if (!(A_0 is ShapeObject) || context.ztc() || context.zte() == ExportMode.PropertiesOnly)
		{
			return false;
		}
		ShapeObject shapeObject = (ShapeObject)A_0;
		// Property 952 must be present and true, and the script type must match, before anything
		// is written.
		object status = A_0.ShapePr.dcj(952);
		if (status == null || !(bool)status)
		{
			return false;
		}
		if (shapeObject.ScriptType != BookmarkStart.b("", 12))
		{
			return false;
		}
		ContentWriter2 writer = context.zta();
		writer.wuf(BookmarkStart.b("", 12));
		writer.wuf(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.jip(shapeObject.ScriptText);
		writer.wug(BookmarkStart.b("", 12));
		return true;
	}

	private void WriteWordArtText(ShapeBase A_0)
	{
		if (!(A_0 is ShapeObject) || !RequiresVml(A_0))
		{
			return;
		}
		ShapeObject shapeObject = (ShapeObject)A_0;
		// Only VML shapes with WordArt switched on and non-empty text reach this point.
		if (!shapeObject.WordArt.On || !Utilities.IsNonEmptyString(shapeObject.WordArt.Text))
		{
			return;
		}
		string text = shapeObject.WordArt.Text;
		char[] array = new char[1] { '\n' };
		// The text is split on '\n' only. "A\nB" becomes two paragraphs, "A" and "B", and "A\n\nB"
		// yields an empty middle paragraph.
		string[] wordArtTextLines = text.Split(array);
		for (int i = 0; i < wordArtTextLines.Length; i++)
		{
			string text2 = wordArtTextLines[i];
			// Each line becomes a new Paragraph linked to the shape through apb and sent through
			// context.Accept, so normal paragraph export writes it.
			WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(context.zsy());
			paragraph.apb(shapeObject);
			paragraph.ChildObjects.Add(new TextRange(context.zsy(), text2, new CharacterFormat()));
			paragraph.Accept(context);
		}
	}

	private void WriteVmlShape(ShapeObject A_0)
	{
		// The flag stays set until the VML branch of WriteShapeBody calls zts(false).
		context.zts(true);
		WriteBox(A_0, BookmarkStart.b("", 5));
		new ShapeVmlWriter(context).WriteShape(A_0);
	}

	private bool IsSkipped(ShapeBase A_0)
	{
		// A group is skipped when it is empty or when every child shape is skipped (checked
		// recursively). Non-shape children are ignored, so a group holding only non-shape objects
		// is skipped as well.
		if (A_0 is ShapeGroup)
		{
			if (A_0.ChildObjects.Count == 0)
			{
				return true;
			}
			bool allChildrenSkipped = true;
			foreach (DocumentObject child in A_0.ChildObjects)
			{
				if (child is ShapeBase && !IsSkipped(child as ShapeBase))
				{
					allChildrenSkipped = false;
					break;
				}
			}
			if (allChildrenSkipped)
			{
				return true;
			}
		}
		if (A_0 is ShapeObject && HasNothingToRender((ShapeObject)A_0))
		{
			return true;
		}
		if (context.zuk())
		{
			return true;
		}
		// A shape counts as in a comment only when it has an Owner and a Comment ancestor.
		bool inComment = A_0.Owner != null && A_0.GetAncestor(DocumentObjectType.Comment) != null;
		if (!DocumentContext3.zst(A_0) && context.ztb())
		{
			return true;
		}
		if (inComment)
		{
			return true;
		}
		if (!(A_0 is ShapeObject))
		{
			return false;
		}
		DocPicture docPicture = (A_0 as ShapeObject).ImageData;
		if (!A_0.IsImage && !A_0.IsOleControl)
		{
			return false;
		}
		// Images and OLE controls are skipped when they have no image bytes, whether ImageBytes is
		// null or zero-length.
		return docPicture.ImageBytes == null || docPicture.ImageBytes.Length <= 0;
	}

	private void WriteLineStyle(ShapeBase A_0)
	{
		ShapeProperties status = A_0.ShapePr;
		// Properties are read by index: jdy gives the key and jdz the value, and null values are
		// passed over.
		for (int i = 0; i < status.Count; i++)
		{
			int key = status.jdy(i);
			object value = status.jdz(i);
			if (value == null)
			{
				continue;
			}
			switch (key)
			{
			case 462:
			{
				LineDashing lineDashing = (LineDashing)value;
				FramePropertyBuilder lineColor = DocEnumConverter2.CreateShapeElement(A_0, context.ztu().dha());
				// A non-solid dashing registers the element only when dgz finds none with the same
				// Title, so repeated shapes do not add duplicates.
				if (lineDashing != LineDashing.Solid && context.ztu().dgz(lineColor.Title, (string)null, false, false) == null)
				{
					context.ztu().dgz((CaptionInfo)lineColor, false, false);
				}
				break;
			}
			case 464:
				// Keys 464 and 465 pass their BorderKind to context.zst, differing only in the
				// boolean flag.
				context.zst(status, (BorderKind)value, true);
				break;
			case 465:
				context.zst(status, (BorderKind)value, false);
				break;
			}
		}
	}

	private static bool IsConnectorType(ShapeType A_0)
	{
		// Only these three types count as connectors here. CurvedConnector2 is not one of them and
		// falls into RequiresVml's exclusion list instead.
		if (A_0 == ShapeType.StraightConnector1 || A_0 == ShapeType.BentConnector3)
		{
			return true;
		}
		return A_0 == ShapeType.CurvedConnector3;
	}

	/// <summary>
	/// A shape has something to render if it is a text box, has image bytes or OLE data, is simple
	/// geometry, or needs VML. For example, a TextOnRing shape with none of these returns true and
	/// is skipped.
	/// </summary>
	private static bool HasNothingToRender(ShapeObject A_0)
	{
		ShapeType shapeType = A_0.ShapeType;
		if (IsTextBoxShape(A_0))
		{
			return false;
		}
		if (A_0.IsImage && A_0.ImageData.ImageBytes != null)
		{
			return false;
		}
		if (A_0.HasImageBytes || A_0.IsOle)
		{
			return false;
		}
		if (shapeType == ShapeType.Line || shapeType == ShapeType.Rectangle || shapeType == ShapeType.Ellipse || IsConnectorType(shapeType))
		{
			return false;
		}
		return !RequiresVml(A_0);
	}

	/// <summary>
	/// Image bytes always rule VML out. Every type not in the lists below (pictures, text boxes,
	/// groups, OLE, simple geometry, action buttons, text effects) needs VML.
	/// </summary>
	private static bool RequiresVml(ShapeBase A_0)
	{
		ShapeType shapeType = A_0.ShapeType;
		if (A_0 is ShapeObject && (A_0 as ShapeObject).HasImageBytes)
		{
			return false;
		}
		if (shapeType == ShapeType.Image || shapeType == ShapeType.TextBox || shapeType == ShapeType.Group || shapeType == ShapeType.OleObject || shapeType == ShapeType.OleControl || shapeType == ShapeType.Rectangle || shapeType == ShapeType.Ellipse || shapeType == ShapeType.Line || shapeType == ShapeType.CurvedConnector2)
		{
			return false;
		}
		if (shapeType == ShapeType.ActionButtonBlank || shapeType == ShapeType.ActionButtonHome || shapeType == ShapeType.ActionButtonHelp || shapeType == ShapeType.ActionButtonInformation || shapeType == ShapeType.ActionButtonForwardNext || shapeType == ShapeType.ActionButtonBackPrevious || shapeType == ShapeType.ActionButtonEnd || shapeType == ShapeType.ActionButtonBeginning || shapeType == ShapeType.ActionButtonReturn || shapeType == ShapeType.ActionButtonDocument || shapeType == ShapeType.ActionButtonSound || shapeType == ShapeType.ActionButtonMovie)
		{
			return false;
		}
		if (shapeType == ShapeType.TextSimple || shapeType == ShapeType.TextOctagon || shapeType == ShapeType.TextHexagon || shapeType == ShapeType.TextCurve || shapeType == ShapeType.TextWave || shapeType == ShapeType.TextRing || shapeType == ShapeType.TextOnCurve)
		{
			return false;
		}
		return shapeType != ShapeType.TextOnRing;
	}

	/// <summary>
	/// Rectangles count as drawable only if RequiresVml says so, and it excludes them, so a
	/// rectangle is never drawable here.
	/// </summary>
	internal static bool IsDrawableShape(ShapeObject A_0)
	{
		ShapeType shapeType = A_0.ShapeType;
		if (A_0.IsImage || A_0.IsConnector)
		{
			return true;
		}
		if (shapeType == ShapeType.Line || shapeType == ShapeType.Ellipse)
		{
			return true;
		}
		return RequiresVml(A_0);
	}

	/// <summary>
	/// Besides ShapeType.TextBox, a shape qualifies when it has a TextBox, is not drawable and has
	/// child elements. A rectangle with text content is one example.
	/// </summary>
	private static bool IsTextBoxShape(ShapeObject A_0)
	{
		if (A_0.ShapeType == ShapeType.TextBox)
		{
			return true;
		}
		if (A_0.TextBox == null)
		{
			return false;
		}
		if (IsDrawableShape(A_0))
		{
			return false;
		}
		return A_0.HasChildElements;
	}

	private void WritePositioning(ShapeBase A_0)
	{
		ContentWriter2 writer = context.zta();
		// Inline shapes, images, OLE objects and text boxes, and shapes anchored to the page on
		// both axes each get an attribute here. Any other anchoring writes nothing.
		if (A_0.IsInline)
		{
			writer.wug(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			return;
		}
		if (A_0.IsImage || A_0.IsOle || (A_0 is ShapeObject && IsTextBoxShape(A_0 as ShapeObject)))
		{
			writer.wug(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			return;
		}
		if (A_0.VerticalOrigin == VerticalOrigin.Page && A_0.HorizontalOrigin == HorizontalOrigin.Page)
		{
			writer.wug(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
		}
	}

	internal WriteResult WriteShapeBody(ShapeBase A_0)
	{
		ContentWriter2 writer = null;
		if (context.zte() == ExportMode.TextOnly)
		{
			return WriteResult.Continue;
		}
		if (IsSkipped(A_0))
		{
			return WriteResult.Continue;
		}
		// Unlike WriteShape, the writer is fetched before the ztc check, but nothing is written in
		// that mode.
		writer = context.zta();
		if (context.ztc())
		{
			return WriteResult.Continue;
		}
		if (context.zte() == ExportMode.PropertiesOnly)
		{
			return WriteResult.Continue;
		}
		if (A_0 is WelriTec.Fields.TextBox)
		{
			writer.jik(BookmarkStart.b("", 18));
		}
		if (Utilities.IsNonEmptyString(A_0.AlternativeText))
		{
			writer.jip(BookmarkStart.b("", 18), A_0.AlternativeText);
		}
		if (A_0 is ShapeGroup)
		{
			writer.wug(BookmarkStart.b("", 18));
		}
		else if (A_0.ShapeType == ShapeType.Line)
		{
			writer.wug(BookmarkStart.b("", 18));
		}
		else if (IsConnectorType(A_0.ShapeType))
		{
			writer.wug(BookmarkStart.b("", 18));
		}
		else if (IsPlainRectangle(A_0))
		{
			writer.wug(BookmarkStart.b("", 18));
		}
		else if (A_0.ShapeType == ShapeType.Ellipse)
		{
			writer.wug(BookmarkStart.b("", 18));
		}
		else if (RequiresVml(A_0))
		{
			writer.wug(BookmarkStart.b("", 18));
			context.zts(false);
		}
		else if (ShouldWriteBox(A_0))
		{
			writer.wug(BookmarkStart.b("", 18));
			if (Utilities.IsNonEmptyString(A_0.HRef) && !(A_0.ParentObject is ShapeGroup))
			{
				writer.wug(BookmarkStart.b("", 18));
			}
		}
		// Closes the bookmark opened in WriteShape under the same IsInlineTopLevelShape test.
		if (IsInlineTopLevelShape(A_0))
		{
			bookmarkWriter.AppendBookmarkEnd();
		}
		return WriteResult.Continue;
	}

	private void WriteTransform(ShapeBase A_0)
	{
		ContentWriter2 writer = context.zta();
		// Each transform takes the next number from documentExporter.
		writer.wug(BookmarkStart.b("", 0), documentExporter.NextFootnoteNumber());
		WritePositioning(A_0);
		// The rotation transform takes five arguments: the negative half width and half height,
		// the angle in radians (negated), and the shape centre. For example, Rotation 90 at
		// (100,50) with size 40x20 gives an angle of -π/2, offsets of -20 and -10, and a centre of
		// (120,60) before unit conversion.
		if (A_0.Rotation != 0d)
		{
			PointF position = A_0.uj(new PointF((float)A_0.Left, (float)A_0.Top));
			SizeF size = A_0.SizeInPoints;
			object[] args = new object[5];
			args[0] = UnitConverter3.nve(UnitConverter3.nub((double)(-size.Width)) / 2d);
			args[1] = UnitConverter3.nve(UnitConverter3.nub((double)(-size.Height)) / 2d);
			args[2] = NumberParser.adfk(Math.PI * -A_0.Rotation / 180d);
			args[3] = UnitConverter3.nve(UnitConverter3.nub((double)position.X) + UnitConverter3.nub((double)size.Width) / 2d);
			args[4] = UnitConverter3.nve(UnitConverter3.nub((double)position.Y) + UnitConverter3.nub((double)size.Height) / 2d);
			writer.wug(BookmarkStart.b("", 0), string.Format(BookmarkStart.b("", 0), args));
		}
		// A negative ZOrder is written as 0.
		long zOrder = A_0.ZOrder < 0L ? 0L : A_0.ZOrder;
		writer.wuf(BookmarkStart.b("", 0), zOrder.ToString());
	}

	private void WriteLine(ShapeObject A_0, string A_1)
	{
		PointF position = A_0.uj(new PointF((float)A_0.Left, (float)A_0.Top));
		double x1 = position.X;
		double x2 = position.X;
		double y1 = position.Y;
		double y2 = position.Y;
		double width = ClampSize(A_0, (double)A_0.SizeInPoints.Width);
		double height = ClampSize(A_0, (double)A_0.SizeInPoints.Height);
		// The flip decides which corner each endpoint starts from. With a position of (10,20) and
		// a size of 30x40, no flip gives (10,20)→(40,60), Horizontal gives (40,20)→(10,60),
		// Vertical gives (10,60)→(40,20), and Both gives (40,60)→(10,20).
		switch (A_0.FlipOrientation)
		{
		case AlignmentKind2.Horizontal:
			x1 += width;
			y2 += height;
			break;
		case AlignmentKind2.Vertical:
			x2 += width;
			y1 += height;
			break;
		case AlignmentKind2.Both:
			x1 += width;
			y1 += height;
			break;
		default:
			x2 += width;
			y2 += height;
			break;
		}
		ContentWriter2 writer = context.zta();
		writer.wuf(A_1);
		writer.wug(BookmarkStart.b("", 7), DocEnumConverter2.ShapeTypeToName(A_0.ShapeType));
		writer.wug(BookmarkStart.b("", 7), UnitConverter3.nua(x1));
		writer.wug(BookmarkStart.b("", 7), UnitConverter3.nua(y1));
		writer.wug(BookmarkStart.b("", 7), UnitConverter3.nua(x2));
		writer.wug(BookmarkStart.b("", 7), UnitConverter3.nua(y2));
		WriteTransform(A_0);
	}

	private void WriteBasicShape(ShapeObject A_0, string A_1)
	{
		ContentWriter2 writer = context.zta();
		writer.wuf(A_1);
		// Rotated shapes write fixed position values because WriteTransform carries their
		// placement.
		if (A_0.Rotation != 0d)
		{
			writer.wug(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
			writer.wug(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
		}
		else
		{
			PointF position = A_0.uj(new PointF((float)A_0.Left, (float)A_0.Top));
			writer.wug(BookmarkStart.b("", 14), UnitConverter3.nua((double)position.X));
			writer.wug(BookmarkStart.b("", 14), UnitConverter3.nua((double)position.Y));
		}
		if (A_0.HorizontalRule.pks())
		{
			WelriTec.PageSetup pageSetup = A_0.Owner.apd().PageSetup;
			SizeF pageSize = pageSetup.PageSize;
			// A horizontal rule takes pku() percent of the width between the margins. A 612-point
			// page with 72-point margins and pku() of 50 gives (612-72-72)*50*0.01 = 234.
			double width = (pageSize.Width - pageSetup.Margins.Left - pageSetup.Margins.Right) * A_0.HorizontalRule.pku() * 0.01;
			writer.wug(BookmarkStart.b("", 14), UnitConverter3.nua(width));
		}
		else
		{
			writer.wug(BookmarkStart.b("", 14), UnitConverter3.nua(ClampSize(A_0, (double)A_0.SizeInPoints.Width)));
		}
		writer.wug(BookmarkStart.b("", 14), UnitConverter3.nua(ClampSize(A_0, (double)A_0.SizeInPoints.Height)));
		WriteTransform(A_0);
	}

	private void WriteBox(ShapeBase A_0, string A_1)
	{
		ContentWriter2 writer = context.zta();
		writer.wuf(A_1);
		bool rotated = A_0.Rotation != 0d;
		if (rotated)
		{
			writer.wug(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			writer.wug(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		}
		else
		{
			PointF position = A_0.uj(new PointF((float)A_0.Left, (float)A_0.Top));
			ShapeObject shapeObject = A_0 as ShapeObject;
			// A stroked shape is shifted back by its stroke weight, so X 100 with weight 2 is
			// written as 98. An unstroked shape or a non-ShapeObject uses 0.
			double strokeWeight = shapeObject != null && shapeObject.Stroked ? shapeObject.StrokeWeight : 0d;
			writer.wug(BookmarkStart.b("", 18), UnitConverter3.nua(position.X - strokeWeight));
			double top = position.Y - strokeWeight;
			writer.wug(BookmarkStart.b("", 18), UnitConverter3.nua(top));
		}
		SizeF size = A_0.SizeInPoints;
		// A zero width or height writes a fixed value instead of a number.
		if (size.Width == 0f)
		{
			writer.wug(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		}
		else
		{
			// Pictures are scaled by WidthScale and HeightScale as percentages, so a width of 200
			// at scale 50 is written as 100.
			float width = A_0 is DocPicture ? size.Width * (float)((DocPicture)A_0).WidthScale / 100f : size.Width;
			writer.wug(BookmarkStart.b("", 18), UnitConverter3.nua((double)width));
		}
		size = A_0.SizeInPoints;
		if (size.Height == 0f)
		{
			writer.wug(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		}
		else
		{
			float height = A_0 is DocPicture ? size.Height * (float)((DocPicture)A_0).HeightScale / 100f : size.Height;
			writer.wug(BookmarkStart.b("", 18), UnitConverter3.nua((double)height));
		}
		WriteTransform(A_0);
	}

	private void WriteGroup(ShapeBase A_0)
	{
		context.zta().wuf(BookmarkStart.b("", 4));
		WriteTransform(A_0);
	}

	/// <summary>
	/// Returns false only for an image that is the sole child of a paragraph, where that paragraph
	/// is the sole child of a text-box shape whose parent is a ShapeGroup.
	/// </summary>
	private static bool ShouldWriteBox(ShapeBase A_0)
	{
		WelriTec.Documents.Paragraph paragraph = A_0.ParentObject as WelriTec.Documents.Paragraph;
		if (paragraph == null || paragraph.ChildObjects.Count != 1)
		{
			return true;
		}
		if (!(paragraph.ParentObject is ShapeObject) || !IsTextBoxShape((ShapeObject)paragraph.ParentObject))
		{
			return true;
		}
		if (!A_0.IsImage)
		{
			return true;
		}
		if (paragraph.ParentObject.ChildObjects.Count > 1)
		{
			return true;
		}
		return !(paragraph.ParentObject.ParentObject is ShapeGroup);
	}

	private static bool IsInlineTopLevelShape(ShapeBase A_0)
	{
		WelriTec.Documents.Paragraph paragraph = A_0.ParentObject as WelriTec.Documents.Paragraph;
		// Only inline top-level shapes qualify. Non-image, non-OLE shapes without image bytes
		// always do. Images and OLE objects qualify only if their paragraph's parent has more than
		// one child and sits in a group.
		if (!A_0.IsInline || !A_0.IsTopLevel)
		{
			return false;
		}
		if (!A_0.IsImage && !A_0.IsOle)
		{
			if (!(A_0 is ShapeObject) || !(A_0 as ShapeObject).HasImageBytes)
			{
				return true;
			}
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
	/// Groups, lines, ellipses and rectangles without text content are always drawings. Anything
	/// else follows ShouldWriteBox.
	/// </summary>
	private static bool ShouldExportAsDrawing(ShapeBase A_0)
	{
		if (A_0 is ShapeGroup)
		{
			return true;
		}
		if (A_0.ShapeType == ShapeType.Line || A_0.ShapeType == ShapeType.Ellipse)
		{
			return true;
		}
		if (A_0.ShapeType == ShapeType.Rectangle)
		{
			if (((ShapeObject)A_0).TextBox == null || !A_0.HasChildElements)
			{
				return true;
			}
		}
		return ShouldWriteBox(A_0);
	}

	private static bool IsPlainRectangle(ShapeBase A_0)
	{
		// Anything other than a Rectangle fails here. A Rectangle is plain if it has no TextBox or
		// no child elements, and the cast assumes it is a ShapeObject.
		if (A_0.ShapeType != ShapeType.Rectangle)
		{
			return false;
		}
		if (((ShapeObject)A_0).TextBox == null)
		{
			return true;
		}
		return !A_0.HasChildElements;
	}

	private static double ClampSize(ShapeObject A_0, double A_1)
	{
		// Sizes above ShapeBase.ua are capped to ua only for shapes that have a parent. NaN fails
		// the comparison and is returned unchanged.
		if (!(A_1 > ShapeBase.ua))
		{
			return A_1;
		}
		if (A_0.ParentObject != null)
		{
			return ShapeBase.ua;
		}
		return A_1;
	}
}
