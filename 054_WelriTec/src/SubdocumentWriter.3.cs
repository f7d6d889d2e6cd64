/*
 * Turns the Word subdocument streams (headers and footers, comments, footnotes, endnotes, body
 * text boxes and header text boxes) into document objects. Each nested class is a ChunkHandler:
 * its Write gets the subdocument reader, copies the list levels into it, and repeatedly calls
 * ReadBody into a fresh target body. Its ProcessChunk override returns true when that body should
 * stop, keyed on chunk type or on the reader's subdocument index moving past the handler's own
 * index. Header text boxes are read before headers, so the header writer can look up text boxes by
 * shape id while its bodies are being read.
 */
using WelriTec.Core;

internal partial class SubdocumentWriter : DocumentWriterBase
{
    /// <summary>
    /// Fills the six header/footer slots of every section from the single HeaderFooter stream,
    /// advancing a slot counter on each end-of-subdocument chunk.
    /// </summary>
    internal class HeaderFooterWriter : SubdocumentWriter.ChunkHandler
    {
        /// <summary>
        /// Slot within the current section that the next body goes into; ProcessChunk keeps it
        /// between 0 and 5, and Write resets it for each section.
        /// </summary>
        private int headerFooterIndex;

        /// <summary>
        /// Set by ProcessChunk when the reader reports DocumentEnd; it ends the per-section read
        /// loop and is cleared again afterwards.
        /// </summary>
        private bool documentEnded;

        /// <summary>
        /// Stays null unless the document has a HeaderTextBox subdocument. The text box lookups
        /// below then do nothing.
        /// </summary>
        private SubdocumentWriter.HeaderTextBoxWriter headerTextBoxWriter;

        internal SubdocumentWriter.HeaderTextBoxWriter HeaderTextBoxConverter
        {
            get
            {
                return this.headerTextBoxWriter;
            }
        }

        internal override void Write(DocumentWriter writer)
        {
            HeaderFooterPart part = writer.GetSubdocument(WelriTec.Core.WordSubdocument.HeaderFooter) as HeaderFooterPart;
            part.SetListLevels(writer.GetListLevels());
            if (writer.GetDocumentInfo().HasSubdocument(WelriTec.Core.WordSubdocument.HeaderTextBox))
            {
                this.WriteSubdocument(writer, WelriTec.Core.WordSubdocument.HeaderTextBox);
            }
            int sectionCount = base.OwnerDocument.Sections.Count;
            base.ParagraphStarted = false;
            for (int i = 0; i < sectionCount; i++)
            {
                // Page numbers are 1-based, so section 0 reads with page 1.
                part.SetPageNumber(i + 1);
                while (!this.documentEnded)
                {
                    WelriTec.Body body = base.OwnerDocument.Sections[i].HeadersFooters[this.headerFooterIndex];
                    base.ReadBody((WordChunkReader)part, body);
                }
                // Both resets are needed, or the next section would skip its loop or start writing
                // in the last slot used.
                this.documentEnded = false;
                this.headerFooterIndex = 0;
                WelriTec.Interface.ISection section = base.OwnerDocument.Sections[i];
                this.RemoveEmptyParagraphs(section);
            }
        }

        protected override bool ProcessChunk(WordChunkReader reader, WelriTec.Core.WordChunkType chunkType)
        {
            if (chunkType == WelriTec.Core.WordChunkType.EndOfSubdocText && this.headerFooterIndex < 5)
            {
                this.headerFooterIndex++;
            }
            this.documentEnded = chunkType == WelriTec.Core.WordChunkType.DocumentEnd;
            if (chunkType == WelriTec.Core.WordChunkType.DocumentEnd)
            {
                return true;
            }
            return chunkType == WelriTec.Core.WordChunkType.EndOfSubdocText;
        }

