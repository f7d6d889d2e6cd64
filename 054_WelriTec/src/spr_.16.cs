/*
 * Reads a list-numbering XML section into the document's list styles and list overrides.
 * ReadNumbering walks the children of the root element and hands each one to ReadPicture (through
 * a copied reader), ReadListStyle or TryReadNumIdMapping. ReadListStyle records each style id
 * against its final style name in PictureNames(). TryReadNumIdMapping then looks up that map to
 * link a numId to a style name in ListStyleNameMap(), so styles must come before the entries that
 * cite them. ReadListOverride keeps one override object per numId through StyleMap(), and
 * ReadLevelOverride fills its level formats. Attribute namespaces are resolved through the shared
 * namespaceUris table.
 */
using System;
using System.IO;
using System.Xml;
using sp = WelriTec;
using spd = WelriTec.Documents;

    internal partial class sprἱ : IDisposable
    {
        /// <summary>
        /// Parses the lists in Xml.
        /// </summary>
        private void ReadNumbering(XmlReader reader)
        {
            string elementName = null;
            bool consumed = false;
            string childName = null;
            string sBookmarkStart = "BookmarkStart";

            // A null reader fails at once with ArgumentNullException. An empty element returns
            // before any namespace is pushed, so no PopNamespace is owed.
            if (reader == null)
            {
                throw new ArgumentNullException(sBookmarkStart);
            }

            if (reader.IsEmptyElement)
            {
                return;
            }

            // Skips declarations, whitespace and other non-element nodes so that the name check
            // below sees the root element.
            while (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }

            if (reader.LocalName != sBookmarkStart)
            {
                // The exception message is the expected name followed directly by the name that
                // was found.
                throw new XmlException(sBookmarkStart + reader.LocalName);
            }

            elementName = reader.LocalName;
            // Paired with the PopNamespace call at the end, after all children have been read.
            this.EnterNamespace(reader, sBookmarkStart);
            consumed = false;
            reader.Read();
            this.SkipToElement(reader);
            // The loop ends when the reader reaches a node with the root's local name, normally
            // its end tag, or when the input runs out.
            while ((reader.LocalName != elementName) && !reader.EOF)
            {
                // consumed records whether a helper has already moved the reader past the current
                // child; if so, calling Read again would skip the next sibling.
                consumed = false;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    this.SkipToElement(reader);
                    continue;
                }

                childName = reader.LocalName;
                if (childName == sBookmarkStart)
                {
                    // The child is read through its own copied reader. consumed is set so this
                    // loop does not call Read on the outer reader again.
                    this.ReadPicture(this.CopyToReader(reader));
                    consumed = true;
                }
                else if (childName == sBookmarkStart)
                {
                    this.ReadListStyle(reader);
                }
                else if (childName == sBookmarkStart)
                {
                    // The helper returns true when it leaves the reader on the next element, and
                    // false when the loop still has to advance.
                    consumed = this.TryReadNumIdMapping(reader);
                }

                if (!consumed)
                {
                    reader.Read();
                }

                this.SkipToElement(reader);
            }

            this.PopNamespace();
        }

        /// <summary>
        /// Copies the current node into a new reader.
        /// </summary>
        private XmlReader CopyToReader(XmlReader reader)
        {
            MemoryStream stream = this.CopyNodeToStream(reader);

            // Writing the node leaves the stream at its end, so it is rewound before a reader is
            // opened on it.
            stream.Position = 0;
            return XmlReaderFactory.ᜀ(stream);
        }

        /// <summary>
        /// Parses a list instance and maps it to its list style.
        /// </summary>
        private bool TryReadNumIdMapping(XmlReader reader)
        {
            string elementName = null;

            string numId = null;

            bool consumed = false;

            string styleId = null;

            string childName = null;
        string sBookmarkStart = "BookmarkStart";

        if (reader == null)
            {
                throw new ArgumentException(sBookmarkStart);
            }

            // The element name is checked before the empty test, so a wrong element throws even
            // when it is empty.
            if (reader.LocalName != sBookmarkStart)
            {
                throw new XmlException(sBookmarkStart + reader.LocalName);
            }

            // An empty element has no children to map, and returning false makes the caller
            // advance past it.
            if (reader.IsEmptyElement)
            {
                return false;
            }

            elementName = reader.LocalName;
        // numId is the key shared by ListStyleNameMap() and, through ReadListOverride, by
        // StyleMap().
        numId = reader.GetAttribute(sBookmarkStart, this.namespaceUris[sBookmarkStart]);

        consumed = false;
            reader.Read();
            this.SkipToElement(reader);
            while ((reader.LocalName != elementName) && !reader.EOF)
            {
                consumed = false;
                // Non-element nodes are stepped over one at a time, with no SkipToElement call in
                // this branch.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                childName = reader.LocalName;
                if (childName == sBookmarkStart)
                {
                    styleId = reader.GetAttribute(sBookmarkStart, this.namespaceUris[sBookmarkStart]);
                    // A mapping is added only when the style id has already been registered by
                    // ReadListStyle. If numId is already mapped, the first mapping is kept and
                    // later duplicates are ignored.
                    if (this.PictureNames().ContainsKey(styleId) && !this.ListStyleNameMap().ContainsKey(numId))
                    {
                        this.ListStyleNameMap().Add(numId, this.PictureNames()[styleId]);
                    }
                }
                else if (childName == sBookmarkStart)
                {
                    consumed = this.ReadListOverride(reader, numId);
                }

                if (!consumed)
                {
                    reader.Read();
                }
            }

            // Returns true only when the reader stopped on an element with this name. The caller
            // then skips its own Read, so that element is handled on the next pass.
            return (reader.LocalName == sBookmarkStart) && (reader.NodeType == XmlNodeType.Element);
        }

        /// <summary>
        /// Parses the list override.
        /// </summary>
        private bool ReadListOverride(XmlReader reader, string numId)
        {
        string sBookmarkStart = "BookmarkStart";

        bool result = false;


            int levelNumber = 0;

            sprឹ listOverride = null;

            string levelText = null;

            sp.Formatting.OverrideLevelFormat levelFormat = null;

            MemoryStream stream = null;

            XmlReader levelReader = null;

            if (reader == null)
            {
                throw new ArgumentException(sBookmarkStart);
            }

            if (reader.LocalName != sBookmarkStart)
            {
                throw new XmlException(sBookmarkStart + reader.LocalName);
            }

            // An element that is empty and has no attributes carries no override, so it is
            // skipped. An empty element with attributes is still processed.
            if (reader.IsEmptyElement && (reader.AttributeCount == 0))
            {
                return false;
            }

            result = false;
            listOverride = null;

            // One override object is kept per numId. Later entries for the same numId add levels
            // to the object found here instead of creating another.
            if (this.StyleMap().ContainsKey(numId))
            {
                listOverride = this.document.ListOverrides.ᜀ(this.StyleMap()[numId]);
            }
            else
            {
                // int.Parse throws if numId is not an integer. The name is the prefix plus a fresh
                // GUID, which keeps it unique. That name is what StyleMap() stores for later
                // lookups.
                listOverride = new sprឹ(this.document, int.Parse(numId));
                listOverride.Name = sBookmarkStart + Guid.NewGuid();
                this.StyleMap().Add(numId, listOverride.Name);
                this.document.ListOverrides.ᜀ(listOverride);
                listOverride.ᜁ(this.ListStyleNameMap().Count);
            }

            levelText = reader.GetAttribute(sBookmarkStart, this.namespaceUris[sBookmarkStart]);

            // With no level attribute the method returns false, but a newly created override
            // remains registered in the document.
            if (levelText == null)
            {
                return result;
            }

            // For example, a level attribute of "2" creates a new level format and registers it
            // under level number 2 on the override.
            levelNumber = int.Parse(levelText);
            levelFormat = new sp.Formatting.OverrideLevelFormat(this.document);
            listOverride.ᜅ().ᜀ(levelNumber, levelFormat);
            stream = this.CopyNodeToStream(reader);
            // The copied node is parsed into a separate reader only when it has child content; an
            // element without children keeps the default level format.
            if (this.HasChildNodes(stream))
            {
                // HasChildNodes reads the stream to its end, so it is rewound again before the
                // level reader is created.
                stream.Position = 0;
                levelReader = XmlReaderFactory.ᜀ(stream);
                if (levelReader.LocalName == sBookmarkStart)
                {
                    this.ReadLevelOverride(levelReader, levelFormat);
                }
            }

            // Reaching this point always returns true, so the caller does not advance the outer
            // reader again.
            result = true;
            return result;
        }

        /// <summary>
        /// Determines whether the root element of the stream has child nodes.
        /// </summary>
        private bool HasChildNodes(MemoryStream stream)
        {
            int childCount = 0;

            stream.Position = 0;
            XmlReader reader = XmlReaderFactory.ᜀ(stream);
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(reader);
            // Returns false unless the loaded document has exactly one top-level node and that
            // node has at least one child.
            if ((xmlDocument.ChildNodes.Count != 1) || (xmlDocument.ChildNodes[0].ChildNodes.Count <= 0))
            {
                return false;
            }

            childCount = xmlDocument.ChildNodes[0].ChildNodes.Count;
            return true;
        }

        /// <summary>
        /// Reads the override of the list level.
        /// </summary>
        private void ReadLevelOverride(XmlReader reader, sp.Formatting.OverrideLevelFormat levelFormat)
        {
        string sBookmarkStart = "BookmarkStart";
        string w_sLsid = "Lsid";
        string w_sStartOverride = "StartOverride";
        string w_sVal = "Val";

        string elementName = null;
            string childName = null;
            string value = null;

            if (reader.LocalName != sBookmarkStart)
            {
                throw new XmlException(sBookmarkStart + reader.LocalName);
            }

            if (reader.IsEmptyElement)
            {
                return;
            }

            elementName = reader.LocalName;
            reader.Read();
            this.SkipToElement(reader);
            while ((reader.LocalName != elementName) && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    childName = reader.LocalName;
                    if (childName == w_sStartOverride)
                    {

                        int nVal = 0;

                        // A missing or empty value leaves StartAt and OverrideStartAtValue
                        // unchanged. For example, a value of "3" sets StartAt to 3 and marks the
                        // start value as overridden.
                        value = reader.GetAttribute(w_sVal, this.namespaceUris[sBookmarkStart]);
                        if (!string.IsNullOrEmpty(value))
                        {
                            nVal = int.Parse(value);
                            levelFormat.StartAt = nVal;
                            levelFormat.OverrideStartAtValue = true;
                        }
                    }
                    else if (childName == w_sLsid)
                    {
                        // The flag is set before the level is read, so the override is marked as
                        // formatting-bearing even if the level turns out to be empty.
                        levelFormat.OverrideFormatting = true;
                        this.ReadListLevel(reader, levelFormat.OverrideListLevel);
                    }
                }

                reader.Read();
                this.SkipToElement(reader);
            }
        }

        /// <summary>
        /// Parses a list style.
        /// </summary>
        private void ReadListStyle(XmlReader reader)
        {
            string styleId = null;

        string sBookmarkStart = "BookmarkStart";
        spd.ListStyle listStyle = null;

        if (reader == null)
            {
                throw new ArgumentNullException(sBookmarkStart);
            }

            // Advances past non-element nodes so the name check and the attribute read apply to
            // the style element itself.
            while (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }

            if (reader.LocalName != sBookmarkStart)
            {
                throw new XmlException(sBookmarkStart + reader.LocalName);
            }

            styleId = reader.GetAttribute(sBookmarkStart, this.namespaceUris[sBookmarkStart]);
            listStyle = new spd.ListStyle(this.document);
            this.ReadList(reader, listStyle);
            // The style is added to the document only after ReadList has filled it.
            // ApplyListLevels and AssignStyleName then run on the registered style.
            this.document.ListStyles.Add(listStyle);
            this.ApplyListLevels(listStyle);
            this.AssignStyleName(listStyle);
            // For example, a style with exactly one level is marked simple, while one with zero or
            // three levels is not. A null level collection also counts as not simple.
            listStyle.IsSimple = ((listStyle.Levels != null) && (listStyle.Levels.Count == 1));
            // The name is recorded only after AssignStyleName has run, so TryReadNumIdMapping
            // later links numIds to the style's final name.
            this.PictureNames().Add(styleId, listStyle.Name);
        }

        /// <summary>
        /// Reads a list.
        /// </summary>
        private void ReadList(XmlReader reader, spd.ListStyle listStyle)
        {
            string elementName = null;
        string sBookmarkStart = "BookmarkStart";

        string childName = null;

            spd.ListLevel level = null;

            if (listStyle == null)
            {
                throw new ArgumentException(sBookmarkStart);
            }

            if (reader.LocalName != sBookmarkStart)
            {
                throw new XmlException(sBookmarkStart + reader.LocalName);
            }

            if (reader.IsEmptyElement)
            {
                return;
            }

            elementName = reader.LocalName;
            reader.Read();
            this.SkipToElement(reader);
            while ((reader.LocalName != elementName) && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    childName = reader.LocalName;
                    if (childName == sBookmarkStart)
                    {
                        // The hybrid flag is set only when the attribute matches that exact
                        // string. Otherwise the flag keeps its existing value.
                        if (reader.GetAttribute(sBookmarkStart, this.namespaceUris[sBookmarkStart]) == sBookmarkStart)
                        {
                            listStyle.IsHybrid = true;
                        }
                    }
                    else if (childName == sBookmarkStart)
                    {
                        listStyle.BaseListStyleName = reader.GetAttribute(sBookmarkStart, this.namespaceUris[sBookmarkStart]);
                    }
                    else if (childName == sBookmarkStart)
                    {
                        listStyle.StyleLink = reader.GetAttribute(sBookmarkStart, this.namespaceUris[sBookmarkStart]);
                    }
                    else if (childName == sBookmarkStart)
                    {
                        // Each level is appended to the style before it is filled, so the levels
                        // keep the order of the source elements.
                        level = new spd.ListLevel(listStyle);
                        listStyle.Levels.ᜁ(level);
                        this.ReadListLevel(reader, level);
                    }
                }

                // Every node, whether handled or not, is followed by Read and SkipToElement. The
                // loop therefore moves forward by one node per pass until it reaches the closing
                // name.
                reader.Read();
                this.SkipToElement(reader);
            }
        }
    }
