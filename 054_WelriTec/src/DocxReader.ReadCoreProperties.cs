/*
 * Reads the core and extended property parts of a DOCX package into the document's built-in
 * properties, and reads a paragraph's list numbering settings into the right list format. Both
 * property readers follow one pattern: move to the root element, check its name, open a namespace
 * scope, dispatch each child through a name-to-index table built once in LookupTables, and close
 * the scope at the end tag. For lists, ReadParagraphListFormat picks the target ListFormat from
 * the format's owner and ReadListFormat parses its children. For styles, ParaStyleName is then set
 * on a list level, using ResolveInheritedListStyle when the style has no current level.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
    private void ReadCoreProperties(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // Skips the XML declaration, comments and whitespace before the root, so the name check
        // below sees the first element.
        while ((reader.NodeType != XmlNodeType.Element))
        {
            reader.Read();
        }
        if ((reader.LocalName != "coreProperties"))
        {
            throw new XmlException("Unexpected element: " + reader.LocalName);
        }
        // An empty root returns before EnterNamespace, so no PopNamespace is owed on this path.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The root's local name marks the end of the loop: the reader stops when it reaches the
        // matching end tag, or at EOF for a truncated part.
        string text = reader.LocalName;
        EnterNamespace(reader, "");
        BuiltinDocumentProperties buildInProperties = document.BuiltinDocumentProperties;
        reader.Read();
        SkipWhitespace(reader);
        // Each pass must move the reader forward, either by Skip or by ReadElementText3; otherwise
        // the loop would see the same element again.
        while ((text != reader.LocalName) && (false == reader.EOF))
        {
            if ((reader.NodeType != XmlNodeType.Element))
            {
                reader.Skip();
                continue;
            }
            int num;
            string LocalName = reader.LocalName;
            if ((LocalName == null))
            {
                reader.Skip();
                continue;
            }
            // The table is built on the first call and kept in the shared LookupTables, so later
            // documents reuse it; its indices must stay in step with the switch cases below.
            if ((null == LookupTables.CorePropertyMap))
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
                dictionary.Add("title", 0);
                dictionary.Add("subject", 1);
                dictionary.Add("creator", 2);
                dictionary.Add("keywords", 3);
                dictionary.Add("description", 4);
                dictionary.Add("lastModifiedBy", 5);
                dictionary.Add("category", 6);
                dictionary.Add("created", 7);
                dictionary.Add("lastPrinted", 8);
                dictionary.Add("modified", 9);
                dictionary.Add("revision", 10);
                LookupTables.CorePropertyMap = dictionary;
            }
            // Names not in the table are skipped whole, so unknown or extension elements in the
            // part are ignored.
            if (!(LookupTables.CorePropertyMap.TryGetValue(LocalName, out num)))
            {
                reader.Skip();
                continue;
            }
            // Each case reads the element's text and stores it on one built-in property; cases 1,
            // 6 and 7 parse the text with DateTime.Parse in the current culture, so a malformed
            // date throws.
            switch (num)
            {
                case 0:
                    buildInProperties.Category = ReadElementText3(reader);
                    break;
                case 1:
                    buildInProperties.CreateDate = DateTime.Parse(ReadElementText3(reader));
                    break;
                case 2:
                    buildInProperties.Author = ReadElementText3(reader);
                    break;
                case 3:
                    buildInProperties.Comments = ReadElementText3(reader);
                    break;
                case 4:
                    buildInProperties.Keywords = ReadElementText3(reader);
                    break;
                case 5:
                    buildInProperties.LastAuthor = ReadElementText3(reader);
                    break;
                case 6:
                    buildInProperties.LastPrinted = DateTime.Parse(ReadElementText3(reader));
                    break;
                case 7:
                    buildInProperties.LastSaveDate = DateTime.Parse(ReadElementText3(reader));
                    break;
                case 8:
                    buildInProperties.Subject = ReadElementText3(reader);
                    break;
                case 9:
                    buildInProperties.Title = ReadElementText3(reader);
                    break;
                case 10:
                    buildInProperties.RevisionNumber = ReadElementText3(reader);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // Closes the scope opened by EnterNamespace; it is reached only on the non-empty path.
        PopNamespace();
    }
    private void ReadExtendedProperties(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        while ((reader.NodeType != XmlNodeType.Element))
        {
            reader.Read();
        }
        if ((reader.LocalName != "Properties"))
        {
            throw new XmlException("Unexpected element: " + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string text = reader.LocalName;
        EnterNamespace(reader, "");
        BuiltinDocumentProperties builtinProperties = document.BuiltinDocumentProperties;
        // No SkipWhitespace here: whitespace nodes are not elements, so the first branch in the
        // loop skips them.
        reader.Read();
        while ((text != reader.LocalName) && (false == reader.EOF))
        {
            if ((reader.NodeType != XmlNodeType.Element))
            {
                reader.Skip();
                continue;
            }
            string variant = null;
            int num;
            string LocalName = reader.LocalName;
            if ((LocalName == null))
            {
                reader.Skip();
                continue;
            }
            // Same lazily built shared table pattern as the core reader, with its own twelve
            // names.
            if ((null == LookupTables.ExtendedPropertyMap))
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
                dictionary.Add("Template", 0);
                dictionary.Add("Manager", 1);
                dictionary.Add("Company", 2);
                dictionary.Add("Pages", 3);
                dictionary.Add("Words", 4);
                dictionary.Add("Characters", 5);
                dictionary.Add("Lines", 6);
                dictionary.Add("Paragraphs", 7);
                dictionary.Add("CharactersWithSpaces", 8);
                dictionary.Add("TotalTime", 9);
                dictionary.Add("Application", 10);
                dictionary.Add("DocSecurity", 11);
                LookupTables.ExtendedPropertyMap = dictionary;
            }
            if (!(LookupTables.ExtendedPropertyMap.TryGetValue(LocalName, out num)))
            {
                reader.Skip();
                continue;
            }
            switch (num)
            {
                case 0:
                    builtinProperties.Template = ReadElementText3(reader);
                    break;
                case 1:
                    // Commas are stripped before XmlConvert.ToSingle, and the value is rounded to
                    // whole minutes: "1,234.6" becomes "1234.6", which is 1234.6, which gives 1235
                    // minutes.
                    variant = ReadElementText3(reader).Replace(",", string.Empty);
                    builtinProperties.TotalEditingTime = TimeSpan.FromMinutes(Math.Round(XmlConvert.ToSingle(variant)));
                    break;
                case 2:
                    variant = ReadElementText3(reader);
                    // The integer cases parse with the invariant culture and NumberStyles.Integer,
                    // which allows surrounding whitespace and a leading sign but no group
                    // separators, so "1,200" throws FormatException.
                    builtinProperties.ParagraphCount = int.Parse(variant, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;
                case 3:
                    variant = ReadElementText3(reader);
                    builtinProperties.CharCount = int.Parse(variant, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;
                case 4:
                    variant = ReadElementText3(reader);
                    builtinProperties.LinesCount = int.Parse(variant, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;
                case 5:
                    variant = ReadElementText3(reader);
                    builtinProperties.CharCountWithSpace = int.Parse(variant, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;
                case 6:
                    builtinProperties.ApplicationName = ReadElementText3(reader);
                    break;
                case 7:
                    variant = ReadElementText3(reader);
                    builtinProperties.DocSecurity = int.Parse(variant, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;
                case 8:
                    variant = ReadElementText3(reader);
                    builtinProperties.PageCount = int.Parse(variant, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;
                case 9:
                    variant = ReadElementText3(reader);
                    builtinProperties.WordCount = int.Parse(variant, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;
                case 10:
                    builtinProperties.Company = ReadElementText3(reader);
                    break;
                case 11:
                    builtinProperties.Manager = ReadElementText3(reader);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        PopNamespace();
    }
    private void ReadParagraphListFormat(XmlReader reader, FormatBase format)
    {
        ParagraphFormat paragraphFormat = format as ParagraphFormat;
        // Only formats that belong to a paragraph, a paragraph style or a table style definition
        // get a list format; an ownerless format reads nothing.
        if ((paragraphFormat.OwnerBase == null))
        {
            return;
        }
        bool isStyleFormat = false;
        ListFormat listFormat = null;
        if ((paragraphFormat.OwnerBase is Paragraph))
        {
            // When the paragraph's format is a tracked change, the list settings are read into the
            // revision's format, not the current one.
            listFormat = (paragraphFormat.OwnerBase as Paragraph).Format.IsChangedFormat ? ((paragraphFormat.OwnerBase as Paragraph).ListFormat.FormatRevision.GetFormat() as ListFormat) : ((paragraphFormat.OwnerBase as Paragraph).ListFormat);
        }
        else if ((paragraphFormat.OwnerBase is ParagraphStyle))
        {
            if ((paragraphFormat.OwnerBase as ParagraphStyle).ParagraphFormat.IsChangedFormat)
            {
                listFormat = (paragraphFormat.OwnerBase as ParagraphStyle).ListFormat.FormatRevision.GetFormat() as ListFormat;
            }
            else
            {
                listFormat = (paragraphFormat.OwnerBase as ParagraphStyle).ListFormat;
            }
            isStyleFormat = true;
        }
        else if ((paragraphFormat.OwnerBase is TableStyleDefinition))
        {
            // Table style definitions are not marked as style formats, so the ParaStyleName work
            // below runs only for paragraph styles.
            listFormat = (paragraphFormat.OwnerBase as TableStyleDefinition).ListFormat();
        }
        ReadListFormat(reader, listFormat, paragraphFormat);
        if (!isStyleFormat)
        {
            return;
        }
        string text2 = null;
        // When a current list level exists, the style id is used as the level's ParaStyleName only
        // if it is a key in StyleNameIds; otherwise null is assigned. Either way it is assigned
        // only when OwnerParagraph is set.
        if ((listFormat.CurrentListLevel != null))
        {
            string styleId = (paragraphFormat.OwnerBase as ParagraphStyle).StyleId;
            foreach (string current in StyleNameIds.Keys)
            {
                if ((current.Equals(styleId)))
                {
                    text2 = styleId;
                    break;
                }
            }
            if ((listFormat.OwnerParagraph != null))
            {
                listFormat.CurrentListLevel.ParaStyleName = text2;
            }
            return;
        }
        // With no current level, only a positive level number leads to a lookup in the inherited
        // list style.
        if ((listFormat.ListLevelNumber <= 0))
        {
            return;
        }
        ListStyle listStyle = ResolveInheritedListStyle(paragraphFormat.OwnerBase as ParagraphStyle);
        if ((listStyle != null))
        {
            // The level index must exist in the inherited style: for ListLevelNumber 2,
            // Levels.Count must be at least 3.
            if ((listStyle.Levels.Count > listFormat.ListLevelNumber))
            {
                // Every _x0023_ sequence is removed from the style id before it is stored as the
                // level's ParaStyleName.
                text2 = (paragraphFormat.OwnerBase as ParagraphStyle).StyleId.Replace("_x0023_", string.Empty);
                listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = text2;
            }
        }
    }
    private ListStyle ResolveInheritedListStyle(ParagraphStyle style)
    {
        // The search starts at the base style, not the style itself, and returns the list style of
        // the nearest ancestor that has one; it returns null when no ancestor does.
        ParagraphStyle paragraphStyle = style.BaseStyle;
        while ((null != paragraphStyle))
        {
            if ((null != paragraphStyle.ListFormat.CurrentListStyle))
            {
                return paragraphStyle.ListFormat.CurrentListStyle;
            }
            paragraphStyle = paragraphStyle.BaseStyle;
        }
        return null;
    }
    /// <summary>
    /// Reads the children of the current list element until the reader returns to an element of the
    /// same local name, which is expected to be its end tag.
    /// </summary>
    private void ReadListFormat(XmlReader reader, ListFormat listFormat, ParagraphFormat paragraphFormat)
    {
        string LocalName = reader.LocalName;
        reader.Read();
        while ((reader.LocalName != LocalName))
        {
            if ((reader.NodeType != XmlNodeType.Element || reader.LocalName == null))
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name == "ilvl")
            {
                string text = reader.GetAttribute("val", namespaceUris["val"]);
                if (!string.IsNullOrEmpty(text))
                {
                    int level = int.Parse(text);
                    // Levels above 8 are clamped, so "12" is stored as 8 both in the paragraph
                    // attribute and in ListLevelNumber.
                    if (level > 8)
                    {
                        level = 8;
                    }
                    paragraphFormat.SetAttr(1110, (byte)level);
                    listFormat.ListLevelNumber = level;
                }
            }
            else if (name == "ilfo")
            {
                string text2 = reader.GetAttribute("val", namespaceUris["val"]);
                if (!string.IsNullOrEmpty(text2))
                {
                    paragraphFormat.SetAttr(1120, int.Parse(text2));
                    // A list instance of "0" marks the list as empty and applies no style; the
                    // number is still stored in the paragraph attribute above.
                    if (text2 == "0")
                    {
                        listFormat.IsEmptyList = true;
                    }
                    else if (ListStyleNames.ContainsKey(text2))
                    {
                        string text3 = ListStyleNames[text2];
                        ListStyle listStyle = document.ListStyles.FindByName(text3);
                        // If the found style names a base list style, and listStyleMap maps that
                        // name to an id that ListStyleNames knows, the style named by that id is
                        // applied instead.
                        if (listStyleMap != null && listStyle.BaseListStyleName != null && listStyle.BaseListStyleName != string.Empty)
                        {
                            if (listStyleMap.ContainsKey(listStyle.BaseListStyleName))
                            {
                                string text5 = listStyleMap[listStyle.BaseListStyleName];
                                if (ListStyleNames.ContainsKey(text5))
                                {
                                    text3 = ListStyleNames[text5];
                                }
                            }
                        }
                        if (text3 != null)
                        {
                            listFormat.ApplyStyle(text3);
                        }
                        // ImageIdMap is looked up with the same instance id to set the LFO style
                        // name on the list format.
                        if (ImageIdMap.ContainsKey(text2))
                        {
                            listFormat.LFOStyleName = ImageIdMap[text2];
                        }
                    }
                }
            }
            // Every node, element or not, advances by one Read, so unknown children and their
            // contents are stepped through rather than skipped whole.
            reader.Read();
        }
    }
}
