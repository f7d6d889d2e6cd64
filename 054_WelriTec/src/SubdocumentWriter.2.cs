internal partial class SubdocumentWriter : DocumentWriterBase {
    internal partial class HeaderFooterWriter : SubdocumentWriter.SubdocumentWriterBase {
        /// <summary>
        /// Returns the header text box writer that WriteSubdocument creates. It stays null when the
        /// file has no header text box subdocument, and the text box, shape and picture methods
        /// below then add nothing.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal SubdocumentWriter.HeaderTextBoxWriter HeaderTextBox() {
            return nbh;
        }
        /// <summary>
        /// Reads the headers and footers of every section from the header/footer part. The header
        /// text box subdocument is written first so that nbh is ready before any text box, shape or
        /// picture chunk of a header is reached. For each section, mzp is called again and again,
        /// each time into HeadersFooters[nbf], until ShouldContinueChunk sees the document end and
        /// sets nbg. Both counters are then reset for the next section.
        /// </summary>
        internal override void WriteHeadersFooters(CompoundDocumentFile file) {
            HeaderFooterPart part = (file.__n5feceb66ffc86f38d952786c(WelriTec.Core.WordSubdocument.HeaderFooter) as HeaderFooterPart);
            part.jsi(file.__n4a44dc15364204a80fe80e90());
            if (file.jsq().fea(WelriTec.Core.WordSubdocument.HeaderTextBox)) {
                WriteSubdocument(file, WelriTec.Core.WordSubdocument.HeaderTextBox);
            }
            int sectionCount = mzk.Sections.Count;
            mzd = false;
            for (int sectionIndex = 0; sectionIndex < sectionCount; sectionIndex++) {
                // Sections are numbered from one here, so section index 0 passes 1.
                part.jtr(sectionIndex + 1);
                while (!nbg) {
                    WelriTec.Body body = mzk.Sections[sectionIndex].HeadersFooters[nbf];
                    mzp(part, body);
                }
                nbg = false;
                nbf = 0;
                WelriTec.Interface.ISection item = mzk.Sections[sectionIndex];
                // Empty trailing paragraphs are trimmed only after every slot of the section has
                // been filled.
                this.RemoveEmptyLastParagraphs(item);
            }
        }
        /// <summary>
        /// Advances nbf, the HeadersFooters slot being filled, on each end-of-subdocument-text
        /// chunk. It is capped at 5 so the index stays within six slots: after seven such chunks
        /// nbf is still 5. nbg turns true only on the document-end chunk, which ends the while loop
        /// in WriteHeadersFooters. The result is true for those two chunk types and false for any
        /// other.
        /// </summary>
        protected override bool ShouldContinueChunk(DocumentChunkReader reader, WelriTec.Core.WordChunkType chunkType) {
            nbf += ((chunkType == WelriTec.Core.WordChunkType.EndOfSubdocText && nbf < 5) ? 1 : 0);
            nbg = (chunkType == WelriTec.Core.WordChunkType.DocumentEnd);
            if (chunkType == WelriTec.Core.WordChunkType.DocumentEnd) {
                return true;
            } else {
                return chunkType == WelriTec.Core.WordChunkType.EndOfSubdocText;
            }
        }
        protected override void WriteTextBoxChunk(DocumentChunkReader reader, ShapeProperties2 shape) {
            // The flag passed on to text box formatting is true only when the value read through
            // the reader is greater than 193; 193 itself gives false.
            bool isAfterWord97 = reader.jsq().fes().omq() > 193;
            // Without a header text box writer the chunk adds nothing.
            if (nbh != null) {
                WelriTec.Fields.TextBox textBox = nbh.GetTextBox(shape, isAfterWord97);
                if (textBox != null) {
                    // A text box found for the shape id is ordered by mzp over the Escher shape
                    // table, given the chunk's character format, and appended to the items of
                    // mzl().
                    textBox.Format.OrderIndex = this.mzp(mzk.Escher.meh(), shape.hnv());
                    CharacterFormatApplier.ung(reader, textBox.CharacterFormat);
                    this.mzl().Items.Add(textBox);
                }
            }
        }
        protected override bool IsInDocument(DocumentChunkReader reader) {
            return reader.jst(mzk);
        }
        /// <summary>
        /// A shape whose id matches a header text box gets that text box added to the group, and
        /// the group is flagged with ewi(true). Any other shape leaves the group untouched.
        /// </summary>
        protected override void WriteShape(int shapeId, ShapeGroup2 group) {
            if (nbh != null) {
                WelriTec.Fields.TextBox shapeText = nbh.GetTextBox(shapeId);
                if (shapeText != null) {
                    group.ewi(true);
                    group.ewg().Add(shapeText);
                    return;
                }
            }
        }
        /// <summary>
        /// The text box is looked up by the id of the component's owner, and its body becomes the
        /// picture's embedded body.
        /// </summary>
        protected override void WritePicture(ComponentBase component, WelriTec.Fields.DocPicture picture) {
            if (nbh != null) {
                WelriTec.Fields.TextBox shapeText = nbh.GetTextBox(component.GetOwner().hnv());
                if (shapeText != null) {
                    picture.EmbedBody = shapeText.Body;
                }
            }
        }
        /// <summary>
        /// Only the HeaderTextBox kind creates a writer, which is stored in nbh and then filled
        /// through nbe. Any other kind does nothing.
        /// </summary>
        private void WriteSubdocument(CompoundDocumentFile file, WelriTec.Core.WordSubdocument subdocument) {
            SubdocumentWriter.SubdocumentWriterBase writer = null;
            WelriTec.Core.WordSubdocument wordSubdocument = subdocument;
            if (wordSubdocument == WelriTec.Core.WordSubdocument.HeaderTextBox) {
                this.nbh = (new SubdocumentWriter.HeaderTextBoxWriter());
                writer = this.nbh;
            }
            if (writer != null) {
                writer.nbe(file, this.mzk);
            }
        }
        /// <summary>
        /// Checks the six slots 0 to 5 of the section and removes the last item of each when it is
        /// a paragraph with no items. At most one trailing paragraph per slot is removed, and a
        /// slot that ends in something other than a paragraph is left as is.
        /// </summary>
        private void RemoveEmptyLastParagraphs(WelriTec.Interface.ISection section) {
            int i = 0;
            while (i < 6) {
                WelriTec.Collections.BodyRegionCollection items = section.HeadersFooters[i].Items;
                WelriTec.Interface.IParagraph paragraph = items.LastItem as WelriTec.Interface.IParagraph;
                if (paragraph != null && paragraph.Items.Count == 0) {
                    items.Remove(paragraph);
                }
                i++;
            }
        }
        public HeaderFooterWriter() {
        }
    }
    internal partial class CommentWriter : SubdocumentWriter.SubdocumentWriterBase {
        /// <summary>
        /// Returns the comment at the cursor nbl without moving it, or null once the cursor has
        /// passed the last comment.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal WelriTec.Fields.Comment CurrentComment() {
            WelriTec.Fields.Comment result;
            if (this.nbl < this.nbj.Count) {
                result = this.nbj[this.nbl];
            } else {
                result = null;
            }
            return result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal System.Collections.Generic.List<WelriTec.Fields.Comment> Comments() {
            return nbj;
        }
        /// <summary>
        /// Creates one comment per annotation and writes its text into the comment body. nbl is the
        /// index of the comment being written, and ShouldContinueChunk compares it with the
        /// reader's chunk index. Because the loop is do-while, one comment is created before the
        /// document end is first checked. nbl is reset afterwards so that NextComment and
        /// CurrentComment start at the first comment.
        /// </summary>
        internal override void WriteHeadersFooters(CompoundDocumentFile file) {
            AnnotationReader reader = file.__n5feceb66ffc86f38d952786c(WelriTec.Core.WordSubdocument.Annotation) as AnnotationReader;
            reader.jsi(file.__n4a44dc15364204a80fe80e90());
            do {
                this.CreateComment(reader);
                mzp(reader, nbk.Body);
                nbl++;
            } while (reader.__n4e07408562bedb8b60ce05c1() != WelriTec.Core.WordChunkType.DocumentEnd);
            nbl = 0;
        }
        /// <summary>
        /// Returns the comment at the cursor and then advances the cursor. With two comments, three
        /// calls give the first, the second, then null; at the end the cursor stays put.
        /// </summary>
        internal WelriTec.Fields.Comment NextComment() {
            WelriTec.Fields.Comment result;
            if (this.nbl < this.nbj.Count) {
                System.Collections.Generic.List<WelriTec.Fields.Comment> comments = this.nbj;
                int num = this.nbl;
                this.nbl = num + 1;
                result = comments[num];
            } else {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// nbk becomes the current comment, whose Body the loop in WriteHeadersFooters writes into
        /// next.
        /// </summary>
        private void CreateComment(AnnotationReader reader) {
            nbk = new WelriTec.Fields.Comment(mzk);
            this.ApplyCommentFormat(reader, nbk.Format);
            nbj.Add(nbk);
        }
        /// <summary>
        /// True once the reader has moved to a chunk whose index differs from nbl, or at the
        /// document end.
        /// </summary>
        protected override bool ShouldContinueChunk(DocumentChunkReader reader, WelriTec.Core.WordChunkType chunkType) {
            return (reader as AnnotationReader).ChunkIndex() != nbl || chunkType == WelriTec.Core.WordChunkType.DocumentEnd;
        }
        private void ApplyCommentFormat(AnnotationReader reader, WelriTec.Formatting.CommentFormat format) {
            AnnotationItem annotation = reader.CurrentAnnotation();
            // With no current annotation the format keeps its initial values.
            if (annotation != null) {
                format.Initial = annotation.qaj();
                format.Author = reader.AnnotationAuthor();
                format.BookmarkStartOffset = reader.AnnotationStart();
                format.BookmarkEndOffset = reader.AnnotationEnd();
                format.Position = reader.AnnotationLength();
                format.TagBkmk = annotation.qal();
            }
        }
        public CommentWriter() {
            // The list must exist before CreateComment adds to it.
            nbj = (new System.Collections.Generic.List<WelriTec.Fields.Comment>());
        }
    }
    internal partial class FootnoteWriter : SubdocumentWriter.SubdocumentWriterBase {
        /// <summary>
        /// GetFootnoteSubdocument must run first because it sets nbr, the number of notes the loop
        /// reads. For each note the loop creates a Footnote, moves the reader to index nbq and
        /// writes the text into its TextBody. nbq is then reset so NextFootnote starts at the first
        /// note. For example, a count of 4 from the file gives nbr 3 and notes at indexes 0, 1 and
        /// 2, while a count of 0 or 1 gives no notes.
        /// </summary>
        internal override void WriteHeadersFooters(CompoundDocumentFile file) {
            SubdocumentReader reader = this.GetFootnoteSubdocument(file);
            reader.jsi(file.__n4a44dc15364204a80fe80e90());
            for (int i = 0; i < nbr; i++) {
                this.CreateFootnote(reader);
                reader.__n5feceb66ffc86f38d952786c(nbq);
                mzp(reader, nbp.TextBody);
                nbq++;
            }
            nbq = 0;
        }
        /// <summary>
        /// Follows the same cursor rule as NextComment: it returns the note at nbq and advances, or
        /// returns null without advancing after the last note.
        /// </summary>
        internal WelriTec.Fields.Footnote NextFootnote() {
            WelriTec.Fields.Footnote result;
            if (this.nbq < this.nbo.Count) {
                System.Collections.Generic.List<WelriTec.Fields.Footnote> footnotes = this.nbo;
                int num = this.nbq;
                this.nbq = num + 1;
                result = footnotes[num];
            } else {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// Sets nbr to one less than the count taken from the file, then returns the footnote
        /// subdocument reader. EndnoteWriter overrides both choices.
        /// </summary>
        protected virtual SubdocumentReader GetFootnoteSubdocument(CompoundDocumentFile file) {
            nbr = file.jsq().fdw().dzd() - 1;
            return file.__n5feceb66ffc86f38d952786c(WelriTec.Core.WordSubdocument.Footnote) as FootnoteReader;
        }
        protected virtual void CreateFootnote(FootnotePart part) {
            // nbp is the note that the loop in WriteHeadersFooters writes into next.
            nbp = new WelriTec.Fields.Footnote(mzk);
            nbp.FootnoteType = WelriTec.FootnoteType.Footnote;
            nbo.Add(nbp);
        }
        /// <summary>
        /// Returns true whenever the reader's chunk index differs from nbq. Inside the current
        /// note, only the document-end chunk gives true.
        /// </summary>
        protected override bool ShouldContinueChunk(DocumentChunkReader reader, WelriTec.Core.WordChunkType chunkType) {
            if ((reader as FootnoteReader).ChunkIndex() == nbq) {
                return chunkType == WelriTec.Core.WordChunkType.DocumentEnd;
            }
            return true;
        }
        public FootnoteWriter() {
            nbo = (new System.Collections.Generic.List<WelriTec.Fields.Footnote>());
        }
    }
    /// <summary>
    /// Reuses the whole FootnoteWriter loop, list and cursor. It changes only where the count and
    /// reader come from, and it marks each note as an endnote.
    /// </summary>
    internal class EndnoteWriter : SubdocumentWriter.FootnoteWriter {
        protected override SubdocumentReader GetFootnoteSubdocument(CompoundDocumentFile file) {
            nbr = file.jsq().fdx().dzd() - 1;
            return file.__n5feceb66ffc86f38d952786c(WelriTec.Core.WordSubdocument.Endnote) as EndnoteSource;
        }
        protected override void CreateFootnote(FootnotePart part) {
            nbp = new WelriTec.Fields.Footnote(mzk);
            nbp.FootnoteType = WelriTec.FootnoteType.Endnote;
            nbo.Add(nbp);
        }
        public EndnoteWriter() {
        }
    }
    internal partial class TextBoxWriter : SubdocumentWriter.SubdocumentWriterBase {
        /// <summary>
        /// Runs nbt - 1 times, each time at text box index nbv. nbv advances even when no shape is
        /// found, so the indexes stay aligned with the file's list: a list of 4 entries gives
        /// indexes 0, 1 and 2. The text is written into the new text box body, myz is cleared after
        /// each text box, and nbv is not reset afterwards.
        /// </summary>
        internal override void WriteHeadersFooters(CompoundDocumentFile file) {
            SubdocumentReader reader = this.GetTextBoxSubdocument(file);
            reader.jsi(file.__n4a44dc15364204a80fe80e90());
            this.mzd = false;
            for (int i = 0; i < nbt - 1; i++) {
                if (this.AddTextBoxIfPresent(file)) {
                    reader.__n5feceb66ffc86f38d952786c(nbv);
                    mzp(reader, nbs.Body);
                    myz.Clear();
                    // Only when the reader reports the header text box kind does a body with more
                    // than one child lose its last item, and only if that item is an empty
                    // paragraph. A single empty paragraph is never removed.
                    if (reader.Initialize() == WelriTec.Core.WordSubdocument.HeaderTextBox && this.nbs.Body.ChildObjects.Count > 1) {
                        if (this.nbs.Body.ChildObjects.LastItem is WelriTec.Documents.Paragraph) {
                            if ((this.nbs.Body.ChildObjects.LastItem as WelriTec.Documents.Paragraph).Items.Count == 0) {
                                this.nbs.Body.ChildObjects.RemoveAt(this.nbs.Body.ChildObjects.Count - 1);
                            }
                        }
                    }
                }
                nbv++;
            }
        }
        /// <summary>
        /// True at the document end, or once the reader's chunk index differs from nbv, the text
        /// box being written.
        /// </summary>
        protected override bool ShouldContinueChunk(DocumentChunkReader reader, WelriTec.Core.WordChunkType chunkType) {
            if (chunkType != WelriTec.Core.WordChunkType.DocumentEnd) {
                return nbv != (reader as TextBoxReader).ChunkIndex();
            }
            return true;
        }
        /// <summary>
        /// nbt is only updated when the list from the file is not null. nbu records which
        /// subdocument kind AddTextBoxIfPresent asks about.
        /// </summary>
        protected virtual SubdocumentReader GetTextBoxSubdocument(CompoundDocumentFile file) {
            if (file.jsq().fdu().ioj() != null) {
                nbt = file.jsq().fdu().ioj().Count;
            }
            nbu = WelriTec.Core.WordSubdocument.TextBox;
            return file.__n5feceb66ffc86f38d952786c(WelriTec.Core.WordSubdocument.TextBox) as TextBoxReader;
        }
        /// <summary>
        /// A shape id of 0 means there is no shape for this index, so no text box is created and
        /// false is returned. Otherwise the new text box becomes nbs and is registered in nbw under
        /// its shape id, where the GetTextBox overloads later find it.
        /// </summary>
        private bool AddTextBoxIfPresent(DocumentChunkReader reader) {
            int shapeId = reader.jsq().fdu().ioi(nbu, nbv);
            if (shapeId != 0) {
                nbs = new WelriTec.Fields.TextBox(mzk);
                nbw.AddTextBox(shapeId, nbs);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns null when no text box is registered for the shape's id. Otherwise the shape's
        /// properties are read into the text box format, using the Escher record builder for that
        /// id when the table holds one and null when it does not.
        /// </summary>
        internal WelriTec.Fields.TextBox GetTextBox(ShapeProperties2 shape, bool isAfterWord97) {
            WelriTec.Fields.TextBox textBox = nbw.GetTextBox(shape.hnv());
            if (textBox == null) {
                return null;
            }
            ShapeRecordBuilder builder = null;
            if (mzk.Escher.meh().ContainsKey(shape.hnv())) {
                builder = (mzk.Escher.meh()[shape.hnv()] as ShapeRecordBuilder);
            }
            TextBoxFormatConverter.ReadShapeProperties(builder, shape, textBox.Format, isAfterWord97);
            return textBox;
        }
        internal WelriTec.Fields.TextBox GetTextBox(int shapeId) {
            return nbw.GetTextBox(shapeId);
        }
        /// <summary>
        /// Works like the shape overload, but reads from group.ewe() and always passes true as the
        /// version flag. It returns null when no text box is registered.
        /// </summary>
        internal WelriTec.Fields.TextBox CreateTextBox(int shapeId, ShapeGroup2 group) {
            WelriTec.Fields.TextBox textBox = nbw.GetTextBox(shapeId);
            if (textBox != null) {
                ShapeRecordBuilder builder = null;
                if (mzk.Escher.meh().ContainsKey(shapeId)) {
                    builder = (mzk.Escher.meh()[shapeId] as ShapeRecordBuilder);
                }
                TextBoxFormatConverter.ReadShapeProperties(builder, group.ewe(), textBox.Format, true);
            }
            return textBox;
        }
        public TextBoxWriter() {
            nbw = new WelriTec.Collections.ShapeObjectTextCollection();
        }
    }
    /// <summary>
    /// Runs the TextBoxWriter loop over the header text box subdocument: the count comes from
    /// iom(), nbu becomes HeaderTextBox, and chunk indexes are read through HeaderTextBocydaRel.
    /// </summary>
    internal class HeaderTextBoxWriter : SubdocumentWriter.TextBoxWriter {
        protected override SubdocumentReader GetTextBoxSubdocument(CompoundDocumentFile file) {
            if (file.jsq().fdu().iom() != null) {
                nbt = file.jsq().fdu().iom().Count;
            }
            nbu = WelriTec.Core.WordSubdocument.HeaderTextBox;
            return file.__n5feceb66ffc86f38d952786c(WelriTec.Core.WordSubdocument.HeaderTextBox) as HeaderTextBocydaRel;
        }
        protected override bool ShouldContinueChunk(DocumentChunkReader reader, WelriTec.Core.WordChunkType chunkType) {
            if (chunkType != WelriTec.Core.WordChunkType.DocumentEnd) {
                return nbv != (reader as HeaderTextBocydaRel).ChunkIndex();
            }
            return true;
        }
        public HeaderTextBoxWriter() {
        }
    }
}
