/*
 * Reads a document's core and extended property parts and a paragraph's list formatting into the
 * document model. ReadCoreProperties and ReadExtendedProperties each walk the children of one root
 * element and turn each child's local name into a case number through a shared keyword table built
 * on first use. They store the text on the document's BuiltinDocumentProperties, and both wrap the
 * walk in EnterNamespace and PopNamespace. ReadParagraphListFormat picks the list format of a
 * paragraph format's owner and fills it through ReadListFormat. For a paragraph style it then
 * links the style to a list level, using FindListStyle to search the style's base chain.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Spire.CompoundFile.Doc.Native;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprἱ : IDisposable
{
    #region Reading

    /// <summary>
    /// Expects the reader at or before the core properties root. It consumes the root's children
    /// and stops at the node whose local name matches the root again, which is its end tag, or at
    /// end of file.
    /// </summary>
    private void ReadCoreProperties(XmlReader xmlReader)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException("reader");
        }

        // Moves past any declaration, whitespace or comments, so the name check below sees the
        // first element.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }

        if (xmlReader.LocalName != "coreProperties")
        {
            throw new XmlException("unexpected token: " + xmlReader.LocalName);
        }

        // An empty root returns before EnterNamespace, so no PopNamespace is owed and the
        // namespace stack stays balanced.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        string localName = xmlReader.LocalName;
        EnterNamespace(xmlReader, "Cp:coreProperties");
        BuiltinDocumentProperties builtinDocumentProperties_ = document.BuiltinDocumentProperties;
        xmlReader.Read();
        // Moves the reader onto the first child element before the loop.
        SkipToElement(xmlReader);

        // Each pass must move the reader forward. Non-element nodes and unknown names are skipped,
        // and known names are consumed by ReadElementText3. Without that step the same node would
        // be examined again forever.
        while (xmlReader.LocalName != localName && !xmlReader.EOF)
        {
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Skip();
                continue;
            }

            string s = xmlReader.LocalName;
            int x;

            if (s == null)
            {
                xmlReader.Skip();
                continue;
            }

            // The table is static and shared, so it is built only on the first call. Later calls,
            // including from other readers, reuse it.
            if (KeywordTables.TokenTable083 == null)
            {
                KeywordTables.TokenTable083 = new Dictionary<string, int>(11)
                {
                    { "category", 0 },
                    { "created", 1 },
                    { "creator", 2 },
                    { "description", 3 },
                    { "keywords", 4 },
                    { "lastModifiedBy", 5 },
                    { "lastPrinted", 6 },
                    { "modified", 7 },
                    { "subject", 8 },
                    { "title", 9 },
                    { "revision", 10 }
                };
            }

            if (!KeywordTables.TokenTable083.TryGetValue(s, out x))
            {
                xmlReader.Skip();
                continue;
            }

            switch (x)
            {
                case 0:
                    builtinDocumentProperties_.Category = ReadElementText3(xmlReader);
                    break;

                case 1:
                    // DateTime.Parse uses the current culture and throws FormatException on text
                    // it cannot read. A bad date therefore stops the whole read rather than being
                    // skipped.
                    builtinDocumentProperties_.CreateDate = DateTime.Parse(ReadElementText3(xmlReader));
                    break;

                case 2:
                    builtinDocumentProperties_.Author = ReadElementText3(xmlReader);
                    break;

                case 3:
                    builtinDocumentProperties_.Comments = ReadElementText3(xmlReader);
                    break;

                case 4:
                    builtinDocumentProperties_.Keywords = ReadElementText3(xmlReader);
                    break;

                case 5:
                    builtinDocumentProperties_.LastAuthor = ReadElementText3(xmlReader);
                    break;

                case 6:
                    builtinDocumentProperties_.LastPrinted = DateTime.Parse(ReadElementText3(xmlReader));
                    break;

                case 7:
                    builtinDocumentProperties_.LastSaveDate = DateTime.Parse(ReadElementText3(xmlReader));
                    break;

                case 8:
                    builtinDocumentProperties_.Subject = ReadElementText3(xmlReader);
                    break;

                case 9:
                    builtinDocumentProperties_.Title = ReadElementText3(xmlReader);
                    break;

                case 10:
                    builtinDocumentProperties_.RevisionNumber = ReadElementText3(xmlReader);
                    break;

                default:
                    xmlReader.Skip();
                    break;
            }
        }

        // Matches the EnterNamespace call above. It is reached only when the root had children.
        PopNamespace();
    }

    /// <summary>
    /// Mirrors ReadCoreProperties for the extended properties root. It enters the namespace with no
    /// prefix and does not call SkipToElement, so the loop itself skips the leading non-element
    /// nodes.
    /// </summary>
    private void ReadExtendedProperties(XmlReader xmlReader)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException("reader");
        }

        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }

        if (xmlReader.LocalName != "Properties")
        {
            throw new XmlException("unexpected token: " + xmlReader.LocalName);
        }

        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        string localName = xmlReader.LocalName;
        // This empty prefix value is passed as it stands, and the matching PopNamespace follows
        // the loop.
        EnterNamespace(xmlReader, "");
        BuiltinDocumentProperties builtinDocumentProperties_ = document.BuiltinDocumentProperties;
        xmlReader.Read();

        while (xmlReader.LocalName != localName && !xmlReader.EOF)
        {
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Skip();
                continue;
            }

            string string_1 = null;
            string s = xmlReader.LocalName;
            int x;

            if (s == null)
            {
                xmlReader.Skip();
                continue;
            }

            if (KeywordTables.TokenTable084 == null)
            {
                KeywordTables.TokenTable084 = new Dictionary<string, int>(12)
                {
                    { "Template", 0 },
                    { "TotalTime", 1 },
                    { "Pages", 2 },
                    { "Words", 3 },
                    { "Characters", 4 },
                    { "CharactersWithSpaces", 5 },
                    { "Application", 6 },
                    { "DocSecurity", 7 },
                    { "Lines", 8 },
                    { "Paragraphs", 9 },
                    { "Company", 10 },
                    { "Manager", 11 }
                };
            }

            if (!KeywordTables.TokenTable084.TryGetValue(s, out x))
            {
                xmlReader.Skip();
                continue;
            }

            switch (x)
            {
                case 0:
                    builtinDocumentProperties_.Template = ReadElementText3(xmlReader);
                    break;

                case 1:
                    // Spaces are removed before parsing. The value is parsed as a float, rounded
                    // to whole minutes with banker's rounding, and stored as a TimeSpan. For
                    // example, "12.6" becomes 13 minutes and "2.5" becomes 2 minutes.
                    string_1 = ReadElementText3(xmlReader).Replace(" ", string.Empty);
                    builtinDocumentProperties_.TotalEditingTime = TimeSpan.FromMinutes(Math.Round((double)XmlConvert.ToSingle(string_1)));
                    break;

                case 2:
                    // Page, word and character counts are stored by property id through the
                    // SummaryDocumentProperties view. int.Parse with the invariant culture throws
                    // on text that is not an integer.
                    string_1 = ReadElementText3(xmlReader);
                    ((SummaryDocumentProperties)builtinDocumentProperties_).SetPropertyValue(PIDSI.Pagecount, int.Parse(string_1, NumberStyles.Integer, CultureInfo.InvariantCulture));
                    break;

                case 3:
                    string_1 = ReadElementText3(xmlReader);
                    ((SummaryDocumentProperties)builtinDocumentProperties_).SetPropertyValue(PIDSI.Wordcount, int.Parse(string_1, NumberStyles.Integer, CultureInfo.InvariantCulture));
                    break;

                case 4:
                    string_1 = ReadElementText3(xmlReader);
                    ((SummaryDocumentProperties)builtinDocumentProperties_).SetPropertyValue(PIDSI.Charcount, int.Parse(string_1, NumberStyles.Integer, CultureInfo.InvariantCulture));
                    break;

                case 5:
                    string_1 = ReadElementText3(xmlReader);
                    builtinDocumentProperties_.CharCountWithSpace = int.Parse(string_1, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;

                case 6:
                    builtinDocumentProperties_.ApplicationName = ReadElementText3(xmlReader);
                    break;

                case 7:
                    string_1 = ReadElementText3(xmlReader);
                    builtinDocumentProperties_.DocSecurity = int.Parse(string_1, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;

                case 8:
                    string_1 = ReadElementText3(xmlReader);
                    // Line and paragraph counts use the PIDDSI ids on the properties object
                    // directly, with no cast.
                    builtinDocumentProperties_.SetPropertyValue(PIDDSI.LineCount, int.Parse(string_1, NumberStyles.Integer, CultureInfo.InvariantCulture));
                    break;

                case 9:
                    string_1 = ReadElementText3(xmlReader);
                    builtinDocumentProperties_.SetPropertyValue(PIDDSI.ParCount, int.Parse(string_1, NumberStyles.Integer, CultureInfo.InvariantCulture));
                    break;

                case 10:
                    builtinDocumentProperties_.Company = ReadElementText3(xmlReader);
                    break;

                case 11:
                    builtinDocumentProperties_.Manager = ReadElementText3(xmlReader);
                    break;

                default:
                    xmlReader.Skip();
                    break;
            }
        }

        PopNamespace();
    }

    /// <summary>
    /// The list format chosen depends on the owner of the paragraph format. A paragraph gives its
    /// own list format, a paragraph style gives the style's list format, and a conditional style
    /// gives the result of GetListFormat. For any other owner, listFormat_0 stays null.
    /// </summary>
    private void ReadParagraphListFormat(XmlReader xmlReader_0, FormatBase formatBase_0)
    {
        ParagraphFormat paragraphFormat_ = formatBase_0 as ParagraphFormat;

        if (paragraphFormat_.OwnerBase == null)
        {
            return;
        }

        bool bool_0 = false;
        ListFormat listFormat_0 = null;

        if (paragraphFormat_.OwnerBase is Paragraph)
        {
            Paragraph paragraph = paragraphFormat_.OwnerBase as Paragraph;
            // When the format is marked as changed, the values are read into a clone of the
            // revision's list format. The live ListFormat is then left as it was.
            if (!paragraph.Format.IsChangedFormat)
            {
                listFormat_0 = paragraph.ListFormat;
            }
            else
            {
                listFormat_0 = paragraph.ListFormat.FormatRevision.Clone() as ListFormat;
            }
        }
        else if (paragraphFormat_.OwnerBase is ParagraphStyle)
        {
            ParagraphStyle paragraphStyle = paragraphFormat_.OwnerBase as ParagraphStyle;
            if (!paragraphStyle.ParagraphFormat.IsChangedFormat)
            {
                listFormat_0 = paragraphStyle.ListFormat;
            }
            else
            {
                listFormat_0 = paragraphStyle.ListFormat.FormatRevision.Clone() as ListFormat;
            }
            // Only paragraph styles go on to the level linking after ReadListFormat, so paragraphs
            // and conditional styles return right after the read.
            bool_0 = true;
        }
        else if (paragraphFormat_.OwnerBase is ConditionalStyle)
        {
            listFormat_0 = (paragraphFormat_.OwnerBase as ConditionalStyle).GetListFormat();
        }

        ReadListFormat(xmlReader_0, listFormat_0);

        if (!bool_0)
        {
            return;
        }

        string string_1 = null;

        // With a current list level, the style's own id is stored on that level. It is stored only
        // if StyleIds() has a matching key; otherwise string_1 stays null and null is written.
        if (listFormat_0.CurrentListLevel != null)
        {
            string text_ = (paragraphFormat_.OwnerBase as ParagraphStyle).StyleId;

            foreach (string text_0 in StyleIds().Keys)
            {
                if (text_0.Equals(text_))
                {
                    string_1 = text_;
                    break;
                }
            }

            // The level name is set only when the list format has an owning paragraph.
            if (listFormat_0.OwnerParagraph == null)
            {
                return;
            }

            listFormat_0.CurrentListLevel.ParaStyleName = string_1;
            return;
        }

        if (!(paragraphFormat_.OwnerBase is ParagraphStyle))
        {
            return;
        }

        // Level 0 and below are not linked on this path.
        if (listFormat_0.ListLevelNumber <= 0)
        {
            return;
        }

        ListStyle listStyle_0 = FindListStyle(paragraphFormat_.OwnerBase as ParagraphStyle);

        if (listStyle_0 == null)
        {
            return;
        }

        // The level index must exist in the inherited list style. For example, ListLevelNumber 2
        // needs at least 3 levels; with fewer, nothing is set.
        if (listStyle_0.Levels.Count <= listFormat_0.ListLevelNumber)
        {
            return;
        }

        // Hyphens are removed from the style id before it is stored, so "Heading-1" becomes
        // "Heading1".
        string_1 = (paragraphFormat_.OwnerBase as ParagraphStyle).StyleId.Replace("-", string.Empty);
        listStyle_0.Levels[listFormat_0.ListLevelNumber].ParaStyleName = string_1;
    }

    /// <summary>
    /// Starts at the base style, not at the given style, and walks up the chain. It returns the
    /// first ancestor that has a current list style, or null when the chain ends without one.
    /// </summary>
    private ListStyle FindListStyle(ParagraphStyle paragraphStyle_0)
    {
        ParagraphStyle paragraphStyle = paragraphStyle_0.BaseStyle;

        while (paragraphStyle != null)
        {
            if (paragraphStyle.ListFormat.CurrentListStyle != null)
            {
                return paragraphStyle.ListFormat.CurrentListStyle;
            }
            paragraphStyle = paragraphStyle.BaseStyle;
        }

        return null;
    }

    /// <summary>
    /// Reads the list format element's children until the reader comes back to a node with the
    /// start element's local name. Read is used rather than Skip, so nested elements are visited as
    /// well. Each recognised element updates listFormat_0 in place.
    /// </summary>
    private void ReadListFormat(XmlReader xmlReader_0, ListFormat listFormat_0)
    {
        string levelText = null;
        int level = 0;
        string listId = null;
        string styleName = null;
        ListStyle listStyle = null;
        string baseName = null;
        string elementName;

        string localName = xmlReader_0.LocalName;
        xmlReader_0.Read();

        while (xmlReader_0.LocalName != localName)
        {
            if (xmlReader_0.NodeType == XmlNodeType.Element && (elementName = xmlReader_0.LocalName) != null)
            {
                if (elementName == "")
                {
                    levelText = xmlReader_0.GetAttribute("", namespaceUris[""]);
                    if (!string.IsNullOrEmpty(levelText))
                    {
                        // int.Parse here uses the current culture. Values above 8 are capped at 8,
                        // so 12 becomes 8, while negative values pass through unchanged.
                        level = int.Parse(levelText);
                        if (level > 8)
                        {
                            level = 8;
                        }
                        listFormat_0.ListLevelNumber = level;
                    }
                }
                else if (elementName == "")
                {
                    listId = xmlReader_0.GetAttribute("", namespaceUris[""]);
                    if (!string.IsNullOrEmpty(listId))
                    {
                        if (listId == "")
                        {
                            listFormat_0.IsEmptyList = true;
                        }
                        else if (ListStyleNameMap().ContainsKey(listId))
                        {
                            styleName = ListStyleNameMap()[listId];
                            listStyle = document.ListStyles.FindByName(styleName);

                            // If the found style has a base list style name that listStyleMap also
                            // knows, the mapped base name is resolved again. The result replaces
                            // styleName, so the base style is the one applied.
                            if (listStyleMap != null
                                && listStyle.BaseListStyleName != null
                                && listStyle.BaseListStyleName != string.Empty
                                && listStyleMap.ContainsKey(listStyle.BaseListStyleName))
                            {
                                baseName = listStyleMap[listStyle.BaseListStyleName];
                                if (ListStyleNameMap().ContainsKey(baseName))
                                {
                                    styleName = ListStyleNameMap()[baseName];
                                }
                            }

                            if (styleName != null)
                            {
                                listFormat_0.ApplyStyle(styleName);
                            }

                            // The LFO style name is looked up by the original list id, not by the
                            // resolved style name.
                            if (StyleMap().ContainsKey(listId))
                            {
                                listFormat_0.LFOStyleName = StyleMap()[listId];
                            }
                        }
                    }
                }
            }

            // Runs for every node, element or not, so the loop always moves forward.
            xmlReader_0.Read();
        }
    }

    #endregion
}
