/*
 * Writes document content (form fields, tables, pictures, shapes, text boxes, sections and
 * bookmarks) into the current writer node by filling its character, paragraph and row property
 * sets and then calling its insert or end methods. Tables are written row by row: each cell's body
 * regions are written first, then the cell is ended, then row-level properties are set and the row
 * is ended. The outputFlags counter holds the current table nesting depth. Bookmarks that span
 * table columns are tracked in fieldNames when they open. Their ends are held in bookmarkNames and
 * written only after the row that contains them is closed.
 */
using System;
using System.Collections.Generic;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Core;
using System.Drawing;
using WelriTec;

internal sealed partial class DocumentExporter
{
    private void WriteFormField(FormField formField)
    {
        // The field is pushed before anything is written, so code running during insertion can
        // reach it as the current field.
        this.fieldStack.Push(formField);
        // Arguments stay null unless the field carries form-field data, and a null value later
        // skips the default-text step.
        FieldArguments arguments = null;
        if (formField.HasFFData)
        {
            arguments = new FieldArguments(formField.Type);
            FieldFiller.Fill(arguments, formField);
        }
        string fieldCode = FieldCodes.GetName(formField.Type);
        CharacterFormatter.Apply(formField.CharacterFormat, this.CurrentNode().CharacterSprms());
        string switches = formField.ConvertSwitchesToString();
        // The value and switches are appended only when a value is present, so a field with no
        // value keeps just its name.
        if (formField.Value != null && formField.Value.Length != 0)
        {
            fieldCode = fieldCode + "" + formField.Value + "" + switches;
        }
        fieldCode = "" + fieldCode + "";
        this.CurrentNode().InsertField(fieldCode, arguments);
        // Default text applies only to text-input fields that had form-field data; every other
        // field is done once it is inserted.
        if (arguments == null || formField.FormFieldType != FormFieldType.TextInput)
        {
            return;
        }
        TextRange textRange = ((TextFormField)formField).TextRange;
        if (textRange.Text.Length == 0 || textRange.Text == "")
        {
            // An empty range gets the default text after insertion, and only when that text is
            // non-empty.
            if (arguments.DefaultText().Length > 0)
            {
                textRange.Text = arguments.DefaultText();
            }
        }
    }

    private void WriteTable(ITable table)
    {
        // Table properties are cleared on entry and again on exit, so settings from the
        // surrounding content do not leak into the table or out of it.
        this.CurrentNode().ParagraphSprms().TableSprms().Clear();
        if (table != null)
        {
            if (!string.IsNullOrEmpty(((Table) table).TableStyleName))
            {
                ((Table) table).ApplyTableStyle();
            }
            int rowCount = table.Rows.Count;
            for (int i = 0; i < rowCount; ++i)
            {
                // Incrementing here makes outputFlags the depth of the row being written: 1 for a
                // top-level table, 2 when this table sits inside a cell of another table whose row
                // has already raised the counter.
                outputFlags++;
                TableRow tr = table.Rows[i];
                if (tr is StructureDocumentTagRow)
                    ((StructureDocumentTagRow)tr).UpdateDataBinding();
                int cellCount = tr.Cells.Count;
                for (int j = 0; j < cellCount; ++j)
                {
                    TableCell tcl = tr.Cells[j];
                    if (tcl is StructureDocumentTagCell)
                    {
                        ((StructureDocumentTagCell)tcl).UpdateDataBinding();
                    }
                    // Character properties are reset per cell so that one cell's run formatting
                    // cannot carry into the next.
                    this.CurrentNode().CharacterSprms().Sprms().Clear();
                    // The depth is set before the cell body is written and again before EndCell,
                    // because writing the body can change the paragraph properties.
                    this.CurrentNode().ParagraphSprms().SetTableDepth(outputFlags);
                    this.WriteBodyRegions((BodyRegionCollection)tcl.ChildObjects, true);

                    CharacterFormatter.Apply(tcl.CharacterFormat, this.CurrentNode().CharacterSprms());
                    this.WriteBookmark(tcl.CharacterFormat.CharStyleName, false);
                    this.CurrentNode().ParagraphSprms().SetTableDepth(outputFlags);

                    this.CurrentNode().EndCell(outputFlags);
                }
                // A top-level row ends with an ordinary table trailer, while a nested row is
                // marked as an inner cell with an inner trailer at its own depth.
                if (outputFlags == 1)
                {
                    this.CurrentNode().ParagraphSprms().SetInTable(true);
                    this.CurrentNode().ParagraphSprms().SetTableTrailer(true);
                    this.CurrentNode().ParagraphSprms().SetTableDepth(outputFlags);
                }
                else
                {
                    this.CurrentNode().ParagraphSprms().SetInTable(true);
                    this.CurrentNode().ParagraphSprms().SetTableDepth(outputFlags);
                    this.CurrentNode().ParagraphSprms().SetInnerCell(true);
                    this.CurrentNode().ParagraphSprms().SetInnerTableTrailer(true);
                }
                this.WriteTableRow(this.CurrentNode(), tr, table);
                this.CurrentNode().EndRow(outputFlags, cellCount);
                // Cell-group bookmark ends deferred by CloseBookmark are written only after the
                // row has ended. fieldNames is then cleared so that the next row starts without
                // any column-ranged bookmarks.
                this.WriteCellGroupBookmarks();
                fieldNames.Clear();
                // Restores the depth so that the next row, or the caller's table, sees its own
                // level again.
                outputFlags--;
            }
        }
        this.CurrentNode().ParagraphSprms().TableSprms().Clear();
        this.CurrentNode().RowSprms().Sprms().Clear();
        this.CurrentNode().CharacterSprms().Sprms().Clear();
    }

