/*
 * Turns document items (pictures, shapes, text boxes, sections, bookmarks, breaks, symbols,
 * fields, comments, footnotes, watermarks and tables of contents) into calls on the active writer.
 * Most methods first pass the item to WriteParagraph, then push its character format through
 * CharacterFormatWriter, then ask GetActiveWriter() to emit it. Text boxes, comments, footnotes
 * and endnotes are gathered into lists, and text boxes are split by whether the active writer is a
 * HeaderFooterWriter. Open fields live on fieldStack and are popped by field marks. Bookmark
 * renaming shares bookmarkCounter between starts and ends, so they must arrive in document order.
 */
using WelriTec;
using WelriTec.Core;
using WelriTec.Fields;
using System;
using System.Collections.Generic;

using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Drawing.Imaging;

internal sealed partial class DocumentConverter
{
    /// <summary>
    /// Positions go from points to twips by multiplying by 20 and rounding, so a VerticalPosition
    /// of 12.5 becomes 250. Size is the base size times a percentage scale: A_2 = 2000 with
    /// WidthScale 50 gives a width of 1000. If the picture has an embedded body, that body is
    /// written afterwards as text box content under the shape id that shapeData reports.
    /// </summary>
    private void WriteFloatingPicture(DocPicture A_0, int A_1, int A_2)
    {
        WriteParagraph(A_0);
        int num = (int)Math.Round((double)(A_0.VerticalPosition * 20f));
        int num2 = (int)Math.Round((double)(A_0.HorizontalPosition * 20f));
        ShapeData shapeData = new ShapeData();
        IShapeProperties properties = shapeData;
        properties.ᜀ(A_0.HorizontalOrigin);
        properties.ᜀ(A_0.VerticalOrigin);
        properties.ᜂ(num2);
        properties.ᜇ(num);
        properties.ᜆ((int)((float)A_2 / 100f * A_0.WidthScale));
        properties.ᜃ((int)((float)A_1 / 100f * A_0.HeightScale));
        properties.ᜀ(A_0.TextWrappingType);
        // Behind wrapping always forces the under-text flag on, and every other style keeps the
        // picture's own IsUnderText.
        if (A_0.TextWrappingStyle != TextWrappingStyle.Behind)
        {
            properties.ᜄ(A_0.IsUnderText);
        }
        else
        {
            properties.ᜄ(true);
        }
        // An inline picture whose shape base carries a nonzero value here uses that value in place
        // of its own wrapping style.
        if (A_0.TextWrappingStyle == TextWrappingStyle.Inline && A_0.ShapeBase != null && (int)A_0.ShapeBase.ᜁ().ctp() != 0)
        {
            properties.ᜀ(A_0.ShapeBase.ᜁ().ctp());
        }
        else
        {
            properties.ᜀ(A_0.TextWrappingStyle);
        }
        // The cast throws InvalidCastException unless the ShapeData instance is also an
        // AlignedShapeProperties.
        AlignedShapeProperties alignedProperties = (AlignedShapeProperties)shapeData;
        alignedProperties.SetHorizontalAlignment(A_0.HorizontalAlignment);
        alignedProperties.SetVerticalAlignment(A_0.VerticalAlignment);
        properties.ᜄ(A_0.ShapeId);
        properties.ᜅ(0);
        shapeData.ᜀ(A_0.AlternativeText);
        // The shape is written only after every property is set, so the writer receives complete
        // data.
        GetActiveWriter().ᜀ(A_0, shapeData);
        if (A_0.EmbedBody != null)
        {
            WriteTextBoxContent(A_0.EmbedBody, shapeData.ᜥ());
        }
    }