        protected override void AddTextBox(WordChunkReader reader, ContentRange range)
        {
            bool isNewFormat = reader.GetDocumentInfo().GetFib().GetVersion() > 193;
            if (this.headerTextBoxWriter == null)
            {
                return;
            }
            WelriTec.Fields.TextBox textBox = this.headerTextBoxWriter.GetTextBox(range, isNewFormat);
            if (textBox == null)
            {
                return;
            }
            // The order index is taken from the position of this shape id among the Escher shapes.
            textBox.Format.OrderIndex = base.GetOrderIndex(base.OwnerDocument.Escher.GetShapes(), range.GetShapeId());
            RunFormatHelper.ApplyCharacterFormat((ChunkReaderBase)reader, textBox.CharacterFormat);
            base.GetCurrentParagraph().Items.Add(textBox);
        }

        protected override bool ReadWatermark(WordChunkReader reader)
        {
            return reader.ApplyWatermark(base.OwnerDocument, (WelriTec.HeaderFooter)null);
        }

        protected override void ApplyTextBoxShape(int shapeId, WelriTec.Fields.ShapeObject shape)
        {
            if (this.headerTextBoxWriter == null)
            {
                return;
            }
            WelriTec.Fields.TextBox textBox = this.headerTextBoxWriter.GetTextBox(shapeId);
            if (textBox == null)
            {
                return;
            }
            shape.IsTextbox = true;
            shape.IsHeaderAutoShape = true;
            shape.AutoShapeTextCollection.Add(textBox);
            shape.InternerTextbox = textBox;
        }

        protected override void ApplyPictureBody(ElementHolderBase holder, WelriTec.Fields.DocPicture picture)
        {
            if (this.headerTextBoxWriter == null)
            {
                return;
            }
            WelriTec.Fields.TextBox textBox = this.headerTextBoxWriter.GetTextBox(holder.Element.GetShapeId());
            if (textBox != null)
            {
                picture.EmbedBody = textBox.Body;
            }
        }

        private void WriteSubdocument(DocumentWriter writer, WelriTec.Core.WordSubdocument subdocument)
        {
            SubdocumentWriter.ChunkHandler handler = null;
            if (subdocument == WelriTec.Core.WordSubdocument.HeaderTextBox)
            {
                this.headerTextBoxWriter = new SubdocumentWriter.HeaderTextBoxWriter();
                handler = this.headerTextBoxWriter;
            }
            if (handler != null)
            {
                handler.Execute(writer, base.OwnerDocument);
            }
        }

        private void RemoveEmptyParagraphs(WelriTec.Interface.ISection section)
        {
            for (int i = 0; i < 6; i++)
            {
                WelriTec.Collections.BodyRegionCollection items = section.HeadersFooters[i].Items;
                WelriTec.Interface.IParagraph paragraph = items.LastItem as WelriTec.Interface.IParagraph;
                if (paragraph != null && paragraph.Items.Count == 0)
                {
                    items.Remove(paragraph);
                }
            }
        }
    }

    /// <summary>
    /// Reads the annotation stream into Comment objects in order, then serves them back one at a
    /// time through NextComment.
    /// </summary>
    internal class CommentWriter : SubdocumentWriter.ChunkHandler
    {
        private System.Collections.Generic.List<WelriTec.Fields.Comment> comments;

        private WelriTec.Fields.Comment comment;

        /// <summary>
        /// Used as the reading index during Write and as the cursor for CurrentComment and
        /// NextComment afterwards; Write sets it back to 0 when done.
        /// </summary>
        private int commentIndex;

        public CommentWriter()
        {
            this.comments = new System.Collections.Generic.List<WelriTec.Fields.Comment>();
        }

        /// <summary>
        /// Returns null once the cursor has passed the last comment, without advancing.
        /// </summary>
        internal WelriTec.Fields.Comment CurrentComment
        {
            get
            {
                if (this.commentIndex < this.comments.Count)
                {
                    return this.comments[this.commentIndex];
                }
                return null;
            }
        }

