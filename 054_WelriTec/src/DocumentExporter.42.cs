/*
 * Part of DocumentExporter that moves child objects from one paragraph to another and writes
 * section, table-of-contents and text sections through this.writer. Every string passed to the
 * writer comes from BookmarkStart.b with a key fixed per method, and the same result also indexes
 * namespaceMap. WriteTableOfContents takes its field code from GetFieldCode. WriteSection passes
 * headers and footers, notes, columns, protection, text direction and grid to helper methods and
 * adds its own parts driven by the section format. WriteSection also sets the shared hasContent
 * field around one recursive call to itself, so the format from FormatRevision is written inside
 * the revision info.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields.Shapes;
using WelriTec.Tables;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Moves every child at and after index from source to target, keeping their order. With 5
    /// items and index 2, count is 3, and the children at positions 2, 3 and 4 move. If index is at
    /// or past the end, count is zero or negative and nothing moves.
    /// </summary>
    private void MoveParagraphItems(Paragraph target, Paragraph source, int index)
    {
        int count = source.Items.Count - index;
        for (int i = 0; i < count; i++)
        {
            // Each pass reads position index, not i. In the field branch, RemoveAt shifts the next
            // child into that slot.
            IDocumentObject item = source.ChildObjects[index];
            // Non-merge fields and form fields are moved through the inner lists instead of
            // ChildObjects.Add, and their owner and start position are then set by hand.
            if ((item is Field && !(item is MergeField)) || item is FormField)
            {
                target.ChildObjects.InnerList.Add(item);
                source.ChildObjects.InnerList.RemoveAt(index);
                ((OwnerHolder)target.LastChild).ᜀ(target);
                ParagraphBase paragraphItem = item as ParagraphBase;
                int startPos = 0;
                // The moved item is now the last child, so the item before it is second to last.
                // If the target had a child ending at 40, the field starts at 40; in an otherwise
                // empty target it starts at 0.
                if (target.ChildObjects.Count > 1)
                {
                    startPos = (target.ChildObjects.InnerList[target.ChildObjects.InnerList.Count - 2] as ParagraphBase).EndPos;
                }
                paragraphItem.StartPos = startPos;
            }
            else
            {
                // Other items, including merge fields, go through the collection's own Add.
                target.ChildObjects.Add(item);
            }
        }
    }

    /// <summary>
    /// Writes text unchanged between two setup calls on the writer and one closing call;
    /// isAlternate picks the branch that makes the first call.
    /// </summary>
    private void WriteBookmarkSection(string text, bool isAlternate)
    {
        int key = 8;
        if (isAlternate)
        {
            this.writer.ᜃ(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
        }
        else
        {
            this.writer.ᜃ(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
        }
        this.writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.writer.ᜂ(text);
        this.writer.ᜁ();
    }

    /// <summary>
    /// Writes two blocks, each opened by two calls, given the TOC field's character format and
    /// closed by two calls. The first block holds settings, and the second holds the field code
    /// followed by the formatting string.
    /// </summary>
    private void WriteTableOfContents(TableOfContent toc)
    {
        int key = 16;
        this.writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
        WriteCharacterFormat2(toc.TOCField.CharacterFormat);
        this.writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
        this.writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        // A locked TOC field adds one more four-argument writer call to the first block.
        if (toc.TOCField.IsLocked)
        {
            this.writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        }
        this.writer.ᜁ();
        this.writer.ᜁ();
        this.writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
        WriteCharacterFormat2(toc.TOCField.CharacterFormat);
        this.writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
        // The code comes from GetFieldCode for FieldTOC, so changing that case changes the text
        // written here.
        this.writer.ᜂ(GetFieldCode(FieldType.FieldTOC));
        // ndj runs after the field code is written and before FormattingString is read, so the
        // string written next is whatever the property returns after that call.
        toc.ndj();
        // C# string concatenation treats a null FormattingString as empty, so only the lookup
        // result is written then.
        this.writer.ᜂ(BookmarkStart.b("", key) + toc.FormattingString);
        this.writer.ᜁ();
        this.writer.ᜁ();
    }

    /// <summary>
    /// Maps a field type to its field code through one switch, with every case using key 18. Types
    /// with no case, such as any new enum value, fall to default and return string.Empty rather
    /// than throwing.
    /// </summary>
    private string GetFieldCode(FieldType fieldType)
    {
        int key = 18;
        switch (fieldType)
        {
            case FieldType.FieldRef:
                return BookmarkStart.b("", key);
            case FieldType.FieldIndexEntry:
                return BookmarkStart.b("", key);
            case FieldType.FieldSet:
                return BookmarkStart.b("", key);
            case FieldType.FieldIf:
                return BookmarkStart.b("", key);
            case FieldType.FieldIndex:
                return BookmarkStart.b("", key);
            case FieldType.FieldStyleRef:
                return BookmarkStart.b("", key);
            case FieldType.FieldSequence:
                return BookmarkStart.b("", key);
            case FieldType.FieldTOC:
                return BookmarkStart.b("", key);
            case FieldType.FieldInfo:
                return BookmarkStart.b("", key);
            case FieldType.FieldTitle:
                return BookmarkStart.b("", key);
            case FieldType.FieldSubject:
                return BookmarkStart.b("", key);
            case FieldType.FieldAuthor:
                return BookmarkStart.b("", key);
            case FieldType.FieldKeyWord:
                return BookmarkStart.b("", key);
            case FieldType.FieldComments:
                return BookmarkStart.b("", key);
            case FieldType.FieldLastSavedBy:
                return BookmarkStart.b("", key);
            case FieldType.FieldCreateDate:
                return BookmarkStart.b("", key);
            case FieldType.FieldSaveDate:
                return BookmarkStart.b("", key);
            case FieldType.FieldPrintDate:
                return BookmarkStart.b("", key);
            case FieldType.FieldRevisionNum:
                return BookmarkStart.b("", key);
            case FieldType.FieldEditTime:
                return BookmarkStart.b("", key);
            case FieldType.FieldNumPages:
                return BookmarkStart.b("", key);
            case FieldType.FieldNumWords:
                return BookmarkStart.b("", key);
            case FieldType.FieldNumChars:
                return BookmarkStart.b("", key);
            case FieldType.FieldFileName:
                return BookmarkStart.b("", key);
            case FieldType.FieldTemplate:
                return BookmarkStart.b("", key);
            case FieldType.FieldDate:
                return BookmarkStart.b("", key);
            case FieldType.FieldTime:
                return BookmarkStart.b("", key);
            case FieldType.FieldPage:
                return BookmarkStart.b("", key);
            case FieldType.FieldQuote:
                return BookmarkStart.b("", key);
            case FieldType.FieldPageRef:
                return BookmarkStart.b("", key);
            case FieldType.FieldAsk:
                return BookmarkStart.b("", key);
            case FieldType.FieldFillIn:
                return BookmarkStart.b("", key);
            case FieldType.FieldPrint:
                return BookmarkStart.b("", key);
            case FieldType.FieldFormula:
                return BookmarkStart.b("", key);
            case FieldType.FieldGoToButton:
                return BookmarkStart.b("", key);
            case FieldType.FieldMacroButton:
                return BookmarkStart.b("", key);
            case FieldType.FieldAutoNumOutline:
                return BookmarkStart.b("", key);
            case FieldType.FieldAutoNumLegal:
                return BookmarkStart.b("", key);
            case FieldType.FieldAutoNum:
                return BookmarkStart.b("", key);
            case FieldType.FieldLink:
                return BookmarkStart.b("", key);
            case FieldType.FieldSymbol:
                return BookmarkStart.b("", key);
            case FieldType.FieldMergeField:
                return BookmarkStart.b("", key);
            case FieldType.FieldUserName:
                return BookmarkStart.b("", key);
            case FieldType.FieldUserInitials:
                return BookmarkStart.b("", key);
            case FieldType.FieldUserAddress:
                return BookmarkStart.b("", key);
            case FieldType.FieldBarCode:
                return BookmarkStart.b("", key);
            case FieldType.FieldDocVariable:
                return BookmarkStart.b("", key);
            case FieldType.FieldSection:
                return BookmarkStart.b("", key);
            case FieldType.FieldSectionPages:
                return BookmarkStart.b("", key);
            case FieldType.FieldIncludePicture:
                return BookmarkStart.b("", key);
            case FieldType.FieldIncludeText:
                return BookmarkStart.b("", key);
            case FieldType.FieldFileSize:
                return BookmarkStart.b("", key);
            case FieldType.FieldFormTextInput:
                return BookmarkStart.b("", key);
            case FieldType.FieldFormCheckBox:
                return BookmarkStart.b("", key);
            case FieldType.FieldNoteRef:
                return BookmarkStart.b("", key);
            case FieldType.FieldTOA:
                return BookmarkStart.b("", key);
            case FieldType.FieldPrivate:
                return BookmarkStart.b("", key);
            case FieldType.FieldAutoText:
                return BookmarkStart.b("", key);
            case FieldType.FieldAddin:
                return BookmarkStart.b("", key);
            case FieldType.FieldFormDropDown:
                return BookmarkStart.b("", key);
            case FieldType.FieldAdvance:
                return BookmarkStart.b("", key);
            case FieldType.FieldDocProperty:
                return BookmarkStart.b("", key);
            case FieldType.FieldHyperlink:
                return BookmarkStart.b("", key);
            case FieldType.FieldAutoTextList:
                return BookmarkStart.b("", key);
            case FieldType.FieldListNum:
                return BookmarkStart.b("", key);
            case FieldType.FieldBidiOutline:
                return BookmarkStart.b("", key);
            case FieldType.FieldAddressBlock:
                return BookmarkStart.b("", key);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Writes one section's properties in a fixed order: notes, break, format, columns, protection,
    /// optional flags, page alignment, text direction and document grid. Each write goes straight
    /// to the writer, so reordering these calls reorders the output.
    /// </summary>
    private void WriteSection(Section section)
    {
        int key = 7;
        this.writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
        SectionFormat format = section.SectPr;
        // On the nested pass (hasContent true) the format comes from FormatRevision instead of
        // SectPr. Headers and footers are applied only on the outer pass, so they are not written
        // twice.
        if (this.hasContent)
        {
            format = section.SectPr.FormatRevision.ᜀ() as SectionFormat;
        }
        else
        {
            ApplyHeadersFooters(section.HeadersFooters);
        }

        WriteNotes(section, true);
        // The break and all later format checks use the format chosen above, not always
        // section.SectPr.
        WriteSectionBreak(format.lri());
        ApplySectionFormat(format);
        ApplyColumns(section);
        ApplySectionProtection(section);

        if (format.lrv())
        {
            this.writer.ᜃ(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
            this.writer.ᜁ();
        }

        // Top writes nothing, so output appears only for other alignments. An alignment value with
        // no case below writes only the opening and closing calls.
        if (format.ᜇ() != PageAlignment.Top)
        {
            this.writer.ᜃ(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
            PageAlignment alignment = format.ᜇ();
            switch (alignment)
            {
                case PageAlignment.Top:
                    this.writer.ᜁ(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
                case PageAlignment.Middle:
                    this.writer.ᜁ(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
                case PageAlignment.Justified:
                    this.writer.ᜁ(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
                case PageAlignment.Bottom:
                    this.writer.ᜁ(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
            }
            this.writer.ᜁ();
        }

        if (format.ᜮ())
        {
            this.writer.ᜃ(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
            this.writer.ᜁ();
        }

        ApplyTextDirection(section);

        if (format.ᜍ())
        {
            this.writer.ᜃ(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
            this.writer.ᜁ();
        }

        ApplyDocumentGrid(section);

        // A changed format adds one nested copy of the section inside revision info. Setting
        // hasContent before the recursive call makes that call take the FormatRevision format and
        // skip this block, so the nesting never goes deeper than one level.
        if (format.IsChangedFormat && !this.hasContent)
        {
            this.hasContent = true;
            WriteRevisionInfo(BookmarkStart.b("", key), format.FormatRevision);
            WriteSection(section);
            this.writer.ᜁ();
            // Resetting the flag lets the next section start again on the outer pass.
            this.hasContent = false;
        }

        // Closes the block opened by the first writer call, after any nested revision copy.
        this.writer.ᜁ();
    }
}