    /// <summary>
    /// Ends each bookmark name held back by CloseBookmark, in the order added, then empties the
    /// list so no name is ended twice.
    /// </summary>
    private void WriteCellGroupBookmarks()
    {
        for (int i = 0; i < bookmarkNames.Count; ++i)
        {
            this.CurrentNode().EndBookmark(this.bookmarkNames[i]);
        }
        this.bookmarkNames.Clear();
    }

    private void WriteTableRow(ContentWriter writer, TableRow row, ITable table)
    {
        // Missing or invalid row sprms send the row through the overload, which is told whether a
        // row descriptor exists. Otherwise the stored row format and character format are applied
        // directly.
        if (row.RowFormat.HasInvalidSprms || row.RowFormat.Sprms == null)
        {
            bool b = row.RowFormat.RowDescriptor != null;
            this.WriteTableRow(this.CurrentNode(), row, table, b);
            writer.ParagraphSprms().SetTableDepth(outputFlags);
        }
        else
        {
            TableFormatter.Apply(this.CurrentNode().ParagraphSprms(), row.RowFormat);
            CharacterFormatter.Apply(row.CharacterFormat, writer.CharacterSprms());
        }
    }

    /// <summary>
    /// Chooses between inline and floating output. Sizes are the picture's height and width
    /// multiplied by 20 and rounded; for example, a height of 36.04 gives 720.8, which rounds to
    /// 721.
    /// </summary>
    private void WritePicture(IPicture picture)
    {
        WelriTec.Fields.DocPicture docPicture = picture as WelriTec.Fields.DocPicture;
        // Flags the picture as a header picture when the current node is either of these two
        // writer kinds.
        docPicture.IsHeaderPicture = this.CurrentNode() is ChunkWriterBase || this.CurrentNode() is PictureAwareWriter;
        int height = (int)Math.Round((double)(picture.Height * 20f));
        int width = (int)Math.Round((double)(picture.Width * 20f));
        // The inline path is taken only when wrapping is Inline and there is no shape base or the
        // shape base is itself inline. An inline-wrapped picture whose shape is not inline
        // therefore goes through the floating path.
        if (docPicture.TextWrappingStyle == TextWrappingStyle.Inline
            && (docPicture.ShapeBase == null || docPicture.ShapeBase.ShapeData().ShapeType() == PictureShapeType.Inline))
        {
            this.WriteInlinePicture(docPicture, height, width);
        }
        else
        {
            this.WritePictureFormat(docPicture, height, width);
        }
    }