        internal System.Collections.Generic.List<WelriTec.Fields.Comment> Comments
        {
            get
            {
                return this.comments;
            }
        }

        internal override void Write(DocumentWriter writer)
        {
            AnnotationSubdocument part = writer.GetSubdocument(WelriTec.Core.WordSubdocument.Annotation) as AnnotationSubdocument;
            part.SetListLevels(writer.GetListLevels());
            do
            {
                this.AddComment(part);
                base.ReadBody((WordChunkReader)part, this.comment.Body);
                this.commentIndex++;
            }
            while (part.GetChunkType() != WelriTec.Core.WordChunkType.DocumentEnd);
            this.commentIndex = 0;
        }

        internal WelriTec.Fields.Comment NextComment()
        {
            if (this.commentIndex < this.comments.Count)
            {
                return this.comments[this.commentIndex++];
            }
            return null;
        }

        private void AddComment(AnnotationSubdocument part)
        {
            this.comment = new WelriTec.Fields.Comment(base.OwnerDocument);
            this.ApplyCommentFormat(part, this.comment.Format);
            this.comments.Add(this.comment);
        }

        protected override bool ProcessChunk(WordChunkReader reader, WelriTec.Core.WordChunkType chunkType)
        {
            if ((reader as AnnotationSubdocument).GetSubdocumentIndex() == this.commentIndex)
            {
                return chunkType == WelriTec.Core.WordChunkType.DocumentEnd;
            }
            return true;
        }

        private void ApplyCommentFormat(AnnotationSubdocument part, WelriTec.Formatting.CommentFormat format)
        {
            CommentInfo info = part.GetCommentInfo();
            if (info == null)
            {
                return;
            }
            format.Initial = info.GetInitial();
            format.Author = part.GetAuthor();
            format.BookmarkStartOffset = part.GetBookmarkStartOffset();
            format.BookmarkEndOffset = part.GetBookmarkEndOffset();
            format.Position = part.GetPosition();
            format.CommentId = info.GetCommentId();
        }
    }

    /// <summary>
    /// Reads footnote texts into Footnote objects by setting the reader to each note index in turn.
    /// EndnoteWriter reuses the loop with a different table, reader and note type.
    /// </summary>
    internal class FootnoteWriter : SubdocumentWriter.ChunkHandler
    {
        protected System.Collections.Generic.List<WelriTec.Fields.Footnote> notes;

        protected WelriTec.Fields.Footnote note;

        protected int noteIndex;

        /// <summary>
        /// One less than the entry count of the note table; a table with 4 entries gives 3 notes,
        /// and an empty table gives -1, so the loop does not run.
        /// </summary>
        protected int noteCount;

        public FootnoteWriter()
        {
            this.notes = new System.Collections.Generic.List<WelriTec.Fields.Footnote>();
        }

        internal override void Write(DocumentWriter writer)
        {
            ChunkBase chunk = this.FindNoteChunk(writer);
            chunk.SetListLevels(writer.GetListLevels());
            for (int i = 0; i < this.noteCount; i++)
            {
                this.AddNote((NoteChunkBase)chunk);
                chunk.SetSubdocumentIndex(this.noteIndex);
                base.ReadBody((WordChunkReader)chunk, this.note.TextBody);
                this.noteIndex++;
            }
            this.noteIndex = 0;
        }

        internal WelriTec.Fields.Footnote NextNote()
        {
            if (this.noteIndex < this.notes.Count)
            {
                return this.notes[this.noteIndex++];
            }
            return null;
        }

        protected virtual ChunkBase FindNoteChunk(DocumentWriter writer)
        {
            this.noteCount = writer.GetDocumentInfo().GetFootnoteTable().GetCount() - 1;
            return writer.GetSubdocument(WelriTec.Core.WordSubdocument.Footnote) as FootnoteChunkReader;
        }

