/*
 * Reads Word XML metadata and list settings into the document model. The two property readers
 * check the root element and push a namespace scope. They map each child element name to a case
 * number through a lookup table built on first use, write the parsed text into the document's
 * built-in properties, and then pop the scope. ReadParagraphListFormat finds the list format of
 * the paragraph or style that owns a paragraph format, has ReadListFormat fill it, and records the
 * list level as a sprm. For paragraph styles it also links a list level back to the style name,
 * with ResolveListStyle supplying an inherited list style when needed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Spire.CompoundFile.Doc.Native;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Xml;

internal partial class WordXmlParser : IDisposable
{
    /// <summary>
    /// Read the document's common properties.
    /// </summary>
    /// <param name="reader">The XML Reader object.</param>
    private void ReadCoreProperties(XmlReader reader)
    {
        // Rejects a null reader up front, so the failure carries the parameter name instead of
        // surfacing as a null dereference further in.
        if (reader == null)
            throw new ArgumentNullException(ColumnCollection.b("", 2));

        // Steps past the XML declaration, whitespace and comments so the checks below see the root
        // element.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        // The root must be the expected container; any other element stops the read with an
        // XmlException whose message ends with the name found.
        if (reader.LocalName != ColumnCollection.b("", 2))
        {
            throw new XmlException(ColumnCollection.b("", 2) + reader.LocalName);
        }
        // An empty root has no properties; returning before PushNamespace keeps the push and the
        // PopNamespace at the end paired.
        if (reader.IsEmptyElement)
            return;

        // Saved so the loop stops when the reader comes back to this name, which is the root's
        // closing tag.
        string docPropertiesName = reader.LocalName;
        PushNamespace(reader, ColumnCollection.b("", 2));
        BuiltinDocumentProperties builtinDocumentProperties;

        builtinDocumentProperties = document.BuiltinDocumentProperties;
        reader.Read();
        // Moves past any non-element nodes after the opening tag before the loop starts.
        SkipToElement(reader);
        // The EOF test also ends the loop when the part has no closing root tag.
        while (!(reader.LocalName == docPropertiesName) && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string qualifiedName = reader.LocalName;
                if (qualifiedName == null)
                {
                    reader.Skip();
                    continue;
                }
                // The name-to-case table is built once and kept in LookupTables for later reads;
                // Add throws on a duplicate key, so the eleven names must be distinct.
                if (LookupTables.CorePropertyIndices == null)
                {
                    Dictionary<string, int> indices = new Dictionary<string, int>(11);
                    indices.Add(ColumnCollection.b("", 2), 0);
                    indices.Add(ColumnCollection.b("", 2), 1);
                    indices.Add(ColumnCollection.b("", 2), 2);
                    indices.Add(ColumnCollection.b("", 2), 3);
                    indices.Add(ColumnCollection.b("", 2), 4);
                    indices.Add(ColumnCollection.b("", 2), 5);
                    indices.Add(ColumnCollection.b("", 2), 6);
                    indices.Add(ColumnCollection.b("", 2), 7);
                    indices.Add(ColumnCollection.b("", 2), 8);
                    indices.Add(ColumnCollection.b("", 2), 9);
                    indices.Add(ColumnCollection.b("", 2), 10);
                    LookupTables.CorePropertyIndices = indices;
                }
                // Elements whose names are not in the table are skipped whole, children included.
                if (!LookupTables.CorePropertyIndices.TryGetValue(qualifiedName, out int i))
                {
                    reader.Skip();
                    continue;
                }
                // The three date cases use DateTime.Parse, which follows the current culture and
                // throws FormatException on text it cannot read, ending the whole property read.
                switch (i)
                {
                    case 0:
                        builtinDocumentProperties.Category = ReadElementText3(reader);
                        break;

                    case 1:
                        builtinDocumentProperties.CreateDate = System.DateTime.Parse(ReadElementText3(reader));
                        break;

                    case 2:
                        builtinDocumentProperties.Author = ReadElementText3(reader);
                        break;

                    case 3:
                        builtinDocumentProperties.Comments = ReadElementText3(reader);
                        break;

                    case 4:
                        builtinDocumentProperties.Keywords = ReadElementText3(reader);
                        break;

                    case 5:
                        builtinDocumentProperties.LastAuthor = ReadElementText3(reader);
                        break;

                    case 6:
                        builtinDocumentProperties.LastPrinted = System.DateTime.Parse(ReadElementText3(reader));
                        break;

                    case 7:
                        builtinDocumentProperties.LastSaveDate = System.DateTime.Parse(ReadElementText3(reader));
                        break;

                    case 8:
                        builtinDocumentProperties.Subject = ReadElementText3(reader);
                        break;

                    case 9:
                        builtinDocumentProperties.Title = ReadElementText3(reader);
                        break;

                    case 10:
                        builtinDocumentProperties.RevisionNumber = ReadElementText3(reader);
                        break;
                    default:
                        reader.Skip();
                        break;
                }

                // Returns to the loop test with no extra Read, so moving past the element is left
                // to the case that handled it.
                continue;

            }
            else
                reader.Skip();
        }
        // Closes the namespace scope opened by PushNamespace above.
        PopNamespace();

    }

    /// <summary>
    /// Read the document's extended  properties.
    /// </summary>
    /// <param name="reader">The XML Reader object.</param>
    private void ReadExtendedProperties(XmlReader reader)
    {
        // Same guards as ReadCoreProperties: a null reader, a wrong root name, and an empty root
        // that returns before the namespace push.
        if (reader == null)
            throw new ArgumentNullException(ColumnCollection.b("", 3));

        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != ColumnCollection.b("", 3))
        {
            throw new XmlException(ColumnCollection.b("", 3) + reader.LocalName);
        }

        if (reader.IsEmptyElement)
            return;

        string extendedDocPropertiesName = reader.LocalName;
        PushNamespace(reader, ColumnCollection.b("", 3));
        BuiltinDocumentProperties builtinDocumentPropertyCollection;

        builtinDocumentPropertyCollection = document.BuiltinDocumentProperties;

        // Unlike the core reader there is no SkipToElement here; leading non-element nodes are
        // passed over by the Skip in the else branch.
        reader.Read();
        while (!(reader.LocalName == extendedDocPropertiesName) && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string qualifiedName = reader.LocalName;
                if (qualifiedName == null)
                {
                    reader.Skip();
                    continue;
                }
                // Built once like the core table, here with twelve names that must be distinct for
                // Add to succeed.
                if (LookupTables.ExtendedPropertyIndices == null)
                {
                    Dictionary<string, int> indices = new Dictionary<string, int>(12);
                    indices.Add(ColumnCollection.b("", 3), 0);
                    indices.Add(ColumnCollection.b("", 3), 1);
                    indices.Add(ColumnCollection.b("", 3), 2);
                    indices.Add(ColumnCollection.b("", 3), 3);
                    indices.Add(ColumnCollection.b("", 3), 4);
                    indices.Add(ColumnCollection.b("", 3), 5);
                    indices.Add(ColumnCollection.b("", 3), 6);
                    indices.Add(ColumnCollection.b("", 3), 7);
                    indices.Add(ColumnCollection.b("", 3), 8);
                    indices.Add(ColumnCollection.b("", 3), 9);
                    indices.Add(ColumnCollection.b("", 3), 10);
                    indices.Add(ColumnCollection.b("", 3), 11);
                    LookupTables.ExtendedPropertyIndices = indices;
                }
                if (!LookupTables.ExtendedPropertyIndices.TryGetValue(qualifiedName, out int i))
                {
                    reader.Skip();
                    continue;
                }
                switch (i)
                {
                    case 0:
                        builtinDocumentPropertyCollection.Template = ReadElementText3(reader);
                        break;
                    case 1:
                        // A substring is removed and the rest is parsed with XmlConvert.ToSingle,
                        // which uses the invariant XML number format, then rounded to whole
                        // minutes: "12.6" becomes 13 minutes, while a midpoint such as "2.5"
                        // rounds to even and gives 2.
                        string totalTime = ReadElementText3(reader).Replace(ColumnCollection.b("", 3), string.Empty);
                        builtinDocumentPropertyCollection.TotalEditingTime = TimeSpan.FromMinutes(Math.Round(XmlConvert.ToSingle(totalTime)));
                        break;
                    case 2:
                        // Pages, words and characters go through SetInteger with summary property
                        // ids after a cast to SummaryDocumentProperties; the invariant parse
                        // allows surrounding whitespace and a leading sign, and text beyond Int32
                        // range throws OverflowException.
                        string pagesStr = ReadElementText3(reader);
                        ((SummaryDocumentProperties)builtinDocumentPropertyCollection)
                        .SetInteger(PIDSI.Pagecount, Int32.Parse(pagesStr, NumberStyles.Integer, CultureInfo.InvariantCulture));
                        break;
                    case 3:
                        string wordsStr = ReadElementText3(reader);
                        ((SummaryDocumentProperties)builtinDocumentPropertyCollection)
                        .SetInteger(PIDSI.Wordcount, Int32.Parse(wordsStr, NumberStyles.Integer, CultureInfo.InvariantCulture));
                        break;
                    case 4:
                        string charStr = ReadElementText3(reader);
                        ((SummaryDocumentProperties)builtinDocumentPropertyCollection)
                        .SetInteger(PIDSI.Charcount, Int32.Parse(charStr, NumberStyles.Integer, CultureInfo.InvariantCulture));
                        break;
                    case 5:
                        string charWithSpace = ReadElementText3(reader);
                        // Stored directly on the property object, parsed the same way as the
                        // counts above.
                        builtinDocumentPropertyCollection.CharCountWithSpace = Int32.Parse(charWithSpace, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        break;

                    case 6:
                        builtinDocumentPropertyCollection.ApplicationName = ReadElementText3(reader);
                        break;

                    case 7:
                        // The security value is parsed as an invariant integer and kept as a plain
                        // int.
                        string docSecurity = ReadElementText3(reader);
                        builtinDocumentPropertyCollection.DocSecurity = Int32.Parse(docSecurity, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        break;
                    case 8:
                        string linesStr = ReadElementText3(reader);

                        // Line and paragraph counts use PIDDSI ids and call SetInteger directly,
                        // without the cast the summary counts use.
                        builtinDocumentPropertyCollection.SetInteger(PIDDSI.LineCount, Int32.Parse(linesStr, NumberStyles.Integer, CultureInfo.InvariantCulture));
                        break;
                    case 9:
                        string parStr = ReadElementText3(reader);
                        builtinDocumentPropertyCollection
                        .SetInteger(PIDDSI.ParCount, Int32.Parse(parStr, NumberStyles.Integer, CultureInfo.InvariantCulture));
                        break;

                    case 10:
                        builtinDocumentPropertyCollection.Company = ReadElementText3(reader);
                        break;

                    case 11:
                        builtinDocumentPropertyCollection.Manager = ReadElementText3(reader);
                        break;
                    default:
                        reader.Skip();
                        break;

                }

                continue;

            }
            else
            {
                // Non-element nodes such as whitespace are skipped one at a time until the closing
                // root tag is reached.
                reader.Skip();
                continue;
            }
        }
        PopNamespace();

    }

    /// <summary>
    /// format is cast with as, so it must be a ParagraphFormat; the method returns early when that
    /// format has no owner.
    /// </summary>
    private void ReadParagraphListFormat(XmlReader reader, FormatBase format)
    {
        var paraFormat = format as WelriTec.Formatting.ParagraphFormat;
        bool isSetListInParaStyle = false;
        WelriTec.Formatting.ListFormat listFormat = null;
        if (paraFormat.OwnerBase == null) return;

        // The owner decides where the list format comes from; only a ParagraphStyle owner sets the
        // flag that enables the style linking further down.
        if ((paraFormat.OwnerBase as Paragraph) != null)
            listFormat = (paraFormat.OwnerBase as Paragraph).ListFormat;
        else if ((paraFormat.OwnerBase as ParagraphStyle) != null)
        {
            listFormat = (paraFormat.OwnerBase as ParagraphStyle).ListFormat;
            isSetListInParaStyle = true;
        }
        else if ((paraFormat.OwnerBase as CharacterStyle2) != null)
        {
            listFormat = (paraFormat.OwnerBase as CharacterStyle2).GetListFormat();
        }

        // The list format is filled from the reader before its level number is read out for the
        // sprm.
        ReadListFormat(reader, listFormat);
        // A new sprm with code 9738 is added on every call; its value is set only when a level was
        // read, since -1 stands for no level.
        SprmEntry parser = new SprmEntry(9738);

        if (listFormat.ListLevelNumber != -1)
            parser.SetIntValue(listFormat.ListLevelNumber);

        // The sprm collection is created on first use.
        if (paraFormat.Sprms == null)
        {
            paraFormat.Sprms = new SprmCollection();
        }
        paraFormat.Sprms.Add(parser);

        // Paragraph and character style owners stop here; only paragraph styles go on.
        if (!isSetListInParaStyle)
            return;

        string ParaStyleName = null;
        // With a current level, the style id is kept only if it is one of the StyleNameIds keys
        // and is otherwise null; it is written to the level only when the list format has an
        // owning paragraph, and the method ends either way.
        if (listFormat.CurrentListLevel != null)
        {
            var styleName = (paraFormat.OwnerBase as ParagraphStyle).StyleId;
            foreach (string styleNameId in StyleNameIds().Keys)
            {
                if (styleNameId.Equals(styleName))
                {
                    ParaStyleName = styleName; break;
                }
            }
            if (listFormat.OwnerParagraph != null)
                listFormat.CurrentListLevel.ParaStyleName = ParaStyleName;
            return;
        }

        // Otherwise, for levels above zero, the list style comes from the nearest base style that
        // has one, and that level must exist: level 3 needs at least four levels. The style id,
        // with a substring removed, becomes that level's paragraph style name.
        if ((paraFormat.OwnerBase as ParagraphStyle) != null && listFormat.ListLevelNumber > 0)
        {
            ListStyle style = ResolveListStyle(paraFormat.OwnerBase as ParagraphStyle);
            if (style != null && style.Levels.Count > listFormat.ListLevelNumber)
            {
                string tmpString = ((ParagraphStyle)(paraFormat.OwnerBase)).StyleId.Replace(ColumnCollection.b("", 1), string.Empty);
                style.Levels[listFormat.ListLevelNumber].ParaStyleName = tmpString;
            }
        }
    }

    /// <summary>
    /// Walks BaseStyle starting at the parent of ps, not ps itself, and returns the first
    /// CurrentListStyle found: ps, then A with none, then B with list L gives L. It returns null
    /// when the chain ends without one.
    /// </summary>
    private ListStyle ResolveListStyle(ParagraphStyle ps)
    {
        ParagraphStyle baseStyle = ps.BaseStyle;
        while (baseStyle != null)
        {
            if (baseStyle.ListFormat.CurrentListStyle != null)
                return baseStyle.ListFormat.CurrentListStyle;
            else
                baseStyle = baseStyle.BaseStyle;
        }

        return null;
    }

    /// <summary>
    /// Reads nodes one at a time until one has the same local name as the starting element, its
    /// closing tag, so nested elements are visited instead of skipped.
    /// </summary>
    private void ReadListFormat(XmlReader reader, WelriTec.Formatting.ListFormat listFormat)
    {
        string listFormatName = reader.LocalName;
        reader.Read();
        while (reader.LocalName != listFormatName)
        {
            string elementName;
            if (reader.NodeType == XmlNodeType.Element && (elementName = reader.LocalName) != null)
            {
                if (elementName == ColumnCollection.b("", 18))
                {
                    // The two-argument GetAttribute takes a local name and a namespace URI; the
                    // URI comes from attributeDefaults.
                    string levelValue = reader.GetAttribute(ColumnCollection.b("", 18), attributeDefaults[ColumnCollection.b("", 18)]);
                    if (!string.IsNullOrEmpty(levelValue))
                    {
                        // int.Parse uses the current culture; values above 8 are clamped to 8, so
                        // "11" gives 8, while smaller values, negatives included, are kept as
                        // parsed.
                        int levelNumber = int.Parse(levelValue);
                        if (levelNumber > 8)
                            levelNumber = 8;
                        listFormat.ListLevelNumber = levelNumber;
                    }
                }
                else if (elementName == ColumnCollection.b("", 18))
                {
                    string listId = reader.GetAttribute(ColumnCollection.b("", 18), attributeDefaults[ColumnCollection.b("", 18)]);
                    if (!string.IsNullOrEmpty(listId))
                    {
                        // One particular id value marks the list as empty instead of applying a
                        // style.
                        if (listId == ColumnCollection.b("", 18))
                        {
                            listFormat.IsEmptyList = true;
                        }
                        else if (ListStyleNames().ContainsKey(listId))
                        {
                            string styleName = ListStyleNames()[listId];
                            ListStyle listStyle = document.ListStyles.FindByName(styleName);
                            // If the style found names a base list style with a registered id, and
                            // that id also maps to a name, the base name is applied instead: id to
                            // style S, S based on B, B to id 7, and 7 to B's name, so B is
                            // applied.
                            if (ListStyleIds != null
                                && listStyle.BaseListStyleName != null
                                && listStyle.BaseListStyleName != string.Empty
                                && ListStyleIds.ContainsKey(listStyle.BaseListStyleName))
                            {
                                string baseListId = ListStyleIds[listStyle.BaseListStyleName];
                                if (ListStyleNames().ContainsKey(baseListId))
                                    styleName = ListStyleNames()[baseListId];
                            }
                            if (styleName != null)
                                listFormat.ApplyStyle(styleName);
                            // Aliases supply the LFO style name for this id when it has an entry.
                            if (Aliases().ContainsKey(listId))
                                listFormat.LFOStyleName = Aliases()[listId];
                        }
                    }
                }
            }
            // Advances exactly one node per pass, whether or not the node was handled above.
            reader.Read();
        }
    }
}
