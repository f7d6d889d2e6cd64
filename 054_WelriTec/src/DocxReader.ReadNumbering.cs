internal partial class DocxReader : System.IDisposable {
    private void ReadNumbering(System.Xml.XmlReader reader) {
        if (reader == null) {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 8));
        }
        // An empty root element has no children, so the method returns without pushing a namespace
        // and without registering any list data.
        if (reader.IsEmptyElement) {
            return;
        }
        // Moves past any leading non-element nodes, such as a declaration or whitespace, so that
        // the name check runs against the first element.
        while (reader.NodeType != System.Xml.XmlNodeType.Element) {
            reader.Read();
        }
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 8)) {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 8) + reader.LocalName);
        }
        // The root's local name ends the loop below when the reader reaches it again. A nested
        // element with the same local name would also end the loop.
        string level = reader.LocalName;
        // The namespace pushed here stays in effect for every child reader called in the loop.
        // PopNamespace at the end undoes it, so the two calls must stay paired.
        PushNamespace(reader, WelriTec.BookmarkStart.b("", 8));
        // isRead tells the loop whether a child reader has already moved the reader on. When it is
        // false, a single Read steps past the current node.
        bool isRead = false;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != level && !reader.EOF) {
            isRead = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", 8)) {
                // The element is read through a separate reader over a buffered copy. isRead is
                // then set, so the loop does not call Read here and leaves the position after this
                // element to CaptureNode.
                ReadPicture(ReadBufferedReader(reader));
                isRead = true;
            }
            else if (name == WelriTec.BookmarkStart.b("", 8)) {
                // ReadListStyle returns nothing, and isRead stays false. After ReadListStyleBody
                // stops on the element's closing node, the Read below steps past it.
                ReadListStyle(reader);
            }
            else if (name == WelriTec.BookmarkStart.b("", 8)) {
                // A true result means the reader already sits on the next start element. Calling
                // Read here would skip that sibling.
                isRead = TryReadNumberOverride(reader);
            }
            if (!isRead) {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
        PopNamespace();
    }
    private System.Xml.XmlReader ReadBufferedReader(System.Xml.XmlReader reader) {
        // Writing the captured node leaves the stream at its end. The position is therefore reset
        // to 0 before a reader is created over it.
        System.IO.MemoryStream stream = CaptureNode(reader);
        stream.Position = 0L;
        return XmlReaderFactory.Create(stream);
    }
    /// <summary>
    /// Links the element's Id either to an existing list style name or to override levels. The
    /// lookup through HyperlinkMap needs ReadListStyle to have registered the matching abstractId
    /// first. If it has not, no link is added. When the same Id comes twice, the first link is
    /// kept.
    /// </summary>
    private bool TryReadNumberOverride(System.Xml.XmlReader reader) {
        if (reader == null) {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 5));
        }
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 5)) {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 5) + reader.LocalName);
        }
        if (reader.IsEmptyElement) {
            return false;
        }
        string level = reader.LocalName;
        string Id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 5), attributeNames[WelriTec.BookmarkStart.b("", 5)]);
        bool isRead = false;
        reader.Read();
        SkipWhitespace(reader);
        // Unlike the other loops, this one only calls Read for non-element nodes and does not call
        // SkipWhitespace.
        while (reader.LocalName != level && !reader.EOF) {
            isRead = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", 5)) {
                string abstractId = reader.GetAttribute(WelriTec.BookmarkStart.b("", 5), attributeNames[WelriTec.BookmarkStart.b("", 5)]);
                if (HyperlinkMap.ContainsKey(abstractId) && !ListStyleNames.ContainsKey(Id)) {
                    ListStyleNames.Add(Id, HyperlinkMap[abstractId]);
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", 5)) {
                // ReadListOverride returns true once it has captured the element. The loop then
                // skips its own Read.
                isRead = ReadListOverride(reader, Id);
            }
            if (!isRead) {
                reader.Read();
            }
        }
        // The loop ends on a node with the element's local name. If that node is a start element,
        // it is the next sibling, and true stops the caller's Read. If it is the end tag, false
        // lets the caller step past it.
        return reader.LocalName == WelriTec.BookmarkStart.b("", 5) && reader.NodeType == System.Xml.XmlNodeType.Element;
    }
    /// <summary>
    /// Every level override for one Id goes into a single ListOverrideStyle, because ImageIdMap
    /// stores the name generated for that Id. A non-numeric Id makes int.Parse throw.
    /// </summary>
    private bool ReadListOverride(System.Xml.XmlReader reader, string Id) {
        ListOverrideStyle listOverride = default(ListOverrideStyle);
        string level = default(string);
        WelriTec.Formatting.OverrideLevelFormat levelOverride = default(WelriTec.Formatting.OverrideLevelFormat);
        System.IO.MemoryStream stream = default(System.IO.MemoryStream);
        System.Xml.XmlReader reader1 = default(System.Xml.XmlReader);
        if (reader == null) {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 9));
        }
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 9)) {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 9) + reader.LocalName);
        }
        // An empty element that still has attributes is processed, because the level index is read
        // from an attribute.
        if (reader.IsEmptyElement && reader.AttributeCount == 0) {
            return false;
        }
        if (ImageIdMap.ContainsKey(Id)) {
            listOverride = document.ListOverrides.FindByName(ImageIdMap[Id]);
        }
        else {
            listOverride = new ListOverrideStyle(document, int.Parse(Id));
            // Adding a new Guid makes each generated override name unique, so FindByName on a
            // later visit finds this style.
            listOverride.Name = WelriTec.BookmarkStart.b("", 9) + System.Guid.NewGuid();
            ImageIdMap.Add(Id, listOverride.Name);
            document.ListOverrides.AddOverride(listOverride);
            // The list index is taken from the number of links in ListStyleNames at the moment the
            // style is created.
            listOverride.SetListIndex(ListStyleNames.Count);
        }
        level = reader.GetAttribute(WelriTec.BookmarkStart.b("", 9), attributeNames[WelriTec.BookmarkStart.b("", 9)]);
        // The override style stays registered even when the level attribute is missing. Only the
        // level entry is skipped.
        if (level == null) {
            return false;
        }
        levelOverride = new WelriTec.Formatting.OverrideLevelFormat(document);
        listOverride.GetOverrideLevels().SetLevel(int.Parse(level), levelOverride);
        stream = CaptureNode(reader);
        // The captured element is parsed again only when it has child nodes. An element that only
        // carries attributes just leaves the new, empty level override in place.
        if (HasNestedElements(stream)) {
            stream.Position = 0;
            reader1 = XmlReaderFactory.Create(stream);
            if (reader1.LocalName == WelriTec.BookmarkStart.b("", 9)) {
                ReadLevelOverride(reader1, levelOverride);
            }
        }
        return true;
    }
    /// <summary>
    /// Loads the whole captured stream into an XmlDocument and counts the child nodes of its single
    /// top node. If the document has more than one child node, for example a declaration before the
    /// element, the count stays 0 and the result is false. Text content also counts as a child
    /// node.
    /// </summary>
    private bool HasNestedElements(System.IO.MemoryStream ms) {
        int c = 0;
        ms.Position = 0;
        System.Xml.XmlReader reader = XmlReaderFactory.Create(ms);
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.Load(reader);
        if ((doc.ChildNodes.Count == 1) && (doc.ChildNodes[0].ChildNodes.Count > 0))
        {
            c = doc.ChildNodes[0].ChildNodes.Count;
        }
        if (c > 0) {
            return true;
        }
        return false;
    }
    private void ReadLevelOverride(System.Xml.XmlReader reader, WelriTec.Formatting.OverrideLevelFormat levelOverride) {
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 1)) {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 1) + reader.LocalName);
        }
        if (reader.IsEmptyElement) {
            return;
        }
        string level = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != level && !reader.EOF) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", 1)) {
                string startAt = reader.GetAttribute(WelriTec.BookmarkStart.b("", 1), attributeNames[WelriTec.BookmarkStart.b("", 1)]);
                // A missing or empty attribute leaves StartAt and its flag unchanged. A
                // non-numeric value makes int.Parse throw.
                if (!string.IsNullOrEmpty(startAt)) {
                    levelOverride.StartAt = int.Parse(startAt);
                    levelOverride.OverrideStartAtValue = true;
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", 1)) {
                // The flag is set before parsing, so it stays true even if ParseListLevel adds
                // nothing.
                levelOverride.OverrideFormatting = true;
                ParseListLevel(reader, levelOverride.OverrideListLevel);
            }
            // One Read follows every child element. This relies on ParseListLevel leaving the
            // reader on the last node of that child.
            reader.Read();
            SkipWhitespace(reader);
        }
    }
    /// <summary>
    /// Creates a list style and registers its final name in HyperlinkMap under the element's Id,
    /// which TryReadNumberOverride later looks up. The name is only recorded after the body has
    /// been read, the style has been added, and AssignStyleName has run.
    /// </summary>
    private void ReadListStyle(System.Xml.XmlReader sprĸ) {
        string Id = default(string);
        WelriTec.Documents.ListStyle listStyle = default(WelriTec.Documents.ListStyle);
        if (sprĸ == null) {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 19));
        }
        while (sprĸ.NodeType != System.Xml.XmlNodeType.Element) {
            sprĸ.Read();
        }
        if (sprĸ.LocalName != WelriTec.BookmarkStart.b("", 19)) {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 19) + sprĸ.LocalName);
        }
        Id = sprĸ.GetAttribute(WelriTec.BookmarkStart.b("", 19), attributeNames[WelriTec.BookmarkStart.b("", 19)]);
        //creates ListStyle and add it to WordDocument.ListStyles's collection
        listStyle = new WelriTec.Documents.ListStyle(document);
        ReadListStyleBody(sprĸ, listStyle);
        document.ListStyles.Add(listStyle);
        ApplyListType(listStyle);
        AssignStyleName(listStyle);
        // IsSimple value will be set only when all element are completely read.
        listStyle.IsSimple = listStyle.Levels != null && listStyle.Levels.Count == 1;
        HyperlinkMap.Add(Id, listStyle.Name);
    }
    /// <summary>
    /// Fills the list style from its children. IsHybrid is only set when the attribute equals one
    /// specific value. The base name and the style link are copied as they are and stay null when
    /// the attribute is missing.
    /// </summary>
    private void ReadListStyleBody(System.Xml.XmlReader reader, WelriTec.Documents.ListStyle listStyle) {
        if ((listStyle == null)) {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 9));
        }
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 9)) {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 9) + reader.LocalName);
        }
        if (reader.IsEmptyElement) {
            return;
        }
        string level = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != level && !reader.EOF) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", 9)) {
                if (reader.GetAttribute(WelriTec.BookmarkStart.b("", 9), attributeNames[WelriTec.BookmarkStart.b("", 9)]) == WelriTec.BookmarkStart.b("", 9)) {
                    listStyle.IsHybrid = true;
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", 9)) {
                listStyle.BaseListStyleName = reader.GetAttribute(WelriTec.BookmarkStart.b("", 9), attributeNames[WelriTec.BookmarkStart.b("", 9)]);
            }
            else if (name == WelriTec.BookmarkStart.b("", 9)) {
                listStyle.StyleLink = reader.GetAttribute(WelriTec.BookmarkStart.b("", 9), attributeNames[WelriTec.BookmarkStart.b("", 9)]);
            }
            else if (name == WelriTec.BookmarkStart.b("", 9)) {
                //creates ListLevel and add it to ListStyle.Levels's collection
                WelriTec.Documents.ListLevel listLevel = new WelriTec.Documents.ListLevel(listStyle);
                // The level is added before it is parsed, so its position in Levels follows the
                // order in which the levels appear in the document.
                listStyle.Levels.Add(listLevel);
                ParseListLevel(reader, listLevel);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }
}