    /// <summary>
    /// Wraps the body in a new TextBox and removes bookmark starts and ends whose names lack the
    /// prefix tested below. It then takes the spid and an identifier from the active writer,
    /// registers the box, and copies that identifier into property 267 of the shape record with the
    /// same spid.
    /// </summary>
    private void WriteTextBoxContent(Body A_0, int A_1)
    {
        TextBox textBox = new TextBox(document);
        textBox.ᜀ(A_0);
        int j = 0;
        int count = A_0.Items.Count;
        while (j < count)
        {
            BodyRegion region = A_0.Items[j];
            if (region is Paragraph)
            {
                Paragraph paragraph = region as Paragraph;
                int count2 = paragraph.Items.Count;
                while (j < count2)
                {
                    ParagraphBase paragraphBase = paragraph.Items[0];
                    if ((paragraphBase is BookmarkStart && !((BookmarkStart)paragraphBase).Name.StartsWith(BookmarkStart.b("", 9)))
                        || (paragraphBase is BookmarkEnd && !((BookmarkEnd)paragraphBase).Name.StartsWith(BookmarkStart.b("", 9))))
                    {
                        paragraph.Items.Remove(paragraphBase);
                    }
                    j++;
                }
            }
            j++;
        }
        textBox.Spid = A_1;
        textBox.Format.TextBoxIdentificator = (float)((sprᰴ)GetActiveWriter()).ᜢ();
        AddTextBoxToList(textBox);
        // The lookup is by spid. The as-cast gives null for any other record type, and in that
        // case property 267 is left untouched.
        ShapeRecord2 obj = GetActiveWriter().ᜉ().ᜀ(A_1) as ShapeRecord2;
        if (obj != null)
        {
            // An existing flagged record under key 267 is updated in place, and otherwise a new
            // one is added.
            if (obj.ᜌ().ᜅ().ContainsKey(267) && obj.ᜌ().ᜅ()[267] is FlaggedRecord)
            {
                ((FlaggedRecord)obj.ᜌ().ᜅ()[267]).FlagValue((uint)textBox.Format.TextBoxIdentificator);
            }
            else
            {
                obj.ᜌ().ᜅ().ᜀ(new FlaggedRecord(267, false, (uint)textBox.Format.TextBoxIdentificator));
            }
        }
    }

    /// <summary>
    /// Uses the writer's plain picture path when the shape data or its parts are null, when the
    /// nested flag tested here is set, or for a metafile whose nested object is an sprᤠ. The same
    /// path is used when the document's aai flag is set. Otherwise crop, wrap distances, chroma key
    /// and alt text go into a ShapeData, which is applied to the shape before the whole shape is
    /// written.
    /// </summary>
    private void WritePictureShape(DocPicture A_0, int A_1, int A_2)
    {
        WriteParagraph(A_0);
        CharacterFormatWriter.ᜀ(A_0.PictureCharacterFormat, GetActiveWriter().ᜆ());
        if (A_0.PictureShape.ᜁ() == null || A_0.PictureShape.ᜁ().ᜅ() == null
            || A_0.PictureShape.ᜁ().ᜊ().ᜄ().ᜆ()
            || (A_0.IsMetaFile && A_0.PictureShape.ᜁ().ᜊ().ᜄ() is sprᤠ))
        {
            GetActiveWriter().ᜀ(A_0, A_1, A_2);
            return;
        }
        if (A_0.Document.aai)
        {
            GetActiveWriter().ᜀ(A_0, A_1, A_2);
        }
        else
        {
            A_0.PictureShape.ᜁ().ᜈ();
            ShapeData shapeData = new ShapeData();
            shapeData.ᜀ(A_0.AlternativeText);
            shapeData.ᜀ(A_0.Chromakey);
            shapeData.ᜅ(A_0.CropFromBottom);
            shapeData.ᜁ(A_0.CropFromLeft);
            shapeData.ᜃ(A_0.CropFromRight);
            shapeData.ᜄ(A_0.CropFromTop);
            shapeData.ᜈ(A_0.WrapDistanceBottom);
            shapeData.ᜆ(A_0.WrapDistanceLeft);
            shapeData.ᜂ(A_0.WrapDistanceRight);
            shapeData.ᜀ(A_0.WrapDistanceTop);
            A_0.PictureShape.ᜁ().ᜀ(shapeData);
            // The shape is sized from the base height and width together with their percentage
            // scales.
            A_0.PictureShape.ᜊ().ᜀ(A_1, A_2, A_0.HeightScale, A_0.WidthScale);
            ((sprᰴ)activeWriter).ᜀ(A_0.PictureShape);
        }
    }

