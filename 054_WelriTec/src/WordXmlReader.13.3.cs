/*
 * Reads a numbering part from an XML reader by walking the root element's children and handing
 * each known child to one of three readers. One child kind is copied into its own stream for
 * ReadPicture, one builds a ListStyle, and one links list ids to style names and creates
 * ListOverrideEntry objects. These readers share state through dictionaries: ReadListStyle fills
 * FontNames, and ReadListOverrideId and ReadListOverride then fill ListStyleNames and StyleMap. A
 * style lookup therefore succeeds only when the list style element comes before the element that
 * refers to it. Each loop uses a flag to record whether the callee already moved the reader, and
 * calls Read only when it did not.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.IO;
using System.Xml;

/// <summary>
/// Imports list data from OpenXML package.
/// </summary>
internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// An empty element returns before any namespace is pushed. Otherwise the loop runs until the
    /// current local name equals the root's name again (its end tag) or the reader reaches EOF.
    /// </summary>
    private void ReadNumbering(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("뮁뮄뮇뮊뮍뮅뮄뮏뮐뮑뮒뮍뮏뮆", 10));
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != BookmarkStart.b("뱰밣뺯뱵븲땷뱹뱴땷벹뵺턻뱽뱾땽벿벸", 10))
        {
            throw new XmlException(BookmarkStart.b("떘땾밯뱵봽北", 10) + reader.LocalName);
        }

        string localName = reader.LocalName;
        // The namespace stays pushed for the whole child loop and is popped only after it.
        PushNamespace(reader, BookmarkStart.b("뱠뺩벯", 10));
        bool flag = false;
        reader.Read();
        SkipWhitespaceNodes(reader);

        while (reader.LocalName != localName && !reader.EOF)
        {
            flag = false;

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string text = reader.LocalName;

                if (text == BookmarkStart.b("땱밳땱븓뻷떹땱땯", 10))
                {
                    // Setting flag makes the loop skip its extra Read for this branch.
                    ReadPicture(CopyToReader(reader));
                    flag = true;
                }
                else if (text == BookmarkStart.b("뼷빯륮뺱육밹", 10))
                {
                    ReadListStyle(reader);
                }
                else if (text == BookmarkStart.b("끱določ꿹렱뤹꿷랾랶끵꿻", 10))
                {
                    // The return value decides whether the loop skips its extra Read after this
                    // child.
                    flag = ReadListOverrideId(reader);
                }

                if (!flag)
                {
                    reader.Read();
                }
            }

            SkipWhitespaceNodes(reader);
        }

        PopNamespace();
    }

    /// <summary>
    /// Rewinding to position 0 lets the new reader start at the captured node instead of at the end
    /// of the written data.
    /// </summary>
    private XmlReader CopyToReader(XmlReader reader)
    {
        MemoryStream memoryStream = CaptureNodeToStream(reader);
        memoryStream.Position = 0L;
        return XmlReaderFactory.Create(memoryStream);
    }

    /// <summary>
    /// Reads the list id attribute, then walks the children. One child kind links listId to a style
    /// name, and another is passed to ReadListOverride. The result is true when the reader stops on
    /// an element with a given name, which tells the caller not to call Read again.
    /// </summary>
    private bool ReadListOverrideId(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentException(BookmarkStart.b("뼩빰", 6));
        }

        if (reader.LocalName != BookmarkStart.b("뱰밣뺯뱵븲땷뱹뱴땷벹뵺턻뱽뱾땽벿벸", 6))
        {
            throw new XmlException(BookmarkStart.b("맭릷뤹꿷뭻벶", 6) + reader.LocalName);
        }

        if (reader.IsEmptyElement)
        {
            return false;
        }

        string localName = reader.LocalName;
        string listId = reader.GetAttribute(BookmarkStart.b("뾷뿤뼯밲", 6), attributeNames[BookmarkStart.b("뿷뿤뼯밲", 6)]);
        bool flag = false;
        reader.Read();
        SkipWhitespaceNodes(reader);

        while (reader.LocalName != localName && !reader.EOF)
        {
            flag = false;

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string text = reader.LocalName;

            if (text == BookmarkStart.b("맭릷뤹꿷뭻벶", 6))
            {
                string styleId = reader.GetAttribute(BookmarkStart.b("빡밬뱩배", 6), attributeNames[BookmarkStart.b("벡밬뱩배", 6)]);

                // Only the first mapping for a listId is kept. For example, if FontNames maps "3"
                // to N and "1" is unmapped, ListStyleNames gets "1"→N, and a later child for "1"
                // is ignored. A styleId that FontNames does not know is skipped.
                if (FontNames().ContainsKey(styleId) && !ListStyleNames().ContainsKey(listId))
                {
                    ListStyleNames().Add(listId, FontNames()[styleId]);
                }
            }
            else if (text == BookmarkStart.b("빨벫뼯", 6))
            {
                flag = ReadListOverride(reader, listId);
            }

            if (!flag)
            {
                reader.Read();
            }
        }

        return reader.LocalName == BookmarkStart.b("많뱵볠뻯뱱빠", 6) && reader.NodeType == XmlNodeType.Element;
    }

    /// <summary>
    /// An entry already registered for listId through StyleMap is reused. Otherwise a new one is
    /// built from int.Parse(listId), so a non-numeric id throws FormatException. The new entry gets
    /// a name made unique by a new Guid, is registered in StyleMap and the document, and is indexed
    /// by the current ListStyleNames count.
    /// </summary>
    private bool ReadListOverride(XmlReader reader, string listId)
    {
        if (reader == null)
        {
            throw new ArgumentException(BookmarkStart.b("беббЯЧ君", 7));
        }

        if (reader.LocalName != BookmarkStart.b("벺볤벫뱾", 7))
        {
            throw new XmlException(BookmarkStart.b("벺볤벫뱾", 7) + reader.LocalName);
        }

        if (reader.IsEmptyElement && reader.AttributeCount == 0)
        {
            return false;
        }

        ListOverrideEntry listOverride = null;

        if (StyleMap().ContainsKey(listId))
        {
            listOverride = document.ListOverrides.FindByName(StyleMap()[listId]);
        }
        else
        {
            listOverride = new ListOverrideEntry(document, int.Parse(listId));
            listOverride.Name = BookmarkStart.b("咳兏儯儦僽僺僿儷傌傉傇儿", 7) + Guid.NewGuid();
            StyleMap().Add(listId, listOverride.Name);
            document.ListOverrides.Add(listOverride);
            listOverride.SetIndex(ListStyleNames().Count);
        }

        // When the level attribute is missing this returns false, but the entry created above
        // stays registered with no levels.
        string attribute = reader.GetAttribute(BookmarkStart.b("倳倭倶", 7), attributeNames[BookmarkStart.b("偳倭倶", 7)]);

        if (attribute == null)
        {
            return false;
        }

        int levelNumber = int.Parse(attribute);
        OverrideLevelFormat overrideLevelFormat = new OverrideLevelFormat(document);
        // The level format is attached before its content is read, so it stays on the entry even
        // when the captured element has no children.
        listOverride.GetOverrideLevels().Add(levelNumber, overrideLevelFormat);
        // The captured element is parsed twice: HasContent parses it to check for children, and
        // then it is rewound and read again for the level override.
        MemoryStream memoryStream = CaptureNodeToStream(reader);

        if (HasContent(memoryStream))
        {
            memoryStream.Position = 0L;
            XmlReader xmlReader = XmlReaderFactory.Create(memoryStream);

            if (xmlReader.LocalName == BookmarkStart.b("걻", 7))
            {
                ReadLevelOverride(xmlReader, overrideLevelFormat);
            }
        }

        return true;
    }

    /// <summary>
    /// Loads the whole stream into an XmlDocument and returns true only when there is exactly one
    /// top-level node with at least one child. A self-closing element gives 0 children and so
    /// false. A leading declaration or comment makes the top-level count 2, which also gives false.
    /// </summary>
    private bool HasContent(MemoryStream A_0)
    {
        int count = 0;
        A_0.Position = 0L;
        XmlReader reader = XmlReaderFactory.Create(A_0);
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(reader);

        if (xmlDocument.ChildNodes.Count == 1 && xmlDocument.ChildNodes[0].ChildNodes.Count > 0)
        {
            count = xmlDocument.ChildNodes[0].ChildNodes.Count;
        }

        return count > 0;
    }

    /// <summary>
    /// Fills levelFormat from the children. For the first child kind, a non-empty attribute is
    /// parsed as an int into StartAt and sets OverrideStartAtValue, while a missing or empty value
    /// changes neither. The second kind sets OverrideFormatting and reads a level into
    /// OverrideListLevel.
    /// </summary>
    private void ReadLevelOverride(XmlReader reader, OverrideLevelFormat levelFormat)
    {
        if (reader.LocalName != BookmarkStart.b("ԫюючрї", 2))
        {
            throw new XmlException(BookmarkStart.b("УИЙЖНИЙКЙ", 2) + reader.LocalName);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string localName = reader.LocalName;
        bool flag = false;
        reader.Read();
        SkipWhitespaceNodes(reader);

        while (reader.LocalName != localName && !reader.EOF)
        {
            flag = false;

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string text = reader.LocalName;

                if (text == BookmarkStart.b("Õ", 2))
                {
                    string attribute = reader.GetAttribute(BookmarkStart.b("Ц", 2), attributeNames[BookmarkStart.b("Ц", 2)]);

                    if (!string.IsNullOrEmpty(attribute))
                    {
                        int startAt = int.Parse(attribute);
                        levelFormat.StartAt = startAt;
                        levelFormat.OverrideStartAtValue = true;
                    }
                }
                else if (text == BookmarkStart.b("бловотьєъ", 2))
                {
                    levelFormat.OverrideFormatting = true;
                    ReadListLevel(reader, levelFormat.OverrideListLevel);
                }

                if (!flag)
                {
                    reader.Read();
                }
            }

            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Skips to the first element and reads its id attribute. It then builds the style and adds it
    /// to the document before ApplyListType and GenerateListStyleName run. Only after that does it
    /// map the id to the generated name, because FontNames stores listStyle.Name and must receive
    /// the final value.
    /// </summary>
    private void ReadListStyle(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("셉셥셝셞셟셧셦셝셚셙셤셦셝셚셕", 17));
        }

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != BookmarkStart.b("㝤㝂㜴　㜽㝤㝏㜾", 17))
        {
            throw new XmlException(BookmarkStart.b("⼠⼀⻢⼺⼿⼧⻤⻼", 17) + reader.LocalName);
        }

        string attribute = reader.GetAttribute(BookmarkStart.b("女", 17), attributeNames[BookmarkStart.b("女", 17)]);
        ListStyle listStyle = new ListStyle(document);
        ReadListStyleProperties(reader, listStyle);
        document.ListStyles.Add(listStyle);
        ApplyListType(listStyle);
        GenerateListStyleName(listStyle);
        // IsSimple is true only when exactly one level was read; a style with nine levels gets
        // false.
        listStyle.IsSimple = listStyle.Levels != null && listStyle.Levels.Count == 1;
        FontNames().Add(attribute, listStyle.Name);
    }

    /// <summary>
    /// Copies child data into listStyle. IsHybrid is set only when the attribute equals one
    /// specific value, and it is never reset to false. The base list style name and the style link
    /// come straight from attributes and may be null.
    /// </summary>
    private void ReadListStyleProperties(XmlReader reader, ListStyle listStyle)
    {
        if (listStyle == null)
        {
            throw new ArgumentException(BookmarkStart.b("瓰", 5));
        }

        if (reader.LocalName != BookmarkStart.b("琝璐也璐琈璘琝璘", 5))
        {
            throw new XmlException(BookmarkStart.b("癭瘱瘲瘬瘰瘬癓癮癯癰瘬癮癭", 5) + reader.LocalName);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string localName = reader.LocalName;
        bool flag = false;
        reader.Read();
        SkipWhitespaceNodes(reader);

        while (reader.LocalName != localName && !reader.EOF)
        {
            flag = false;

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string text = reader.LocalName;

                if (text == BookmarkStart.b("瘡瘞眡瘔瘙眝眣瘜瘝登", 5))
                {
                    if (reader.GetAttribute(BookmarkStart.b("灱灤炴煍爭灳灰", 5), attributeNames[BookmarkStart.b("灱灤炴煍爭灳灰", 5)]) == BookmarkStart.b("灱灤炴煍", 5))
                    {
                        listStyle.IsHybrid = true;
                    }
                }
                else if (text == BookmarkStart.b("畜疂畴瑯瑱瑭畹畷", 5))
                {
                    listStyle.BaseListStyleName = reader.GetAttribute(BookmarkStart.b("癰", 5), attributeNames[BookmarkStart.b("癰", 5)]);
                }
                else if (text == BookmarkStart.b("瘰瘬瘡盡瘉盢盯", 5))
                {
                    listStyle.StyleLink = reader.GetAttribute(BookmarkStart.b("疿", 5), attributeNames[BookmarkStart.b("疿", 5)]);
                }
                else if (text == BookmarkStart.b("琞璛琒璕琋瑜釸琮璅璑", 5))
                {
                    // Each level is appended in document order before it is read, so a level's
                    // position in Levels follows its position in the XML.
                    ListLevel listLevel = new ListLevel(listStyle);
                    listStyle.Levels.AddLevel(listLevel);
                    ReadListLevel(reader, listLevel);
                }

                if (!flag)
                {
                    reader.Read();
                }
            }

            SkipWhitespaceNodes(reader);
        }
    }
}
