/*
 * Converts what a DocReader yields into a WelriTec.Document. WriteDocument clears the shared
 * string tables and copies document-level values. It then reads the footnote, annotation, endnote
 * and text box subdocuments before the main text, because the overrides below pull comments, notes
 * and text boxes from those writers in order. Sections are added until the reader reaches
 * DocumentEnd, and only then are headers/footers, settings, watermark and picture bullets handled.
 * WriteParagraph and SplitLastTextRange cut text runs at comment bounds, so InsertCommentMarks can
 * wrap the covered items in start and end marks.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentWriter2 : WriterBase
{
    /// <summary>
    /// Each part writer below is created only when the reader reports its subdocument and stays
    /// null otherwise. That is why WriteComments, WritePicture and WriteShape test for null first.
    /// </summary>
    private DocumentWriter2.CommentWriter commentWriter;
    private DocumentWriter2.FootnoteWriter footnoteWriter;
    private DocumentWriter2.EndnoteWriter endnoteWriter;
    private DocumentWriter2.TextBoxWriter textBoxWriter;
    private DocumentWriter2.HeaderFooterWriter headerFooterWriter;

    public DocumentWriter2()
    {
    }

    public void WriteDocument(DocReader A_0, WelriTec.Document A_1)
    {
        // Both tables of the shared StringTable instance are emptied first, so strings from an
        // earlier read do not carry into this document.
        StringTable.Instance().SecondaryStrings().Clear();
        StringTable.Instance().PrimaryStrings().Clear();
        ᜀ(A_1);
        WriteStringProperty(A_0);
        A_0.ᜁ(A_1);
        A_1.WriteProtected = A_0.guz().mxe().យ();
        A_1.HasPicture = A_0.guz().mxe().nkf();

        // A nonzero first value wins. If the first call gives 0, WordVersion takes the second
        // call's value instead.
        A_1.WordVersion = A_0.guz().mxe().njr() > 0 ? A_0.guz().mxe().njr() : A_0.guz().mxe().nim();
        ReadDop(A_0);
        // Set for the whole read and cleared again at the end of this method.
        A_1.bfv = true;
        ᜄ(A_0);
        ᜀ(A_1, A_0.guz());
        A_1.FontSubstitutionTable = A_0.ᜦ().ᜆ();
        ReadEscher(A_0);
        // Order matters here. Footnotes, comments, endnotes and text boxes must exist before the
        // section loop, because the body pass takes them from these writers by index.
        PrepareDocument();
        WriteSubdocument(A_0, WelriTec.Core.WordSubdocument.Footnote);
        WriteSubdocument(A_0, WelriTec.Core.WordSubdocument.Annotation);
        WriteSubdocument(A_0, WelriTec.Core.WordSubdocument.Endnote);
        WriteSubdocument(A_0, WelriTec.Core.WordSubdocument.TextBox);

        WelriTec.Interface.ISection a;
        // This do-while adds at least one section. Each pass fills the section body up to a
        // boundary, then writes its section properties.
        do
        {
            a = A_1.AddSection();
            base.ᜀ((ChunkWriter2)A_0, a.Body);
            WriteSection(A_0, a);
        }
        while (A_0.__ne73de782351f36465f8d7c26() != WelriTec.Core.WordChunkType.DocumentEnd);

        // Header/footer text is read only after the section loop has finished.
        WriteSubdocument(A_0, WelriTec.Core.WordSubdocument.HeaderFooter);
        ReadDocumentSettings(A_0);
        // Only the first section's headers decide whether the watermark is kept.
        ResetWatermark(A_1.Sections[0]);
        if (edn.bmt())
        {
            ApplyPictureBullets();
        }

        A_0.__n956e6de7a9f35b6174829277();
        A_1.bfv = false;
    }

    /// <summary>
    /// Null and empty values are both skipped. Only a non-empty string is passed to the reader as a
    /// StringProperty.
    /// </summary>
    private void WriteStringProperty(DocReader A_0)
    {
        if (edn.ᝏ() == null)
        {
            return;
        }

        if (edn.ᝏ() != string.Empty)
        {
            A_0.ᜀ(new StringProperty(edn.ᝏ()));
        }
    }

    /// <summary>
    /// 从基样式链中获取列表样式，没有则返回null
    /// </summary>
    private ListStyle GetListStyle(ParagraphStyle A_0)
    {
        ParagraphStyle a = A_0.BaseStyle;
        while (a != null)
        {
            if (a.ListFormat.CurrentListStyle != null)
            {
                return a.ListFormat.CurrentListStyle;
            }

            a = a.BaseStyle;
        }

        return null;
    }

    private void ReadEscher(DocReader A_0)
    {
        if (A_0.ᜰ() != null)
        {
            edn.Escher = A_0.ᜰ();
        }
    }

    private void PrepareDocument()
    {
        edn.bms();
    }

    private void WriteSubdocument(DocReader A_0, WelriTec.Core.WordSubdocument A_1)
    {
        // When the subdocument is absent, its writer field keeps its previous value, which is null
        // unless already set.
        if (!HasSubdocument(A_0, A_1))
        {
            return;
        }

        DocumentWriter2.PartWriter a = null;
        switch (A_1)
        {
            case WelriTec.Core.WordSubdocument.Footnote:
                footnoteWriter = new DocumentWriter2.FootnoteWriter();
                a = footnoteWriter;
                break;
            case WelriTec.Core.WordSubdocument.HeaderFooter:
                headerFooterWriter = new DocumentWriter2.HeaderFooterWriter();
                a = headerFooterWriter;
                break;
            case WelriTec.Core.WordSubdocument.Endnote:
                endnoteWriter = new DocumentWriter2.EndnoteWriter();
                a = endnoteWriter;
                break;
            case WelriTec.Core.WordSubdocument.Annotation:
                commentWriter = new DocumentWriter2.CommentWriter();
                a = commentWriter;
                break;
            case WelriTec.Core.WordSubdocument.TextBox:
                textBoxWriter = new DocumentWriter2.TextBoxWriter();
                a = textBoxWriter;
                break;
        }

        // A kind with no case above, such as HeaderTextBox, leaves the writer null, so nothing is
        // written.
        if (a != null)
        {
            a.WriteDocument(A_0, edn);
        }
    }

    private void WriteSection(DocReader A_0, WelriTec.Interface.ISection A_1)
    {
        // The closing paragraph chunk is handled only if the reader has not reached DocumentEnd.
        // The section properties are written in both cases.
        if (A_0.__ne73de782351f36465f8d7c26() != WelriTec.Core.WordChunkType.DocumentEnd)
        {
            base.ᜀ((ChunkWriter2)A_0, ᜆ().ListFormat);
            base.ᜀ((ChunkWriter2)A_0, ᜆ().BreakCharacterFormat);
            base.ᜀ((ChunkWriter2)A_0, (WelriTec.Interface.IParagraph)ᜆ());
            base.ᜀ((WelriTec.Interface.IParagraph)ᜆ(), (ChunkWriter2)A_0);
        }

        SectionSprmConverter.WriteSection(A_0.__n6235e2d6b703075f237d6e78(), A_1 as WelriTec.Section, true);
        ecx = null;
    }

    private void ReadDocumentSettings(DocReader A_0)
    {
        ReadBuiltinProperties(A_0);
        // Every optional value below is copied only when the reader returns non-null. Otherwise
        // the document keeps what it already had.
        edn.bge = A_0.__ne22aa5195d3e052c35b9387e();
        edn.IsEncrypted = A_0.gvv();
        if (A_0.ᜊ() != null)
        {
            edn.MacrosData = A_0.ᜊ().GetBuffer();
        }
        if (A_0.ᜡ() != null)
        {
            edn.DigitalSignatures = A_0.ᜡ();
        }
        if (A_0.gvr() != null)
        {
            edn.Variables.ᜀ(A_0.gvr());
        }
        if (A_0.ᜏ() != null)
        {
            edn.MacroCommands = A_0.ᜏ();
        }
        if (A_0.gvw() != null)
        {
            edn.AssociatedStrings = A_0.gvw();
        }
        A_0.gvs();
        if (A_0.ᜟ() != null)
        {
            edn.GrammarSpellingData = A_0.ᜟ();
        }
        if (A_0.__ndaa8f60f065c43639695d66b() != null)
        {
            // Protection type and enforcement are copied together, and only when some protection
            // is set.
            if (A_0.__ndaa8f60f065c43639695d66b().ᜍ() != WelriTec.ProtectionType.NoProtection)
            {
                edn.ProtectionType = A_0.__ndaa8f60f065c43639695d66b().ᜍ();
                edn.EnforceDocProt = A_0.__ndaa8f60f065c43639695d66b().ᜃ();
            }
            // The odd/even header flag always goes to the first section, whatever the protection
            // is.
            edn.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = A_0.__ndaa8f60f065c43639695d66b().mge();
            // The checks from here on use the same object as the block above, inside its null
            // check.
            if (A_0.__ndaa8f60f065c43639695d66b().ᜋ() != 1)
            {
                edn.ViewSetup.DocumentViewType = (WelriTec.DocumentViewType)A_0.__ndaa8f60f065c43639695d66b().ᜋ();
            }
            // A zoom type of 0 is not copied.
            if (A_0.__ndaa8f60f065c43639695d66b().ᜄ() != 0)
            {
                edn.ViewSetup.ZoomType = (WelriTec.ZoomType)A_0.__ndaa8f60f065c43639695d66b().ᜄ();
            }
            // A zoom value of 0 or 100 is skipped. For example, 150 is passed on as an int.
            if (A_0.__ndaa8f60f065c43639695d66b().ᜅ() != 0 && A_0.__ndaa8f60f065c43639695d66b().ᜅ() != 100)
            {
                edn.ViewSetup.ᜀ((int)A_0.__ndaa8f60f065c43639695d66b().ᜅ());
            }
        }

        edn.StandardAsciiFont = A_0.ᜉ();
        edn.StandardFarEastFont = A_0.gvt();
        edn.StandardNonFarEastFont = A_0.ᜢ();
        edn.StandardBidiFont = A_0.gvu();
        edn.Properties.ᜀ(A_0.ᜧ());
    }

    private void ReadBuiltinProperties(DocReader A_0)
    {
        // Cutoff date. Each date below is copied only when it compares later than this, so earlier
        // or equal dates are treated as not set.
        System.DateTime minDate = new System.DateTime(1900, 12, 31);

        if (A_0.ᜠ().ApplicationName != null)
        {
            edn.bgd.ApplicationName = A_0.ᜠ().ApplicationName.ToString();
        }
        if (A_0.ᜠ().Author != null)
        {
            edn.bgd.Author = A_0.ᜠ().Author.ToString();
        }
        if (A_0.ᜠ().Category != null)
        {
            edn.bgd.Category = A_0.ᜠ().Category.ToString();
        }
        // Counts are copied as they come, with no check. Only the text fields are null-checked and
        // converted with ToString.
        edn.bgd.CharCount = A_0.ᜠ().CharCount;
        if (A_0.ᜠ().Comments != null)
        {
            edn.bgd.Comments = A_0.ᜠ().Comments.ToString();
        }
        if (A_0.ᜠ().Company != null)
        {
            edn.bgd.Company = A_0.ᜠ().Company.ToString();
        }
        System.DateTime a = A_0.ᜠ().CreateDate;
        if (a.CompareTo(minDate) > 0)
        {
            edn.bgd.CreateDate = A_0.ᜠ().CreateDate;
        }
        System.DateTime b = A_0.ᜠ().LastPrinted;
        if (b.CompareTo(minDate) > 0)
        {
            edn.bgd.LastPrinted = A_0.ᜠ().LastPrinted;
        }
        System.DateTime c = A_0.ᜠ().LastSaveDate;
        if (c.CompareTo(minDate) > 0)
        {
            edn.bgd.LastSaveDate = A_0.ᜠ().LastSaveDate;
        }
        edn.bgd.DocSecurity = A_0.ᜠ().DocSecurity;
        if (A_0.ᜠ().Keywords != null)
        {
            edn.bgd.Keywords = A_0.ᜠ().Keywords.ToString();
        }
        if (A_0.ᜠ().LastAuthor != null)
        {
            edn.bgd.LastAuthor = A_0.ᜠ().LastAuthor.ToString();
        }
        if (A_0.ᜠ().Manager != null)
        {
            edn.bgd.Manager = A_0.ᜠ().Manager.ToString();
        }
        edn.bgd.ParagraphCount = A_0.ᜠ().ParagraphCount;
        if (A_0.ᜠ().RevisionNumber != null)
        {
            edn.bgd.RevisionNumber = A_0.ᜠ().RevisionNumber.ToString();
        }
        if (A_0.ᜠ().Subject != null)
        {
            edn.bgd.Subject = A_0.ᜠ().Subject.ToString();
        }
        if (A_0.ᜠ().Template != null)
        {
            edn.bgd.Template = A_0.ᜠ().Template.ToString();
        }
        if (A_0.ᜠ().Thumbnail != null)
        {
            edn.bgd.Thumbnail = A_0.ᜠ().Thumbnail;
        }
        if (A_0.ᜠ().Title != null)
        {
            edn.bgd.Title = A_0.ᜠ().Title.ToString();
        }
        edn.bgd.TotalEditingTime = A_0.ᜠ().TotalEditingTime;
        edn.bgd.WordCount = A_0.ᜠ().WordCount;
        edn.bgd.BytesCount = A_0.ᜠ().BytesCount;
        edn.bgd.HiddenCount = A_0.ᜠ().HiddenCount;
        edn.bgd.LinesCount = A_0.ᜠ().LinesCount;
        edn.bgd.NoteCount = A_0.ᜠ().NoteCount;
        edn.bgd.PageCount = A_0.ᜠ().PageCount;
        edn.bgd.SlideCount = A_0.ᜠ().SlideCount;
    }

    private void ReadDop(DocReader A_0)
    {
        // DOP is replaced only when the reader has one.
        if (A_0.__ndaa8f60f065c43639695d66b() != null)
        {
            edn.DOP = A_0.__ndaa8f60f065c43639695d66b();
        }
    }

    private bool HasSubdocument(DocReader A_0, WelriTec.Core.WordSubdocument A_1)
    {
        return A_0.guz().ᜀ(A_1);
    }

    /// <summary>
    /// 判断是否处理完块了
    /// </summary>
    protected override bool IsSectionBoundary(ChunkWriter2 A_0, WelriTec.Core.WordChunkType A_1)
    {
        // A section body ends at SectionEnd or DocumentEnd. Every other chunk type continues the
        // section.
        if (A_1 != WelriTec.Core.WordChunkType.SectionEnd)
        {
            return A_1 == WelriTec.Core.WordChunkType.DocumentEnd;
        }

        return true;
    }

    protected override void WriteComments(ChunkWriter2 A_0)
    {
        // No comment writer means the reader reported no annotation subdocument.
        if (commentWriter == null)
        {
            return;
        }

        // This advances the same cursor that WriteParagraph reads through CurrentComment. Items
        // collected by WriteParagraph therefore belong to this comment, and later paragraphs move
        // on to the next one.
        WelriTec.Fields.Comment a = commentWriter.NextComment();
        if (a == null)
        {
            return;
        }

        // A CommentId of -1 is handled on the format before the marks are built, since both marks
        // copy CommentId.
        if (a.Format.CommentId == -1)
        {
            a.Format.ᜀ();
        }

        // Marks go into the paragraphs of the collected items first. The comment itself is then
        // appended to the current paragraph.
        InsertCommentMarks(a);
        ᜆ().Items.Add(a);
    }

    /// <summary>
    /// 脚注处理
    /// </summary>
    protected override void WriteFootnotes(ChunkWriter2 A_0)
    {
        WelriTec.Fields.Footnote d;
        DocReader a = (object)A_0 as DocReader;
        // b drives the loop. ResolveCustomMarker returns true only when the tail of the mark text
        // belongs to the following note, so another pass handles that note.
        bool b = true;
        string c = string.Empty;
        SymbolInfo p;

        if (a == null)
        {
            return;
        }

        while (b)
        {
            d = null;
            c = A_0.__n353581f5e56762bc03effb33();
            if (a.__n31947bfb9e0da96472aaac41())
            {
                d = footnoteWriter.NextFootnote();
            }
            else if (a.ᜈ())
            {
                d = endnoteWriter.NextFootnote();
            }

            b = ResolveCustomMarker(ref c, a, d);
            // With no note, ResolveCustomMarker has already returned false, so this continue ends
            // the loop.
            if (d == null)
            {
                continue;
            }

            ᜆ().Items.Add(d);
            // Any chunk type other than Footnote means the note has a custom mark. The text
            // becomes CustomMarker and auto numbering is turned off.
            if (A_0.__ne73de782351f36465f8d7c26() != WelriTec.Core.WordChunkType.Footnote)
            {
                d.CustomMarker = c;
                d.IsAutoNumbered = false;
            }

            // For a symbol mark, the symbol's font index selects the font name from the reader's
            // font name list.
            if (A_0.__ne73de782351f36465f8d7c26() == WelriTec.Core.WordChunkType.Symbol)
            {
                p = A_0.ᝀ().dnw();
                d.SymbolCode = p.ᜁ();
                d.SymbolFontName = A_0.ᜦ().ᜅ()[(int)p.ᜀ()];
            }

            base.ᜀ(A_0, d.MarkerCharacterFormat);
            base.ᜀ(A_0, (WelriTec.Interface.IParagraph)ᜆ());
            // Notes are routed by FootnoteType, which EndnoteWriter sets to Endnote.
            if (d.FootnoteType != WelriTec.FootnoteType.Endnote)
            {
                edn.Footnotes.Add(d);
            }
            else
            {
                edn.Endnotes.Add(d);
            }
        }
    }

    /// <summary>
    /// Splits one mark text between the current note and the next when the note does not start with
    /// all of it. Example: mark "*†" with note texts "*x" and "†y". The prefix found is "*", and
    /// the rest "†" starts the next note, so ᜂ("†") is called and true returned; the first note
    /// then keeps "*" as its mark.
    /// </summary>
    private bool ResolveCustomMarker(ref string A_0, DocReader A_1, WelriTec.Fields.Footnote A_2)
    {
        string a = A_1.__n353581f5e56762bc03effb33();
        if (A_2 == null)
        {
            return false;
        }

        if (A_2.TextBody.Paragraphs[0].Text.StartsWith(a))
        {
            return false;
        }

        int b = 0;
        // a[0] is always kept as the prefix. The prefix then grows one character at a time for as
        // long as the note text still starts with it.
        A_0 = a[0].ToString();
        while (++b < a.Length)
        {
            if (!A_2.TextBody.Paragraphs[0].Text.StartsWith(A_0 + a[b].ToString()))
            {
                break;
            }

            A_0 = A_0 + a[b].ToString();
        }

        // Replace removes every occurrence of the prefix from the mark text, not only the leading
        // one.
        a = a.Replace(A_0, string.Empty);
        WelriTec.Documents.Paragraph c = null;
        // footnoteIndex already points past the note just taken, so this reads the first paragraph
        // of the note after it.
        if (A_1.__n31947bfb9e0da96472aaac41() && footnoteWriter.footnoteIndex < footnoteWriter.footnotes.Count)
        {
            c = footnoteWriter.footnotes[footnoteWriter.footnoteIndex].TextBody.Paragraphs[0];
        }
        else if (A_1.ᜈ() && endnoteWriter.footnoteIndex < endnoteWriter.footnotes.Count)
        {
            c = endnoteWriter.footnotes[endnoteWriter.footnoteIndex].TextBody.Paragraphs[0];
        }

        if (c != null && c.Text.StartsWith(a))
        {
            ((ChunkWriter2)A_1).ᜂ(a);
            return true;
        }

        // When no split fits, the full mark text is restored into the ref argument.
        A_0 = A_1.__n353581f5e56762bc03effb33();
        return false;
    }

    protected override void OnChunkEnd(ChunkWriter2 A_0)
    {
    }

    protected override void WriteTextBox(ChunkWriter2 A_0, IPictureAttributes A_1)
    {
        // The flag is true only when the same value that can set WordVersion exceeds 193.
        bool a = A_0.guz().mxe().njr() > 193;
        WelriTec.Fields.TextBox b = textBoxWriter.ResolveTextBox(A_1, a);
        if (b == null)
        {
            return;
        }

        b.Format.OrderIndex = ᜀ(edn.Escher.ᜉ(), A_1.ᜦ());
        CharacterFormatter.ᜀ((FormatWriter)A_0, b.CharacterFormat);
        ᜆ().Items.Add(b);
    }

    protected override void WritePicture(PictureWriterBase A_0, WelriTec.Fields.DocPicture A_1)
    {
        if (textBoxWriter == null)
        {
            return;
        }

        WelriTec.Fields.TextBox a = textBoxWriter.GetTextBoxByIndex(A_0.ᜃ().ᜦ());
        if (a == null)
        {
            return;
        }

        // The picture shares the text box's body object instead of getting a separate one.
        A_1.EmbedBody = a.Body;
    }

    protected override void WriteShape(int A_0, WelriTec.Fields.ShapeObject A_1)
    {
        if (textBoxWriter == null)
        {
            return;
        }

        WelriTec.Fields.TextBox a = null;
        A_1.ᝮ();
        // A positive FSPA key selects the box by that key and reads its format with flag false.
        // Otherwise the box is found by the shape index A_0.
        if (A_1.FSPA.ᜦ() > 0)
        {
            a = textBoxWriter.ResolveTextBox(A_1.FSPA, false);
        }
        else
        {
            a = textBoxWriter.ResolveShapeTextBox(A_0, A_1);
        }

        if (a == null)
        {
            return;
        }

        A_1.IsTextbox = true;
        // Boxes in the main body are marked as not header shapes. HeaderFooterWriter sets this to
        // true.
        A_1.IsHeaderAutoShape = false;
        // The shape's character format becomes the base of the text box's character format.
        a.CharacterFormat.ApplyBase(A_1.CharacterFormat);
        A_1.AutoShapeTextCollection.Add(a);
        A_1.InternerTextbox = a;
    }

    /// <summary>
    /// 处理段落
    /// </summary>
    protected override void WriteParagraph(ChunkWriter2 A_0, WelriTec.Documents.Paragraph A_1)
    {
        if (!((object)A_0 is DocReader))
        {
            return;
        }

        if (commentWriter == null || A_1 == null || A_1.Items.Count == 0)
        {
            return;
        }

        if (commentWriter.Comments == null || commentWriter.Comments.Count == 0)
        {
            return;
        }

        WelriTec.Fields.Comment a = commentWriter.CurrentComment;
        if (a == null)
        {
            return;
        }

        // The last item lies wholly inside the comment range from StartTextPos to Position, so it
        // is added as is.
        if (A_0.ᜯ() >= a.Format.StartTextPos && A_0.gve() <= a.Format.Position)
        {
            a.Items.Add(A_1.LastItem);
            return;
        }

        // Splitting needs the last item to be a TextRange, and the comment must start no later
        // than gve().
        if (!(A_1.LastItem is WelriTec.Fields.TextRange) || a.Format.StartTextPos > A_0.gve())
        {
            return;
        }

        // Example: ᜯ()=10, gve()=20, StartTextPos=14, Position=17. The first split keeps 4
        // characters and appends 6. The second split keeps 3 of those 6 and appends the other 3,
        // so PreviousSibling is the 3-character middle run inside the comment.
        if (A_0.ᜯ() < a.Format.StartTextPos)
        {
            if (A_0.gve() <= a.Format.Position)
            {
                // The comment covers the tail, so after the split the new last run holds exactly
                // the covered text.
                SplitLastTextRange(A_1, A_0.ᜯ(), a.Format.StartTextPos);
                a.Items.Add(A_1.LastItem);
            }
            else
            {
                SplitLastTextRange(A_1, A_0.ᜯ(), a.Format.StartTextPos);
                SplitLastTextRange(A_1, a.Format.StartTextPos, a.Format.Position);
                a.Items.Add(A_1.LastItem.PreviousSibling as WelriTec.Fields.ParagraphBase);
            }
        }
        else if (A_0.ᜯ() >= a.Format.StartTextPos && A_0.gve() > a.Format.Position && A_0.ᜯ() < a.Format.Position)
        {
            SplitLastTextRange(A_1, A_0.ᜯ(), a.Format.Position);
            a.Items.Add(A_1.LastItem.PreviousSibling as WelriTec.Fields.ParagraphBase);
        }
    }

    /// <summary>
    /// 拆分段落最后的文本
    /// </summary>
    /// <param name="A_0">段落</param>
    /// <param name="A_1">开始</param>
    /// <param name="A_2">结束</param>
    private void SplitLastTextRange(WelriTec.Documents.Paragraph A_0, int A_1, int A_2)
    {
        // Nothing is done for a zero or negative length, or for a length beyond the text.
        // Otherwise the existing run keeps the first A_2-A_1 characters, and the rest is appended
        // as a new last run with the same character format.
        if (A_2 <= A_1)
        {
            return;
        }

        WelriTec.Fields.TextRange a = A_0.LastItem as WelriTec.Fields.TextRange;
        string b = a.Text;
        int c = A_2 - A_1;
        if (c > b.Length)
        {
            return;
        }

        a.Text = b.Substring(0, c);
        string d = b.Substring(c, b.Length - c);
        WelriTec.Interface.ITextRange p = A_0.AppendText(d);
        p.ApplyCharacterFormat(a.CharacterFormat);
    }

    /// <summary>
    /// 添加批注标记
    /// </summary>
    private void InsertCommentMarks(WelriTec.Fields.Comment A_0)
    {
        // A comment with no collected items gets no marks. WriteComments still adds it to the
        // paragraph.
        int a = A_0.Items.Count;
        if (A_0.Items.Count == 0)
        {
            return;
        }

        WelriTec.Documents.CommentMark b = new WelriTec.Documents.CommentMark(edn, A_0.Format.CommentId);
        WelriTec.Documents.CommentMark c = new WelriTec.Documents.CommentMark(edn, A_0.Format.CommentId, WelriTec.Documents.CommentMarkType.CommentEnd);
        A_0.CommentMarkEnd = c;
        A_0.CommentMarkStart = b;

        // The start mark goes right before the first item, in that item's own paragraph. With no
        // previous sibling it goes at index 0; otherwise at the index that beh() returns.
        WelriTec.Fields.ParagraphBase d = A_0.Items[0];
        if (d.PreviousSibling != null)
        {
            int p = d.beh();
            d.OwnerParagraph.Items.Insert(p, b);
        }
        else
        {
            d.OwnerParagraph.Items.Insert(0, b);
        }

        // The end mark goes right after the last item, which may sit in a different paragraph than
        // the first. Because of this, a comment can span paragraphs.
        WelriTec.Fields.ParagraphBase s = A_0.Items[a - 1];
        if (s.NextSibling != null)
        {
            int @as = s.beh();
            s.OwnerParagraph.Items.Insert(@as + 1, c);
        }
        else
        {
            s.OwnerParagraph.Items.Add(c);
        }
    }

    /// <summary>
    /// 设置列表级别的图片项目符号
    /// </summary>
    private void ApplyPictureBullets()
    {
        foreach (WelriTec.Documents.ListStyle a in edn.ListStyles)
        {
            int c = a.Levels.Count;
            for (int b = 0; b < c; b++)
            {
                WelriTec.Documents.ListLevel d = a.Levels[b];
                int p = d.PicIndex;
                // Negative indexes and int.MaxValue mean the level has no picture and are skipped.
                if (p < 0 || p == int.MaxValue)
                {
                    continue;
                }

                // An index past the end of the picture list gets a new 3x3 bitmap picture and is
                // flagged with IsEmptyPicture.
                if (p > ᜅ().Count - 1)
                {
                    WelriTec.Fields.DocPicture @as = new WelriTec.Fields.DocPicture(edn);
                    System.Drawing.Bitmap by = new System.Drawing.Bitmap(3, 3);
                    @as.LoadImage(by);
                    d.PicBullet = @as;
                    d.IsEmptyPicture = true;
                }
                else
                {
                    WelriTec.Fields.DocPicture s = ᜅ()[p];
                    d.PicBullet = s;
                }
            }
        }
    }

    private void ResetWatermark(WelriTec.Section A_0)
    {
        // The watermark is cleared only when it exists and neither the first section's odd header
        // nor its first-page header has WriteWatermark set.
        if (A_0.Document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
        {
            return;
        }

        if (A_0.HeadersFooters.OddHeader.WriteWatermark)
        {
            return;
        }

        if (A_0.HeadersFooters.FirstPageHeader.WriteWatermark)
        {
            return;
        }

        A_0.Document.ᜀ(WelriTec.Documents.WatermarkType.NoWatermark);
    }
}
