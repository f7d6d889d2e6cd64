/*
 * Reads the secondary stories of a Word document into the document model: headers and footers,
 * comments, footnotes, endnotes and text boxes. Each nested writer asks the DocumentSource for the
 * story of its WordSubdocument kind and positions it with koa. It then repeatedly passes the story
 * and a target body to fvy, and its boundary override decides where one item's text ends. The
 * comment and note writers build a list of items and reset their counter to zero, so later code
 * can take the items in order through NextComment and NextFootnote. The header writer reads header
 * text boxes first, so that shapes met in header text can be matched to their text by shape id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Fields;
using System.IO;

using WelriTec.Formatting;

/// <summary>
///  the subdocstory
/// </summary>
internal partial class DocumentContentWriter : WriterBase
{
    /// <summary>
    /// header/footer
    /// </summary>
    internal class HeaderFooterWriter : SubdocumentWriterBase
    {
        #region fields and attributes

        /// <summary>
        /// Index of the header/footer currently read (0..5)
        /// </summary>
        private Int32 _headerFooterIndex;

        /// <summary>
        /// True once the end of the header/footer story was reached
        /// </summary>
        private bool _documentEnded;

        /// <summary>
        /// Reader of the header text boxes
        /// </summary>
        private HeaderTextBoxWriter _headerTextBoxWriter;

        /// <summary>
        /// Stays null unless WriteSubdocument found a header text box story, because
        /// ReadTextBoxSubdocument is the only place that sets it.
        /// </summary>
        internal HeaderTextBoxWriter ActiveTextBoxWriter
        {
            get
            {
                return _headerTextBoxWriter;
            }
        }

        #endregion

        #region override methods

        /// <summary>
        /// read data
        /// </summary>
        internal override void WriteSubdocument(DocumentSource source)
        {
            // One header/footer story object is used for every section, so its read position
            // carries over from one section to the next.
            HeaderFooterBuilder binaryRader = source.__n5feceb66ffc86f38d952786c(WordSubdocument.HeaderFooter) as HeaderFooterBuilder;
            binaryRader.koa(source.__n4a44dc15364204a80fe80e90());

            // Header text boxes must be read before any header text. AddTextBoxShape,
            // ApplyHeaderTextBox and ApplyPictureTextBody do nothing while _headerTextBoxWriter is
            // null, and it is only set here.
            if (source.koi().vhw(WordSubdocument.HeaderTextBox))
            {
                ReadTextBoxSubdocument(source, WordSubdocument.HeaderTextBox);
            }

            Int32 count = fvt.Sections.Count;
            ISection section = null;
            fvm = false;

            #region Main cycle

            //Loop all sections
            for (int i = 0; i < count; i++)
            {
                //Set info of header footer to object
                binaryRader.wcd(i + 1);
                // _documentEnded is written only by IsChunkBoundary and by the reset below, so
                // this loop ends only once that override sees DocumentEnd. Each pass reads into
                // the slot chosen by _headerFooterIndex.
                while (!_documentEnded)
                {
                    // IsChunkBoundary advances _headerFooterIndex at each EndOfSubdocText and caps
                    // it at 5, keeping it inside the six slots. For example, after three end marks
                    // the text goes into slot 3, and after the fifth mark all further text of the
                    // section goes into slot 5.
                    Body headerFooter = fvt.Sections[i].HeadersFooters[_headerFooterIndex];
                    //Set header footer data
                    fvy(binaryRader, headerFooter);
                }
                // Both are reset so that the next section starts at slot 0 with its loop open.
                _documentEnded = false;
                _headerFooterIndex = 0;
                section = fvt.Sections[i];
                // Cleaning waits until the whole section is read, because its six slots are filled
                // over several inner passes.
                RemoveEmptyLastParagraphs(section);
            }

            #endregion
        }

        protected override bool IsChunkBoundary(ChunkContext chunk, WordChunkType type)
        {
            // The cap keeps the index within 0..5, which is the range of HeadersFooters used
            // above.
            if (type == WordChunkType.EndOfSubdocText && _headerFooterIndex < 5)
                _headerFooterIndex++;

            // This is assigned for every chunk, so the flag is true only while the latest chunk is
            // DocumentEnd.
            _documentEnded = type == WordChunkType.DocumentEnd;
            if (type == WordChunkType.DocumentEnd)
            {
                return true;
            }

            // The end of one header or footer also stops the current read, which lets the caller's
            // loop start on the next slot.
            return type == WordChunkType.EndOfSubdocText;
        }

        /// <summary>
        /// Reads the text box subdocument of the headers
        /// </summary>
        private void ReadTextBoxSubdocument(DocumentSource source, WordSubdocument subdocument)
        {
            // Only HeaderTextBox yields a writer. Any other kind leaves binaryRader null, and
            // nothing is read.
            SubdocumentWriterBase binaryRader = null;
            if (subdocument == WordSubdocument.HeaderTextBox)
            {
                _headerTextBoxWriter = new HeaderTextBoxWriter();
                binaryRader = _headerTextBoxWriter;
            }
            if (binaryRader != null)
            {
                binaryRader.fxm(source, fvt);
            }
        }

        protected override void AddTextBoxShape(ChunkContext chunk, FloatingShapeLayout layout)
        {
            // The flag passed to the text box formatting is true when the value read from the
            // chunk is above 193.
            bool isHeaderOrFooter = chunk.koi().vio().vyz() > 193;
            if (_headerTextBoxWriter != null)
            {
                // SetDataToShape returns null when no header text box was registered under this
                // layout's shape id, and then nothing is added.
                WelriTec.Fields.TextBox shapeTextBox = _headerTextBoxWriter.SetDataToShape(layout, isHeaderOrFooter);
                if (shapeTextBox != null)
                {
                    // The order index is derived from the Escher shape table and the layout's id.
                    // The chunk's character formatting is applied before the box joins the items
                    // of fvu().
                    shapeTextBox.Format.OrderIndex = fvy(fvt.Escher.qai(), layout.GetId());
                    FormatApplier.gix(chunk, shapeTextBox.CharacterFormat);
                    fvu().Items.Add(shapeTextBox);
                }
            }
        }

        protected override bool BelongsToDocument(ChunkContext chunk)
        {
            return chunk.__n6b86b273ff34fce19d6b804e(fvt);
        }

        protected override void ApplyHeaderTextBox(Int32 shapeId, WelriTec.Fields.ShapeObject shape)
        {
            // A shape whose id matches a header text box is marked as a header auto-shape text
            // box. That box is put both into its text collection and into its inner text box.
            if (_headerTextBoxWriter != null)
            {
                WelriTec.Fields.TextBox shapeTextBox = _headerTextBoxWriter.GetShapeTextbox(shapeId);
                if (shapeTextBox != null)
                {
                    shape.IsTextbox = true;
                    shape.IsHeaderAutoShape = true;
                    shape.AutoShapeTextCollection.Add(shapeTextBox);
                    shape.InternerTextbox = shapeTextBox;
                }
            }
        }

        protected override void ApplyPictureTextBody(PictureContext picture, DocPicture docPicture)
        {
            if (_headerTextBoxWriter != null)
            {
                // The text box is looked up by the id of the picture's shape, and the picture then
                // takes over that box's body.
                WelriTec.Fields.TextBox p = _headerTextBoxWriter.GetShapeTextbox(picture.gcw().GetId());
                if (p != null)
                {
                    docPicture.EmbedBody = p.Body;
                }
            }
        }

        /// <summary>
        /// Removes the empty last paragraph of each header/footer
        /// </summary>
        /// <param name="section">Section whose headers and footers are cleaned</param>
        private void RemoveEmptyLastParagraphs(ISection section)
        {
            // Six slots per section, matching the 0..5 range of _headerFooterIndex. Only a last
            // item that is a paragraph with no items is removed, so at most one paragraph per slot
            // is dropped.
            for (int i = 0; i < 6; i++)
            {
                //Get header body
                BodyRegionCollection bodyRegionCollection = section.HeadersFooters[i].Items;
                IParagraph paragraph = bodyRegionCollection.LastItem as IParagraph;
                if (paragraph != null)
                {
                    if (paragraph.Items.Count == 0)
                    {
                        bodyRegionCollection.Remove(paragraph);
                    }
                }
            }
        }
        #endregion
    }


    /// <summary>
    /// comment
    /// </summary>
    internal class CommentWriter : SubdocumentWriterBase
    {
        #region fields and attributes
        /// <summary>
        /// current Comment
        /// </summary>
        private WelriTec.Fields.Comment _currentComment;
        /// <summary>
        /// Number of the current Comment
        /// </summary>
        private Int32 _currentCommentNo;

        /// <summary>
        /// All comments read
        /// </summary>
        private List<WelriTec.Fields.Comment> _commentCollection = new List<WelriTec.Fields.Comment>();

        /// <summary>
        /// Gets the comment at the current position, or null
        /// </summary>
        internal WelriTec.Fields.Comment CurrentComment
        {
            get
            {
                // Returns the comment at the counter without advancing it, and null once the
                // counter is past the end.
                if (_currentCommentNo < _commentCollection.Count)
                {
                    return _commentCollection[_currentCommentNo];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the comments read
        /// </summary>
        internal List<WelriTec.Fields.Comment> Comments
        {
            get
            {
                return _commentCollection;
            }
        }
        #endregion

        #region override methods
        internal override void WriteComments(DocumentSource source)
        {
            CommentSource binaryRader = source.__n5feceb66ffc86f38d952786c(WordSubdocument.Annotation) as CommentSource;
            binaryRader.koa(source.__n4a44dc15364204a80fe80e90());

            #region Main cycle
            // A do-while always creates at least one comment, even when the story holds nothing
            // before DocumentEnd. Each pass adds a comment, reads into its body, and moves the
            // counter on, so IsCommentBoundary compares positions against the next comment.
            do
            {
                //Set data
                AddComment(binaryRader);

                //GetData
                fvy(binaryRader, _currentComment.Body);
                _currentCommentNo++;
            }
            while (binaryRader.__n4b227777d4dd1fc61c6f884f() != WordChunkType.DocumentEnd);
            #endregion

            // The reset lets NextComment and CurrentComment start again from the first comment
            // read.
            _currentCommentNo = 0;
        }

        /// <summary>
        /// Gets the comment at the current position and moves to the next one
        /// </summary>
        internal WelriTec.Fields.Comment NextComment()
        {
            if (_currentCommentNo < _commentCollection.Count)
            {
                // The postfix increment returns the current comment and then advances. For
                // example, with two comments, successive calls give comment 0, comment 1, then
                // null.
                return _commentCollection[_currentCommentNo++];
            }
            return null;
        }

        /// <summary>
        /// Applying Shared Attributes to Object
        /// </summary>
        /// <param name="commentSource">Object data</param>
        private void AddComment(CommentSource commentSource)
        {
            // Each call replaces _currentComment, and the main cycle then reads into that
            // comment's Body.
            _currentComment = new WelriTec.Fields.Comment(fvt);
            ApplyCommentFormat(commentSource, _currentComment.Format);
            _commentCollection.Add(_currentComment);
        }

        /// <summary>
        /// Overridden to handle comment subdocument text
        /// </summary>
        /// <param name="chunk">WordChunk of stream data</param>
        /// <param name="type">Type of character found in stream data</param>
        /// <returns>True if substory is finished</returns>
        protected override bool IsCommentBoundary(ChunkContext chunk, WordChunkType type)
        {
            CommentSource annotationChunk = chunk as CommentSource;
            // While the chunk still belongs to the comment being read, only DocumentEnd ends it.
            // Once the chunk's position differs from _currentCommentNo, the comment is done. For
            // example, while reading comment 2, a chunk at position 2 continues the comment and
            // one at position 3 stops it.
            if (annotationChunk.HeaderPosition() == this._currentCommentNo)
            {
                return type == WordChunkType.DocumentEnd;
            }
            return true;
        }

        /// <summary>
        /// Set attribute value
        /// </summary>
        /// <param name="commentSource">Comments Object</param>
        /// <param name="format">Comments format</param>
        private void ApplyCommentFormat(CommentSource commentSource, WelriTec.Formatting.CommentFormat format)
        {
            CommentInfo comment = commentSource.wci();

            // With no CommentInfo the format keeps its initial values, including the author and
            // the bookmark offsets.
            if (comment != null)
            {
                format.Initial = comment.yeg();
                format.Author = commentSource.wcj();
                format.BookmarkStartOffset = commentSource.wck();
                format.BookmarkEndOffset = commentSource.wcl();
                format.Position = commentSource.wcm();
                format.TagBkmk = comment.yej();
            }
        }
        #endregion
    }

    /// <summary>
    /// footnote
    /// </summary>
    internal class FootnoteWriter : SubdocumentWriterBase
    {
        #region Field and properties

        /// <summary>
        /// Notes in the order they were read. The list is shared with EndnoteWriter through
        /// inheritance.
        /// </summary>
        protected List<WelriTec.Fields.Footnote> _footnoteCollection = new List<WelriTec.Fields.Footnote>();

        protected WelriTec.Fields.Footnote _footnote;

        /// <summary>
        /// Index of the note being read. It is also the position compared in IsChunkBoundary and,
        /// after reading, the read cursor of NextFootnote.
        /// </summary>
        protected int _currentFootnoteNo;

        /// <summary>
        /// Number of notes to read. It is set by CreateNoteSubdocument.
        /// </summary>
        protected int _footnoteTextboxcount;

        #endregion

        /// <summary>
        /// Get subdocument data from stream
        /// </summary>
        internal override void WriteSubdocument(DocumentSource source)
        {
            // CreateNoteSubdocument must run first, because it sets _footnoteTextboxcount, which
            // bounds the loop below.
            HeaderFooterStoryBase binaryReader = CreateNoteSubdocument(source);
            binaryReader.koa(source.__n4a44dc15364204a80fe80e90());
            for (int i = 0; i < _footnoteTextboxcount; i++)
            {
                Additional((IStoryProvider)binaryReader);

                #region Get one footnote
                {
                    //Set data
                    binaryReader.__n5feceb66ffc86f38d952786c(_currentFootnoteNo);
                    // The story is given _currentFootnoteNo before reading into the new note's
                    // TextBody. Reading ends when IsChunkBoundary sees another position or
                    // DocumentEnd.
                    fvy(binaryReader, _footnote.TextBody);
                    //The number of last+1
                    _currentFootnoteNo++;
                }
                #endregion
            }
            // The reset lets NextFootnote hand out the notes from the first one.
            _currentFootnoteNo = 0;
        }

        /// <summary>
        /// Gets the note at the current position and moves to the next one
        /// </summary>
        internal WelriTec.Fields.Footnote NextFootnote()
        {
            if (_currentFootnoteNo < _footnoteCollection.Count)
            {
                return _footnoteCollection[_currentFootnoteNo++];
            }
            return null;
        }

        protected virtual HeaderFooterStoryBase CreateNoteSubdocument(DocumentSource source)
        {
            // The count is one less than the value from elc(). For example, 4 gives three notes,
            // and 1 or less reads none.
            _footnoteTextboxcount = source.koi().vhs().elc() - 1;
            return source.__n5feceb66ffc86f38d952786c(WordSubdocument.Footnote) as FootnoteSource;
        }

        /// <summary>
        /// Applying Shared Attributes to Object
        /// </summary>
        /// <param name="data">Object data</param>
        protected virtual void Additional(IStoryProvider data)
        {
            // Virtual so that EndnoteWriter can store the same note type marked as an endnote.
            _footnote = new Fields.Footnote(fvt);
            _footnote.FootnoteType = FootnoteType.Footnote;
            _footnoteCollection.Add(_footnote);
        }

        /// <summary>
        /// Overridden processing of the note substory text
        /// </summary>
        /// <param name="chunk">WordChunk of stream data</param>
        /// <param name="type">WordChunk character type</param>
        /// <returns>True if done</returns>
        protected override bool IsChunkBoundary(ChunkContext chunk, WordChunkType type)
        {
            FootnoteSource footnote = chunk as FootnoteSource;
            // Same rule as for comments: a chunk at the current note's position continues until
            // DocumentEnd, and any other position ends the note.
            if (footnote.HeaderPosition() == this._currentFootnoteNo)
            {
                return type == WordChunkType.DocumentEnd;
            }
            return true;
        }
    }

    /// <summary>
    /// endnote
    /// </summary>
    internal class EndnoteWriter : FootnoteWriter
    {
        /// <summary>
        /// Get subdocument data from stream
        /// </summary>
        /// <param name="source">Data stream</param>
        protected override HeaderFooterStoryBase CreateNoteSubdocument(DocumentSource source)
        {
            // Same sizing rule as footnotes, one less than elc(), but taken from the endnote
            // table.
            _footnoteTextboxcount = source.koi().vht().elc() - 1;
            return source.__n5feceb66ffc86f38d952786c(WordSubdocument.Endnote) as EndnoteSource;
        }

        /// <summary>
        /// Applying Shared Attributes to Object
        /// </summary>
        /// <param name="data">Object data</param>
        protected override void Additional(IStoryProvider data)
        {
            _footnote = new Fields.Footnote(fvt);
            _footnote.FootnoteType = FootnoteType.Endnote;
            _footnoteCollection.Add(_footnote);
        }
    }

    /// <summary>
    /// textbox
    /// </summary>
    internal class TextBoxWriter : SubdocumentWriterBase
    {
        #region Field and properties
        /// <summary>
        /// Number of entries in the text box table. The main cycle tries one fewer positions than
        /// this.
        /// </summary>
        protected int _shapeCount;

        /// <summary>
        /// Story position being read. It advances for every position, whether or not a text box was
        /// found there.
        /// </summary>
        protected Int32 _currentShapeTextNo;

        /// <summary>
        /// TextBox or HeaderTextBox; used together with the position to look up shape ids.
        /// </summary>
        protected WordSubdocument _currentSubdocuemntType;

        private WelriTec.Fields.TextBox _shapeTextbox;

        /// <summary>
        /// Text boxes that were read, keyed by shape id, for the lookup methods below.
        /// </summary>
        private ShapeObjectTextCollection _shapeObjCollection = new ShapeObjectTextCollection();

        #endregion

        protected virtual HeaderFooterStoryBase CreateTextBoxSubdocument(DocumentSource reader)
        {
            // When the table is absent, _shapeCount keeps its earlier value.
            if (reader.koi().vhq().tkj() != null)
            {
                _shapeCount = reader.koi().vhq().tkj().Count;
            }

            _currentSubdocuemntType = WordSubdocument.TextBox;
            return reader.__n5feceb66ffc86f38d952786c(WordSubdocument.TextBox) as TextBocydaRel;
        }

        /// <summary>
        /// Process
        /// </summary>
        /// <param name="source">Data stream</param>
        internal override void WriteSubdocument(DocumentSource source)
        {
            HeaderFooterStoryBase binaryRader = CreateTextBoxSubdocument(source);
            binaryRader.koa(source.__n4a44dc15364204a80fe80e90());

            fvm = false;

            #region Main cycle

            //Loop all textbox data
            for (int i = 0; i < _shapeCount - 1; i++)
            {
                // For example, with _shapeCount 4, positions 0, 1 and 2 are tried. A position
                // without a shape id is skipped but still counted, so later positions stay aligned
                // with the story.
                if (TryAddTextBox(source))
                {
                    //Set data
                    binaryRader.__n5feceb66ffc86f38d952786c(_currentShapeTextNo);
                    //Get data
                    fvy(binaryRader, this._shapeTextbox.Body);
                    fvi.Clear();

                    // In header text box stories a trailing empty paragraph is dropped, but only
                    // when more than one child exists, so at least one child remains.
                    if (binaryRader.Story() == WordSubdocument.HeaderTextBox && _shapeTextbox.Body.ChildObjects.Count > 1)
                    {
                        WelriTec.Documents.Paragraph lastParagraph = _shapeTextbox.Body.ChildObjects.LastItem as WelriTec.Documents.Paragraph;
                        if (lastParagraph != null && lastParagraph.Items.Count == 0)
                        {
                            _shapeTextbox.Body.ChildObjects.RemoveAt(_shapeTextbox.Body.ChildObjects.Count - 1);
                        }
                    }
                }
                _currentShapeTextNo++;
            }
            #endregion
        }

        /// <summary>
        /// Overridden to indicate when reader substory is completed
        /// </summary>
        /// <param name="chunk">WordChunk for subdocument</param>
        /// <param name="type">WordChunk character type</param>
        /// <returns>True if substory is finished</returns>
        protected override bool IsChunkBoundary(ChunkContext chunk, WordChunkType type)
        {
            // Apart from DocumentEnd, reading stops as soon as the chunk's position moves away
            // from _currentShapeTextNo.
            if (type != WordChunkType.DocumentEnd)
            {
                return (_currentShapeTextNo != (chunk as TextBocydaRel).HeaderPosition());
            }
            return true;
        }

        /// <summary>
        /// Determine the current Textbox, if there is a continuation of the judgment to add textboxcollection
        /// </summary>
        /// <param name="chunk">File reader</param>
        /// <returns>True: text box collection</returns>
        private bool TryAddTextBox(ChunkContext chunk)
        {
            bool isFind = false;
            // A shape id of 0 means there is no text box at this position, so nothing is created
            // and the caller skips reading.
            int sTxbxId = chunk.koi().vhq().tkj(_currentSubdocuemntType, _currentShapeTextNo);
            if (sTxbxId != 0)
            {
                _shapeTextbox = new WelriTec.Fields.TextBox(fvt);
                _shapeObjCollection.AddTextBox(sTxbxId, _shapeTextbox);
                isFind = true;
            }
            return isFind;
        }

        #region Methods
        internal WelriTec.Fields.TextBox SetDataToShape(FloatingShapeLayout shapespa, bool isHeaderFooter)
        {
            ShapeContainer2 data = null;
            // Returns null for a layout whose shape id was never registered by TryAddTextBox.
            WelriTec.Fields.TextBox targetTextBox = _shapeObjCollection.GetTextBox(shapespa.GetId());
            if (targetTextBox == null)
                return null;
            targetTextBox.ParentShape.SetShapeType(WelriTec.Documents.ShapeType.TextBox);
            // Shape data comes from the Escher table when it has this id. Otherwise null is passed
            // to the formatter.
            if (fvt.Escher.qai().ContainsKey(shapespa.GetId()))
            {
                data = fvt.Escher.qai()[shapespa.GetId()] as ShapeContainer2;
            }
            ShapeFormatter.gjg(data, shapespa, targetTextBox.Format, isHeaderFooter);
            // The box's children are also appended to the parent shape's inner list, so the shape
            // holds the same objects as the text box.
            foreach (DocumentObject obj in targetTextBox.ChildObjects)
            {
                targetTextBox.ParentShape.ChildObjects.InnerList.Add(obj);
            }
            return targetTextBox;
        }

        internal WelriTec.Fields.TextBox GetShapeTextbox(int spid)
        {
            return _shapeObjCollection.GetTextBox(spid);
        }

        /// <summary>
        /// Unlike SetDataToShape, this formats using the shape object's FSPA and always sets the
        /// header/footer flag. It neither sets the shape type nor copies the children.
        /// </summary>
        internal WelriTec.Fields.TextBox GetTextBoxForShape(int spid, WelriTec.Fields.ShapeObject shapeObject)
        {
            ShapeContainer2 data = null;
            WelriTec.Fields.TextBox targetTextBox = _shapeObjCollection.GetTextBox(spid);
            if (targetTextBox != null)
            {
                if (fvt.Escher.qai().ContainsKey(spid))
                {
                    data = fvt.Escher.qai()[spid] as ShapeContainer2;
                }
                ShapeFormatter.gjg(data, shapeObject.FSPA, targetTextBox.Format, true);
            }
            return targetTextBox;
        }

        #endregion
    }

    /// <summary>
    /// header textbox
    /// </summary>
    internal class HeaderTextBoxWriter : TextBoxWriter
    {
        /// <summary>
        /// Same as the base, but sized from tkm() and reading the HeaderTextBox story, so shape ids
        /// are looked up among header text boxes.
        /// </summary>
        protected override HeaderFooterStoryBase CreateTextBoxSubdocument(DocumentSource source)
        {
            if (source.koi().vhq().tkm() != null)
            {
                _shapeCount = source.koi().vhq().tkm().Count;
            }
            _currentSubdocuemntType = WordSubdocument.HeaderTextBox;
            return source.__n5feceb66ffc86f38d952786c(WordSubdocument.HeaderTextBox) as HeaderTextBocydaRel;
        }

        /// <summary>
        /// Overridden to indicate when reader substory is completed
        /// </summary>
        /// <param name="chunk">WordChunk for subdocument</param>
        /// <param name="type">WordChunk character type</param>
        /// <returns>True if substory is finished</returns>
        protected override bool IsChunkBoundary(ChunkContext chunk, WordChunkType type)
        {
            // Same stopping rule as the base, applied to the header text box story.
            if (type != WordChunkType.DocumentEnd)
            {
                return (_currentShapeTextNo != (chunk as HeaderTextBocydaRel).HeaderPosition());
            }
            return true;
        }
    }
}