    /// <summary>
    /// Floating shapes take their own writer overload, and any other shape is written and then has
    /// its text boxes queued.
    /// </summary>
    private void WriteShapeBase(ShapeItem A_0)
    {
        WriteParagraph((ParagraphBase)A_0);
        CharacterFormatWriter.ᜀ(A_0.TextFormat(), GetActiveWriter().ᜆ());
        if (A_0 is FloatingShape)
        {
            ((sprᰴ)activeWriter).ᜀ((FloatingShape)A_0);
        }
        else
        {
            ((sprᰴ)activeWriter).ᜀ(A_0);
            WriteShapeTextBoxes(A_0);
        }
    }

    /// <summary>
    /// An entry that is not a TextBox is added as null because of the as-cast.
    /// </summary>
    private void WriteShapeTextBoxes(ShapeItem A_0)
    {
        if (activeWriter is HeaderFooterWriter)
        {
            int i = 0;
            for (int count = A_0.TextBoxes().Count; i < count; i++)
            {
                GetHeaderTextBoxes().Add(A_0.TextBoxes()[i] as TextBox);
            }
        }
        else
        {
            int i = 0;
            for (int count = A_0.TextBoxes().Count; i < count; i++)
            {
                GetTextBoxes().Add(A_0.TextBoxes()[i] as TextBox);
            }
        }
    }

    /// <summary>
    /// Acts only for an sprṌ writer. On every call except the first, the settings of the incoming
    /// section are written followed by a SectionEnd chunk. The first call writes nothing and leaves
    /// currentIndex at 1.
    /// </summary>
    private void WriteSection(ISection section)
    {
        if (GetActiveWriter() is sprṌ)
        {
            if (currentIndex != 0)
            {
                sprḗ.WriteSectionSettings(binaryWriter.CurrentState, section as Section);
                ((sprᰴ)binaryWriter).ᜀ(WordChunkType.SectionEnd);
            }
            currentSection = section;
            currentIndex++;
        }
    }

    /// <summary>
    /// The counter is advanced only in WriteBookmarkEnd, so a renamed start gets the number that
    /// the next renamed end will also use.
    /// </summary>
    private void WriteBookmarkStart(BookmarkStart A_0)
    {
        if (A_0.Name.StartsWith(BookmarkStart.b("", 14)))
        {
            A_0.ᜀ(BookmarkStart.b("", 14) + bookmarkCounter);
        }
        binaryWriter.ᜀ(A_0.Name, A_0);
        // Only bookmarks whose first and last column are both non-negative are remembered in
        // bookmarkNames.
        if (A_0.ColumnFirst >= 0 && A_0.ColumnLast >= 0)
        {
            bookmarkNames.Add(A_0.Name);
        }
    }

    private void WriteBookmarkEnd(BookmarkEnd A_0)
    {
        if (A_0.Name.StartsWith(BookmarkStart.b("", 5)))
        {
            A_0.ᜀ(BookmarkStart.b("", 5) + bookmarkCounter);
            bookmarkCounter++;
        }
        // A cell-group end whose start was remembered is deferred into bookmarkNames2 rather than
        // written now.
        if (A_0.IsCellGroupBkmk && bookmarkNames.Contains(A_0.Name))
        {
            bookmarkNames2.Add(A_0.Name);
        }
        else
        {
            binaryWriter.ᜈ(A_0.Name);
        }
    }