    /// <summary>
    /// Builds a floating-picture style from position, scaled size, wrapping, alignment, cropping
    /// and image adjustments. It then inserts the picture and, if it has an embedded body, writes
    /// that body as a linked text box.
    /// </summary>
    private void WritePictureFormat(WelriTec.Fields.DocPicture picture, int height, int width)
    {
        this.RegisterParagraphBase(picture);
        int top = (int)Math.Round((double)(picture.VerticalPosition * 20f));
        int left = (int)Math.Round((double)(picture.HorizontalPosition * 20f));

        ShapePictureStyle style = new ShapePictureStyle();
        IPictureAttributes attributes = style;

        attributes.SetHorizontalOrigin(picture.HorizontalOrigin);
        attributes.SetVerticalOrigin(picture.VerticalOrigin);
        attributes.SetLeft(left);
        attributes.SetTop(top);

        // The scales are percentages. For example, width 2000 at a WidthScale of 50 gives 2000 /
        // 100 * 50 = 1000, and the cast truncates any fraction.
        attributes.SetWidth((int)(width / 100f * picture.WidthScale));
        attributes.SetHeight((int)(height / 100f * picture.HeightScale));

        attributes.SetWrapType(picture.TextWrappingType);

        // Behind wrapping always puts the picture behind the text; other styles follow
        // IsUnderText.
        if (picture.TextWrappingStyle == TextWrappingStyle.Behind)
        {
            attributes.SetBehindText(true);
        }
        else
        {
            attributes.SetBehindText(picture.IsUnderText);
        }

        // For an inline-wrapped picture with a non-inline shape base, the shape type is recorded
        // in place of a wrap style.
        if (picture.TextWrappingStyle == TextWrappingStyle.Inline
            && picture.ShapeBase != null
            && picture.ShapeBase.ShapeData().ShapeType() != PictureShapeType.Inline)
        {
            attributes.SetShapeType(picture.ShapeBase.ShapeData().ShapeType());
        }
        else
        {
            attributes.SetWrapStyle(picture.TextWrappingStyle);
        }

        FloatingShapeAlignment alignment = style;
        alignment.HorizontalAlignment(picture.HorizontalAlignment);
        alignment.VerticalAlignment(picture.VerticalAlignment);

        attributes.SetShapeId(picture.ShapeId);
        attributes.SetZOrder(0);

        style.SetAlternativeText(picture.AlternativeText);
        style.SetColor(picture.Color);
        style.SetLockAspectRatio(picture.LockAspectRatio);
        style.SetCropBottom(picture.CropFromBottom);
        style.SetCropLeft(picture.CropFromLeft);
        style.SetCropRight(picture.CropFromRight);
        style.SetCropTop(picture.CropFromTop);

        // Brightness is mapped from the picture's value b to (b + 100) / 2, so -100 gives 0, 0
        // gives 50 and 100 gives 100. It is set only when property key 265 exists.
        if (picture.ShapePr.HasKey(265))
        {
            style.SetBrightness((float)((picture.Brightness + 100) / 2.0));
        }
        if (picture.ShapePr.HasKey(264))
        {
            style.SetContrast((int)picture.GetShapeAttribute(264));
        }

        this.CurrentNode().InsertFloatingPicture(picture, style);
        if (picture.EmbedBody != null)
        {
            // The style's shape id links the text box to the floating shape that was just
            // inserted.
            this.WriteTextBoxes(picture.EmbedBody, style.Spid());
        }
    }

