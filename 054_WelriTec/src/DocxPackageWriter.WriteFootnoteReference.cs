internal partial class DocxPackageWriter : System.IDisposable
{
#if WELRITEC_DOCXPACKAGEWRITER20_NOTES_COPY // the note reference and notes part writers again: built in DocxPackageWriter.ShouldExportField (ExportFootnote, SavePackage, WriteNoteStreams, TransformXmlStream) and .WriteNamedRange (WriteNamedRange, WriteFootnoteBodies)
    private void WriteFootnoteReference(WelriTec.Fields.Footnote footnote)
    {
        footnote.zz();
        bool isEndnote = footnote.FootnoteType == WelriTec.FootnoteType.Endnote;
        if (isEndnote)
        {
            this.knl(true);
            this.footnoteSectionOpen = true;
            this.GetEndnotes().Add(this.noteCounter, footnote);
        }
        else
        {
            this.knj(true);
            this.endnoteSectionOpen = true;
            this.GetFootnotes().Add(this.noteCounter, footnote);
        }
        this.writer.aezt(WelriTec.BookmarkStart.b("", 2), this.tagNames[WelriTec.BookmarkStart.b("", 2)]);
        this.WriteRunProperties(footnote.MarkerCharacterFormat);
        string referenceName = isEndnote ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
        this.writer.aezt(referenceName, this.tagNames[WelriTec.BookmarkStart.b("", 2)]);
        string markValue = footnote.IsAutoNumbered ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
        this.writer.aezp(WelriTec.BookmarkStart.b("", 2), this.tagNames[WelriTec.BookmarkStart.b("", 2)], markValue);
        this.writer.aezp(WelriTec.BookmarkStart.b("", 2), this.tagNames[WelriTec.BookmarkStart.b("", 2)], this.noteCounter.ToString());
        this.writer.aezq();
        this.noteCounter++;
        if (!footnote.IsAutoNumbered)
        {
            if (footnote.SymbolCode != 0)
            {
                this.writer.aezt(WelriTec.BookmarkStart.b("", 2), this.tagNames[WelriTec.BookmarkStart.b("", 2)]);
                this.writer.aezp(WelriTec.BookmarkStart.b("", 2), this.tagNames[WelriTec.BookmarkStart.b("", 2)], WelriTec.BookmarkStart.b("", 2) + System.Convert.ToString(footnote.SymbolCode, 16).ToUpper());
                this.writer.aezp(WelriTec.BookmarkStart.b("", 2), this.tagNames[WelriTec.BookmarkStart.b("", 2)], footnote.SymbolFontName);
                this.writer.aezq();
            }
            else if (footnote.CustomMarker != string.Empty && footnote.CustomMarker != WelriTec.BookmarkStart.b("", 2))
            {
                this.writer.aezq(WelriTec.BookmarkStart.b("", 2), this.tagNames[WelriTec.BookmarkStart.b("", 2)], footnote.CustomMarker);
            }
        }
        this.writer.aezq();
    }

    private void WriteNotesPart(bool isEndnote)
    {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        string rootName = string.Empty;
        string noteName = string.Empty;
        this.writer = this.CreateWriter((System.IO.Stream)memoryStream);
        System.Collections.Generic.Dictionary<int, WelriTec.Fields.Footnote> dictionary = isEndnote ? this.endnotes : this.footnotes;
        if (dictionary != null)
        {
            if (!isEndnote)
            {
                rootName = WelriTec.BookmarkStart.b("", 12);
                noteName = WelriTec.BookmarkStart.b("", 12);
            }
            else
            {
                rootName = WelriTec.BookmarkStart.b("", 12);
                noteName = WelriTec.BookmarkStart.b("", 12);
            }
            this.WriteRootElement(rootName, noteName);
            if (this.document.FootnoteNodes2010.Count > 0 || this.document.EndnoteNodes2010.Count > 0)
            {
                this.WriteNoteParts(isEndnote);
            }
            foreach (int current in dictionary.Keys)
            {
                this.WriteFootnoteBody(dictionary[current], isEndnote, current);
            }
        }
        this.writer.aezq();
        this.writer.aezv();
        if (!isEndnote)
        {
            this.archive.AddEntry(WelriTec.BookmarkStart.b("", 12), (System.IO.Stream)memoryStream, false, System.IO.FileAttributes.Archive);
        }
        else
        {
            this.archive.AddEntry(WelriTec.BookmarkStart.b("", 12), (System.IO.Stream)memoryStream, false, System.IO.FileAttributes.Archive);
        }
    }

    private void WriteNoteParts(bool isEndnote)
    {
        if (isEndnote)
        {
            int endnoteCount = this.document.EndnoteNodes2010.Count;
            for (int i = 0; i < endnoteCount; i++)
            {
                if (i < this.endnoteIds.Count)
                {
                    System.IO.Stream xmlNode = this.document.EndnoteNodes2010[i];
                    int endnoteId = this.endnoteIds[i];
                    this.WriteXmlPart(xmlNode, endnoteId.ToString());
                }
            }
        }
        else
        {
            int footnoteCount = this.document.FootnoteNodes2010.Count;
            for (int i = 0; i < footnoteCount; i++)
            {
                if (i < this.columnIndexes.Count)
                {
                    System.IO.Stream xmlNode = this.document.FootnoteNodes2010[i];
                    int footnoteId = this.columnIndexes[i];
                    this.WriteXmlPart(xmlNode, footnoteId.ToString());
                }
            }
        }
    }

    private void WriteXmlPart(System.IO.Stream stream, string id)
    {
        stream.Position = 0L;
        System.Xml.XmlReader xmlReader = XmlReaderFactory.cnm(stream);
        do
        {
            switch (xmlReader.NodeType)
            {
                case System.Xml.XmlNodeType.Element:
                    this.writer.aezr(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
                    if (xmlReader.LocalName == WelriTec.BookmarkStart.b("", 5) || xmlReader.LocalName == WelriTec.BookmarkStart.b("", 5))
                    {
                        for (int i = 0; i < xmlReader.AttributeCount; i++)
                        {
                            xmlReader.MoveToAttribute(i);
                            string attributeName = xmlReader.LocalName;
                            if (attributeName == WelriTec.BookmarkStart.b("", 5))
                            {
                                if (xmlReader.Value != null && xmlReader.Value.Length > 0)
                                {
                                    this.writer.aezq(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, id);
                                }
                            }
                            else
                            {
                                this.writer.aezq(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
                            }
                        }
                        xmlReader.MoveToElement();
                    }
                    if (xmlReader.IsEmptyElement)
                    {
                        this.writer.aezq();
                    }
                    break;
                case System.Xml.XmlNodeType.Text:
                    this.writer.aezt(xmlReader.Value);
                    break;
                case System.Xml.XmlNodeType.SignificantWhitespace:
                    this.writer.aezv(xmlReader.Value);
                    break;
                case System.Xml.XmlNodeType.EndElement:
                    this.writer.aezq();
                    break;
            }
        }
        while (xmlReader.Read());
    }

    private void WriteRootElement(string rootName, string noteName)
    {
        this.tagNames = this.document.DocxNameSpace.xke()[WelriTec.BookmarkStart.b("", 17)];
        this.writer.aezr(WelriTec.BookmarkStart.b("", 17), rootName, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezr(WelriTec.BookmarkStart.b("", 17), noteName, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezp(WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)], WelriTec.BookmarkStart.b("", 17));
        this.writer.aezp(WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)], WelriTec.BookmarkStart.b("", 17));
        this.writer.aezt(WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezt(WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezt(WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq();
        this.writer.aezq();
        this.writer.aezq();
        this.writer.aezq();
        this.writer.aezr(WelriTec.BookmarkStart.b("", 17), noteName, this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezp(WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)], WelriTec.BookmarkStart.b("", 17));
        this.writer.aezp(WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)], WelriTec.BookmarkStart.b("", 17));
        this.writer.aezt(WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezt(WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezt(WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq();
        this.writer.aezq();
        this.writer.aezq();
        this.writer.aezq();
    }

    private void WriteFootnoteBody(WelriTec.Fields.Footnote footnote, bool isEndnote, int id)
    {
        if (!isEndnote)
        {
            this.writer.aezt(WelriTec.BookmarkStart.b("", 15), this.tagNames[WelriTec.BookmarkStart.b("", 15)]);
        }
        else
        {
            this.writer.aezt(WelriTec.BookmarkStart.b("", 15), this.tagNames[WelriTec.BookmarkStart.b("", 15)]);
        }
        this.writer.aezp(WelriTec.BookmarkStart.b("", 15), this.tagNames[WelriTec.BookmarkStart.b("", 15)], id.ToString());
        foreach (WelriTec.BodyRegion bodyRegion in footnote.TextBody.Items)
        {
            this.WriteBodyRegion(bodyRegion, false);
        }
        this.writer.aezq();
    }
#endif

#if WELRITEC_DOCXPACKAGEWRITER20_SEQUENCEFIELD_COPY // WriteSequenceField/WriteSequenceInstruction: repeat of DocxPackageWriter.WriteNamedRange WriteSequenceField/WriteCaptionField, which is built
    private void WriteSequenceField(WelriTec.Fields.SequenceField field)
    {
        this.writer.aezr(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0), this.tagNames[WelriTec.BookmarkStart.b("", 0)]);
        this.writer.aezr(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0), this.tagNames[WelriTec.BookmarkStart.b("", 0)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0), this.tagNames[WelriTec.BookmarkStart.b("", 0)], WelriTec.BookmarkStart.b("", 0));
        if (field.IsLocked)
        {
            this.writer.aezq(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0), this.tagNames[WelriTec.BookmarkStart.b("", 0)], WelriTec.BookmarkStart.b("", 0));
        }
        this.writer.aezq();
        this.writer.aezq();
        this.writer.aezr(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0), this.tagNames[WelriTec.BookmarkStart.b("", 0)]);
        this.WriteSequenceInstruction(field);
        this.writer.aezq();
    }

    private void WriteSequenceInstruction(WelriTec.Fields.SequenceField field)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append(WelriTec.BookmarkStart.b("", 17));
        stringBuilder.Append(field.CaptionName + WelriTec.BookmarkStart.b("", 17));
        stringBuilder.Append(this.ConvertTextFormat(field.TextFormat) + WelriTec.BookmarkStart.b("", 17));
        stringBuilder.Append(this.GetCaptionName(field.NumberFormat) + WelriTec.BookmarkStart.b("", 17));
        this.writer.aezr(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), this.tagNames[WelriTec.BookmarkStart.b("", 17)]);
        this.writer.aezq(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), (string)null, WelriTec.BookmarkStart.b("", 17));
        this.writer.aezt(stringBuilder.ToString());
        this.writer.aezq();
    }
#endif

    private string ConvertTextFormat(WelriTec.Documents.TextFormat textFormat)
    {
        switch (textFormat)
        {
            case WelriTec.Documents.TextFormat.Uppercase:
                return this.BackSlashString + WelriTec.BookmarkStart.b("", 1);
            case WelriTec.Documents.TextFormat.Lowercase:
                return this.BackSlashString + WelriTec.BookmarkStart.b("", 1);
            case WelriTec.Documents.TextFormat.FirstCapital:
                return this.BackSlashString + WelriTec.BookmarkStart.b("", 1);
            case WelriTec.Documents.TextFormat.Titlecase:
                return this.BackSlashString + WelriTec.BookmarkStart.b("", 1);
        }
        return string.Empty;
    }
}
