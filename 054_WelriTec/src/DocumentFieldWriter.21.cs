/*
 * Writes the footnotes and endnotes parts and SEQ caption fields of a docx package. While the body
 * is serialized, WriteNoteReference writes each note's reference run and files the note under the
 * shared noteCounter in the footnote or endnote map. Later, WriteNotesPart builds the notes part.
 * It writes a root with two separator notes, then copies any stored 2010 note streams with their
 * ids replaced, then serializes each mapped note and adds the finished stream to the archive.
 * WritePartHeader sets the shared namespaceMap, so it must run before WriteNoteContent.
 * WriteSimpleField emits a begin field char run followed by an instruction run assembled by
 * WriteSequenceField.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentFieldWriter : IDisposable
{
    #region Serialize DOM Target

    /// <summary>
    /// Serialize to footnotes.xml or endnotes.xml.
    /// </summary>
    /// <param name="isEndnotes">True to build the endnotes part, false for the footnotes part.</param>
    private void WriteNotesPart(bool isEndnotes)
    {
        // The part is built in memory and handed to the archive only at the end of this method.
        MemoryStream stream = new MemoryStream();
        string rootName = string.Empty;
        string noteName = string.Empty;
        // The writer field is replaced with one over the new stream, so every helper called below
        // writes into this part instead of the previous output.
        writer = CreateXmlWriter(stream);
        // Each map is keyed by the id its reference mark received in WriteNoteReference; when the
        // map is null, no root header or notes are written.
        Dictionary<int, Footnote> notes = isEndnotes ? endnotes : footnotes;

        if (notes != null)
        {
            if (isEndnotes)
            {
                rootName = XmlConstants.EndnotesElement;
                noteName = XmlConstants.EndnoteElement;
            }
            else
            {
                rootName = XmlConstants.FootnotesElement;
                noteName = XmlConstants.FootnoteElement;
            }

            WritePartHeader(rootName, noteName);

            // Stored note streams are copied when either list is non-empty; WriteNoteParts then
            // walks only the list matching isEndnotes, so an empty list for this kind copies
            // nothing.
            if (document.FootnoteNodes2010.Count > 0 || document.EndnoteNodes2010.Count > 0)
            {
                WriteNoteParts(isEndnotes);
            }

            // Notes follow the map's key enumeration order, and each carries its key as its id.
            foreach (int noteId in notes.Keys)
            {
                WriteNoteContent(notes[noteId], isEndnotes, noteId);
            }
        }

        // Closes the root element opened by WritePartHeader; Flush pushes buffered output into the
        // stream before it is added.
        writer.EndElement();
        writer.Flush();

        if (isEndnotes)
        {
            // The part name alone decides which archive entry receives the stream.
            archive.AddStream(XmlConstants.EndnotesPartName, stream, false, FileAttributes.Archive);
        }
        else
        {
            archive.AddStream(XmlConstants.FootnotesPartName, stream, false, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Copy the stored footnote/endnote parts of the document into the notes part.
    /// </summary>
    /// <param name="isEndnotes">True to copy the endnotes, false for the footnotes.</param>
    private void WriteNoteParts(bool isEndnotes)
    {
        if (isEndnotes)
        {
            // Streams and ids are paired by index, and a stream without a matching id is skipped;
            // with 3 streams and 2 ids, only the first two are copied.
            for (int i = 0; i < document.EndnoteNodes2010.Count; i++)
            {
                if (i < endnoteIds.Count)
                {
                    Stream noteStream = document.EndnoteNodes2010[i];
                    WriteXmlPart(noteStream, endnoteIds[i].ToString());
                }
            }
        }
        else
        {
            // Same index pairing as the endnote branch, using footnoteIds.
            for (int i = 0; i < document.FootnoteNodes2010.Count; i++)
            {
                if (i < footnoteIds.Count)
                {
                    Stream noteStream = document.FootnoteNodes2010[i];
                    WriteXmlPart(noteStream, footnoteIds[i].ToString());
                }
            }
        }
    }

    /// <summary>
    /// Copy the xml of one stored note, replacing its id.
    /// </summary>
    /// <param name="stream">Xml of the note.</param>
    /// <param name="noteId">Id to be written.</param>
    private void WriteXmlPart(Stream stream, string noteId)
    {
        // Rewinds so each copy reads the stored xml from its start, whatever position an earlier
        // read left.
        stream.Position = 0L;
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    // Every element is reopened with its original prefix and namespace, but
                    // attributes are copied only for footnote and endnote elements, where the loop
                    // below runs.
                    writer.StartFullElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    if (reader.LocalName == XmlConstants.FootnoteElement || reader.LocalName == XmlConstants.EndnoteElement)
                    {
                        for (int i = 0; i < reader.AttributeCount; i++)
                        {
                            reader.MoveToAttribute(i);
                            // The stored id is replaced by noteId and written only when the stored
                            // value is non-empty; every other attribute is copied unchanged.
                            if (reader.LocalName == XmlConstants.IdAttribute)
                            {
                                if (reader.Value != null && reader.Value.Length > 0)
                                {
                                    writer.WriteFullAttribute(reader.Prefix, reader.LocalName, reader.NamespaceURI, noteId);
                                }
                            }
                            else
                            {
                                writer.WriteFullAttribute(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                            }
                        }
                    }
                    // An empty element yields no EndElement node from the reader, so it is closed
                    // here to keep the writer's nesting balanced.
                    if (reader.IsEmptyElement)
                    {
                        writer.EndElement();
                    }
                    break;

                // Only element starts and ends, text and significant whitespace are copied; other
                // node types such as comments, processing instructions and insignificant
                // whitespace are dropped.
                case XmlNodeType.Text:
                    writer.AddText(reader.Value);
                    break;

                case XmlNodeType.SignificantWhitespace:
                    writer.AddWhitespace(reader.Value);
                    break;

                case XmlNodeType.EndElement:
                    writer.EndElement();
                    break;
            }
        }
    }

    /// <summary>
    /// Write the root element of the notes part with its separator notes.
    /// </summary>
    /// <param name="rootName">Name of the root element.</param>
    /// <param name="noteName">Name of a note element.</param>
    private void WritePartHeader(string rootName, string noteName)
    {
        // Sets the shared namespaceMap that WriteNoteContent and the reference writers read, so
        // this must run before any note content is serialized.
        namespaceMap = document.DocxNameSpace.GetPartNamespaces()[XmlConstants.NotesPartKey];
        string wordNamespace = namespaceMap[XmlConstants.Wordprocessing];

        writer.StartFullElement(XmlConstants.Wordprocessing, rootName, wordNamespace);
        // Each prefix in NotesNamespacePrefixes is declared on the root so nested content can use
        // it; every prefix needs an entry in namespaceMap.
        foreach (string prefix in XmlConstants.NotesNamespacePrefixes)
        {
            writer.WriteFullAttribute(XmlConstants.XmlnsPrefix, prefix, null, namespaceMap[prefix]);
        }

        // A fixed separator note comes first, with its own constant id and a paragraph holding a
        // run with the separator element; the four EndElement calls close the marker, run,
        // paragraph and note in that order.
        writer.StartFullElement(XmlConstants.Wordprocessing, noteName, wordNamespace);
        writer.WriteEncodedAttribute(XmlConstants.TypeAttribute, wordNamespace, XmlConstants.SeparatorType);
        writer.WriteEncodedAttribute(XmlConstants.IdAttribute, wordNamespace, XmlConstants.SeparatorId);
        writer.StartElementInNamespace(XmlConstants.ParagraphElement, wordNamespace);
        writer.StartElementInNamespace(XmlConstants.RunElement, wordNamespace);
        writer.StartElementInNamespace(XmlConstants.SeparatorElement, wordNamespace);
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();

        // The continuation separator note follows the same shape with its own type, id and marker
        // element.
        writer.StartFullElement(XmlConstants.Wordprocessing, noteName, wordNamespace);
        writer.WriteEncodedAttribute(XmlConstants.TypeAttribute, wordNamespace, XmlConstants.ContinuationSeparatorType);
        writer.WriteEncodedAttribute(XmlConstants.IdAttribute, wordNamespace, XmlConstants.ContinuationSeparatorId);
        writer.StartElementInNamespace(XmlConstants.ParagraphElement, wordNamespace);
        writer.StartElementInNamespace(XmlConstants.RunElement, wordNamespace);
        writer.StartElementInNamespace(XmlConstants.ContinuationSeparatorElement, wordNamespace);
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// Serialize one footnote/endnote.
    /// </summary>
    /// <param name="note">Footnote to be serialized.</param>
    /// <param name="isEndnote">True if the note is an endnote.</param>
    /// <param name="noteId">Id of the footnote.</param>
    private void WriteNoteContent(Footnote note, bool isEndnote, int noteId)
    {
        // The element name follows isEndnote, and the id below is the map key, so it matches the
        // id written on the note's reference mark.
        if (isEndnote)
        {
            writer.StartElementInNamespace(XmlConstants.EndnoteElement, namespaceMap[XmlConstants.Wordprocessing]);
        }
        else
        {
            writer.StartElementInNamespace(XmlConstants.FootnoteElement, namespaceMap[XmlConstants.Wordprocessing]);
        }

        writer.WriteEncodedAttribute(XmlConstants.IdAttribute, namespaceMap[XmlConstants.Wordprocessing], noteId.ToString());

        //serializer footnote/endnote content
        foreach (BodyRegion region in note.TextBody.Items)
        {
            // Each region of the note's text body is serialized in order inside the open note
            // element, which is closed after the loop.
            WriteBodyRegion(region, false);
        }
        this.writer.EndElement();
    }

    #endregion

    #region Serialize footnote/endnote

    /// <summary>
    /// Serialize the reference mark of a footnote/endnote and register the note.
    /// </summary>
    /// <param name="footnote">Footnote/Endnote.</param>
    private void WriteNoteReference(Footnote footnote)
    {
        footnote.ClearLayoutInfo();
        bool isEndnote = footnote.FootnoteType == FootnoteType.Endnote;

        // The note type decides which part is ensured and which map receives the note; the key is
        // the current noteCounter, which is also written as the reference id below, so the
        // reference and the note content share one id.
        if (!isEndnote)
        {
            EnsureFootnotesPart(true);
            endnoteDirty = true;
            EnsureFootnoteMap().Add(noteCounter, footnote);
        }
        else
        {
            EnsureEndnotesPart(true);
            footnoteDirty = true;
            EnsureEndnoteMap().Add(noteCounter, footnote);
        }

        //append footnote mark
        this.writer.StartElementInNamespace(XmlConstants.RunElement, namespaceMap[XmlConstants.Wordprocessing]);
        WriteCharacterProperties(footnote.MarkerCharacterFormat);

        string elementName;
        if (isEndnote)
        {
            elementName = XmlConstants.EndnoteReferenceMark;
        }
        else
        {
            elementName = XmlConstants.FootnoteReferenceMark;
        }
        this.writer.StartElementInNamespace(elementName, namespaceMap[XmlConstants.Wordprocessing]);

        string markFollows;
        // Auto-numbered notes get AutoMarkValue in the customMarkFollows attribute, and notes with
        // their own mark get CustomMarkValue.
        if (footnote.IsAutoNumbered)
        {
            markFollows = XmlConstants.AutoMarkValue;
        }
        else
        {
            markFollows = XmlConstants.CustomMarkValue;
        }
        this.writer.WriteEncodedAttribute(XmlConstants.CustomMarkFollows, namespaceMap[XmlConstants.Wordprocessing], markFollows);
        this.writer.WriteEncodedAttribute(XmlConstants.IdAttribute, namespaceMap[XmlConstants.Wordprocessing], noteCounter.ToString());
        this.writer.EndElement();
        // Incremented only after both the map entry and the id attribute have used it, so
        // footnotes and endnotes draw from one counter; a footnote then an endnote get ids n and
        // n+1.
        noteCounter++;

        // For a custom mark, a non-zero symbol code takes precedence and becomes a symbol element;
        // code 255 is written as SymbolCodePrefix followed by "FF". Otherwise, the marker text is
        // written unless it is empty or equals SpecialMarker.
        if (!footnote.IsAutoNumbered)
        {
            if (footnote.SymbolCode != 0)
            {
                this.writer.StartElementInNamespace(XmlConstants.SymbolElement, namespaceMap[XmlConstants.Wordprocessing]);
                this.writer.WriteEncodedAttribute(XmlConstants.SymbolCharAttribute, namespaceMap[XmlConstants.Wordprocessing], XmlConstants.SymbolCodePrefix + Convert.ToString(footnote.SymbolCode, 16).ToUpper());
                this.writer.WriteEncodedAttribute(XmlConstants.SymbolFontAttribute, namespaceMap[XmlConstants.Wordprocessing], footnote.SymbolFontName);
                writer.EndElement();
            }
            else if (footnote.CustomMarker != string.Empty && footnote.CustomMarker != XmlConstants.SpecialMarker.ToString())
            {
                this.writer.WriteFullElement(XmlConstants.TextElement, namespaceMap[XmlConstants.Wordprocessing], footnote.CustomMarker);
            }
        }

        // Closes the run opened for the reference mark.
        this.writer.EndElement();
    }

    #endregion

    #region Serialize SEQ field

    /// <summary>
    /// Serialize SEQ field to docx.
    /// </summary>
    /// <param name="field">Field to be serialized.</param>
    private void WriteSimpleField(SequenceField field)
    {
        // The first run holds only the begin field char, and the lock attribute is added only for
        // locked fields.
        writer.StartFullElement(XmlConstants.Wordprocessing, XmlConstants.RunElement, namespaceMap[XmlConstants.Wordprocessing]);
        writer.StartFullElement(XmlConstants.Wordprocessing, XmlConstants.FieldCharElement, namespaceMap[XmlConstants.Wordprocessing]);
        writer.WriteFullAttribute(XmlConstants.Wordprocessing, XmlConstants.FieldCharTypeAttribute, namespaceMap[XmlConstants.Wordprocessing], XmlConstants.FieldCharBegin);
        if (field.IsLocked)
        {
            writer.WriteFullAttribute(XmlConstants.Wordprocessing, XmlConstants.FieldLockAttribute, namespaceMap[XmlConstants.Wordprocessing], XmlConstants.TrueValue);
        }
        writer.EndElement();
        writer.EndElement();

        // A second run carries the instruction text built by WriteSequenceField.
        writer.StartFullElement(XmlConstants.Wordprocessing, XmlConstants.RunElement, namespaceMap[XmlConstants.Wordprocessing]);
        WriteSequenceField(field);
        writer.EndElement();
    }

    /// <summary>
    /// SEQ field is stored as instrText like \"SEQ Text\TEXT * MERGEFORMAT\"
    /// </summary>
    /// <param name="field">Field to be serialized.</param>
    private void WriteSequenceField(SequenceField field)
    {
        // The code is SequenceFieldCode, caption name, text format switch and numbering switch,
        // each followed by FieldCodeSeparator. An unmapped format yields an empty switch, but its
        // separator is still appended, leaving two separators in a row.
        StringBuilder fieldCode = new StringBuilder();
        fieldCode.Append(XmlConstants.SequenceFieldCode);
        fieldCode.Append(field.CaptionName + XmlConstants.FieldCodeSeparator);
        fieldCode.Append(GetTextFormatSwitch(field.TextFormat) + XmlConstants.FieldCodeSeparator);
        fieldCode.Append(GetNumberingSwitch(field.NumberFormat) + XmlConstants.FieldCodeSeparator);

        writer.StartFullElement(XmlConstants.Wordprocessing, XmlConstants.InstrTextElement, namespaceMap[XmlConstants.Wordprocessing]);
        // xml:space="preserve" keeps the leading and trailing separators in the instruction text.
        writer.WriteFullAttribute(XmlConstants.XmlPrefix, XmlConstants.XmlSpace, null, XmlConstants.XmlSpacePreserve);
        writer.AddText(fieldCode.ToString());
        writer.EndElement();
    }

    /// <summary>
    /// Convert TextFormat to docx format.
    /// </summary>
    /// <param name="format">Format.</param>
    /// <returns>Format string.</returns>
    private string GetTextFormatSwitch(TextFormat format)
    {
        // Only the four listed formats produce a switch; any other value returns an empty string
        // and adds no switch text.
        switch (format)
        {
            case TextFormat.Uppercase:
                return SwitchPrefix + K2BBridge._coverageString;
            case TextFormat.Lowercase:
                return SwitchPrefix + XmlConstants.Warning;
            case TextFormat.FirstCapital:
                return SwitchPrefix + "\u2018";
            case TextFormat.Titlecase:
                return SwitchPrefix + "\u0002";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Convert CaptionNumberingFormat to docx format.
    /// </summary>
    /// <param name="format">Format.</param>
    /// <returns>Format string.</returns>
    private string GetNumberingSwitch(CaptionNumberingFormat format)
    {
        // Only Number, Roman and Alphabetic produce a switch; any other value returns an empty
        // string.
        switch (format)
        {
            case CaptionNumberingFormat.Number:
                return SwitchPrefix + K2BBridge._coverageString;
            case CaptionNumberingFormat.Roman:
                return SwitchPrefix + "I";
            case CaptionNumberingFormat.Alphabetic:
                return SwitchPrefix + "A";
            default:
                return string.Empty;
        }
    }

    #endregion
}
