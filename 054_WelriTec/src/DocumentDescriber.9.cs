/*
 * Turns table cells and inline paragraph items into text for the current section buffer.
 * WriteParagraph sends each item to a renderer chosen by its DocumentObjectType. Before that, it
 * asks IsInsideField, which reads the shared fieldStack and may pop it, so items inside an embed
 * field are skipped. The cell helpers build border, padding and alignment strings in a disposable
 * TextBuffer and return them, while WriteCellContent writes a cell's items straight to the section
 * buffer.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
	/// <summary>
	/// Handles the four sides in a fixed order: top, bottom, left, right. Each side gets the prefix
	/// and then at most one border. If a neighbour exists on that side and the cell's own border
	/// has no style, the row's inner Horizontal or Vertical border is used. Otherwise the cell's
	/// own border is used if it has a style. Failing that, rowBorders is used when it is not null.
	/// Example: a first-row cell with no top style and a non-null rowBorders writes rowBorders.Top.
	/// </summary>
	private string BuildCellBorders(TableCell cell, Borders cellBorders, Borders rowBorders)
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(controlPrefix + 4);
			// HasVisibleBorder only looks at siblings, so the row's inner border applies only
			// between cells, never on the table's outer edge.
			if (HasVisibleBorder(cell, BorderType.Top) && cellBorders.Top.HasNoneStyle)
			{
				buffer.AppendText(BorderToRtf(cell.OwnerRow.RowFormat.Borders.Horizontal, true));
			}
			else if (!cellBorders.Top.HasNoneStyle)
			{
				buffer.AppendText(BorderToRtf(cellBorders.Top, true));
			}
			else if (rowBorders != null)
			{
				buffer.AppendText(BorderToRtf(rowBorders.Top, true));
			}
			// If none of the three cases matches, only the prefix is written for this side.
			buffer.AppendText(controlPrefix + 4);
			if (HasVisibleBorder(cell, BorderType.Bottom) && cellBorders.Bottom.HasNoneStyle)
			{
				buffer.AppendText(BorderToRtf(cell.OwnerRow.RowFormat.Borders.Horizontal, true));
			}
			else if (!cellBorders.Bottom.HasNoneStyle)
			{
				buffer.AppendText(BorderToRtf(cellBorders.Bottom, true));
			}
			else if (rowBorders != null)
			{
				buffer.AppendText(BorderToRtf(rowBorders.Bottom, true));
			}
			buffer.AppendText(controlPrefix + 4);
			if (HasVisibleBorder(cell, BorderType.Left) && cellBorders.Left.HasNoneStyle)
			{
				buffer.AppendText(BorderToRtf(cell.OwnerRow.RowFormat.Borders.Vertical, true));
			}
			else if (!cellBorders.Left.HasNoneStyle)
			{
				buffer.AppendText(BorderToRtf(cellBorders.Left, true));
			}
			else if (rowBorders != null)
			{
				buffer.AppendText(BorderToRtf(rowBorders.Left, true));
			}
			buffer.AppendText(controlPrefix + 4);
			if (HasVisibleBorder(cell, BorderType.Right) && cellBorders.Right.HasNoneStyle)
			{
				buffer.AppendText(BorderToRtf(cell.OwnerRow.RowFormat.Borders.Vertical, true));
			}
			else if (!cellBorders.Right.HasNoneStyle)
			{
				buffer.AppendText(BorderToRtf(cellBorders.Right, true));
			}
			else if (rowBorders != null)
			{
				buffer.AppendText(BorderToRtf(rowBorders.Right, true));
			}
			return buffer.ToString();
		}
	}

	private void WriteCellContent(TableCell cell)
	{
		// The cell's items are written first, and the closing text follows them on the same
		// section buffer.
		WriteBody(cell.Items);
		if (nestingLevel > 1)
		{
			GetSectionBuffer().AppendText(">16g:>7:4string" + controlPrefix + ">16g:>7:4string");
		}
		else
		{
			GetSectionBuffer().AppendText(">16g:>7:4string" + controlPrefix + ">16g:>7:4string");
		}
		GetSectionBuffer().AppendText(Environment.NewLine);
	}

	/// <summary>
	/// Each padding is multiplied by 20 and rounded to an int; for example, a Left of 1.5 gives 30.
	/// The values are written in the order left, top, bottom, right, each after a prefix, and four
	/// more prefixes follow.
	/// </summary>
	private string BuildPaddings(Paddings paddings, bool forCell)
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			if (forCell)
			{
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendInt((int)Math.Round((double)(paddings.Left * 20f)));
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendInt((int)Math.Round((double)(paddings.Top * 20f)));
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendInt((int)Math.Round((double)(paddings.Bottom * 20f)));
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendInt((int)Math.Round((double)(paddings.Right * 20f)));
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendText(controlPrefix + 11);
			}
			else
			{
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendInt((int)Math.Round((double)(paddings.Left * 20f)));
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendInt((int)Math.Round((double)(paddings.Top * 20f)));
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendInt((int)Math.Round((double)(paddings.Bottom * 20f)));
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendInt((int)Math.Round((double)(paddings.Right * 20f)));
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendText(controlPrefix + 11);
				buffer.AppendText(controlPrefix + 11);
			}
			return buffer.ToString();
		}
	}

	private string BuildVerticalAlignment(VerticalAlignment alignment)
	{
		// Alignment values other than Top, Middle and Bottom produce an empty string, so nothing
		// is written for them.
		if (alignment == VerticalAlignment.Top)
		{
			return controlPrefix + 19;
		}
		if (alignment == VerticalAlignment.Middle)
		{
			return controlPrefix + 19;
		}
		if (alignment == VerticalAlignment.Bottom)
		{
			return controlPrefix + 19;
		}
		return string.Empty;
	}

	/// <summary>
	/// Reports only whether the cell or its row has a neighbour on that side. Left and right use
	/// the cell's sibling cells; top and bottom use the row's sibling rows. Border styles are not
	/// checked here.
	/// </summary>
	private bool HasVisibleBorder(TableCell cell, BorderType borderType)
	{
		TableRow ownerRow = cell.OwnerRow;
		switch (borderType)
		{
		case BorderType.Right:
			return cell.NextSibling is TableCell;
		case BorderType.Left:
			return cell.PreviousSibling is TableCell;
		case BorderType.Top:
			return ownerRow.PreviousSibling is TableRow;
		case BorderType.Bottom:
			return ownerRow.NextSibling is TableRow;
		default:
			return false;
		}
	}

	private string BuildToggleWord(bool value)
	{
		if (value)
		{
			return "4";
		}
		return "4";
	}

	/// <summary>
	/// This method has a side effect: it may pop fieldStack. It must therefore run exactly once per
	/// item, before the item is written.
	/// </summary>
	private bool IsInsideField(ParagraphBase item)
	{
		// A picture directly inside an embed field is swallowed, and one inside a shape field is
		// written. Any other picture falls through to the final stack check.
		if (item is DocPicture && fieldStack != null && fieldStack.Count > 0)
		{
			Field field = fieldStack.Peek();
			if (field != null)
			{
				if (field.Type == FieldType.FieldEmbed)
				{
					return true;
				}
				if (field.Type == FieldType.FieldShape)
				{
					return false;
				}
			}
		}
		// Field and mark items are suppressed only while the innermost field is an embed field.
		if (item is Field || item is FieldMark)
		{
			if (fieldStack == null || fieldStack.Count <= 0)
			{
				return false;
			}
			Field current = fieldStack.Peek();
			if (current == null || current.Type != FieldType.FieldEmbed)
			{
				return false;
			}
			FieldMark fieldMark = item as FieldMark;
			// Reaching the embed field's end mark pops it, so the items after it are written
			// again.
			if (fieldMark != null && fieldMark.Type == FieldMarkType.FieldEnd)
			{
				fieldStack.Pop();
			}
			return true;
		}
		// Every other item is suppressed whenever any field is open, whatever its type.
		return fieldStack != null && fieldStack.Count != 0;
	}

	private void WriteParagraph(ParagraphBase item)
	{
		if (IsInsideField(item))
		{
			return;
		}
		// Items whose type is not listed in the switch are dropped without output.
		switch (item.DocumentObjectType)
		{
		case DocumentObjectType.StructureDocumentTagInline:
			// Each child goes back through WriteParagraph, so the field check and dispatch apply
			// to it as well.
			foreach (ParagraphBase child in (item as StructureDocumentTagInline).SDTContent.Items)
			{
				WriteParagraph(child);
			}
			break;
		case DocumentObjectType.TextRange:
			GetSectionBuffer().AppendText(RenderTextRange(item as TextRange));
			break;
		case DocumentObjectType.Picture:
			GetSectionBuffer().AppendText(RenderPicture(item as DocPicture));
			break;
		case DocumentObjectType.Field:
			GetSectionBuffer().AppendText(BuildFieldCode(item as Field));
			break;
		case DocumentObjectType.FieldMark:
			WriteFieldMark(item as FieldMark);
			break;
		case DocumentObjectType.MergeField:
			WriteMergeField(item as MergeField);
			break;
		case DocumentObjectType.TextFormField:
			GetSectionBuffer().AppendText(TextFormFieldToRtf(item as TextFormField));
			break;
		case DocumentObjectType.DropDownFormField:
			GetSectionBuffer().AppendText(SerializeDropDownField(item as DropDownFormField));
			break;
		case DocumentObjectType.CheckBox:
			GetSectionBuffer().AppendText(SerializeCheckBoxField(item as CheckBoxFormField));
			break;
		case DocumentObjectType.BookmarkStart:
			WriteBookmarkStart(item as BookmarkStart);
			break;
		case DocumentObjectType.BookmarkEnd:
			WriteBookmarkEnd(item as BookmarkEnd);
			break;
		case DocumentObjectType.Shape:
			// Single shapes go through ExportContent and shape groups through ExportShape;
			// WriteShapeContainer follows the same split.
			ExportContent(item as ShapeObject2);
			break;
		case DocumentObjectType.ShapeGroup:
			ExportShape(item as ShapeObject2);
			break;
		case DocumentObjectType.Comment:
			SerializeComment(item as Comment);
			break;
		case DocumentObjectType.Footnote:
			WriteFootnote(item as Footnote);
			break;
		case DocumentObjectType.TextBox:
			WriteTextBox(item as TextBox);
			break;
		case DocumentObjectType.Break:
			WriteBreak(item as Break);
			break;
		case DocumentObjectType.Symbol:
			WriteSymbol(item as Symbol);
			break;
		case DocumentObjectType.TOC:
			WriteTableOfContents(item as TableOfContent);
			break;
		case DocumentObjectType.XmlParaItem:
			WriteShapeContainer(item as XmlParagraphItem2);
			break;
		case DocumentObjectType.CommentMark:
			GetSectionBuffer().AppendText(SerializeCommentMark(item as CommentMark));
			break;
		case DocumentObjectType.OleObject:
			GetSectionBuffer().AppendText(RenderOleObject(item as DocOleObject));
			break;
		}
	}

	private void WriteShapeContainer(XmlParagraphItem2 item)
	{
		// A null drawing is skipped. Otherwise the group test below picks which export method
		// handles it.
		if (item.Drawing() == null)
		{
			return;
		}
		ShapeObject2 shape = item.Drawing();
		if (shape.GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
		{
			ExportShape(shape);
		}
		else
		{
			ExportContent(shape);
		}
	}
}
