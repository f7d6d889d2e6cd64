/*
 * Turns each subdocument of a binary Word document (headers and footers, comments, footnotes,
 * endnotes and text boxes) into document objects. Each WriteBody opens the matching reader from
 * the context, gives it the context's Children, and passes the reader and one target body at a
 * time to nae. An overridden IsSectionEnd decides where each body stops, either when the reader's
 * chunk index leaves the writer's running index or when DocumentEnd is reached. Header and footer
 * writing builds header text boxes first, so shapes met later can find their text boxes by shape
 * id. The comment and footnote writers keep lists of the objects they create and reset their index
 * afterwards, so NextComment and NextFootnote hand those objects out in creation order.
 */
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class SubdocumentWriters : DocumentWriterBase
{
    internal partial class HeaderFooterWriter : SubdocumentWriter
    {
        /// <summary>
        /// Stays null unless WriteBody found a header text box subdocument.
        /// </summary>
        internal HeaderTextBoxWriter CurrentTextBoxWriter
        {
            get
            {
                return textBoxWriter;
            }
        }

        /// <summary>
        /// Header text boxes are written before any header body so that WriteTextBox, WriteShape
        /// and WritePictureBody can find them. For each section, the inner loop keeps filling the
        /// body at headerFooterIndex until IsSectionEnd reports DocumentEnd.
        /// </summary>
        internal override void WriteBody(CompoundDocumentFile context)
        {
            HeaderFooterPart iterator = context.OpenSubdocument(WelriTec.Core.WordSubdocument.HeaderFooter) as HeaderFooterPart;
            iterator.Children = context.Children;
            if (context.BinaryDocument.HasSubdocument(WelriTec.Core.WordSubdocument.HeaderTextBox))
            {
                SwitchSubdocument(context, WelriTec.Core.WordSubdocument.HeaderTextBox);
            }

            int sectionCount = mzz.Sections.Count;
            WelriTec.Interface.ISection section = null;
            paragraphStarted = false;
            for (int i = 0; i < sectionCount; i++)
            {
                // The reader takes a one-based section number.
                iterator.SetSectionIndex(i + 1);
                // isDocumentEnd is set only by IsSectionEnd, which nae presumably reaches while
                // reading chunks.
                while (!isDocumentEnd)
                {
                    WelriTec.Body body = mzz.Sections[i].HeadersFooters[(WelriTec.Documents.HeaderFooterType)headerFooterIndex];
                    nae(iterator, body);
                }
                // Resetting both values makes the next section start again from the first
                // header/footer body.
                isDocumentEnd = false;
                headerFooterIndex = 0;
                section = mzz.Sections[i];
                ClearHeaderFooter(section);
            }
        }

        protected override bool IsSectionEnd(DocumentChunkReader chunk, WelriTec.Core.WordChunkType chunkType)
        {
            // Each EndOfSubdocText moves to the next body, for example from index 2 to 3. At index
            // 5 the value stays 5, so any further text goes into the last body and the cast stays
            // within the six types.
            headerFooterIndex += ((chunkType == WelriTec.Core.WordChunkType.EndOfSubdocText && headerFooterIndex < 5) ? 1 : 0);
            isDocumentEnd = chunkType == WelriTec.Core.WordChunkType.DocumentEnd;
            if (chunkType == WelriTec.Core.WordChunkType.DocumentEnd)
            {
                return true;
            }
            return chunkType == WelriTec.Core.WordChunkType.EndOfSubdocText;
        }

        protected override void WriteTextBox(DocumentChunkReader chunk, FloatingShapeLayout shape)
        {
            // FibVersion values above 193 are treated as the newer format when shape properties
            // are read into the text box format.
            bool isNewerFormat = (int)chunk.BinaryDocument.Fib.FibVersion > 193;
            // Without a header text box subdocument there are no text boxes to attach, so the
            // shape is skipped.
            if (textBoxWriter == null)
            {
                return;
            }
            WelriTec.Fields.TextBox textBox = textBoxWriter.GetTextBox(shape, isNewerFormat);
            if (textBox == null)
            {
                return;
            }
            // The order index comes from mzz's Escher shape index and this shape's id.
            textBox.Format.OrderIndex = GetOrderIndex(mzz.Escher.ShapeIndex(), shape.GetId());
            CharacterSprmHelper.ApplyFromPropertyContainer(chunk, textBox.CharacterFormat);
            naa().Items.Add(textBox);
        }

        protected override bool CanWrite(DocumentChunkReader chunk)
        {
            // Whether a chunk is written depends entirely on what ReadWatermark returns for mzz.
            return chunk.ReadWatermark(mzz);
        }

        protected override void WriteShape(int childId, ShapeObject2 shapeItem)
        {
            if (textBoxWriter == null)
            {
                return;
            }
            WelriTec.Fields.TextBox textBox = textBoxWriter.GetTextBox(childId);
            if (textBox == null)
            {
                return;
            }
            // The shape is marked as anchored before the text box is attached to it.
            shapeItem.IsAnchored(true);
            shapeItem.TextBoxes().Add(textBox);
        }

        protected override void WritePictureBody(ComponentBase part, WelriTec.Fields.DocPicture docPicture)
        {
            if (textBoxWriter == null)
            {
                return;
            }
            // The text box is looked up by the id of the part's owner, not by the part itself.
            WelriTec.Fields.TextBox textBox = textBoxWriter.GetTextBox(part.GetOwner().GetId());
            if (textBox == null)
            {
                return;
            }
            docPicture.EmbedBody = textBox.Body;
        }

        /// <summary>
        /// Only HeaderTextBox creates a writer. Any other value leaves writer null, and the method
        /// does nothing.
        /// </summary>
        private void SwitchSubdocument(CompoundDocumentFile context, WelriTec.Core.WordSubdocument subdocument)
        {
            SubdocumentWriters.SubdocumentWriter writer = null;
            if (subdocument == WelriTec.Core.WordSubdocument.HeaderTextBox)
            {
                textBoxWriter = new SubdocumentWriters.HeaderTextBoxWriter();
                writer = textBoxWriter;
            }
            if (writer != null)
            {
                // The nested writer reads from the same context and mzz, and keeps its text boxes
                // by shape id for later lookups.
                writer.WriteWithDocument(context, mzz);
            }
        }

        /// <summary>
        /// For each of the six header/footer types, removes the last item if it is a paragraph with
        /// no items. Only one trailing paragraph is removed per type.
        /// </summary>
        private void ClearHeaderFooter(WelriTec.Interface.ISection section)
        {
            WelriTec.Collections.DocumentObjectCollection bodyRegionCollection = null;
            WelriTec.Interface.IParagraph paragraph = null;
            for (int j = 0; j < 6; j++)
            {
                bodyRegionCollection = section.HeadersFooters[(WelriTec.Documents.HeaderFooterType)j].Items;
                paragraph = bodyRegionCollection.LastItem as WelriTec.Interface.IParagraph;
                if (paragraph == null)
                {
                    continue;
                }
                if (paragraph.Items.Count != 0)
                {
                    continue;
                }
                bodyRegionCollection.Remove(paragraph);
            }
        }
    }

    internal partial class CommentWriter : SubdocumentWriter
    {
        internal WelriTec.Fields.Comment CurrentComment
        {
            get
            {
                // Returns null once every comment has been handed out by NextComment.
                if (commentIndex < comments.Count)
                {
                    return comments[commentIndex];
                }
                return null;
            }
        }

        internal List<WelriTec.Fields.Comment> Comments
        {
            get
            {
                return comments;
            }
        }

        public CommentWriter()
        {
            comments = new List<WelriTec.Fields.Comment>();
        }

        /// <summary>
        /// The do-while creates at least one comment. Each pass creates a comment, fills its body
        /// until IsSectionEnd fires, then moves on to the next index, and the loop stops once the
        /// reader's chunk type is DocumentEnd.
        /// </summary>
        internal override void WriteBody(CompoundDocumentFile context)
        {
            AnnotationReader iterator = context.OpenSubdocument(WelriTec.Core.WordSubdocument.Annotation) as AnnotationReader;
            iterator.Children = context.Children;
            do
            {
                // The comment is created before its body is read, so its format comes from the
                // annotation at the reader's current position.
                AddComment(iterator);
                nae(iterator, lastComment.Body);
                commentIndex++;
            }
            while (iterator.ChunkType != WelriTec.Core.WordChunkType.DocumentEnd);
            // Resetting the index lets CurrentComment and NextComment start again from the first
            // comment.
            commentIndex = 0;
        }

        internal WelriTec.Fields.Comment NextComment()
        {
            if (commentIndex < comments.Count)
            {
                // Returns the current comment and then advances the index; returns null when the
                // list is exhausted.
                return comments[commentIndex++];
            }
            return null;
        }

        private void AddComment(AnnotationReader iterator)
        {
            lastComment = new WelriTec.Fields.Comment(mzz);
            ApplyCommentFormat(iterator, lastComment.Format);
            comments.Add(lastComment);
        }

        protected override bool IsSectionEnd(DocumentChunkReader chunk, WelriTec.Core.WordChunkType chunkType)
        {
            // A comment body ends when the reader moves to another annotation index or the
            // document ends.
            if (((chunk as AnnotationReader).ChunkIndex != commentIndex) || (chunkType == WelriTec.Core.WordChunkType.DocumentEnd))
            {
                return true;
            }
            return false;
        }

        private void ApplyCommentFormat(AnnotationReader iterator, WelriTec.Formatting.CommentFormat commentFormat)
        {
            AnnotationItem markInfo = iterator.CurrentAnnotation;
            if (markInfo == null)
            {
                // With no current annotation the comment is still added, but its format keeps its
                // initial values.
                return;
            }
            commentFormat.Initial = markInfo.GetInitial();
            commentFormat.Author = iterator.AnnotationAuthor;
            commentFormat.BookmarkStartOffset = iterator.AnnotationStart;
            commentFormat.BookmarkEndOffset = iterator.AnnotationEnd;
            commentFormat.Position = iterator.AnnotationLength;
            commentFormat.TagBkmk = markInfo.GetTagBookmark();
        }
    }

    internal partial class FootnoteWriter : SubdocumentWriter
    {
        public FootnoteWriter()
        {
            footnotes = new List<WelriTec.Fields.Footnote>();
        }

        /// <summary>
        /// footnoteCount is set by CreateFootnoteSubdocument, so it must be called first. Each pass
        /// creates a note, selects the reader piece at footnoteIndex and fills the note's text
        /// body.
        /// </summary>
        internal override void WriteBody(CompoundDocumentFile context)
        {
            SubdocumentReader iterator = CreateFootnoteSubdocument(context);
            iterator.Children = context.Children;
            for (int i = 0; i < footnoteCount; i++)
            {
                CreateFootnote((FootnoteReader)iterator);
                iterator.SelectPiece(footnoteIndex);
                nae(iterator, currentFootnote.TextBody);
                footnoteIndex++;
            }
            // Resetting the index lets NextFootnote hand out the notes from the first one.
            footnoteIndex = 0;
        }

        internal WelriTec.Fields.Footnote NextFootnote()
        {
            if (footnoteIndex < footnotes.Count)
            {
                return footnotes[footnoteIndex++];
            }
            return null;
        }

        protected virtual SubdocumentReader CreateFootnoteSubdocument(CompoundDocumentFile context)
        {
            // The count is one less than the note table's count; for example, a count of 4 gives 3
            // notes.
            footnoteCount = context.BinaryDocument.GetFootnotes().GetCount() - 1;
            return context.OpenSubdocument(WelriTec.Core.WordSubdocument.Footnote) as FootnoteReader;
        }

        protected virtual void CreateFootnote(FootnoteReader noteSubdocument)
        {
            currentFootnote = new WelriTec.Fields.Footnote(mzz);
            currentFootnote.FootnoteType = WelriTec.FootnoteType.Footnote;
            footnotes.Add(currentFootnote);
        }

        protected override bool IsSectionEnd(DocumentChunkReader chunk, WelriTec.Core.WordChunkType chunkType)
        {
            // While the reader stays on the current note's index, only DocumentEnd ends the body.
            // Any other index ends it at once.
            if ((chunk as FootnoteReader).ChunkIndex == footnoteIndex)
            {
                return chunkType == WelriTec.Core.WordChunkType.DocumentEnd;
            }
            return true;
        }
    }

    /// <summary>
    /// Reuses the footnote loop and changes only the source table, the reader and the note type.
    /// </summary>
    internal class EndnoteWriter : FootnoteWriter
    {
        protected override SubdocumentReader CreateFootnoteSubdocument(CompoundDocumentFile context)
        {
            footnoteCount = context.BinaryDocument.GetEndnotes().GetCount() - 1;
            return context.OpenSubdocument(WelriTec.Core.WordSubdocument.Endnote) as EndnoteSource;
        }

        protected override void CreateFootnote(FootnoteReader noteSubdocument)
        {
            currentFootnote = new WelriTec.Fields.Footnote(mzz);
            currentFootnote.FootnoteType = WelriTec.FootnoteType.Endnote;
            footnotes.Add(currentFootnote);
        }
    }

    internal partial class TextBoxWriter : SubdocumentWriter
    {
        public TextBoxWriter()
        {
            textBoxes = new WelriTec.Collections.ShapeObjectTextCollection();
        }

        /// <summary>
        /// Runs textBoxCount - 1 times; for example, 5 records give indices 0 to 3. textBoxIndex
        /// advances even when no text box is created, so indices stay aligned with the records.
        /// </summary>
        internal override void WriteBody(CompoundDocumentFile context)
        {
            SubdocumentReader iterator = CreateTextBoxSubdocument(context);
            iterator.Children = context.Children;
            paragraphStarted = false;
            for (int i = 0; i < textBoxCount - 1; i++)
            {
                if (CreateTextBox(context))
                {
                    iterator.SelectPiece(textBoxIndex);
                    nae(iterator, currentTextBox.Body);
                    // Field codes are cleared so that none carry over into the next text box.
                    fieldCodes.Clear();
                    // For header text boxes, a trailing empty paragraph is dropped only when the
                    // body has more than one child, so the body is never emptied.
                    if (iterator.SubdocumentType == WelriTec.Core.WordSubdocument.HeaderTextBox
                        && currentTextBox.Body.ChildObjects.Count > 1
                        && currentTextBox.Body.ChildObjects.LastItem is WelriTec.Documents.Paragraph
                        && (currentTextBox.Body.ChildObjects.LastItem as WelriTec.Documents.Paragraph).Items.Count == 0)
                    {
                        currentTextBox.Body.ChildObjects.RemoveAt(currentTextBox.Body.ChildObjects.Count - 1);
                    }
                }
                textBoxIndex++;
            }
        }

        protected override bool IsSectionEnd(DocumentChunkReader chunk, WelriTec.Core.WordChunkType chunkType)
        {
            if (chunkType != WelriTec.Core.WordChunkType.DocumentEnd)
            {
                // Before DocumentEnd, the body ends as soon as the reader's chunk index differs
                // from textBoxIndex.
                return textBoxIndex != (chunk as TextBoxReader).ChunkIndex;
            }
            return true;
        }

        protected virtual SubdocumentReader CreateTextBoxSubdocument(CompoundDocumentFile context)
        {
            // When there are no records, textBoxCount keeps its current value.
            if (context.BinaryDocument.ShapeTable.MainParagraphRecords() != null)
            {
                textBoxCount = context.BinaryDocument.ShapeTable.MainParagraphRecords().Count;
            }
            subdocumentType = WelriTec.Core.WordSubdocument.TextBox;
            return context.OpenSubdocument(WelriTec.Core.WordSubdocument.TextBox) as TextBoxReader;
        }

        private bool CreateTextBox(DocumentChunkReader chunk)
        {
            bool result = false;
            // A shape id of 0 means no text box is created for this index. Otherwise the new text
            // box is registered under that shape id.
            int shapeId = chunk.BinaryDocument.ShapeTable.GetParagraphStyleIndex(subdocumentType, textBoxIndex);
            if (shapeId != 0)
            {
                currentTextBox = new WelriTec.Fields.TextBox(mzz);
                textBoxes.AddTextBox(shapeId, currentTextBox);
                result = true;
            }
            return result;
        }

        internal WelriTec.Fields.TextBox GetTextBox(FloatingShapeLayout shape, bool isNewerFormat)
        {
            WelriTec.Fields.TextBox textBox = textBoxes.GetTextBox(shape.GetId());
            if (textBox == null)
            {
                return null;
            }
            ShapeRecordBuilder container = null;
            // The container stays null when the Escher shape index has no entry for this id, or
            // when the entry is not a ShapeRecordBuilder.
            if (mzz.Escher.ShapeIndex().ContainsKey(shape.GetId()))
            {
                container = mzz.Escher.ShapeIndex()[shape.GetId()] as ShapeRecordBuilder;
            }
            TextBoxFormatConverter.ReadShapeProperties(container, shape, textBox.Format, isNewerFormat);
            return textBox;
        }

        internal WelriTec.Fields.TextBox GetTextBox(int shapeId)
        {
            return textBoxes.GetTextBox(shapeId);
        }

        /// <summary>
        /// Works like the layout-based GetTextBox, but reads properties from the shape item's
        /// format data and always uses the newer format.
        /// </summary>
        internal WelriTec.Fields.TextBox FetchTextBox(int shapeId, ShapeObject2 shapeItem)
        {
            WelriTec.Fields.TextBox textBox = textBoxes.GetTextBox(shapeId);
            if (textBox == null)
            {
                return textBox;
            }
            ShapeRecordBuilder container = null;
            if (mzz.Escher.ShapeIndex().ContainsKey(shapeId))
            {
                container = mzz.Escher.ShapeIndex()[shapeId] as ShapeRecordBuilder;
            }
            TextBoxFormatConverter.ReadShapeProperties(container, shapeItem.FormatData(), textBox.Format, true);
            return textBox;
        }
    }

    /// <summary>
    /// Differs from TextBoxWriter only in using the header record count, the HeaderTextBox
    /// subdocument and its reader type.
    /// </summary>
    internal class HeaderTextBoxWriter : TextBoxWriter
    {
        protected override SubdocumentReader CreateTextBoxSubdocument(CompoundDocumentFile context)
        {
            if (context.BinaryDocument.ShapeTable.HeaderParagraphRecords() != null)
            {
                textBoxCount = context.BinaryDocument.ShapeTable.HeaderParagraphRecords().Count;
            }
            subdocumentType = WelriTec.Core.WordSubdocument.HeaderTextBox;
            return context.OpenSubdocument(WelriTec.Core.WordSubdocument.HeaderTextBox) as HeaderTextBocydaRel;
        }

        protected override bool IsSectionEnd(DocumentChunkReader chunk, WelriTec.Core.WordChunkType chunkType)
        {
            if (chunkType != WelriTec.Core.WordChunkType.DocumentEnd)
            {
                // Same rule as the base class, but the chunk index is read through the header
                // reader type.
                return textBoxIndex != (chunk as HeaderTextBocydaRel).ChunkIndex;
            }
            return true;
        }
    }
}
