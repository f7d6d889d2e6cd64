/*
 * Writes paragraph and character formatting and revision markup as namespaced XML elements through
 * the shared writer, resolving each namespace URI through namespaceMap. Most writers first check
 * whether the format holds a given property key and emit nothing when it is absent. Revision
 * helpers open an element, give it a sequential id from NextId2, an author and a date, and leave
 * it open so the caller can nest formatting inside before closing it with EndElement. WriteIndents
 * scales stored values before writing: character-based indents by 100, the others by 20.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Emits the element only when key 1145 is set on the format; the element is written even when
    /// the flag is true, so an explicitly stored value survives the round trip.
    /// </summary>
    private void WriteMirrorIndents(ParagraphFormat format)
    {
        if (format.HasValue(1145))
        {
            writer.StartElementInNamespace(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
            // A true flag is expressed by the bare element, so the attribute is added only for
            // false; true gives an empty element, false gives the element plus one attribute.
            if (!format.MirrorIndents)
            {
                writer.WriteFullAttribute(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
            }
            writer.EndElement();
        }
    }

    private void WriteHyphenation(ParagraphFormat format)
    {
        if (format.HasValue(1410))
        {
            writer.StartElementInNamespace(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            // Same pattern as WriteMirrorIndents: the attribute appears only when
            // SuppressAutoHyphens is false.
            if (!format.SuppressAutoHyphens)
            {
                writer.WriteFullAttribute(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
            }
            writer.EndElement();
        }
    }

    internal string NextId2()
    {
        // Post-increment returns the current counter and then advances it, so a counter at 5
        // yields "5" and leaves 6; every revision overload draws from this one counter, so ids are
        // sequential within this writer.
        int id = idCounter2++;
        return id.ToString();
    }

    /// <summary>
    /// Returns true when a revision element was written, so the caller knows it must close that
    /// element; insert is checked before delete.
    /// </summary>
    private bool TryWriteRevision(ParagraphBase item)
    {
        if (item.IsInsertRevision)
        {
            WriteRevision(BookmarkStart.b("", 15), item);
            return true;
        }
        if (item.IsDeleteRevision)
        {
            WriteRevision(BookmarkStart.b("", 15), item);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Opens the revision element and writes its attributes but does not close it; the caller must
    /// call EndElement after writing any nested content.
    /// </summary>
    private void WriteRevision(string tagName, ParagraphBase item)
    {
        writer.StartElementInNamespace(tagName, namespaceMap[BookmarkStart.b("", 14)]);
        writer.WriteEncodedAttribute(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], NextId2());

        // A null item comes from WriteRevisionTag and takes the delete side, but its author then
        // falls through to the document fallback.
        bool isInsert = item != null ? item.CharacterFormat.IsInsertRevision : false;

        string author = null;
        if (item != null)
        {
            // The character format's insert flag, not the item's, picks whose author and date are
            // used: insert revision data when set, otherwise delete revision data.
            author = isInsert ? item.CharacterFormat.InsertRevision.nun() : item.CharacterFormat.DeleteRevision.nun();
        }
        // An empty author falls back to the document's built-in Author property, or to an empty
        // string when there are no built-in properties; the attribute is omitted only if the
        // author is still empty.
        if (string.IsNullOrEmpty(author))
        {
            author = document.BuiltinDocumentProperties != null ? document.BuiltinDocumentProperties.Author : string.Empty;
        }
        if (!string.IsNullOrEmpty(author))
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], author);
        }

        // The date is written only for a real item, so elements from WriteRevisionTag carry an id
        // and possibly an author but no date.
        if (item != null)
        {
            DateTime date = isInsert ? item.CharacterFormat.InsertRevision.nup() : item.CharacterFormat.DeleteRevision.nup();
            writer.WriteEncodedAttribute(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], ValueConverter.adek(date));
        }
    }

    private void WriteRevisionTag(string tagName)
    {
        WriteRevision(tagName, (ParagraphBase)null);
    }

    private void WriteRevision(string tagName, FormatRevision2 revision)
    {
        WriteRevision(tagName, revision.nun(), revision.nup());
    }

    /// <summary>
    /// Unlike the item overload, author and date are always written, even when the author is null
    /// or empty; the element is also left open for the caller.
    /// </summary>
    private void WriteRevision(string tagName, string author, DateTime date)
    {
        writer.StartElementInNamespace(tagName, namespaceMap[BookmarkStart.b("", 17)]);
        writer.WriteEncodedAttribute(BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)], NextId2());
        writer.WriteEncodedAttribute(BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)], author);
        writer.WriteEncodedAttribute(BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)], ValueConverter.adek(date));
    }

    /// <summary>
    /// Nesting order matters: the revision element opens first, then a child holding the earlier
    /// paragraph properties; the two EndElement calls close the child and then the revision
    /// element.
    /// </summary>
    private void WriteParagraphRevision(ParagraphFormat format)
    {
        WriteRevision(BookmarkStart.b("", 18), format.FormatRevision);
        writer.StartElementInNamespace(BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
        // The as cast yields null if the stored attributes are not a ParagraphFormat, and that
        // null is passed on unchanged.
        WriteParagraphFormat(format.FormatRevision.GetAttributes() as ParagraphFormat, null, true);
        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// The earlier character properties are written directly inside the open revision element, so
    /// only one EndElement is needed.
    /// </summary>
    private void WriteCharacterRevision(CharacterFormat format)
    {
        WriteRevision(BookmarkStart.b("", 4), format.FormatRevision);
        WriteCharacterProperties(format.FormatRevision.GetAttributes() as CharacterFormat);
        writer.EndElement();
    }

    /// <summary>
    /// WriteRevisionTag opens the outer element without closing it, which is why two EndElement
    /// calls follow.
    /// </summary>
    private void WriteCharacterFormat(CharacterFormat format)
    {
        WriteRevisionTag(BookmarkStart.b("", 13));
        writer.StartElementInNamespace(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
        // Locale data is written only when key 380 or 390 is set; otherwise the inner element
        // stays empty.
        if (format.HasValue(380) || format.HasValue(390))
        {
            WriteCharacterLocales(format);
        }
        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// jda() acts as a gate: when it returns false, no stored XML nodes are written at all.
    /// </summary>
    private void WriteXmlProperties(FormatBase format)
    {
        if (!format.jda())
        {
            return;
        }
        int count = format.XmlProps.Count;
        for (int i = 0; i < count; i++)
        {
            XmlNode node = format.XmlProps[i];
            // Only element nodes are copied raw to the underlying XmlWriter; text, comments and
            // whitespace nodes in XmlProps are skipped.
            if (node.NodeType == XmlNodeType.Element)
            {
                node.WriteTo(writer.Writer);
            }
        }
    }

    /// <summary>
    /// The style argument is not read; output depends only on key 1020 and the format's
    /// HorizontalAlignment.
    /// </summary>
    private void WriteParagraphStyle(ParagraphFormat format, IParagraphStyle style)
    {
        if (!format.HasKey(1020))
        {
            return;
        }

        writer.StartElementInNamespace(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
        HorizontalAlignment alignment = format.HorizontalAlignment;
        // Each alignment value maps to its own attribute value, and the default branch covers
        // every value not listed.
        switch (alignment)
        {
            case HorizontalAlignment.Center:
                writer.WriteFullAttribute(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
            case HorizontalAlignment.Right:
                writer.WriteFullAttribute(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
            case HorizontalAlignment.Justify:
                writer.WriteFullAttribute(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
            case HorizontalAlignment.Distribute:
                writer.WriteFullAttribute(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
            case HorizontalAlignment.HightKashida:
                writer.WriteFullAttribute(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
            case HorizontalAlignment.LowKashida:
                writer.WriteFullAttribute(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
            case HorizontalAlignment.MediumKashida:
                writer.WriteFullAttribute(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
            default:
                writer.WriteFullAttribute(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
        }
        writer.EndElement();
    }

    private void WriteIndents(ParagraphFormat format)
    {
        // Returns without opening the element when none of the six indent keys is set, so no empty
        // indent element is written.
        if (!format.HasKey(1160) && !format.HasKey(1150) && !format.HasKey(1170)
            && !format.HasKey(1165) && !format.HasKey(1155) && !format.HasKey(1175))
        {
            return;
        }

        writer.StartElementInNamespace(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        if (format.HasKey(1165))
        {
            // Character-based indents are multiplied by 100 before rounding: 1.5 chars becomes
            // 150.
            writer.WriteEncodedAttribute(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], FormatRoundedNumber(format.LeftIndentChars * 100f));
        }
        if (format.HasKey(1160))
        {
            // Other indents are multiplied by 20 before rounding: a left indent of 18 becomes 360.
            writer.WriteEncodedAttribute(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], FormatRoundedNumber(format.LeftIndent * 20f));
        }
        if (format.HasKey(1155))
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], FormatRoundedNumber(format.RightIndentChars * 100f));
        }
        if (format.HasKey(1150))
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], FormatRoundedNumber(format.RightIndent * 20f));
        }
        if (format.HasKey(1175))
        {
            // A negative first-line value writes its magnitude: -2 chars gives 200, the same
            // number as +2, so the sign is carried only by which attribute each branch writes.
            if (format.FirstLineIndentChars < 0f)
            {
                writer.WriteEncodedAttribute(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], FormatRoundedNumber(-1f * format.FirstLineIndentChars * 100f));
            }
            else
            {
                writer.WriteEncodedAttribute(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], FormatRoundedNumber(format.FirstLineIndentChars * 100f));
            }
        }
        if (format.HasKey(1170))
        {
            if (format.FirstLineIndent < 0f)
            {
                // Same handling for the scaled first-line indent: -18 becomes 360 in the negative
                // branch.
                writer.WriteEncodedAttribute(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], FormatRoundedNumber(-1f * format.FirstLineIndent * 20f));
            }
            else
            {
                writer.WriteEncodedAttribute(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], FormatRoundedNumber(format.FirstLineIndent * 20f));
            }
        }
        writer.EndElement();
    }
}