    /// <summary>
    /// Wraps the body in a text box, drops unwanted bookmarks from its paragraphs, gives it the
    /// shape id and a new identifier, registers it, and records that identifier on the matching
    /// shape container.
    /// </summary>
    private void WriteTextBoxes(Body body, int spid)
    {
        WelriTec.Fields.TextBox atb = new WelriTec.Fields.TextBox(document);
        atb.SetBody(body);

        for (int i = 0; i < body.Items.Count; i++)
        {
            if (body.Items[i] is WelriTec.Documents.Paragraph)
            {
                WelriTec.Documents.Paragraph paragraph = body.Items[i] as WelriTec.Documents.Paragraph;

                for (int j = 0; j < paragraph.Items.Count; j++)
                {
                    ParagraphBase paragraphBase = paragraph.Items[j];
                    // Removes bookmark starts and ends whose names lack the given prefix;
                    // bookmarks with that prefix are kept.
                    if ((paragraphBase is BookmarkStart && !((BookmarkStart)paragraphBase).Name.StartsWith(ColumnCollection.b("[І壌嘌幉Ͳ׍٭犯痱䱳", 17)))
                        || (paragraphBase is BookmarkEnd && !((BookmarkEnd)paragraphBase).Name.StartsWith(ColumnCollection.b("[І壌嘌幉Ͳ׍٭犯痱䱳", 17))))
                    {
                        paragraph.Items.Remove(paragraphBase);
                        // Steps the index back after a removal, because the next item has moved
                        // into the current slot.
                        j--;
                    }
                }
            }
        }
        atb.Spid = spid;
        atb.Format.TextBoxIdentificator = (this.CurrentNode() as WordWriterBase).NextIdentificator();
        this.AddTextBox(atb);
        // When no container matches the shape id, the text box is still registered but no property
        // is written.
        EscherContainer container = this.CurrentNode().ShapeContainers().Find(spid) as EscherContainer;
        if (container != null)
        {
            // If property 267 already exists, its value is overwritten; otherwise a new property
            // is added. In both cases the container ends up with a single entry holding the text
            // box identifier.
            if (container.Options().Properties().ContainsKey(267) && container.Options().Properties()[267] is EscherProperty)
            {
                (container.Options().Properties()[267] as EscherProperty).SetValue((uint)atb.Format.TextBoxIdentificator);
            }
            else
            {
                container.Options().Properties().Add(new EscherProperty(267, false, (uint)atb.Format.TextBoxIdentificator));
            }
        }
    }

    private void WriteInlinePicture(DocPicture picture, int height, int width)
    {
        this.RegisterParagraphBase(picture);
        CharacterFormatter.Apply(picture.CharacterFormat, this.CurrentNode().CharacterSprms());

        // Falls back to a plain picture insert when there is no image record or blip, the image
        // data is empty, a metafile holds ImageData2 data, or the document asks to keep original
        // pictures.
        if (picture.PictureShape.ImageRecord() == null
            || picture.PictureShape.ImageRecord().Blip() == null
            || picture.PictureShape.ImageRecord().BlipContainer().ImageData().IsEmpty()
            || (picture.IsMetaFile && picture.PictureShape.ImageRecord().BlipContainer().ImageData() is ImageData2)
            || picture.Document.KeepOriginalPictures)
        {
            this.CurrentNode().InsertPicture(picture, height, width);
            return;
        }

        // The record's style is reset before a new one is built, so that no adjustment from an
        // earlier write survives.
        picture.PictureShape.ImageRecord().ResetStyle();
        ShapePictureStyle pictureStyle = new ShapePictureStyle();
        pictureStyle.SetAlternativeText(picture.AlternativeText);
        pictureStyle.SetLockAspectRatio(picture.LockAspectRatio);
        pictureStyle.SetChromaKey(picture.ChromaKey);

        pictureStyle.SetCropBottom(picture.CropFromBottom);
        pictureStyle.SetCropLeft(picture.CropFromLeft);
        pictureStyle.SetCropRight(picture.CropFromRight);
        pictureStyle.SetCropTop(picture.CropFromTop);
        pictureStyle.SetWrapDistanceBottom(picture.WrapDistanceBottom);
        pictureStyle.SetWrapDistanceLeft(picture.WrapDistanceLeft);
        pictureStyle.SetWrapDistanceRight(picture.WrapDistanceRight);
        pictureStyle.SetWrapDistanceTop(picture.WrapDistanceTop);

        pictureStyle.SetColor(picture.Color);
        if (picture.ShapePr.HasKey(265))
        {
            pictureStyle.SetBrightness((float)((picture.Brightness + 100) / 2.0));
        }
        if (picture.ShapePr.HasKey(264))
        {
            pictureStyle.SetContrast((int)picture.GetShapeAttribute(264));
        }
        picture.PictureShape.ImageRecord().SetStyle(pictureStyle);
        // The scaled size is set on the shape before it is written as an inline shape.
        picture.PictureShape.Size().SetScaled(height, width, picture.HeightScale, picture.WidthScale);
        ((WordWriterBase) this.currentContext).WriteInlineShape((WelriTec.Fields.ShapeObject)picture.PictureShape);
    }

