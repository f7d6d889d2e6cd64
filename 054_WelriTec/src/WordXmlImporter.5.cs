/*
 * Reads parts of a Word XML package into the importer's target document: custom XML parts with
 * their property streams, the VBA-related body part, and the font table. Each reader finds the
 * first element, checks its local name, and then walks the children with Read followed by
 * SkipToElement. It stops when it reaches an element whose local name matches the closing name.
 * Where a reader calls EnterNamespace, it calls PopNamespace once its loop ends; an empty root
 * returns before EnterNamespace, so no pop is needed. Two lookup dictionaries in LookupTables are
 * built on first use and then reused by later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents.Markup;

internal partial class WordXmlImporter : IDisposable
{
    #region Methods

    /// <summary>
    /// Copies every file in the resolved folder into document.CustomXmlParts as raw bytes. Files
    /// whose key matches one of three fixed names are also parsed for extended, core or custom
    /// properties.
    /// </summary>
    private void LoadCustomXmlParts(DirectoryNode package)
    {
        VirtualFolder folder = package.ResolvePath(BookmarkStart.DecryptString("", 19));

        // The enumerator is driven by hand and disposed in the finally block, which is what a
        // foreach would do.
        var keys = folder.Files().Keys.GetEnumerator();
        try
        {
            while (keys.MoveNext())
            {
                string key = keys.Current;
                Stream stream = folder.Files()[key].BaseStream();
                var customXmlPart = new CustomXmlPart();
                // The part's bytes are stored before any property parsing, so a property file also
                // appears in CustomXmlParts.
                customXmlPart.Data = XmlReaderFactory.ToArray(stream);
                document.CustomXmlParts.Add(customXmlPart);

                if (key == BookmarkStart.DecryptString("", 19))
                {
                    // Each branch puts a new reader on the same stream into the xmlReader field
                    // and closes it after parsing. The field holds a closed reader once the loop
                    // moves on.
                    xmlReader = XmlReaderFactory.ReadXml(stream);
                    ReadExtendedProperties(xmlReader);
                    xmlReader.Close();
                }
                else if (key == BookmarkStart.DecryptString("", 19))
                {
                    xmlReader = XmlReaderFactory.ReadXml(stream);
                    ReadCoreProperties(xmlReader);
                    xmlReader.Close();
                }
                else if (key == BookmarkStart.DecryptString("", 19))
                {
                    xmlReader = XmlReaderFactory.ReadXml(stream);
                    ReadCustomProperties(xmlReader);
                    xmlReader.Close();
                }
            }
        }
        finally
        {
            keys.Dispose();
        }
    }

    /// <summary>
    /// Stores the stream reference itself, so the document holds the very object the caller passed
    /// in.
    /// </summary>
    private void SetVbaProject(Stream source)
    {
        document.VbaProject = source;
    }

    /// <summary>
    /// Parses the root element and hands each of two known child elements to its own reader; other
    /// children are skipped. A null reader or an unexpected root name throws.
    /// </summary>
    private void ReadDocumentBody(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.ReadXml(stream);
        if (reader == null)
        {
            throw new Exception(BookmarkStart.DecryptString("", 0));
        }

        // Moves past the declaration, whitespace and comments so that LocalName refers to the root
        // element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != BookmarkStart.DecryptString("", 0))
        {
            throw new XmlException(BookmarkStart.DecryptString("", 0));
        }

        // A self-closing root has no children. Returning here also skips EnterNamespace, which
        // keeps the namespace push and pop balanced.
        if (reader.IsEmptyElement)
        {
            return;
        }

        EnterNamespace(reader, BookmarkStart.DecryptString("", 0));
        reader.Read();
        SkipToElement(reader);

        // The loop ends when the reader reaches the element carrying the closing name, relying on
        // the end tag sharing its local name.
        while (reader.LocalName != BookmarkStart.DecryptString("", 0))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == BookmarkStart.DecryptString("", 0))
                {
                    // Steps into the child before delegating, so the sub-reader starts inside that
                    // child's content.
                    reader.Read();
                    ReadVbaData(reader);
                }
                else if (localName == BookmarkStart.DecryptString("", 0))
                {
                    reader.Read();
                    ReadDocEvents(reader);
                }
            }

            // This advance runs for matched and unmatched nodes alike, which is what lets unknown
            // children be skipped.
            reader.Read();
            SkipToElement(reader);
        }

        PopNamespace();
    }

    /// <summary>
    /// Builds one RelationshipEntry for each matching element, filling its id, type and target from
    /// attributes looked up through attributeNames. Each entry is appended to document.VbaData.
    /// </summary>
    private void ReadVbaData(XmlReader reader)
    {
        if (reader == null)
        {
            throw new Exception(BookmarkStart.DecryptString("", 1));
        }

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // Throws when the first element reached is not the expected one. Unlike the body reader,
        // this method neither checks for an empty element nor pushes a namespace.
        if (reader.LocalName != BookmarkStart.DecryptString("", 1))
        {
            throw new XmlException(BookmarkStart.DecryptString("", 1));
        }

        SkipToElement(reader);

        while (reader.LocalName != BookmarkStart.DecryptString("", 1))
        {
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == BookmarkStart.DecryptString("", 1))
            {
                RelationshipEntry entry = new RelationshipEntry();
                entry.SetId(reader.GetAttribute(BookmarkStart.DecryptString("", 1), attributeNames[BookmarkStart.DecryptString("", 1)]));
                entry.SetType(reader.GetAttribute(BookmarkStart.DecryptString("", 1), attributeNames[BookmarkStart.DecryptString("", 1)]));
                entry.SetTarget(reader.GetAttribute(BookmarkStart.DecryptString("", 1), attributeNames[BookmarkStart.DecryptString("", 1)]));
                document.VbaData.Add(entry);
            }

            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Records the local name of each element it meets, up to the closing name, as a string in
    /// document.DocEvents. Attributes and content are ignored.
    /// </summary>
    private void ReadDocEvents(XmlReader reader)
    {
        if (reader == null)
        {
            throw new Exception(BookmarkStart.DecryptString("", 13));
        }

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // No name check is made here, so the first element found becomes the first entry in
        // DocEvents.
        SkipToElement(reader);

        while (reader.LocalName != BookmarkStart.DecryptString("", 13))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                document.DocEvents.Add(reader.LocalName);
            }

            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads the font table root and passes each matching font element to ReadFontInfo, along with
    /// the font name taken from its attribute. Non-matching children are skipped.
    /// </summary>
    private void ReadFontTable(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.ReadXml(stream);
        if (reader == null)
        {
            throw new Exception(BookmarkStart.DecryptString("", 18));
        }

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != BookmarkStart.DecryptString("", 18))
        {
            throw new XmlException(BookmarkStart.DecryptString("", 18));
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        EnterNamespace(reader, BookmarkStart.DecryptString("", 18));
        reader.Read();
        SkipToElement(reader);

        while (reader.LocalName != BookmarkStart.DecryptString("", 18))
        {
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == BookmarkStart.DecryptString("", 18))
            {
                // GetAttribute takes a local name and a namespace URI. attributeNames maps a key
                // to the URI used for this lookup.
                string fontName = reader.GetAttribute(BookmarkStart.DecryptString("", 18), attributeNames[BookmarkStart.DecryptString("", 18)]);
                ReadFontInfo(reader, fontName);
            }

            reader.Read();
            SkipToElement(reader);
        }

        PopNamespace();
    }

    /// <summary>
    /// Builds one FontInfo from the child elements of a font element and appends it to
    /// document.FontInfoList. For a self-closing font element, the early return means no FontInfo
    /// is added.
    /// </summary>
    private void ReadFontInfo(XmlReader reader, string fontName)
    {
        if (reader == null)
        {
            throw new Exception(BookmarkStart.DecryptString("", 19));
        }

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != BookmarkStart.DecryptString("", 19))
        {
            throw new XmlException(BookmarkStart.DecryptString("", 19));
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        SkipToElement(reader);
        FontInfo fontInfo = new FontInfo(document, fontName);

        while (reader.LocalName != BookmarkStart.DecryptString("", 19))
        {
            string localName;
            if (reader.NodeType == XmlNodeType.Element && (localName = reader.LocalName) != null)
            {
                // The name-to-index table is created once on first use and then shared by every
                // later call. The switch below depends on the indices 0 to 10 staying in step with
                // it.
                if (LookupTables.FontElementIndices == null)
                {
                    LookupTables.FontElementIndices = new Dictionary<string, int>(11)
                    {
                        { BookmarkStart.DecryptString("", 19), 0 },
                        { BookmarkStart.DecryptString("", 19), 1 },
                        { BookmarkStart.DecryptString("", 19), 2 },
                        { BookmarkStart.DecryptString("", 19), 3 },
                        { BookmarkStart.DecryptString("", 19), 4 },
                        { BookmarkStart.DecryptString("", 19), 5 },
                        { BookmarkStart.DecryptString("", 19), 6 },
                        { BookmarkStart.DecryptString("", 19), 7 },
                        { BookmarkStart.DecryptString("", 19), 8 },
                        { BookmarkStart.DecryptString("", 19), 9 },
                        { BookmarkStart.DecryptString("", 19), 10 }
                    };
                }

                int index;
                // Child elements whose names are not in the table are skipped without error.
                if (LookupTables.FontElementIndices.TryGetValue(localName, out index))
                {
                    switch (index)
                    {
                        case 0:
                            string altName = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            fontInfo.SetAltName(altName);
                            // Adds the font-to-alternate mapping, or overwrites it, so the last
                            // alternate name read for a font name wins.
                            if (!document.FontSubstitutionTable.ContainsKey(fontName))
                            {
                                document.FontSubstitutionTable.Add(fontName, altName);
                            }
                            else
                            {
                                document.FontSubstitutionTable[fontName] = altName;
                            }
                            break;

                        case 1:
                            string panose = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            // A fresh 10-byte array is set first so that DecodeHexForward has a
                            // buffer to fill, starting at offset 0.
                            fontInfo.SetPanose(new byte[10]);
                            DecodeHexForward(panose, fontInfo.GetPanose(), 0);
                            break;

                        case 2:
                            string charSet = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            // The first attribute is read as a hex byte. When it is missing or
                            // empty, a second attribute is read as a name through GetFontCodePage.
                            // If both are empty, no character set is set at all.
                            if (string.IsNullOrEmpty(charSet))
                            {
                                charSet = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                                if (!string.IsNullOrEmpty(charSet))
                                {
                                    fontInfo.SetCharSet(GetFontCodePage(charSet));
                                }
                            }
                            else
                            {
                                fontInfo.SetCharSet(ParseHexByte(charSet));
                            }
                            break;

                        case 3:
                            string trueType = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            // The flag is the negation of IsKnownAttributeName, so a recognised
                            // value clears NotTrueType and any other value sets it.
                            fontInfo.SetNotTrueType(!IsKnownAttributeName(trueType));
                            break;

                        case 4:
                            string family = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            fontInfo.SetFamily(ParseAlignmentKind2(family));
                            break;

                        case 5:
                            string pitch = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            fontInfo.SetPitch(ParseFontPitch(pitch));
                            break;

                        case 6:
                            // The 24-byte signature is split into six 4-byte slots at offsets 0,
                            // 4, 8, 12, 16 and 20, one slot per attribute. For example, the fourth
                            // attribute fills bytes 12 to 15.
                            fontInfo.SetSignature(new byte[24]);
                            string signature0 = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            DecodeHexBackward(signature0, fontInfo.GetSignature(), 0);
                            string signature1 = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            DecodeHexBackward(signature1, fontInfo.GetSignature(), 4);
                            string signature2 = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            DecodeHexBackward(signature2, fontInfo.GetSignature(), 8);
                            string signature3 = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            DecodeHexBackward(signature3, fontInfo.GetSignature(), 12);
                            string signature4 = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            DecodeHexBackward(signature4, fontInfo.GetSignature(), 16);
                            string signature5 = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
                            DecodeHexBackward(signature5, fontInfo.GetSignature(), 20);
                            break;

                        case 7:
                            // Cases 7 to 10 share one reader and differ only in the Alignment
                            // value they pass: Regular, Bold, Italic or BoldItalic.
                            ReadBinaryElement(reader, fontInfo, Alignment.Regular);
                            break;

                        case 8:
                            ReadBinaryElement(reader, fontInfo, Alignment.Bold);
                            break;

                        case 9:
                            ReadBinaryElement(reader, fontInfo, Alignment.Italic);
                            break;

                        case 10:
                            ReadBinaryElement(reader, fontInfo, Alignment.BoldItalic);
                            break;
                    }
                }
            }

            reader.Read();
            SkipToElement(reader);
        }

        // The FontInfo is added only after the whole element is walked, so it carries every
        // property read from it.
        document.FontInfoList.Add(fontInfo);
    }

    /// <summary>
    /// Maps a character-set name to a fixed number. The name is lowered first, so a match needs the
    /// table key to be in lowercase too. Unknown names return 1.
    /// </summary>
    private int GetFontCodePage(string charSet)
    {
        charSet = charSet.ToLower();

        if (LookupTables.CharSetIndices == null)
        {
            // Sixteen names map to the indices 0 to 15, and each index has its own return value in
            // the switch below.
            LookupTables.CharSetIndices = new Dictionary<string, int>(16)
            {
                { BookmarkStart.DecryptString("", 16), 0 },
                { BookmarkStart.DecryptString("", 16), 1 },
                { BookmarkStart.DecryptString("", 16), 2 },
                { BookmarkStart.DecryptString("", 16), 3 },
                { BookmarkStart.DecryptString("", 16), 4 },
                { BookmarkStart.DecryptString("", 16), 5 },
                { BookmarkStart.DecryptString("", 16), 6 },
                { BookmarkStart.DecryptString("", 16), 7 },
                { BookmarkStart.DecryptString("", 16), 8 },
                { BookmarkStart.DecryptString("", 16), 9 },
                { BookmarkStart.DecryptString("", 16), 10 },
                { BookmarkStart.DecryptString("", 16), 11 },
                { BookmarkStart.DecryptString("", 16), 12 },
                { BookmarkStart.DecryptString("", 16), 13 },
                { BookmarkStart.DecryptString("", 16), 14 },
                { BookmarkStart.DecryptString("", 16), 15 }
            };
        }

        int index;
        if (!LookupTables.CharSetIndices.TryGetValue(charSet, out index))
        {
            return 1;
        }

        // A traced case: a name stored at index 2 returns 128, and one at index 15 returns 238.
        switch (index)
        {
            case 0:
                return 0;
            case 1:
                return 77;
            case 2:
                return 128;
            case 3:
                return 129;
            case 4:
                return 130;
            case 5:
                return 134;
            case 6:
                return 136;
            case 7:
                return 161;
            case 8:
                return 162;
            case 9:
                return 163;
            case 10:
                return 177;
            case 11:
                return 178;
            case 12:
                return 186;
            case 13:
                return 204;
            case 14:
                return 222;
            case 15:
                return 238;
        }

        // This fallback is reached only if the table holds an index with no matching case. It
        // gives the same result as an unknown name.
        return 1;
    }

    #endregion
}