    /// <summary>
    /// A column break goes to binaryWriter as a ColumnBreak chunk. A page break is emitted only
    /// under an sprṌ writer, as paragraph format plus signature. Any other break becomes a
    /// LineBreak chunk, or a '\r' character when IsCrBreak is set.
    /// </summary>
    private void WriteBreak(Break A_0, Paragraph A_1)
    {
        CharacterFormatWriter.ᜀ(A_0.TextRange.CharacterFormat, GetActiveWriter().ᜆ());
        if (A_0.BreakType != BreakType.ColumnBreak)
        {
            if (A_0.BreakType == BreakType.PageBreak)
            {
                if (GetActiveWriter() is sprṌ)
                {
                    FormatWriter.ᜀ(GetActiveWriter().ᜇ(), A_1.Format, A_1);
                    (GetActiveWriter() as sprṌ).WriteSignature();
                }
            }
            else
            {
                if (!A_0.IsCrBreak)
                {
                    GetActiveWriter().ᜀ(WordChunkType.LineBreak);
                    return;
                }
                GetActiveWriter().ᜀ('\r');
            }
        }
        else
        {
            ((sprᰴ)binaryWriter).ᜀ(WordChunkType.ColumnBreak);
        }
    }

    private void WriteSymbol(Symbol A_0)
    {
        // The font is added when the lookup returns -1, so the index requested for the symbol data
        // can resolve it.
        if (GetActiveWriter().ᜆ().ᜄ().ᜀ(A_0.FontName) == -1)
        {
            GetActiveWriter().ᜆ().ᜄ().ᜁ(A_0.FontName);
        }
        AppendBookmarkIndex(A_0.CharacterFormat.CharStyleName, false);
        CharacterFormatWriter.ᜀ(A_0.CharacterFormat, GetActiveWriter().ᜆ());
        SymbolData symbolData = new SymbolData();
        symbolData.ᜁ(A_0.CharacterCode);
        symbolData.ᜀ(A_0.CharCodeExt);
        symbolData.ᜀ((short)GetActiveWriter().ᜄ().ᜀ(A_0.FontName));
        GetActiveWriter().ᜆ().ᜀ(symbolData);
        GetActiveWriter().ᜀ(WordChunkType.Symbol);
    }

    private void WriteTextBoxShape(TextBox A_0)
    {
        // The header flag is set from the writer type before the writer assigns the spid.
        A_0.Format.IsHeaderTextBox = GetActiveWriter() is HeaderFooterWriter;
        WriteParagraph(A_0);
        new PropertyReader();
        A_0.Spid = GetActiveWriter().ᜀ(A_0.Format);
        AddTextBoxToList(A_0);
    }

    private void AddTextBoxToList(TextBox A_0)
    {
        if (activeWriter is HeaderFooterWriter)
        {
            GetHeaderTextBoxes().Add(A_0);
        }
        else
        {
            GetTextBoxes().Add(A_0);
        }
    }

    /// <summary>
    /// Only items whose ᜁ flag is set are handed to the document.
    /// </summary>
    private void WriteParagraph(ParagraphBase A_0)
    {
        if (A_0.ᜁ)
        {
            document.ᜀ(document, A_0);
        }
    }

    /// <summary>
    /// Index-entry and TOC-entry fields pop their stack entry and write nothing more for the mark.
    /// For a field end, a text form field not from RTF with fewer than 3 range items writes its
    /// text first. A DocVariable field is written with the writer flag forced true when it follows
    /// a Field and fields are being updated, and the flag is restored afterwards.
    /// </summary>
    private void WriteFieldMark(FieldMark A_0)
    {
        if (GetCurrentField() != null
            && (GetCurrentField().Type == FieldType.FieldIndexEntry || GetCurrentField().Type == FieldType.FieldTOCEntry))
        {
            fieldStack.Pop();
            return;
        }
        if (A_0.Type == FieldMarkType.FieldEnd)
        {
            if (GetCurrentField() is TextFormField)
            {
                if (GetCurrentField().Document.DetectedFormatType != FileFormat.Rtf && GetCurrentField().Range.Count < 3)
                {
                    WriteTextFormField();
                }
            }
            else if (GetCurrentField() != null && GetCurrentField().Type == FieldType.FieldDocVariable
                && A_0.PreviousSibling is Field && document.IsUpdateFields)
            {
                bool previousValue = GetActiveWriter().ᜆ().ᜥ();
                GetActiveWriter().ᜆ().ᜉ(true);
                WriteFieldContent();
                GetActiveWriter().ᜆ().ᜉ(previousValue);
            }
        }
        CharacterFormat characterFormat;
        // Form fields format the mark with the field's own character format.
        if (GetCurrentField() is FormField)
        {
            characterFormat = GetCurrentField().CharacterFormat;
        }
        else
        {
            characterFormat = A_0.CharacterFormat;
        }
        CharacterFormatWriter.ᜀ(characterFormat, GetActiveWriter().ᜆ());
        // A mark with the enum's default type writes field content, and every other mark pops the
        // field.
        if (A_0.Type != default(FieldMarkType))
        {
            PopField();
        }
        else
        {
            WriteFieldContent();
        }
    }

