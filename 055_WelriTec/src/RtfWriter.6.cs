internal partial class RtfWriter : DocumentWriterBase
{
	/// <summary>
	/// Writes the four padding sides in the order Left, Top, Bottom, Right, each as a
	/// separator-prefixed control token followed by its value scaled by 20 and rounded to the
	/// nearest integer (a 1.5 padding becomes 30), then four more separator-prefixed tokens that
	/// carry no value. Both branches build the same sequence; isCellPaddings only chooses the
	/// branch.
	/// </summary>
	private string WritePaddings(WelriTec.Formatting.Paddings paddings, bool isCellPaddings)
	{
		int key = 17;
		TextBuilder builder = new TextBuilder();
		if (!isCellPaddings)
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			// The float product is rounded before the int cast, so 2.96 × 20 = 59.2 gives 59
			// instead of a truncated value.
			builder.Append((int)System.Math.Round(paddings.Left * 20f));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append((int)System.Math.Round(paddings.Top * 20f));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append((int)System.Math.Round(paddings.Bottom * 20f));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append((int)System.Math.Round(paddings.Right * 20f));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		else
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append((int)System.Math.Round(paddings.Left * 20f));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append((int)System.Math.Round(paddings.Top * 20f));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append((int)System.Math.Round(paddings.Bottom * 20f));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append((int)System.Math.Round(paddings.Right * 20f));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Returns a separator-prefixed token only for Top, Middle and Bottom. Any other alignment
	/// yields an empty string, so the caller appends nothing for it.
	/// </summary>
	private string WriteVerticalAlignment(WelriTec.Documents.VerticalAlignment alignment)
	{
		int key = 5;
		if (alignment == WelriTec.Documents.VerticalAlignment.Top)
		{
			return Separator + WelriTec.BookmarkStart.b("", key);
		}
		if (alignment == WelriTec.Documents.VerticalAlignment.Middle)
		{
			return Separator + WelriTec.BookmarkStart.b("", key);
		}
		if (alignment == WelriTec.Documents.VerticalAlignment.Bottom)
		{
			return Separator + WelriTec.BookmarkStart.b("", key);
		}
		return string.Empty;
	}

	/// <summary>
	/// Reports only inner edges. A right or left border counts when a sibling cell lies on that
	/// side, and a top or bottom border counts when a sibling row lies on that side, so the table's
	/// outer edges give false. Border types outside these four also give false. The owning row is
	/// read only for Top and Bottom.
	/// </summary>
	private bool ShouldWriteBorder(WelriTec.TableCell cell, BorderType borderType)
	{
		WelriTec.TableRow row = cell.OwnerRow;
		switch (borderType)
		{
		case BorderType.Right:
			return cell.NextSibling is WelriTec.TableCell;
		case BorderType.Left:
			return cell.PreviousSibling is WelriTec.TableCell;
		case BorderType.Top:
			return row.PreviousSibling is WelriTec.TableRow;
		case BorderType.Bottom:
			return row.NextSibling is WelriTec.TableRow;
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns a bare token for true or false, without a separator. Callers wrap it in
	/// BuildPairMarkup to pair it with a property name.
	/// </summary>
	private string FormatFlag(bool value)
	{
		int key = 13;
		if (value)
		{
			return WelriTec.BookmarkStart.b("", key);
		}
		return WelriTec.BookmarkStart.b("", key);
	}

	/// <summary>
	/// Dispatches one paragraph item by its DocumentObjectType. Formatters that return a string
	/// have it appended to HeaderBuilder() here, while Write* helpers append their own output. The
	/// field and drawing variants listed with a bare break, Undefined, and any type not listed
	/// write nothing. Each cast uses 'as', so a mismatch between the type tag and the actual class
	/// passes null to the helper.
	/// </summary>
	private void WriteParagraphObject(WelriTec.Fields.ParagraphBase item)
	{
		switch (item.DocumentObjectType)
		{
		case WelriTec.Documents.DocumentObjectType.TextRange:
			HeaderBuilder().Append(FormatTextRange(item as WelriTec.Fields.TextRange));
			break;
		case WelriTec.Documents.DocumentObjectType.Picture:
			HeaderBuilder().Append(FormatPicture(item as WelriTec.Fields.DocPicture));
			break;
		case WelriTec.Documents.DocumentObjectType.Field:
			HeaderBuilder().Append(FormatField(item as WelriTec.Fields.Field));
			break;
		case WelriTec.Documents.DocumentObjectType.FieldMark:
			WriteFieldMark(item as WelriTec.Fields.FieldMark);
			break;
		case WelriTec.Documents.DocumentObjectType.MergeField:
			WriteMergeField(item as WelriTec.Fields.MergeField);
			break;
		case WelriTec.Documents.DocumentObjectType.SeqField:
		case WelriTec.Documents.DocumentObjectType.EmbededField:
		case WelriTec.Documents.DocumentObjectType.ControlField:
			break;
		case WelriTec.Documents.DocumentObjectType.TextFormField:
			HeaderBuilder().Append(WriteTextField(item as WelriTec.Fields.TextFormField));
			break;
		case WelriTec.Documents.DocumentObjectType.DropDownFormField:
			HeaderBuilder().Append(WriteDropDown(item as WelriTec.Fields.DropDownFormField));
			break;
		case WelriTec.Documents.DocumentObjectType.CheckBox:
			HeaderBuilder().Append(WriteCheckBox(item as WelriTec.Fields.CheckBoxFormField));
			break;
		case WelriTec.Documents.DocumentObjectType.BookmarkStart:
			WriteBookmarkStart(item as WelriTec.BookmarkStart);
			break;
		case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
			WriteBookmarkEnd(item as WelriTec.BookmarkEnd);
			break;
		case WelriTec.Documents.DocumentObjectType.Shape:
			WriteShapeContent(item as DrawingShape);
			break;
		case WelriTec.Documents.DocumentObjectType.ShapeGroup:
			WriteShapeGroup(item as DrawingShape);
			break;
		case WelriTec.Documents.DocumentObjectType.ShapeLine:
		case WelriTec.Documents.DocumentObjectType.ShapePath:
		case WelriTec.Documents.DocumentObjectType.ShapeRect:
			break;
		case WelriTec.Documents.DocumentObjectType.Comment:
			WriteComment(item as WelriTec.Fields.Comment);
			break;
		case WelriTec.Documents.DocumentObjectType.Footnote:
			WriteFootnote(item as WelriTec.Fields.Footnote);
			break;
		case WelriTec.Documents.DocumentObjectType.TextBox:
			WriteTextBox(item as WelriTec.Fields.TextBox);
			break;
		case WelriTec.Documents.DocumentObjectType.Break:
			WriteBreak(item as WelriTec.Break);
			break;
		case WelriTec.Documents.DocumentObjectType.Symbol:
			WriteSymbol(item as WelriTec.Fields.Symbol);
			break;
		case WelriTec.Documents.DocumentObjectType.TOC:
			WriteTableOfContents(item as WelriTec.Fields.TableOfContent);
			break;
		case WelriTec.Documents.DocumentObjectType.XmlParaItem:
			WriteShapeHolder(item as ShapeHolder);
			break;
		case WelriTec.Documents.DocumentObjectType.Undefined:
			break;
		case WelriTec.Documents.DocumentObjectType.CommentMark:
			HeaderBuilder().Append(WriteComment(item as WelriTec.Documents.CommentMark));
			break;
		}
	}

	/// <summary>
	/// Unwraps the holder's drawing shape and sends groups to WriteShapeGroup and everything else
	/// to WriteShapeContent, the same split that WriteShapeGroup applies to its children.
	/// </summary>
	private void WriteShapeHolder(ShapeHolder holder)
	{
		DrawingShape shape = holder.GetShape();
		if (shape.GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
		{
			WriteShapeGroup(shape);
			return;
		}
		WriteShapeContent(shape);
	}

	/// <summary>
	/// Writes a group's opening tokens, its position, its coordinate space, z-order and
	/// layout-in-cell flag. It then recursively writes each child and finally a closing token.
	/// </summary>
	private void WriteShapeGroup(DrawingShape shape)
	{
		int key = 16;
		TextBuilder builder = new TextBuilder();
		builder.Append(WelriTec.BookmarkStart.b("", key) + Separator + WelriTec.BookmarkStart.b("", key));
		string[] parts = new string[5];
		parts[0] = WelriTec.BookmarkStart.b("", key);
		parts[1] = Separator;
		parts[2] = WelriTec.BookmarkStart.b("", key);
		parts[3] = Separator;
		parts[4] = WelriTec.BookmarkStart.b("", key);
		builder.Append(string.Concat(parts));
		// A group nested in another group is placed by its bounds in the parent's coordinates.
		// Right and bottom are derived by addition, so left 10 with width 50 gives a right of 60.
		// A top-level group instead gets the anchored placement from BuildShapeProperties.
		if (shape.Owner is ParentShape)
		{
			double left = shape.GetLeft();
			builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), left.ToString()));
			double top = shape.GetTop();
			builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), top.ToString()));
			double right = shape.GetLeft() + shape.GetWidth();
			builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), right.ToString()));
			double bottom = shape.GetTop() + shape.GetHeight();
			builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), bottom.ToString()));
			// Properties 824 and 825 are unboxed straight to bool, so they must hold boolean
			// values or the cast throws.
			builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), FormatFlag((bool)shape.GetProperty(824))));
			builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), FormatFlag((bool)shape.GetProperty(825))));
		}
		else
		{
			builder.Append(BuildShapeProperties(shape));
			builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), FormatFlag((bool)shape.GetProperty(824))));
			builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), FormatFlag((bool)shape.GetProperty(825))));
		}
		int originX = shape.GetCoordOriginX();
		builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), originX.ToString()));
		int originY = shape.GetCoordOriginY();
		builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), originY.ToString()));
		// The coordinate space is written as its corners, so an origin of 100 with a coordinate
		// width of 500 gives a right edge of 600.
		int coordRight = shape.GetCoordOriginX() + shape.GetCoordSizeWidth();
		builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), coordRight.ToString()));
		int coordBottom = shape.GetCoordOriginY() + shape.GetCoordSizeHeight();
		builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), coordBottom.ToString()));
		int zOrder = shape.GetZOrder();
		builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), zOrder.ToString()));
		builder.Append(BuildPairMarkup(WelriTec.BookmarkStart.b("", key), FormatFlag(shape.IsLayoutInCell())));
		// The group header is flushed and the builder emptied before the children are written.
		// Each child writes straight to HeaderBuilder(), so this order keeps the header ahead of
		// the child shapes.
		HeaderBuilder().Append(builder.ToString());
		builder.Remove(0, builder.Length());
		// Each child must be a DrawingShape, because the casts below are direct. Nested groups
		// recurse, so the closing tokens nest in the same order as the groups.
		foreach (ShapeItem child in shape.GetChildShapes())
		{
			if (child.GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
			{
				WriteShapeGroup((DrawingShape)child);
			}
			else
			{
				WriteShapeContent((DrawingShape)child);
			}
		}
		builder.Append(WelriTec.BookmarkStart.b("", key));
		builder.Append(System.Environment.NewLine);
		HeaderBuilder().Append(builder.ToString());
	}

	/// <summary>
	/// Writes one non-group shape: its opening tokens, its placement if it is top-level, its
	/// serialized properties and a closing token. If it owns text boxes, their bodies are written
	/// inside an extra wrapper, and a final closing token ends the shape.
	/// </summary>
	private void WriteShapeContent(DrawingShape shape)
	{
		int key = 13;
		TextBuilder builder = new TextBuilder();
		builder.Append(WelriTec.BookmarkStart.b("", key) + Separator + WelriTec.BookmarkStart.b("", key));
		string[] parts = new string[5];
		parts[0] = WelriTec.BookmarkStart.b("", key);
		parts[1] = Separator;
		parts[2] = WelriTec.BookmarkStart.b("", key);
		parts[3] = Separator;
		parts[4] = WelriTec.BookmarkStart.b("", key);
		builder.Append(string.Concat(parts));
		// A shape inside a group skips the anchored placement, since the enclosing group already
		// defines its coordinate space.
		if (!(shape.Owner is ParentShape))
		{
			builder.Append(BuildShapeProperties(shape));
		}
		builder.Append(SerializeShape(shape));
		builder.Append(WelriTec.BookmarkStart.b("", key));
		builder.Append(System.Environment.NewLine);
		ShapeItem shapeItem = shape as ShapeItem;
		// The markup built so far is flushed before WriteBody runs, because WriteBody emits the
		// text box content directly. This keeps that content after the shape's properties. The
		// builder is then cleared and reused for the closing tokens.
		if (shapeItem.TextBoxes().Count > 0)
		{
			builder.Append(WelriTec.BookmarkStart.b("", key) + Separator + WelriTec.BookmarkStart.b("", key));
			HeaderBuilder().Append(builder.ToString());
			foreach (WelriTec.Fields.TextBox textBox in shapeItem.TextBoxes())
			{
				WriteBody(textBox.Body.Items);
			}
			builder.Remove(0, builder.Length());
			builder.Append(WelriTec.BookmarkStart.b("", key));
			builder.Append(System.Environment.NewLine);
		}
		builder.Append(WelriTec.BookmarkStart.b("", key));
		builder.Append(System.Environment.NewLine);
		HeaderBuilder().Append(builder.ToString());
	}

	/// <summary>
	/// Builds the anchored placement for a top-level shape. It emits position and size, the
	/// anchored choice, the horizontal and vertical reference frames, the wrap markup and the
	/// above-or-below-text choice.
	/// </summary>
	private string BuildShapeProperties(DrawingShape shape)
	{
		int key = 1;
		TextBuilder builder = new TextBuilder();
		// Width and height are cast to int before being multiplied by 20, so the fraction is
		// dropped first: a width of 12.7 becomes 12 and then 240. Left and top are passed on as
		// floats.
		builder.Append(PositionAndSizeToken((float)shape.GetLeft(), (float)shape.GetTop(), (int)shape.GetWidth() * 20, (int)shape.GetHeight() * 20));
		if ((shape as ShapeItem).IsAnchored())
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		else
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		// Only Page, Margin and Column emit a horizontal-origin token. Any other reference frame
		// leaves it out.
		WelriTec.Fields.Shape.RelativeHorizontalPosition horizontalOrigin = shape.GetHorizontalOrigin();
		if (horizontalOrigin == WelriTec.Fields.Shape.RelativeHorizontalPosition.Page)
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		else if (horizontalOrigin == WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin)
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		else if (horizontalOrigin == WelriTec.Fields.Shape.RelativeHorizontalPosition.Column)
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		// Only Page, Margin and Paragraph emit a vertical-origin token. Other values write
		// nothing.
		WelriTec.Fields.Shape.RelativeVerticalPosition verticalOrigin = shape.GetVerticalOrigin();
		if (verticalOrigin == WelriTec.Fields.Shape.RelativeVerticalPosition.Page)
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		else if (verticalOrigin == WelriTec.Fields.Shape.RelativeVerticalPosition.Margin)
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		else if (verticalOrigin == WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph)
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		builder.Append(GetTextWrapMarkup(shape.GetTextWrappingStyle(), shape.GetTextWrappingType()));
		// One of two tokens is always written here, so the above-or-below-text setting is stated
		// explicitly either way.
		if (shape.IsBelowText())
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		else
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		return builder.ToString();
	}
}