    private void WriteShape(WelriTec.Fields.ShapeObject shape)
    {
        this.RegisterParagraphBase(shape);
        CharacterFormatter.Apply(shape.CharacterFormat, this.CurrentNode().CharacterSprms());
        // Inline wrapping writes the shape into the text flow; every other wrapping style writes
        // it as floating.
        if (shape.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            ((WordWriterBase) this.currentContext).WriteInlineShape(shape);
        }
        else
        {
            ((WordWriterBase) this.currentContext).WriteFloatingShape(shape);
        }
    }

    private void CollectTextBoxes(WelriTec.Fields.ShapeObject shape)
    {
        // A chunk-writer context takes the shape's auto-shape text collection directly. Any other
        // context walks the shape tree instead.
        if (this.currentContext is ChunkWriterBase)
        {
            for (int i = 0; i < shape.AutoShapeTextCollection.Count; ++i)
            {
                this.TextBoxes().Add((WelriTec.Fields.TextBox)shape.AutoShapeTextCollection[i]);
            }
        }
        else
        {
            this.CollectShapeTextBoxes(shape);
        }
    }

    private void CollectShapeTextBoxes(WelriTec.Fields.Shape.ShapeBase shape)
    {
        // Group shapes are walked recursively, and each leaf adds its internal text box, so nested
        // groups are flattened into one list.
        if (shape is DocumentShape)
        {
            for (int i = 0; i < shape.ChildObjects.Count; ++i)
            {
                CollectShapeTextBoxes(shape.ChildObjects[i] as WelriTec.Fields.Shape.ShapeBase);
            }
        }
        else
        {
            this.ShapeTextBoxes().Add(((WelriTec.Fields.ShapeObject)shape).InternerTextbox);
        }
    }

    private void WriteSection(ISection section)
    {
        // Sections are tracked only when the current node is a ChunkWriter. For every section
        // after the first, it writes the passed section's properties and ends a section chunk, and
        // the first section only records itself.
        if (this.CurrentNode() is ChunkWriter)
        {
            if (this.sectionCount != 0)
            {
                SectionSprmConverter.WriteSectionProperties(this.chunkWriter.SectionSprms(), section as WelriTec.Section);
                this.chunkWriter.WriteChunkEnd(WordChunkType.SectionEnd);
            }
            currentSection = section;
            this.sectionCount++;
        }
    }

    private void OpenBookmark(BookmarkStart bookmarkStart)
    {
        // A bookmark whose name has the given prefix is renamed, while the document has any
        // bookmarks, to a second prefix plus a running number (0, 1, 2 and so on), so repeated
        // names become distinct.
        if (bookmarkStart.Name.StartsWith(ColumnCollection.b("[І壌嘌幉Ͳ׍٭犯痱䱳", 6))
            && bookmarkStart.Document != null
            && bookmarkStart.Document.Bookmarks.Count > 0)
        {
            bookmarkStart.Document.Bookmarks.Rename(bookmarkStart.Name, ColumnCollection.b("\ufeaaꪮ鶰圲可溴ꄶ꠸੺龼浾満渂쌄Ț擈ऊ", 6) + this.bookmarkSequence.ToString());
            this.bookmarkSequence++;
        }
        this.chunkWriter.StartBookmark(bookmarkStart.Name, bookmarkStart);
        // A bookmark with both column bounds set is recorded in fieldNames, so that CloseBookmark
        // can defer its end until the row is closed.
        if (bookmarkStart.ColumnFirst >= 0 && bookmarkStart.ColumnLast >= 0)
        {
            this.fieldNames.Add(bookmarkStart.Name);
        }
    }

    private void CloseBookmark(BookmarkEnd bookmarkEnd)
    {
        // Ends of cell-group bookmarks opened in the current row are deferred to
        // WriteCellGroupBookmarks. Every other end goes straight to the chunk writer.
        if (bookmarkEnd.IsCellGroupBkmk && this.fieldNames.Contains(bookmarkEnd.Name))
        {
            this.bookmarkNames.Add(bookmarkEnd.Name);
            return;
        }
        this.chunkWriter.EndField(bookmarkEnd.Name);
    }
}