    private void WriteTextFormField()
    {
        TextFormField textFormField = GetCurrentField() as TextFormField;
        CharacterFormatWriter.ᜀ(textFormField.TextRange.CharacterFormat, GetActiveWriter().ᜆ());
        WriteText(textFormField.TextRange.Text, textFormField.TextRange.SafeText);
    }

    /// <summary>
    /// OCX fields record their picture storage location, and embed or link fields write their OLE
    /// object. The final writer call is made even when no field is open.
    /// </summary>
    private void WriteFieldContent()
    {
        if (GetCurrentField() != null)
        {
            switch (GetCurrentField().Type)
            {
                case FieldType.FieldOCX:
                    GetActiveWriter().ᜆ().ᜄ(((ControlField)GetCurrentField()).StoragePicLocation);
                    break;
                case FieldType.FieldEmbed:
                case FieldType.FieldLink:
                    WriteOleObject(GetCurrentField());
                    break;
            }
        }
        GetActiveWriter().ᜌ();
    }

    /// <summary>
    /// The writer call always happens, but the stack is popped only when it is not empty, so an
    /// unmatched mark does not throw.
    /// </summary>
    private void PopField()
    {
        GetActiveWriter().ᜋ();
        if (fieldStack.Count > 0)
        {
            fieldStack.Pop();
        }
    }

    /// <summary>
    /// Requires an sprṌ writer, because the as-cast result is used directly. A comment either
    /// writes its body or only sets its bookmark offsets, depending on AppendItems.
    /// </summary>
    private void WriteComment(Comment A_0)
    {
        if (A_0.AppendItems)
        {
            WriteCommentBody(A_0);
        }
        else
        {
            SetCommentBookmarkOffsets(A_0);
        }
        GetComments().Add(A_0);
        CommentFormat format = A_0.Format;
        (GetActiveWriter() as sprṌ).WriteComment(format);
    }

    /// <summary>
    /// The footnote type decides which list receives the note, and then the marker is written with
    /// its own character format.
    /// </summary>
    private void WriteFootnote(Footnote A_0)
    {
        A_0.ᜁ();
        if (A_0.FootnoteType == FootnoteType.Endnote)
        {
            GetEndnotes().Add(A_0);
        }
        else
        {
            GetFootnotes().Add(A_0);
        }
        AppendBookmarkIndex(A_0.MarkerCharacterFormat.CharStyleName, false);
        CharacterFormatWriter.ᜀ(A_0.MarkerCharacterFormat, GetActiveWriter().ᜆ());
        (GetActiveWriter() as sprṌ).WriteFootnote(A_0);
    }

    private void WriteWatermark(WatermarkBase A_0)
    {
        // The available width is page width minus the left and right margins of the last section,
        // so 612 − 72 − 72 gives 468.
        float num = document.LastSection.PageSetup.PageSize.Width - document.LastSection.PageSetup.Margins.Left - document.LastSection.PageSetup.Margins.Right;
        GetActiveWriter().ᜀ(A_0, GetDefaultLayout(), num);
    }

    /// <summary>
    /// kam runs before the TOC field is written, so the field goes out after that call.
    /// </summary>
    private void WriteTableOfContent(TableOfContent A_0)
    {
        A_0.kam();
        WriteField(A_0.TOCField);
    }
}
