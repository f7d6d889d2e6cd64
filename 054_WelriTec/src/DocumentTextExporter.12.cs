/*
 * Turns paragraph items into RTF-style text. WriteParagraphItem picks a writer by each item's
 * DocumentObjectType, and shape items go on to WriteShape or WriteShapeGroup. Several writers
 * build an OutputBuffer piece by piece through aesp and pass it to EndnoteBuffer().aesl, while
 * others are called for their own output. Group writing and shapes with inner text pass a partial
 * buffer on before writing nested content, so output order follows the order of those calls.
 * Groups recurse into their children, and inline structured tags recurse back into
 * WriteParagraphItem.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Dispatches one paragraph item by its DocumentObjectType. Writers that return an OutputBuffer
    /// have it passed to EndnoteBuffer().aesl here; void writers are only called. Types in the
    /// final case group, and any type not listed, produce nothing.
    /// </summary>
    private void WriteParagraphItem(ParagraphBase item)
    {
        // When IsInsideField reports the item as inside a field, nothing is written for it, and
        // none of its nested content is visited either.
        if (this.IsInsideField(item))
        {
            return;
        }
        switch (item.DocumentObjectType)
        {
            case DocumentObjectType.StructureDocumentTagInline:
                // Each item inside the inline structured tag's content goes back through this same
                // dispatch, so nesting of any depth is handled by recursion.
                foreach (ParagraphBase paragraphBase in (item as StructureDocumentTagInline).SDTContent.Items)
                {
                    this.WriteParagraphItem(paragraphBase);
                }
                break;
            case DocumentObjectType.TextRange:
                this.EndnoteBuffer().aesl(this.WriteTextRange(item as TextRange));
                break;
            case DocumentObjectType.Picture:
                this.EndnoteBuffer().aesl(this.BuildPictureXml(item as DocPicture));
                break;
            case DocumentObjectType.Field:
                this.EndnoteBuffer().aesl(this.WriteField(item as Field));
                break;
            case DocumentObjectType.FieldMark:
                this.WriteFieldMark(item as FieldMark);
                break;
            case DocumentObjectType.MergeField:
                this.WriteMergeField(item as MergeField);
                break;
            case DocumentObjectType.TextFormField:
                this.EndnoteBuffer().aesl(this.WriteFormField(item as TextFormField));
                break;
            case DocumentObjectType.DropDownFormField:
                this.EndnoteBuffer().aesl(this.WriteDropDown(item as DropDownFormField));
                break;
            case DocumentObjectType.CheckBox:
                this.EndnoteBuffer().aesl(this.WriteCheckBox(item as CheckBoxFormField));
                break;
            case DocumentObjectType.BookmarkStart:
                this.WriteBookmarkStart(item as BookmarkStart);
                break;
            case DocumentObjectType.BookmarkEnd:
                this.WriteBookmarkEnd(item as BookmarkEnd);
                break;
            case DocumentObjectType.PermissionStart:
                this.WritePermissionStart(item as PermissionStart);
                break;
            case DocumentObjectType.PermissionEnd:
                this.WritePermissionEnd(item as PermissionEnd);
                break;
            case DocumentObjectType.Shape:
                this.WriteShape(item as ShapeObject);
                break;
            case DocumentObjectType.ShapeGroup:
                this.WriteShapeGroup(item as ShapeObject);
                break;
            case DocumentObjectType.Comment:
                this.WriteComment(item as Comment);
                break;
            case DocumentObjectType.Footnote:
                this.WriteFootnote(item as Footnote);
                break;
            case DocumentObjectType.TextBox:
                this.WriteTextBox(item as TextBox);
                break;
            case DocumentObjectType.Break:
                this.WriteBreak(item as Break);
                break;
            case DocumentObjectType.Symbol:
                this.WriteSymbol(item as Symbol);
                break;
            case DocumentObjectType.TOC:
                this.WriteTableOfContents(item as TableOfContent);
                break;
            case DocumentObjectType.XmlParaItem:
                this.WriteXmlParaItem(item as XmlParagraphItem);
                break;
            case DocumentObjectType.CommentMark:
                this.EndnoteBuffer().aesl(this.WriteCommentMark(item as CommentMark));
                break;
            case DocumentObjectType.OleObject:
                this.EndnoteBuffer().aesl(this.WriteOleObject(item as DocOleObject));
                break;
            case DocumentObjectType.Ruby:
                // A ruby item is first turned into a Field. That field is written, and then its
                // End is run through this dispatch so the field's closing is written after its
                // start.
                Field field = (item as RubyText).BuildField();
                this.EndnoteBuffer().aesl(this.WriteField(field));
                this.WriteParagraphItem(field.End);
                break;
            // These types are matched only so that they fall through to a plain break and add no
            // output.
            case DocumentObjectType.Table:
            case DocumentObjectType.TableRow:
            case DocumentObjectType.TableCell:
            case DocumentObjectType.SDTBlockContent:
            case DocumentObjectType.SDTInlineContent:
            case DocumentObjectType.SDTRowContent:
            case DocumentObjectType.SDTCellContent:
            case DocumentObjectType.StructureDocumentTagRow:
            case DocumentObjectType.StructureDocumentTagCell:
            case DocumentObjectType.SeqField:
            case DocumentObjectType.EmbededField:
            case DocumentObjectType.ControlField:
            case DocumentObjectType.ShapeLine:
            case DocumentObjectType.ShapePath:
            case DocumentObjectType.ShapeRect:
            case DocumentObjectType.Undefined:
            case DocumentObjectType.CommentEnd:
            case DocumentObjectType.CustomXml:
            case DocumentObjectType.SmartTag:
            case DocumentObjectType.OfficeMath:
            case DocumentObjectType.System:
                break;
        }
    }

    private void WriteXmlParaItem(XmlParagraphItem xmlItem)
    {
        // A null result from ymt leaves the item unwritten. ymt is called again below, so the code
        // relies on it returning the same shape both times.
        if (xmlItem.ymt() == null)
        {
            return;
        }
        ShapeBase shape = xmlItem.ymt();
        // Group shapes go to the group writer, which writes a header, then each child, then a
        // closing. Every other shape type takes the single-shape path.
        if (shape.ShapeType == ShapeType.Group)
        {
            this.WriteShapeGroup(shape);
        }
        else
        {
            this.WriteShape(shape);
        }
    }

    /// <summary>
    /// Writes a shape group in three steps. First a header buffer is passed on, then each child
    /// writes its own output, and last a buffer holding the closing is passed on. Children
    /// therefore land between the header and the closing.
    /// </summary>
    private void WriteShapeGroup(ShapeBase shape)
    {
        OutputBuffer session = new OutputBuffer();
        // The two header pieces are built from Constants.Quote and the current separator only, so
        // they hold no shape data.
        session.aesp(string.Concat(new string[]
        {
            Constants.Quote,
            this.separator,
            Constants.Quote
        }));
        session.aesp(string.Concat(new string[]
        {
            Constants.Quote,
            this.separator,
            Constants.Quote,
            this.separator,
            Constants.Quote
        }));
        // A group nested in another group writes its bounds as left, top, right and bottom values.
        // A top-level group uses the full BuildShapeLayout output instead.
        if (shape.Owner is ShapeGroup)
        {
            session.aesp(this.BuildRtfGroup("l", shape.Left.ToString()));
            session.aesp(this.BuildRtfGroup("t", shape.Top.ToString()));
            // Right and bottom are edges, not sizes. For example, Left 10 and Width 50 give r =
            // 60.
            session.aesp(this.BuildRtfGroup("r", (shape.Left + shape.Width).ToString()));
            session.aesp(this.BuildRtfGroup("b", (shape.Top + shape.Height).ToString()));
        }
        else
        {
            session.aesp(this.BuildShapeLayout(shape));
        }
        // These two flags are read through __nd4735e3a265e16eee03f5971 with fixed codes, cast to
        // bool, and formatted by FormatToggle.
        session.aesp(this.BuildRtfGroup("cols", this.FormatToggle((bool)shape.__nd4735e3a265e16eee03f5971(0x338))));
        session.aesp(this.BuildRtfGroup("coordsize", this.FormatToggle((bool)shape.__nd4735e3a265e16eee03f5971(0x339))));
        int coordOriginX = shape.CoordOriginX;
        session.aesp(this.BuildRtfGroup("coordorigin", coordOriginX.ToString()));
        session.aesp(this.BuildRtfGroup("", shape.CoordOriginY.ToString()));
        // Coordinate size is written as the far corner of the coordinate space, not as a size. For
        // example, origin X 100 and CoordSizeWidth 1000 give 1100.
        session.aesp(this.BuildRtfGroup("coordsize", (shape.CoordOriginX + shape.CoordSizeWidth).ToString()));
        session.aesp(this.BuildRtfGroup("", (shape.CoordOriginY + shape.CoordSizeHeight).ToString()));
        long zOrder = shape.ZOrder;
        session.aesp(this.BuildRtfGroup("ZOrder", zOrder.ToString()));
        session.aesp(this.BuildRtfGroup("AllowInCell", this.FormatToggle(shape.AllowInCell)));
        // The header is passed on before any child is written; moving this call after the loop
        // would put the children's output ahead of the header.
        this.EndnoteBuffer().aesl(session);
        // A fresh buffer is started so the header pieces already passed on are not passed a second
        // time with the closing.
        session = new OutputBuffer();
        // Child groups recurse into this method and other children take WriteShape, so nesting
        // depth is bounded only by the shape tree.
        foreach (ShapeObject child in shape.ChildObjects)
        {
            if (child.ShapeType == ShapeType.Group)
            {
                this.WriteShapeGroup(child);
            }
            else
            {
                this.WriteShape(child);
            }
        }
        session.aesp(Constants.Closing);
        session.aesp(Environment.NewLine);
        this.EndnoteBuffer().aesl(session);
    }

    /// <summary>
    /// Builds the text for an inline shape. The floating-shape text is wrapped inside a shpinst
    /// group, with the shape's character format written once before that group and once inside it.
    /// </summary>
    private OutputBuffer BuildInlineShapeText(ShapeBase shape)
    {
        OutputBuffer session = new OutputBuffer();
        session.aesp("{\\*\\nsitivm74ti7_shpgrp " + this.separator + ID.aM + this.separator + Constants.RightBrace);
        session.aesp("{\\*\\" + this.separator + ID.aM + this.separator + Constants.RightBrace);
        session.aesp(Constants.LeftBrace);
        session.aesp(this.WriteCharacterFormat(shape.CharacterFormat));
        session.aesp(Constants.RightBrace);
        session.aesp("");
        session.aesp("");
        session.aesp(Constants.LeftBrace + this.separator + " shpinst");
        session.aesp(Constants.LeftBrace);
        session.aesp(this.WriteCharacterFormat(shape.CharacterFormat));
        // BuildFloatingShapeText may itself pass output to EndnoteBuffer while it runs, before
        // this wrapper is returned and written.
        session.aesp(this.BuildFloatingShapeText(shape));
        session.aesp(Constants.RightBracket);
        session.aesp(Constants.RightBrace);
        session.aesp(Constants.RightBrace);
        session.aesp(Environment.NewLine);
        return session;
    }

    /// <summary>
    /// Builds the shape body: the opening, the layout (skipped for shapes inside a group), and the
    /// serialized shape. When the shape has child objects, the inner textbox body is written as
    /// well.
    /// </summary>
    private OutputBuffer BuildFloatingShapeText(ShapeBase shape)
    {
        OutputBuffer session = new OutputBuffer();
        session.aesp(Constants.LeftBrace + this.separator + ID.aM);
        session.aesp(string.Concat(new string[]
        {
            "",
            this.separator,
            "",
            this.separator,
            ""
        }));
        // Shapes owned by a ShapeGroup skip layout here, so their position comes only from
        // whatever the surrounding group output holds.
        if (!(shape.Owner is ShapeGroup))
        {
            session.aesp(this.BuildShapeLayout(shape));
        }
        session.aesp(this.SerializeShape(shape));
        session.aesp(Constants.RightBracket);
        session.aesp(Environment.NewLine);
        // The check is on ChildObjects, but the content written is the InternerTextbox body items.
        // A shape with no child objects writes no inner body.
        if ((shape as ShapeObject).ChildObjects.Count > 0)
        {
            session.aesp(Constants.LeftBrace + this.separator + ID.aM);
            // The part built so far is passed on first so WriteBodyItems, which writes its output
            // directly, lands after the shape's opening. A new buffer then carries the closing
            // brackets.
            this.EndnoteBuffer().aesl(session);
            this.WriteBodyItems((shape as ShapeObject).InternerTextbox.Body.Items);
            session = new OutputBuffer();
            session.aesp(Constants.RightBracket);
            session.aesp(Environment.NewLine);
        }
        session.aesp(Constants.RightBracket);
        session.aesp(Environment.NewLine);
        return session;
    }

    /// <summary>
    /// Shapes with the Inline wrapping style get the inline wrapper; every other wrapping style
    /// gets the floating text alone. Either result is passed to EndnoteBuffer().aesl.
    /// </summary>
    private void WriteShape(ShapeBase shape)
    {
        if (shape.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            this.EndnoteBuffer().aesl(this.BuildInlineShapeText(shape));
            return;
        }
        this.EndnoteBuffer().aesl(this.BuildFloatingShapeText(shape));
    }

    /// <summary>
    /// Builds the layout pieces in a fixed order: position and size, then a header flag, horizontal
    /// origin, vertical origin, wrapping, and the behind-text flag.
    /// </summary>
    private OutputBuffer BuildShapeLayout(ShapeBase shape)
    {
        OutputBuffer session = new OutputBuffer();
        // Left and Top are passed as floats, while width and height are scaled by 20 and rounded
        // to whole numbers. For example, a width of 72.5 becomes 1450.
        session.aesp(this.PositionToRtf((float)shape.Left, (float)shape.Top, (int)Math.Round(shape.Width * 20.0), (int)Math.Round(shape.Height * 20.0)));
        if ((shape as ShapeObject).IsHeaderAutoShape)
        {
            session.aesp(this.separator + Constants.Closing);
        }
        else
        {
            session.aesp(this.separator + Constants.Closing);
        }
        // Origins other than Page, Margin or Column add no piece here. The same holds for vertical
        // origins other than Page, Margin or Paragraph.
        if (shape.HorizontalOrigin == HorizontalOrigin.Page)
        {
            session.aesp(this.separator + Constants.Closing);
        }
        else if (shape.HorizontalOrigin == HorizontalOrigin.Margin)
        {
            session.aesp(this.separator + Constants.Closing);
        }
        else if (shape.HorizontalOrigin == HorizontalOrigin.Column)
        {
            session.aesp(this.separator + Constants.Closing);
        }
        if (shape.VerticalOrigin == VerticalOrigin.Page)
        {
            session.aesp(this.separator + Constants.Closing);
        }
        else if (shape.VerticalOrigin == VerticalOrigin.Margin)
        {
            session.aesp(this.separator + Constants.Closing);
        }
        else if (shape.VerticalOrigin == VerticalOrigin.Paragraph)
        {
            session.aesp(this.separator + Constants.Closing);
        }
        // The wrapping style is read through __nd4735e3a265e16eee03f5971 with a fixed code and
        // cast to TextWrappingStyle, not taken from the TextWrappingStyle property. It is passed
        // together with TextWrappingType.
        session.aesp(this.WrappingToRtf((TextWrappingStyle)shape.__nd4735e3a265e16eee03f5971(0x1001), shape.TextWrappingType));
        if (!shape.BehindText)
        {
            session.aesp(this.separator + Constants.Closing);
        }
        else
        {
            session.aesp(this.separator + Constants.Closing);
        }
        return session;
    }
}
