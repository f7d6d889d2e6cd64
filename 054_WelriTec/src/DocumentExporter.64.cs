/*
 * Helpers for the document exporter that locate an object's surroundings by walking its Owner
 * chain upward, or its PreviousSibling chain backward for fields. RegisterParagraphEntry relies on
 * FindAncestorContainer to choose which of five collections receives an entry. ReadBookmarkNames
 * scans an XML stream element by element and collects attribute values into a list, matching
 * element names through a token table built on first use. HasMissingOrTableStyle checks the
 * document's style collection, and the static constructor fills the shared HexDigits table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Runs once per type; HexDigits holds the uppercase hexadecimal digits, so the character at
    /// position n is the digit for value n, for example 11 gives 'B'.
    /// </summary>
    static DocumentExporter()
    {
        HexDigits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
    }

    /// <summary>
    ///     Walks up the owners of an object and returns the first section, header/footer,
    ///     comment or footnote, or the topmost owner when there is none.
    /// </summary>
    private DocumentObject FindAncestorContainer(DocumentObject obj)
    {
        // The walk starts at the owner, so obj itself is never returned as a match; an object with
        // no owner comes back unchanged.
        DocumentObject current = obj;
        while (current.Owner != null)
        {
            current = current.Owner;
            if (current is Section || current is HeaderFooter || current is Comment || current is Footnote)
            {
                return current;
            }
        }

        return current;
    }

    /// <summary>
    ///     Determines whether an object lies inside a text box, a footnote or a header/footer.
    /// </summary>
    private bool IsInHeaderFooterOrTextBox(DocumentObject obj)
    {
        // As in FindAncestorContainer, obj itself is not tested. A Section or Comment does not
        // stop the walk, so it continues to the root.
        DocumentObject current = obj;
        while (current.Owner != null)
        {
            current = current.Owner;
            if (current is TextBox || current is Footnote || current is HeaderFooter)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    ///     Adds an entry to the collection that belongs to the container of the given item.
    /// </summary>
    private void RegisterParagraphEntry(ParagraphBase item, string key, System.Collections.DictionaryEntry entry)
    {
        DocumentObject container = FindAncestorContainer(item);
        // Tests run in order: header/footer, comment, footnote, then anything else, including
        // sections and objects with no owner, falls through to Entries().
        if (container is HeaderFooter)
        {
            HeaderFooter headerFooter = container as HeaderFooter;
            AddEntryToHeader(key, headerFooter, entry);
            return;
        }

        if (container is Comment)
        {
            Links().Add(key, entry);
            return;
        }

        if (container is Footnote)
        {
            Footnote footnote = container as Footnote;
            // Only the FootnoteType.Footnote value goes to Bookmarks(); every other footnote type
            // goes to Fields().
            if (footnote.FootnoteType == FootnoteType.Footnote)
            {
                Bookmarks().Add(key, entry);
            }
            else
            {
                Fields().Add(key, entry);
            }

            return;
        }

        Entries().Add(key, entry);
    }

    /// <summary>
    ///     Finds the field that opens before the given item at the same nesting level.
    /// </summary>
    private ParagraphBase FindPrecedingTocField(ParagraphBase item)
    {
        // depth counts fields that close between the item and the current sibling, so the field
        // starts that pair with them are skipped.
        int depth = 0;
        IDocumentObject sibling = item.PreviousSibling;
        while (sibling != null)
        {
            Field field = sibling as Field;
            TableOfContent toc = sibling as TableOfContent;
            FieldMark mark = sibling as FieldMark;
            if (field != null || toc != null)
            {
                // Example: for siblings F1, F2, end-of-F2, item, the walk back meets end-of-F2
                // (depth 1), then F2 (depth back to 0, skipped), then F1 at depth 0, which is
                // returned. If no sibling is left, null is returned.
                if (depth == 0)
                {
                    // A table of contents is answered with its TOCField rather than the
                    // TableOfContent object itself.
                    return toc != null ? toc.TOCField : field;
                }

                depth--;
            }

            if (mark != null && mark.Type == FieldMarkType.FieldEnd)
            {
                depth++;
            }

            sibling = sibling.PreviousSibling;
        }

        return null;
    }

    /// <summary>
    ///     Reads the bookmark names referenced by the elements of an XML stream.
    /// </summary>
    private List<string> ReadBookmarkNames(Stream stream)
    {
        // Rewinds before reading, so the stream must be seekable; whatever was written to it
        // earlier is read from the start.
        stream.Position = 0L;
        XmlReader reader = XmlReaderFactory.Create(stream);
        List<string> names = new List<string>();
        bool collected = false;
        do
        {
            collected = false;
            reader.Read();
            string name = string.Empty;
            string alternateName = string.Empty;
            string localName;
            if (reader.NodeType == XmlNodeType.Element && (localName = reader.LocalName) != null)
            {
                // The token table is static and built only on first use, then shared by every
                // later call; each element local name maps to a token that selects one of the
                // switch cases below.
                if (KeywordTables.TokenTable044 == null)
                {
                    Dictionary<string, int> tokens = new Dictionary<string, int>(9);
                    tokens.Add(BookmarkStart.b("", 3), 0);
                    tokens.Add(BookmarkStart.b("", 3), 1);
                    tokens.Add(BookmarkStart.b("", 3), 2);
                    tokens.Add(BookmarkStart.b("", 3), 3);
                    tokens.Add(BookmarkStart.b("", 3), 4);
                    tokens.Add(BookmarkStart.b("", 3), 5);
                    tokens.Add(BookmarkStart.b("", 3), 6);
                    tokens.Add(BookmarkStart.b("", 3), 7);
                    tokens.Add(BookmarkStart.b("", 3), 8);
                    KeywordTables.TokenTable044 = tokens;
                }

                int token;
                if (KeywordTables.TokenTable044.TryGetValue(localName, out token))
                {
                    switch (token)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            // Only attributes whose prefix matches are considered; one attribute
                            // name fills name and another fills alternateName, and a later match
                            // overwrites an earlier one on the same element.
                            for (int i = 0; i < reader.AttributeCount; i++)
                            {
                                reader.MoveToAttribute(i);
                                if (reader.Prefix != BookmarkStart.b("", 3))
                                {
                                    continue;
                                }

                                if (reader.LocalName == BookmarkStart.b("", 3))
                                {
                                    name = reader.Value;
                                }
                                else if (reader.LocalName == BookmarkStart.b("", 3))
                                {
                                    alternateName = reader.Value;
                                }
                            }

                            break;
                        case 7:
                            for (int i = 0; i < reader.AttributeCount; i++)
                            {
                                reader.MoveToAttribute(i);
                                if (reader.Prefix == BookmarkStart.b("", 3) && reader.LocalName == BookmarkStart.b("", 3))
                                {
                                    name = reader.Value;
                                }
                            }

                            break;
                        case 8:
                            // Here every matching attribute value is added to the list at once, so
                            // one element can contribute several names; collected stops the same
                            // value from being added again below.
                            for (int i = 0; i < reader.AttributeCount; i++)
                            {
                                reader.MoveToAttribute(i);
                                if (reader.Prefix != BookmarkStart.b("", 3))
                                {
                                    continue;
                                }

                                if (reader.LocalName == BookmarkStart.b("", 3)
                                    || reader.LocalName == BookmarkStart.b("", 3)
                                    || reader.LocalName == BookmarkStart.b("", 3)
                                    || reader.LocalName == BookmarkStart.b("", 3))
                                {
                                    name = reader.Value;
                                    if (!string.IsNullOrEmpty(name))
                                    {
                                        names.Add(name);
                                    }
                                }
                            }

                            collected = true;
                            break;
                    }
                }
            }

            // Empty values are skipped, but duplicates are kept, so the same name can appear more
            // than once in the result.
            if (!string.IsNullOrEmpty(name) && !collected)
            {
                names.Add(name);
            }

            if (!string.IsNullOrEmpty(alternateName))
            {
                names.Add(alternateName);
            }
        } while (!reader.EOF);

        return names;
    }

    /// <summary>
    ///     Determines whether one of the predefined style names refers to a table style.
    /// </summary>
    private bool HasMissingOrTableStyle()
    {
        Style style;
        // The four named styles are checked in order, and the first that exists with
        // StyleType.TableStyle gives true. A style that is not found counts as no match, so the
        // method returns false when none is found.
        if ((style = document.Styles.FindByName(BookmarkStart.b("", 2))) != null && style.StyleType == StyleType.TableStyle)
        {
            return true;
        }

        if ((style = document.Styles.FindByName(BookmarkStart.b("", 2))) != null && style.StyleType == StyleType.TableStyle)
        {
            return true;
        }

        if ((style = document.Styles.FindByName(BookmarkStart.b("", 2))) != null && style.StyleType == StyleType.TableStyle)
        {
            return true;
        }

        if ((style = document.Styles.FindByName(BookmarkStart.b("", 2))) != null && style.StyleType == StyleType.TableStyle)
        {
            return true;
        }

        return false;
    }
}
