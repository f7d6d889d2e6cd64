using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
    private void WriteField(Field field)
    {
        string code = field.Code;
        string fieldId = NextIdentifier();
        string value = field.Value.Replace(this.QuoteString, string.Empty);

        string text = ExtractFieldValue(code);

        if (string.IsNullOrEmpty(text))
            text = value;

        DocumentObject ownerParagraph = field.OwnerParagraph.OwnerTextBody.Owner;

        text = text.Replace(WelriTec.Collections.ColumnCollection.b("˒˙˕", 2), WelriTec.Collections.ColumnCollection.b("", 2));

        bool flag = text.StartsWith(WelriTec.Collections.ColumnCollection.b("˒˙˕", 2));

        if (text.IndexOf(WelriTec.Collections.ColumnCollection.b("˒˙˕", 2)) == -1
            && text.IndexOf(WelriTec.Collections.ColumnCollection.b("˒˙˕", 2)) == -1
            && text.IndexOf(WelriTec.Collections.ColumnCollection.b("˒˙˕", 2)) == -1
            && text.IndexOf(WelriTec.Collections.ColumnCollection.b("˒˙˕", 2)) == -1
            && text.IndexOf(WelriTec.Collections.ColumnCollection.b("˒˙˕", 2)) == -1)
        {
            text = text.Replace(this.BackSlashString + this.BackSlashString, WelriTec.Collections.ColumnCollection.b("˒˙˕", 2));

            if (text.Length > 2 && text.Substring(0, 3) == WelriTec.Collections.ColumnCollection.b("˒˙˕", 2))
                text = text.Remove(0, 3);
            else if (field.IsLocal || field.FormattingString.IndexOf(this.BackSlashString + this.BackSlashString + WelriTec.Collections.ColumnCollection.b("˒˙˕", 2)) != -1)
                text = text.Insert(0, WelriTec.Collections.ColumnCollection.b("˒˙˕", 2));
        }

        if (GetOwnerContainer(field.OwnerParagraph) is HeaderFooter || inHeaderFooter)
        {
            HeaderFooter owner = GetOwnerContainer(field) as HeaderFooter;

            string key = string.Empty;

            foreach (var type in headerFooters.Keys)
            {
                Dictionary<string, HeaderFooter> d = headerFooters[type];

                foreach (string sectionKey in d.Keys)
                    if (d[sectionKey] == owner || (d[sectionKey].Type == headerFooterType && inHeaderFooter))
                        key = sectionKey;
            }

            if (!GetNestedAttributes().ContainsKey(key))
            {
                Dictionary<string, string> fieldValue = new Dictionary<string, string>();
                fieldValue.Add(fieldId, text);
                GetNestedAttributes().Add(key, fieldValue);
            }
            else
            {
                Dictionary<string, string> fieldValue = fieldAttributes[key];
                fieldValue.Add(fieldId, text);
            }
        }
        else if (!flag)
        {
            if ((ownerParagraph is Section) || (ownerParagraph is TableRow) || (ownerParagraph is TextBox))
            {
                GetAttributesA().Add(fieldId, text);
            }
            else if (ownerParagraph is Footnote)
            {
                switch ((ownerParagraph as Footnote).FootnoteType)
                {
                    case FootnoteType.Footnote:
                        GetAttributesB().Add(fieldId, text);
                        break;
                    default:
                        GetAttributesC().Add(fieldId, text);
                        break;
                }
            }
            else if (ownerParagraph is Comment)
            {
                GetParameterMap().Add(fieldId, text);
            }
        }

        if (flag)
            writer.vcq(WelriTec.Collections.ColumnCollection.b("˒˙˕", 2), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("˒˙˕", 2)], value);
        else
            writer.vcp(WelriTec.Collections.ColumnCollection.b("˒˙˕", 2), WelriTec.Collections.ColumnCollection.b("", 2), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("˒˙˕", 2)], fieldId);
    }

    private bool ShouldExportField(Field field)
    {
        IDocumentObject node = null;
        int position = 0;

        if (field.Type == FieldType.FieldHyperlink)
        {
            node = field;
            position = 0;

            while (position < 2)
            {
                node = node.NextSibling;

                if (node == null)
                    break;

                position++;
            }

            if ((node is DocPicture))
                return false;

            return true;
        }
        return false;
    }

    private bool IsExportableFieldType(FieldType type)
    {
        if (type == FieldType.FieldDatabase ||
            type == FieldType.FieldShape)
            return false;

        if (type == FieldType.FieldSkipIf)
            return false;

        return true;
    }

    private void ExportFootnote(Footnote footnote)
    {
        string referenceText = string.Empty;
        bool isAutoNumber = false;

#if WELRITEC_UNSETTLED_FOOTNOTELABEL // Footnote.aib held nowhere; its twins name it UpdateFootnoteLabel (DocumentXmlWriter.29:130), ResetSpId (055 OXml:200), Prepare (055 spr_.3.2:158), no body anywhere; the mark is written below from the note's own fields
        footnote.aib();
#endif

        if (footnote.FootnoteType == FootnoteType.Endnote)
            isAutoNumber = true;
        else
            isAutoNumber = false;

        if (isAutoNumber)
        {
            this.SetIsFieldUpdating(true);
            this.hasFootnoteEntries = true;
            this.EnsureFootnotes().Add(noteCounter, footnote);
        }
        else
        {
            this.SetIsTrackingChanges(true);
            this.endnotesApplied = true;
            this.GetFootnotesByIndex().Add(noteCounter, footnote);
        }

        writer.vcr(WelriTec.Collections.ColumnCollection.b("˒˙˕", 16), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("˒˙˕", 16)]);

        WriteCharacterFormat(footnote.MarkerCharacterFormat);

        string elementName;
        if (isAutoNumber)
            elementName = WelriTec.Collections.ColumnCollection.b("˒˙˕", 16);
        else
            elementName = WelriTec.Collections.ColumnCollection.b("˒˙˕", 16);

        writer.vcr(elementName, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("˒˙˕", 16)]);

        if (footnote.IsAutoNumbered)
            referenceText = WelriTec.Collections.ColumnCollection.b("˒˙˕", 16);
        else
            referenceText = WelriTec.Collections.ColumnCollection.b("˒˙˕", 16);

        writer.vcq(WelriTec.Collections.ColumnCollection.b("˒˙˕", 16), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("˒˙˕", 16)], referenceText);

        writer.vcq(WelriTec.Collections.ColumnCollection.b("˒˙˕", 16), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("˒˙˕", 16)], noteCounter.ToString());

        writer.vcq();
        this.noteCounter++;

        if (!footnote.IsAutoNumbered)
        {
            if (footnote.SymbolCode != 0)
            {
                writer.vcr(WelriTec.Collections.ColumnCollection.b("˒˙˕", 16), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("˒˙˕", 16)]);

                writer.vcq(WelriTec.Collections.ColumnCollection.b("˒˙˕", 16), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("˒˙˕", 16)], WelriTec.Collections.ColumnCollection.b("˒˙˕", 16) + Convert.ToString(footnote.SymbolCode, 16).ToUpper());

                writer.vcq(WelriTec.Collections.ColumnCollection.b("˒˙˕", 16), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("˒˙˕", 16)], footnote.SymbolFontName);

                writer.vcq();
            }
            else if (footnote.CustomMarker != string.Empty && footnote.CustomMarker != WelriTec.Collections.ColumnCollection.b("˒˙˕", 16))
            {
                writer.vcp(WelriTec.Collections.ColumnCollection.b("˒˙˕", 16), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("˒˙˕", 16)], footnote.CustomMarker);
            }
        }

        writer.vcq();
    }

    private void SavePackage(bool isEndnote)
    {
        MemoryStream stream = new MemoryStream();
        string rootName = string.Empty;
        string rootValue = string.Empty;

        writer = CreateWriter(stream);

        Dictionary<int, Footnote> notes = null;

        if (isEndnote)
        {
            if (endnotes != null)
                notes = endnotes;
        }
        else
        {
            if (endnotesById != null)
                notes = endnotesById;
        }

        if (notes != null)
        {
            if (isEndnote)
            {
                rootName = WelriTec.Collections.ColumnCollection.b("˒˙˕", 15);
                rootValue = WelriTec.Collections.ColumnCollection.b("˒˙˕", 15);
            }
            else
            {
                rootName = WelriTec.Collections.ColumnCollection.b("˒˙˕", 15);
                rootValue = WelriTec.Collections.ColumnCollection.b("˒˙˕", 15);
            }

            WriteNamedRange(rootName, rootValue);

            if (adit.FootnoteNodes2010.Count > 0 || adit.EndnoteNodes2010.Count > 0)
                WriteNoteStreams(isEndnote);

            foreach (int order in notes.Keys)
                WriteFootnoteBodies(notes[order], isEndnote, order);
        }

        this.writer.vcq();
        this.writer.vct();

        if (isEndnote)
            this.archive.AddEntry(WelriTec.Collections.ColumnCollection.b("˒˙˕", 15), stream, false, FileAttributes.Archive);
        else
            this.archive.AddEntry(WelriTec.Collections.ColumnCollection.b("˒˙˕", 15), stream, false, FileAttributes.Archive);
    }

    private void WriteNoteStreams(bool isEndnote)
    {
        if (isEndnote)
        {
            int index1 = 0;
            int length1 = this.adit.EndnoteNodes2010.Count;
            for (; index1 < length1; ++index1)
            {
                if (index1 < this.endnoteIds.Count)
                {
                    Stream stream = this.adit.EndnoteNodes2010[index1];
                    int num = this.endnoteIds[index1];
                    this.TransformXmlStream(stream, num.ToString());
                }
            }
        }
        else
        {
            int index2 = 0;
            int length2 = this.adit.FootnoteNodes2010.Count;
            for (; index2 < length2; ++index2)
            {
                if (index2 < this.columnIndexes.Count)
                {
                    Stream stream = this.adit.FootnoteNodes2010[index2];
                    int num = this.columnIndexes[index2];
                    this.TransformXmlStream(stream, num.ToString());
                }
            }
        }
    }

    private void TransformXmlStream(Stream stream, string noteId)
    {
        stream.Position = 0L;
        XmlReader reader = XmlReaderFactory.Create(stream);
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    this.writer.vco(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    if (reader.LocalName == "endnote" || reader.LocalName == "footnote")
                    {
                        int i = 0;
                        while (i < reader.AttributeCount)
                        {
                            reader.MoveToAttribute(i);
                            if (reader.LocalName != WelriTec.Collections.ColumnCollection.b("", 3))
                            {
                                this.writer.vcp(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                            }
                            else if (!string.IsNullOrEmpty(reader.Value))
                            {
                                this.writer.vcp(reader.Prefix, reader.LocalName, reader.NamespaceURI, noteId);
                            }
                            ++i;
                        }
                    }
                    if (reader.IsEmptyElement)
                    {
                        this.writer.vcq();
                    }
                    break;
                case XmlNodeType.Text:
                    this.writer.vcp(reader.Value);
                    break;
                case XmlNodeType.SignificantWhitespace:
                    this.writer.vct(reader.Value);
                    break;
                case XmlNodeType.EndElement:
                    this.writer.vcq();
                    break;
            }
        }
    }
}
