internal partial class DocxReader : System.IDisposable
{
    /// <summary>
    /// Reads the children of a note-settings element and passes each recognized child to a position
    /// setter or a helper. Values go to the document-wide footnote or endnote options, or to the
    /// last section's format when isSectionLevel is true.
    /// </summary>
    private void ReadNoteSettings(
              System.Xml.XmlReader reader,
              bool isFootnote,
              bool isSectionLevel)
    {
        // An empty element has no children and no end tag, so returning here keeps the loop below
        // from waiting for a closing name that never arrives.
        if (reader.IsEmptyElement)
            return;
        // This namespace context is balanced by PopNamespace at the end; the early return above
        // happens before the push, so no pop is owed there.
        EnterNamespace(reader, WelriTec.BookmarkStart.b("", 0));
        // The parent's local name is kept so the loop stops when the reader reaches the node
        // carrying the same name.
        string localName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        SectionFormat sectionFormat;
        // sectionFormat stays null for document-level settings, and every later dereference is
        // guarded by isSectionLevel, so the null is never touched. Inside a header or footer the
        // format is taken from the last section's FormatRevision rather than from SectPr directly.
        if (!isSectionLevel)
            sectionFormat = null;
        else if (inHeaderFooter)
            sectionFormat = document.LastSection.SectPr.FormatRevision.ᜀ() as SectionFormat;
        else
            sectionFormat = document.LastSection.SectPr;
        while (reader.LocalName != localName)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                if (elementName == null)
                {
                }
                else if (elementName == WelriTec.BookmarkStart.b("", 0))
                {
                    // The position attribute is looked up with a namespace URI taken from
                    // namespaceUris; a missing or empty attribute leaves every setting unchanged.
                    string position = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
                    if (!string.IsNullOrEmpty(position))
                    {
                        if (position == WelriTec.BookmarkStart.b("", 0))
                        {
                            // This position value and the next one are applied only to footnotes;
                            // when isFootnote is false they change nothing.
                            if (isFootnote)
                            {
                                if (isSectionLevel)
                                    sectionFormat.lrx().ᜀ(WelriTec.FootnotePosition.PrintImmediatelyBeneathText);
                                else
                                    document.FootnoteOptions.ᜀ(WelriTec.FootnotePosition.PrintImmediatelyBeneathText);
                            }
                        }
                        else if (position == WelriTec.BookmarkStart.b("", 0))
                        {
                            if (isFootnote)
                            {
                                if (isSectionLevel)
                                    sectionFormat.lrx().ᜀ(WelriTec.FootnotePosition.PrintAtBottomOfPage);
                                else
                                    document.FootnoteOptions.ᜀ(WelriTec.FootnotePosition.PrintAtBottomOfPage);
                            }
                        }
                        else if (position == WelriTec.BookmarkStart.b("", 0))
                        {
                            // This value and the next one apply to both kinds: footnotes through
                            // lrx() or FootnoteOptions, endnotes through ᜯ() or EndnoteOptions.
                            if (isFootnote)
                            {
                                if (isSectionLevel)
                                    sectionFormat.lrx().ᜀ(WelriTec.FootnotePosition.PrintAsEndOfDocument);
                                else
                                    document.FootnoteOptions.ᜀ(WelriTec.FootnotePosition.PrintAsEndOfDocument);
                            }
                            else
                            {
                                if (isSectionLevel)
                                    sectionFormat.ᜯ().ᜀ(WelriTec.FootnotePosition.PrintAsEndOfDocument);
                                else
                                    document.EndnoteOptions.ᜀ(WelriTec.FootnotePosition.PrintAsEndOfDocument);
                            }
                        }
                        else if (position == WelriTec.BookmarkStart.b("", 0))
                        {
                            if (isFootnote)
                            {
                                if (isSectionLevel)
                                    sectionFormat.lrx().ᜀ(WelriTec.FootnotePosition.PrintAsEndOfSection);
                                else
                                    document.FootnoteOptions.ᜀ(WelriTec.FootnotePosition.PrintAsEndOfSection);
                            }
                            else
                            {
                                if (isSectionLevel)
                                    sectionFormat.ᜯ().ᜀ(WelriTec.FootnotePosition.PrintAsEndOfSection);
                                else
                                    document.EndnoteOptions.ᜀ(WelriTec.FootnotePosition.PrintAsEndOfSection);
                            }
                        }
                    }
                }
                else if (elementName == WelriTec.BookmarkStart.b("", 0))
                {
                    // The remaining recognized children are delegated with the same flags, so each
                    // helper picks the same document-level or section-level target.
                    ReadNoteProperties(reader, isFootnote, isSectionLevel);
                }
                else if (elementName == WelriTec.BookmarkStart.b("", 0))
                {
                    ReadFootnoteRestart(reader, isFootnote, isSectionLevel);
                }
                else if (elementName == WelriTec.BookmarkStart.b("", 0))
                {
                    ReadNoteStartNumber(reader, isFootnote, isSectionLevel);
                }
            }
            // The reader advances past the current node whether or not it was handled, and
            // SkipToElement moves it on before the loop compares names again.
            reader.Read();
            SkipToElement(reader);
        }
        // Restores the namespace context pushed on entry.
        PopNamespace();
    }

    private void ReadNoteStartNumber(
              System.Xml.XmlReader reader,
              bool isFootnote,
              bool isSectionLevel)
    {
        // When the start-number attribute is absent or empty, the method returns before touching
        // any options.
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
        if (string.IsNullOrEmpty(value))
            return;
        // The target is chosen as in ReadNoteSettings: null for document level, the FormatRevision
        // result inside a header or footer, otherwise the last section's SectPr.
        SectionFormat sectionFormat;
        if (!isSectionLevel)
            sectionFormat = null;
        else if (inHeaderFooter)
            sectionFormat = document.LastSection.SectPr.FormatRevision.ᜀ() as SectionFormat;
        else
            sectionFormat = document.LastSection.SectPr;
        // int.Parse throws on text that is not a whole number or is out of range, so nothing is
        // set then. For example "5" is passed on as 5, while "abc" raises a FormatException.
        if (isFootnote)
        {
            if (isSectionLevel)
                sectionFormat.lrx().ᜁ(int.Parse(value));
            else
                document.FootnoteOptions.ᜁ(int.Parse(value));
        }
        else
        {
            if (isSectionLevel)
                sectionFormat.ᜯ().ᜁ(int.Parse(value));
            else
                document.EndnoteOptions.ᜁ(int.Parse(value));
        }
    }
}