        protected virtual void AddNote(NoteChunkBase chunk)
        {
            this.note = new WelriTec.Fields.Footnote((WelriTec.Interface.IDocument)base.OwnerDocument);
            this.note.FootnoteType = WelriTec.FootnoteType.Footnote;
            this.notes.Add(this.note);
        }

        protected override bool ProcessChunk(WordChunkReader reader, WelriTec.Core.WordChunkType chunkType)
        {
            if ((reader as FootnoteChunkReader).GetSubdocumentIndex() == this.noteIndex)
            {
                return chunkType == WelriTec.Core.WordChunkType.DocumentEnd;
            }
            return true;
        }
    }

    /// <summary>
    /// Same reading loop as FootnoteWriter, but counting entries of the endnote table and tagging
    /// each note as an endnote.
    /// </summary>
    internal class EndnoteWriter : SubdocumentWriter.FootnoteWriter
    {
        protected override ChunkBase FindNoteChunk(DocumentWriter writer)
        {
            this.noteCount = writer.GetDocumentInfo().GetEndnoteTable().GetCount() - 1;
            return writer.GetSubdocument(WelriTec.Core.WordSubdocument.Endnote) as AnnotationReader;
        }

        protected override void AddNote(NoteChunkBase chunk)
        {
            this.note = new WelriTec.Fields.Footnote((WelriTec.Interface.IDocument)base.OwnerDocument);
            this.note.FootnoteType = WelriTec.FootnoteType.Endnote;
            this.notes.Add(this.note);
        }
    }

    /// <summary>
    /// Reads body text boxes and keeps them keyed by shape id, so later shape and picture handling
    /// can attach them and apply formatting.
    /// </summary>
    internal class TextBoxWriter : SubdocumentWriter.ChunkHandler
    {
        private WelriTec.Fields.TextBox textBox;

        /// <summary>
        /// Entry count of the text box table, or 0 when that list is null; Write reads count minus
        /// one boxes.
        /// </summary>
        protected int textBoxCount;

        /// <summary>
        /// Chosen by FindTextBoxChunk and used by CreateTextBox to look up shape ids in the
        /// matching table.
        /// </summary>
        protected WelriTec.Core.WordSubdocument subdocumentType;

        protected int textBoxIndex;

        private WelriTec.Collections.ShapeObjectTextCollection textBoxes;

        public TextBoxWriter()
        {
            this.textBoxes = new WelriTec.Collections.ShapeObjectTextCollection();
        }

        internal override void Write(DocumentWriter writer)
        {
            ChunkBase chunk = this.FindTextBoxChunk(writer);
            chunk.SetListLevels(writer.GetListLevels());
            base.ParagraphStarted = false;
            for (int i = 0; i < this.textBoxCount - 1; i++)
            {
                if (this.CreateTextBox((WordChunkReader)writer))
                {
                    chunk.SetSubdocumentIndex(this.textBoxIndex);
                    base.ReadBody((WordChunkReader)chunk, this.textBox.Body);
                    base.PendingItems.Clear();
                    // For header text boxes a trailing empty paragraph is removed, but only if the
                    // body has more than one child, so a body is never left empty.
                    if (chunk.GetSubdocumentType() == WelriTec.Core.WordSubdocument.HeaderTextBox
                        && this.textBox.Body.ChildObjects.Count > 1
                        && this.textBox.Body.ChildObjects.LastItem is WelriTec.Documents.Paragraph
                        && (this.textBox.Body.ChildObjects.LastItem as WelriTec.Documents.Paragraph).Items.Count == 0)
                    {
                        this.textBox.Body.ChildObjects.RemoveAt(this.textBox.Body.ChildObjects.Count - 1);
                    }
                }
                this.textBoxIndex++;
            }
        }

        protected override bool ProcessChunk(WordChunkReader reader, WelriTec.Core.WordChunkType chunkType)
        {
            if (chunkType != WelriTec.Core.WordChunkType.DocumentEnd)
            {
                return !(this.textBoxIndex == (reader as TextBoxChunkReader).GetSubdocumentIndex());
            }
            return true;
        }

