/*
 * Serializes footnotes and endnotes, and caption sequence fields, through the shared `writer` and
 * `namespaceMap` fields. While the body is written, `WriteNote` stores each note under the current
 * `Depth` value, writes that number at the reference and then increments `Depth`. `SaveNoteParts`
 * later points `writer` at a new memory stream, writes a header and then one content block per
 * stored note, with each block keyed by the same number. Earlier note XML streams held on the
 * document can be copied into that part with their id attribute renumbered. `WriteSequenceField`
 * builds a sequence instruction from the caption name and the text and number format codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Writes the in-text reference for one note and registers the note under the current `Depth`.
    /// `Depth` is written as the reference number and then incremented, so the next note gets the
    /// next number: if `Depth` is 3, this note is added under key 3, the value "3" is written, and
    /// `Depth` becomes 4.
    /// </summary>
    private void WriteNote(Footnote note)
    {
        note.ᜄ();
        bool isEndnote = note.FootnoteType == FootnoteType.Endnote;
        // The note type selects which collection and which flags this call updates.
        if (isEndnote)
        {
            SetStreaming(true);
            hasFootnotes = true;
            Endnotes().Add(Depth, note);
        }
        else
        {
            SetCompressed(true);
            hasEndnotes = true;
            Footnotes().Add(Depth, note);
        }

        writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        WriteCharacterFormat2(note.MarkerCharacterFormat);

        string referenceElement;
        if (isEndnote)
        {
            referenceElement = BookmarkStart.b("", 12);
        }
        else
        {
            referenceElement = BookmarkStart.b("", 12);
        }
        writer.ᜃ(referenceElement, namespaceMap[BookmarkStart.b("", 12)]);

        string markValue;
        // The mark value depends only on `IsAutoNumbered`. The symbol or custom text below is
        // added only when `IsAutoNumbered` is false.
        if (note.IsAutoNumbered)
        {
            markValue = BookmarkStart.b("", 12);
        }
        else
        {
            markValue = BookmarkStart.b("", 12);
        }
        writer.ᜁ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], markValue);
        writer.ᜁ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], Depth.ToString());
        writer.ᜁ();
        Depth++;

        if (!note.IsAutoNumbered)
        {
            // A non-zero symbol code takes precedence over `CustomMarker`. The code is written as
            // uppercase hexadecimal after a fixed prefix: 61623 becomes "f0b7" and then "F0B7".
            if (note.SymbolCode != 0)
            {
                writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
                writer.ᜁ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12) + Convert.ToString(note.SymbolCode, 16).ToUpper());
                writer.ᜁ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], note.SymbolFontName);
                writer.ᜁ();
            }
            else if (note.CustomMarker != string.Empty && note.CustomMarker != BookmarkStart.b("", 12))
            {
                writer.ᜀ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], note.CustomMarker);
            }
        }
        writer.ᜁ();
    }

    /// <summary>
    /// Produces one complete notes part in memory and hands it to `archive`. Reassigning the shared
    /// `writer` here means every helper called below writes into this part's stream.
    /// </summary>
    private void SaveNoteParts(bool endnotes)
    {
        MemoryStream stream = new MemoryStream();
        string rootName = string.Empty;
        string itemName = string.Empty;
        writer = CreateWriter(stream);
        Dictionary<int, Footnote> notes = null;
        if (endnotes)
        {
            notes = endnoteMap;
        }
        else
        {
            notes = footnoteMap;
        }

        // If the chosen map is null, no header or notes are written, but the closing calls and the
        // archive call below still run.
        if (notes != null)
        {
            if (endnotes)
            {
                rootName = BookmarkStart.b("", 16);
                itemName = BookmarkStart.b("", 16);
            }
            else
            {
                rootName = BookmarkStart.b("", 16);
                itemName = BookmarkStart.b("", 16);
            }
            WriteNotesHeader(rootName, itemName);
            // The check covers both stream lists, but `WriteNoteBodies` loops only over the list
            // for the requested kind, so an empty list for that kind adds nothing.
            if (document.FootnoteNodes2010.Count > 0 || document.EndnoteNodes2010.Count > 0)
            {
                WriteNoteBodies(endnotes);
            }
            // Notes are written in the dictionary's enumeration order. Each note's key is passed
            // as its id.
            foreach (int id in notes.Keys)
            {
                WriteNoteContent(notes[id], endnotes, id);
            }
        }

        writer.ᜁ();
        writer.ᜅ();
        if (endnotes)
        {
            archive.ᜁ(BookmarkStart.b("", 16), stream, false, FileAttributes.Archive);
        }
        else
        {
            archive.ᜁ(BookmarkStart.b("", 16), stream, false, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Pairs the i-th stored note stream with the i-th id: endnotes use `PendingIds` and footnotes
    /// use `ReferenceIds`. Streams without a matching id are skipped. For example, with 3 endnote
    /// streams and 2 pending ids, streams 0 and 1 are copied as `PendingIds[0]` and
    /// `PendingIds[1]`, and stream 2 is not written.
    /// </summary>
    private void WriteNoteBodies(bool endnotes)
    {
        if (endnotes)
        {
            int count = document.EndnoteNodes2010.Count;
            for (int i = 0; i < count; i++)
            {
                if (i < PendingIds.Count)
                {
                    Stream part = document.EndnoteNodes2010[i];
                    int id = PendingIds[i];
                    CopyNotePart(part, id.ToString());
                }
            }
            return;
        }

        int footnoteCount = document.FootnoteNodes2010.Count;
        for (int i = 0; i < footnoteCount; i++)
        {
            if (i < ReferenceIds.Count)
            {
                Stream part = document.FootnoteNodes2010[i];
                int id = ReferenceIds[i];
                CopyNotePart(part, id.ToString());
            }
        }
    }

    /// <summary>
    /// Replays an XML stream node by node into `writer`, replacing one attribute's value with
    /// `noteId`.
    /// </summary>
    private void CopyNotePart(Stream source, string noteId)
    {
        // Rewinding lets the same stream be copied again on a later save, after an earlier read
        // left it at its end.
        source.Position = 0L;
        XmlReader reader = XmlReaderFactory.ᜀ(source);
        // The loop body runs once before the first `Read`. At that point a standard `XmlReader`
        // reports `NodeType` `None`, which matches no case.
        do
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    writer.ᜂ(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    // Attributes are copied only for elements with the matched local name.
                    // Elements with other names are written without attributes.
                    if (reader.LocalName == BookmarkStart.b("", 9) || reader.LocalName == BookmarkStart.b("", 9))
                    {
                        for (int i = 0; i < reader.AttributeCount; i++)
                        {
                            reader.MoveToAttribute(i);
                            string attributeName = reader.LocalName;
                            if (attributeName == BookmarkStart.b("", 9))
                            {
                                // The renumbered attribute is written only if the source value was
                                // non-empty. If it was empty, the attribute is dropped rather than
                                // copied.
                                if (!string.IsNullOrEmpty(reader.Value))
                                {
                                    writer.ᜀ(reader.Prefix, reader.LocalName, reader.NamespaceURI, noteId);
                                }
                            }
                            else
                            {
                                writer.ᜀ(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                            }
                        }
                    }
                    if (reader.IsEmptyElement)
                    {
                        writer.ᜁ();
                    }
                    break;
                // Text and significant whitespace go to two different writer calls. Node types not
                // listed in the switch, such as comments, processing instructions and
                // insignificant whitespace, are not copied.
                case XmlNodeType.Text:
                    writer.ᜂ(reader.Value);
                    break;
                case XmlNodeType.SignificantWhitespace:
                    writer.ᜇ(reader.Value);
                    break;
                case XmlNodeType.EndElement:
                    writer.ᜁ();
                    break;
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Loads the namespace table into the shared `namespaceMap` field before anything else.
    /// `WriteNoteContent` and the body writers look up namespaces in it, so this must run first for
    /// each part.
    /// </summary>
    private void WriteNotesHeader(string rootName, string itemName)
    {
        namespaceMap = document.DocxNameSpace.ᜃ()[BookmarkStart.b("", 2)];
        writer.ᜂ(BookmarkStart.b("", 2), rootName, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), (string)null, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), (string)null, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), (string)null, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), (string)null, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), (string)null, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), (string)null, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), (string)null, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), (string)null, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), (string)null, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), (string)null, namespaceMap[BookmarkStart.b("", 2)]);
        // The block of calls from here repeats at 227 with the same strings, giving two identical
        // fixed items ahead of the real notes.
        writer.ᜂ(BookmarkStart.b("", 2), itemName, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
        writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
        writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜂ(BookmarkStart.b("", 2), itemName, namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
        writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
        writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜁ();
    }

    /// <summary>
    /// Writes one note's content block. `id` is the map key from `SaveNoteParts`, and each region
    /// of the note's text body is passed to `WriteBodyRegion` with `false`.
    /// </summary>
    private void WriteNoteContent(Footnote note, bool isEndnote, int id)
    {
        if (isEndnote)
        {
            writer.ᜃ(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
        }
        else
        {
            writer.ᜃ(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
        }
        writer.ᜁ(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)], id.ToString());
        foreach (BodyRegion region in note.TextBody.Items)
        {
            WriteBodyRegion(region, false);
        }
        writer.ᜁ();
    }

    /// <summary>
    /// Writes the field's preamble calls, including one extra attribute call when the field is
    /// locked, and then the instruction text from `WriteSequenceInstruction`.
    /// </summary>
    private void WriteSequenceField(SequenceField field)
    {
        writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
        writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
        writer.ᜀ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)], BookmarkStart.b("", 18));
        if (field.IsLocked)
        {
            writer.ᜀ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)], BookmarkStart.b("", 18));
        }
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
        WriteSequenceInstruction(field);
        writer.ᜁ();
    }

    /// <summary>
    /// Builds the instruction in order: a fixed prefix, `CaptionName`, the text format code and the
    /// number format code, each followed by a fixed separator. A format without a code contributes
    /// an empty string, so only its separator appears.
    /// </summary>
    private void WriteSequenceInstruction(SequenceField field)
    {
        StringBuilder instruction = new StringBuilder();
        instruction.Append(BookmarkStart.b("", 0));
        instruction.Append(field.CaptionName + BookmarkStart.b("", 0));
        instruction.Append(GetTextFormatCode(field.TextFormat) + BookmarkStart.b("", 0));
        instruction.Append(GetNumberingFormatCode(field.NumberFormat) + BookmarkStart.b("", 0));
        writer.ᜂ(BookmarkStart.b("", 0), BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)]);
        writer.ᜀ(BookmarkStart.b("", 0), BookmarkStart.b("", 0), (string)null, BookmarkStart.b("", 0));
        // The whole instruction is passed to `writer` as one text value.
        writer.ᜂ(instruction.ToString());
        writer.ᜁ();
    }

    /// <summary>
    /// Returns `BackslashText` followed by a code for each of the four case formats. Any other
    /// value returns an empty string, which adds no switch to the instruction.
    /// </summary>
    private string GetTextFormatCode(TextFormat format)
    {
        switch (format)
        {
            case TextFormat.Uppercase:
                return BackslashText + BookmarkStart.b("", 13);
            case TextFormat.Lowercase:
                return BackslashText + BookmarkStart.b("", 13);
            case TextFormat.FirstCapital:
                return BackslashText + BookmarkStart.b("", 13);
            case TextFormat.Titlecase:
                return BackslashText + BookmarkStart.b("", 13);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Works like `GetTextFormatCode`, with codes for Number, Roman and Alphabetic. Any other
    /// numbering format returns an empty string.
    /// </summary>
    private string GetNumberingFormatCode(CaptionNumberingFormat format)
    {
        switch (format)
        {
            case CaptionNumberingFormat.Number:
                return BackslashText + BookmarkStart.b("", 7);
            case CaptionNumberingFormat.Roman:
                return BackslashText + BookmarkStart.b("", 7);
            case CaptionNumberingFormat.Alphabetic:
                return BackslashText + BookmarkStart.b("", 7);
            default:
                return string.Empty;
        }
    }
}
