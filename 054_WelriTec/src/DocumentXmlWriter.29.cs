/*
 * Writes hyperlink fields and footnote or endnote reference marks into the shared xmlWriter, then
 * later writes the collected notes into a stream of their own in the compound file. WriteField
 * registers each hyperlink target under a fresh id in the relationship map picked by where the
 * field sits, then writes either the raw value or that id. WriteFootnote stores each note in the
 * Footnotes or Endnotes dictionary under the running noteIndex. SaveNotesArchive reads those
 * dictionaries, so the reference marks must be written before it runs, and it points xmlWriter at
 * a new memory stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Registers the hyperlink target of the field and writes its reference attribute.
    /// </summary>
    private void WriteField(Field field)
    {
        // The id is taken before any branching, so it is used both as the relationship key and as
        // the written attribute value.
        string id = NextIdString();
        string target = field.Value.Replace(SwitchQuote, string.Empty);
        // The container of the paragraph's text body decides which relationship collection
        // receives the target outside headers and footers.
        DocumentObject owner = field.OwnerParagraph.OwnerTextBody.Owner;
        target = target.Replace(ClipboardData.b("", 14), ClipboardData.b("", 14));
        // A local target skips the body and note registration below and is written directly
        // instead of by id.
        bool isLocal = target.StartsWith(ClipboardData.b("", 14));

        // The target is only adjusted when none of these five markers occur in it.
        if (target.IndexOf(ClipboardData.b("", 14)) == -1
            && target.IndexOf(ClipboardData.b("", 14)) == -1
            && target.IndexOf(ClipboardData.b("", 14)) == -1
            && target.IndexOf(ClipboardData.b("", 14)) == -1
            && target.IndexOf(ClipboardData.b("", 14)) == -1)
        {
            target = target.Replace(SwitchPrefix + SwitchPrefix, ClipboardData.b("", 14));
            // The length check guards Substring, so a target of two characters skips this test
            // instead of throwing.
            if (target.Length > 2 && target.Substring(0, 3) == ClipboardData.b("", 14))
            {
                // Strips that three-character prefix from the start of the target.
                target = target.Remove(0, 3);
            }
            else if (field.IsLocal
                || field.FormattingString.IndexOf(SwitchPrefix + SwitchPrefix + ClipboardData.b("", 14)) != -1)
            {
                // The prefix is added when the field is local or its formatting string holds a
                // doubled switch prefix followed by the marker.
                target = target.Insert(0, ClipboardData.b("", 14));
            }
        }

        // This branch registers the target even when it is local.
        if (FindAncestorSection(field.OwnerParagraph) is HeaderFooter || insideHeaderFooter)
        {
            string headerFooterKey = string.Empty;
            // Every entry is scanned and a later match overwrites an earlier one. With no match
            // the key stays empty, and the link is stored under the empty key.
            foreach (HeaderFooterType type in HeaderFooters.Keys)
            {
                Dictionary<string, HeaderFooter> entries = HeaderFooters[type];
                foreach (string name in entries.Keys)
                {
                    if (entries[name] == FindAncestorSection(field) as HeaderFooter
                        || (entries[name].Type == currentHeaderFooterType && insideHeaderFooter))
                    {
                        headerFooterKey = name;
                    }
                }
            }

            Dictionary<string, string> links;
            // Each header or footer key gets its own link map, created on first use;
            // Dictionary.Add throws if the id is already present in that map.
            if (!GetRelationshipMap().ContainsKey(headerFooterKey))
            {
                links = new Dictionary<string, string>();
                links.Add(id, target);
                GetRelationshipMap().Add(headerFooterKey, links);
            }
            else
            {
                links = RelationshipMap[headerFooterKey];
                links.Add(id, target);
            }
        }
        else if (!isLocal)
        {
            // An owner of any other type registers nothing, yet its id is still written at the
            // end.
            if (owner is Section || owner is TextBox || owner is TableRow)
            {
                GetDocumentRelationships().Add(id, target);
            }
            else if (owner is Footnote)
            {
                // The note type routes the target to the footnote or the endnote relationships.
                if ((owner as Footnote).FootnoteType == FootnoteType.Footnote)
                    GetFootnoteRelationships().Add(id, target);
                else
                    GetEndnoteRelationships().Add(id, target);
            }
            else if (owner is Comment)
            {
                GetCommentRelationships().Add(id, target);
            }
        }

        // A local link writes the field value with quotes removed, not the adjusted target, and
        // returns before any id is written.
        if (isLocal)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", 14), ClipboardData.b("", 14), field.Value.Replace(SwitchQuote, string.Empty));
            return;
        }
        xmlWriter.WriteAttributeString(ClipboardData.b("", 14), ClipboardData.b("", 14), ClipboardData.b("", 14), id);
    }

    /// <summary>
    /// A hyperlink field is written unless a picture follows it two items later.
    /// </summary>
    private bool ShouldWriteField(Field field)
    {
        // Only hyperlink fields can qualify.
        if (field.Type != FieldType.FieldHyperlink)
            return false;

        IDocumentObject sibling = field;
        // Walks at most two siblings ahead. If the chain ends early, sibling is null, which is not
        // a DocPicture, so the field is written.
        for (int count = 0; count < 2; count++)
        {
            sibling = sibling.NextSibling;
            if (sibling == null)
                break;
        }
        return !(sibling is DocPicture);
    }

    /// <summary>
    /// Returns false for database, skip-if and shape fields.
    /// </summary>
    private bool IsExcludedFieldType(FieldType fieldType)
    {
        // Returns true for every type except these three.
        return fieldType != FieldType.FieldDatabase
            && fieldType != FieldType.FieldSkipIf
            && fieldType != FieldType.FieldShape;
    }

    /// <summary>
    /// Writes the reference mark of a footnote or endnote and queues the note for its own part.
    /// </summary>
    private void WriteFootnote(Footnote footnote)
    {
        // The label is refreshed before the mark is written.
        footnote.UpdateFootnoteLabel();
        bool isEndnote = footnote.FootnoteType == FootnoteType.Endnote;

        // Both note types share one counter. If noteIndex is 5, a footnote is stored under key 5
        // and written with id 5, and the next note of either type gets 6.
        if (!isEndnote)
        {
            EnsureFootnotesPart(true);
            endnotesPending = true;
            GetFootnotes().Add(noteIndex, footnote);
        }
        else
        {
            EnsureEndnotesPart(true);
            footnotesPending = true;
            GetEndnotes().Add(noteIndex, footnote);
        }

        xmlWriter.WriteStartElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
        WriteCharacterFormat3(footnote.MarkerCharacterFormat);

        string typeTag = isEndnote ? ClipboardData.b("", 12) : ClipboardData.b("", 12);
        xmlWriter.WriteStartElement(typeTag, ClipboardData.b("", 12));

        // The attribute value depends on whether the note is auto-numbered.
        string markFollows = footnote.IsAutoNumbered ? ClipboardData.b("", 12) : ClipboardData.b("", 12);
        xmlWriter.WriteAttributeString(ClipboardData.b("", 12), ClipboardData.b("", 12), markFollows);
        xmlWriter.WriteAttributeString(ClipboardData.b("", 12), ClipboardData.b("", 12), noteIndex.ToString());
        xmlWriter.WriteEndElement();
        noteIndex++;

        // Symbols and custom marks are only written for notes without automatic numbering.
        if (!footnote.IsAutoNumbered)
        {
            if (footnote.SymbolCode != 0)
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
                // The symbol code is written as uppercase hexadecimal after a fixed prefix, so
                // code 61 becomes "3D".
                xmlWriter.WriteAttributeString(ClipboardData.b("", 12), ClipboardData.b("", 12), ClipboardData.b("", 12) + Convert.ToString(footnote.SymbolCode, 16).ToUpper());
                xmlWriter.WriteAttributeString(ClipboardData.b("", 12), ClipboardData.b("", 12), footnote.SymbolFontName);
                xmlWriter.WriteEndElement();
            }
            else if (footnote.CustomMarker != string.Empty && footnote.CustomMarker != ClipboardData.b("", 12))
            {
                xmlWriter.WriteElementString(ClipboardData.b("", 12), ClipboardData.b("", 12), footnote.CustomMarker);
            }
        }

        // Closes the outer element opened before the character format.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the collected footnotes or endnotes to their part and stores it.
    /// </summary>
    private void SaveNotesArchive(bool isEndnote)
    {
        MemoryStream stream = new MemoryStream();
        string rootName = string.Empty;
        string rootNamespace = string.Empty;
        // Replaces the shared writer, so every later write goes into this stream.
        xmlWriter = CreateXmlWriter(stream);
        Dictionary<int, Footnote> notes = isEndnote ? Endnotes : Footnotes;

        // When the chosen dictionary is null, no root element and no notes are written.
        if (notes != null)
        {
            if (!isEndnote)
            {
                rootName = ClipboardData.b("", 18);
                rootNamespace = ClipboardData.b("", 18);
            }
            else
            {
                rootName = ClipboardData.b("", 18);
                rootNamespace = ClipboardData.b("", 18);
            }
            WriteElementPair(rootName, rootNamespace);

            // Stored note nodes are copied before the collected notes whenever either stored list
            // is non-empty.
            if (msg.FootnoteNodes2010.Count > 0 || msg.EndnoteNodes2010.Count > 0)
                WriteNoteParts(isEndnote);

            // Notes are written in the dictionary's key enumeration order, each with its own key.
            foreach (int key in notes.Keys)
                WriteFootnote(notes[key], isEndnote, key);
        }

        xmlWriter.WriteEndElement();
        xmlWriter.Flush();

        // The filled stream is added to the compound file with the archive attribute.
        if (isEndnote)
            compoundFile.AddStream(ClipboardData.b("", 18), stream, false, FileAttributes.Archive);
        else
            compoundFile.AddStream(ClipboardData.b("", 18), stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Copies the stored note nodes into the notes part.
    /// </summary>
    private void WriteNoteParts(bool isEndnote)
    {
        if (isEndnote)
        {
            int count = msg.EndnoteNodes2010.Count;
            for (int index = 0; index < count; index++)
            {
                // Nodes beyond the index list are skipped. With three endnote nodes and two
                // section indexes, the third node is never copied.
                if (index < SectionIndexes.Count)
                {
                    Stream node = msg.EndnoteNodes2010[index];
                    // The id paired with a node comes from the same position in the index list.
                    int noteId = SectionIndexes[index];
                    CopyXmlStream(node, noteId.ToString());
                }
            }
        }
        else
        {
            int count = msg.FootnoteNodes2010.Count;
            for (int index = 0; index < count; index++)
            {
                if (index < ParagraphIndexes.Count)
                {
                    Stream node = msg.FootnoteNodes2010[index];
                    int noteId = ParagraphIndexes[index];
                    CopyXmlStream(node, noteId.ToString());
                }
            }
        }
    }
}