        protected virtual ChunkBase FindTextBoxChunk(DocumentWriter writer)
        {
            if (writer.GetDocumentInfo().GetTextBoxTable().GetTextBoxes() != null)
            {
                this.textBoxCount = writer.GetDocumentInfo().GetTextBoxTable().GetTextBoxes().Count;
            }
            this.subdocumentType = WelriTec.Core.WordSubdocument.TextBox;
            return writer.GetSubdocument(WelriTec.Core.WordSubdocument.TextBox) as TextBoxChunkReader;
        }

        private bool CreateTextBox(WordChunkReader reader)
        {
            bool created = false;
            int shapeId = reader.GetDocumentInfo().GetTextBoxTable().GetShapeId(this.subdocumentType, this.textBoxIndex);
            if (shapeId != 0)
            {
                this.textBox = new WelriTec.Fields.TextBox((WelriTec.Interface.IDocument)base.OwnerDocument);
                this.textBoxes.AddTextBox(shapeId, this.textBox);
                created = true;
            }
            return created;
        }

        internal WelriTec.Fields.TextBox GetTextBox(ContentRange range, bool isNewFormat)
        {
            PictureShape3 shape = null;
            WelriTec.Fields.TextBox textBox = this.textBoxes.GetTextBox(range.GetShapeId());
            if (textBox == null)
            {
                return null;
            }
            textBox.SetShapeType(WelriTec.Documents.ShapeType.TextBox);
            if (base.OwnerDocument.Escher.GetShapes().ContainsKey(range.GetShapeId()))
            {
                shape = base.OwnerDocument.Escher.GetShapes()[range.GetShapeId()] as PictureShape3;
            }
            ShapeFormatHelper.ApplyFormat(shape, range, textBox.Format, isNewFormat);
            return textBox;
        }

        internal WelriTec.Fields.TextBox GetTextBox(int shapeId)
        {
            return this.textBoxes.GetTextBox(shapeId);
        }

        internal WelriTec.Fields.TextBox ApplyTextBoxFormat(int shapeId, WelriTec.Fields.ShapeObject shapeObject)
        {
            WelriTec.Fields.TextBox textBox = this.textBoxes.GetTextBox(shapeId);
            if (textBox == null)
            {
                return textBox;
            }
            PictureShape3 shape = null;
            if (base.OwnerDocument.Escher.GetShapes().ContainsKey(shapeId))
            {
                shape = base.OwnerDocument.Escher.GetShapes()[shapeId] as PictureShape3;
            }
            ShapeFormatHelper.ApplyFormat(shape, shapeObject.FSPA, textBox.Format, true);
            return textBox;
        }
    }

    /// <summary>
    /// Reads header text boxes with the TextBoxWriter loop, using the header text box table, reader
    /// and shape id lookups.
    /// </summary>
    internal class HeaderTextBoxWriter : SubdocumentWriter.TextBoxWriter
    {
        protected override ChunkBase FindTextBoxChunk(DocumentWriter writer)
        {
            if (writer.GetDocumentInfo().GetTextBoxTable().GetHeaderTextBoxes() != null)
            {
                this.textBoxCount = writer.GetDocumentInfo().GetTextBoxTable().GetHeaderTextBoxes().Count;
            }
            this.subdocumentType = WelriTec.Core.WordSubdocument.HeaderTextBox;
            return writer.GetSubdocument(WelriTec.Core.WordSubdocument.HeaderTextBox) as HeaderTextBoxChunk;
        }

        protected override bool ProcessChunk(WordChunkReader reader, WelriTec.Core.WordChunkType chunkType)
        {
            if (chunkType != WelriTec.Core.WordChunkType.DocumentEnd)
            {
                return !(this.textBoxIndex == (reader as HeaderTextBoxChunk).GetSubdocumentIndex());
            }
            return true;
        }
    }
}
