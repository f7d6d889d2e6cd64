/*
 * Turns a paragraph's inline items into text in the current section buffer. WriteParagraph first
 * asks IsInsideField whether the item belongs to an open field on fieldStack, then dispatches on
 * the item's object type, recursing into inline structured tags. Shapes and groups go through
 * WriteShapeOutput or WriteShape, which call each other for nested children. Output is appended to
 * SectionBuffer() in document order, so some builders flush partial text before writing nested
 * content.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
	/// <summary>
	/// Returns true when the item should be skipped because a field is open. A picture is skipped
	/// under an embed field and kept under a shape field; under any other open field it falls
	/// through and is skipped. A Field or FieldMark is written unless an embed field is on top, and
	/// the end mark of that embed field pops it. Any other item is skipped whenever the stack is
	/// non-empty.
	/// </summary>
	private bool IsInsideField(ParagraphBase item)
	{
		if (item is DocPicture && fieldStack != null && fieldStack.Count > 0)
		{
			Field top = fieldStack.Peek();
			if (top != null && top.Type == FieldType.FieldEmbed)
			{
				return true;
			}
			if (top != null && top.Type == FieldType.FieldShape)
			{
				return false;
			}
		}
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
			if (item is FieldMark && (item as FieldMark).Type == FieldMarkType.FieldEnd)
			{
				// Popping here, rather than in the writer, closes the embed field even though its
				// end mark itself is never written.
				fieldStack.Pop();
			}
			return true;
		}
		return fieldStack != null && fieldStack.Count != 0;
	}

	private void WriteParagraph(ParagraphBase curParagraph)
	{
		if (this.IsInsideField(curParagraph))
		{
			return;
		}
		// Cases that append a returned string differ from those that call a Write method, which
		// append to the section buffer themselves. Unlisted types produce no output.
		switch (curParagraph.DocumentObjectType)
		{
			case DocumentObjectType.StructureDocumentTagInline:
				// Inline tags are flattened by feeding each content item back through this method,
				// so the field check applies to them too.
				foreach (ParagraphBase item in (curParagraph as StructureDocumentTagInline).SDTContent.Items)
				{
					this.WriteParagraph(item);
				}
				return;
			case DocumentObjectType.TextRange:
				this.SectionBuffer().Append(this.ConvertText(curParagraph as TextRange));
				return;
			case DocumentObjectType.Picture:
				this.SectionBuffer().Append(this.ConvertPicture(curParagraph as DocPicture));
				return;
			case DocumentObjectType.Field:
				this.SectionBuffer().Append(this.FormatField(curParagraph as Field));
				return;
			case DocumentObjectType.FieldMark:
				this.WriteFieldMark(curParagraph as FieldMark);
				return;
			case DocumentObjectType.MergeField:
				this.WriteMergeField(curParagraph as MergeField);
				return;
			case DocumentObjectType.TextFormField:
				this.SectionBuffer().Append(this.FormatFormField(curParagraph as TextFormField));
				return;
			case DocumentObjectType.DropDownFormField:
				this.SectionBuffer().Append(this.WriteDropDown(curParagraph as DropDownFormField));
				return;
			case DocumentObjectType.CheckBox:
				this.SectionBuffer().Append(this.WriteCheckBox(curParagraph as CheckBoxFormField));
				return;
			case DocumentObjectType.BookmarkStart:
				this.WriteBookmarkStart(curParagraph as BookmarkStart);
				return;
			case DocumentObjectType.BookmarkEnd:
				this.WriteBookmarkEnd(curParagraph as BookmarkEnd);
				return;
			case DocumentObjectType.Shape:
				this.WriteShapeOutput(curParagraph as ShapeObject2);
				return;
			case DocumentObjectType.ShapeGroup:
				this.WriteShape(curParagraph as ShapeObject2);
				return;
			case DocumentObjectType.Comment:
				this.WriteComment(curParagraph as Comment);
				return;
			case DocumentObjectType.Footnote:
				this.WriteFootnote(curParagraph as Footnote);
				return;
			case DocumentObjectType.TextBox:
				this.WriteTextBox(curParagraph as TextBox);
				return;
			case DocumentObjectType.Break:
				this.WriteBreak(curParagraph as Break);
				return;
			case DocumentObjectType.Symbol:
				this.WriteSymbol(curParagraph as Symbol);
				return;
			case DocumentObjectType.TOC:
				this.WriteTableOfContents(curParagraph as TableOfContent);
				return;
			case DocumentObjectType.XmlParaItem:
				this.WriteParagraphItem(curParagraph as ContentWrapper);
				return;
			case DocumentObjectType.CommentMark:
				this.SectionBuffer().Append(this.WriteCommentMark(curParagraph as CommentMark));
				return;
			case DocumentObjectType.OleObject:
				this.SectionBuffer().Append(this.ConvertOleObject(curParagraph as DocOleObject));
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// A wrapper without a shape emits nothing; a group goes to the recursive group writer,
	/// anything else to the single-shape path.
	/// </summary>
	private void WriteParagraphItem(ContentWrapper item)
	{
		if (item.GetShape() == null)
		{
			return;
		}
		ShapeObject2 shape = item.GetShape();
		if (shape.GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
		{
			this.WriteShape(shape);
			return;
		}
		this.WriteShapeOutput(shape);
	}

	/// <summary>
	/// Writes the group header, then its children, then a closing part, all to the section buffer.
	/// </summary>
	private void WriteShape(ShapeObject2 shapeGroup)
	{
		using (TextBuffer bt = new TextBuffer())
		{
			bt.Append(string.Concat("", newLine, ""));
			bt.Append(string.Concat("", newLine, "", newLine, ""));
			// Inside a parent group the bounds are written as edges from position and size, e.g.
			// left 10 and width 50 give right 60; a top-level group uses ConvertShape instead. The
			// boolean property casts throw if the stored value is not a bool.
			if (shapeGroup.Owner != null && shapeGroup.Owner is ShapeGroup3)
			{
				double left = shapeGroup.GetLeft();
				bt.Append(this.ComposeLabeledValue("", left.ToString()));
				double top = shapeGroup.GetTop();
				bt.Append(this.ComposeLabeledValue("", top.ToString()));
				double right = shapeGroup.GetLeft() + shapeGroup.GetWidth();
				bt.Append(this.ComposeLabeledValue("", right.ToString()));
				double bottom = shapeGroup.GetTop() + shapeGroup.GetHeight();
				bt.Append(this.ComposeLabeledValue("", bottom.ToString()));
				bt.Append(this.ComposeLabeledValue("", this.SpacingMarker((bool)shapeGroup.GetShapeProperty(824))));
				bt.Append(this.ComposeLabeledValue("", this.SpacingMarker((bool)shapeGroup.GetShapeProperty(825))));
			}
			else
			{
				bt.Append(this.ConvertShape(shapeGroup));
				bt.Append(this.ComposeLabeledValue("", this.SpacingMarker((bool)shapeGroup.GetShapeProperty(824))));
				bt.Append(this.ComposeLabeledValue("", this.SpacingMarker((bool)shapeGroup.GetShapeProperty(825))));
			}

			int originX = shapeGroup.GetCoordOriginX();
			bt.Append(this.ComposeLabeledValue("", originX.ToString()));
			int originY = shapeGroup.GetCoordOriginY();
			bt.Append(this.ComposeLabeledValue("", originY.ToString()));
			// The extent is origin plus coordinate size, e.g. origin 0 and width 1000 give 1000.
			int extentX = shapeGroup.GetCoordOriginX() + shapeGroup.GetCoordSizeWidth();
			bt.Append(this.ComposeLabeledValue("", extentX.ToString()));
			int extentY = shapeGroup.GetCoordOriginY() + shapeGroup.GetCoordSizeHeight();
			bt.Append(this.ComposeLabeledValue("", extentY.ToString()));
			long shapeId = shapeGroup.GetShapeId();
			bt.Append(this.ComposeLabeledValue("", shapeId.ToString()));
			bt.Append(this.ComposeLabeledValue("", this.SpacingMarker(shapeGroup.IsHidden())));
			// The header is flushed before the children are written so that it precedes them, and
			// the buffer is cleared so that it is not written twice.
			this.SectionBuffer().Append(bt.ToString());
			bt.Remove(0, bt.Length());

			// Each child must be a ShapeObject2 for the cast; nested groups recurse, so depth is
			// bounded only by the document.
			foreach (ShapeGroup2 cur in shapeGroup.GetChildShapes())
			{
				if (cur.GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
				{
					this.WriteShape((ShapeObject2)cur);
				}
				else
				{
					this.WriteShapeOutput((ShapeObject2)cur);
				}
			}

			bt.Append("");
			bt.Append(Environment.NewLine);
			this.SectionBuffer().Append(bt.ToString());
		}
	}

	/// <summary>
	/// Wraps the group text with the shape's character formatting, applied once before the outer
	/// part and again before the inner text.
	/// </summary>
	private string BuildShapeText(ShapeObject2 sp)
	{
		using (TextBuffer bt = new TextBuffer())
		{
			bt.Append(string.Concat("", newLine, "", newLine, ""));
			bt.Append(string.Concat("", newLine, "", newLine, ""));
			bt.Append("");
			bt.Append(this.CharacterFormatToRtf(sp.ParaItemCharFormat));
			bt.Append("");
			bt.Append("");
			bt.Append("");
			bt.Append(string.Concat("", newLine, ""));
			bt.Append("");
			bt.Append(this.CharacterFormatToRtf(sp.ParaItemCharFormat));
			bt.Append(this.BuildGroupText(sp));
			bt.Append("");
			bt.Append("");
			bt.Append("");
			bt.Append(Environment.NewLine);
			return bt.ToString();
		}
	}

	private string BuildGroupText(ShapeObject2 sp)
	{
		using (TextBuffer bt = new TextBuffer())
		{
			bt.Append(string.Concat("", newLine, ""));
			bt.Append(string.Concat("", newLine, "", newLine, ""));
			// Position is written only for shapes not owned by a ShapeGroup3, matching the branch
			// in WriteShape.
			if (sp.Owner == null || !(sp.Owner is ShapeGroup3))
			{
				bt.Append(this.ConvertShape(sp));
			}
			bt.Append(this.WriteShapeProperties(sp));
			bt.Append("");
			bt.Append(Environment.NewLine);

			// The cast requires sp to be a ShapeGroup2.
			if ((sp as ShapeGroup2).GetTextBoxes().Count > 0)
			{
				bt.Append(string.Concat("", newLine, ""));
				// Text box bodies are written straight to the section buffer, so the text built so
				// far is flushed first and then cleared; the returned string holds only what
				// follows the bodies.
				this.SectionBuffer().Append(bt.ToString());
				foreach (TextBox textBox in (sp as ShapeGroup2).GetTextBoxes())
				{
					this.WriteBodyRegion(textBox.Body.Items);
				}
				bt.Remove(0, bt.Length());
				bt.Append("");
				bt.Append(Environment.NewLine);
			}

			bt.Append("");
			bt.Append(Environment.NewLine);
			return bt.ToString();
		}
	}

	private void WriteShapeOutput(ShapeObject2 sp)
	{
		// A non-zero kind is written as bare group text; kind 0 gets the extra wrapping from
		// BuildShapeText.
		if ((int)sp.GetShapeKind() != 0)
		{
			this.SectionBuffer().Append(this.BuildGroupText(sp));
			return;
		}
		this.SectionBuffer().Append(this.BuildShapeText(sp));
	}
}
