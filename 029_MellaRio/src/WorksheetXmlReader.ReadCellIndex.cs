/*
 * Reads sections of a worksheet XML stream with a forward-only XmlReader and turns them into
 * shared-string results, shape collections, relations, attribute maps and sheet content. Each
 * public entry point checks its arguments, confirms the current element's local name (throwing
 * XmlException otherwise), then walks the children until the matching EndElement, handing known
 * children to other reader methods and skipping the rest. The reader's position is the only state
 * passed between methods, so each helper must leave the reader on or past the node it consumed, or
 * the surrounding loop will not advance. The two string readers return an int result that stays -1
 * when no child element matched.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
    // Methods
    public int ReadCellIndex(XmlReader reader)
    {
        // Records which of the two accepted element names opened this node; it is passed on to
        // ReadSharedString for the matching child.
        bool isChecked = false;
        string localName;

        int objectId = -1;
        if ((reader == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 1));
        }

        if (((reader.LocalName != RecordTableEnumerator.b("켘쑎좪琢핼", 1))
                    && (reader.LocalName != RecordTableEnumerator.b("굼쐙좽", 1))))
        {
            throw new XmlException(RecordTableEnumerator.b("읨쑎좪琢핼좾朿", 1));
        }

        isChecked = (reader.LocalName == RecordTableEnumerator.b("굼쐙좽", 1));
        // Moves off the start tag, so the empty-element check below applies to the first node
        // inside it, not to the opening element.
        reader.Read();

        if (reader.IsEmptyElement)
        {
            // When that node is an empty element, AddIncrease is called with an empty string and
            // its return value is the result, without entering the loop.
            objectId = aprt.InnerSST.AddIncrease(string.Empty, false);
            reader.Skip();
            return objectId;
        }

        // Only Skip or the child readers move the reader here, so each branch must consume its
        // element for the loop to reach the EndElement.
        while ((reader.NodeType != XmlNodeType.EndElement))
        {
            localName = reader.LocalName;
            if ((localName == RecordTableEnumerator.b("", 1)))
            {
                objectId = this.ReadSharedString(reader, isChecked);
            }
            else if ((localName == RecordTableEnumerator.b("", 1)))
            {
                objectId = ReadSharedStringIndex(reader);
            }
            else
            {
                reader.Skip();
            }
        }

        // Stays -1 when no child matched; if several match, the last one's value wins.
        return objectId;
    }

    /// <summary>
    /// Follows the same steps as ReadCellIndex, but also reports a string through value when the
    /// first branch handles a child.
    /// </summary>
    internal int ReadSharedStringRef(XmlReader reader, out string value)
    {
        bool isChecked = false;
        string localName;

        int objectId = -1;
        if ((reader == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 14));
        }

        if (((reader.LocalName != RecordTableEnumerator.b("켘쑎좪琢핼", 14))
                    && (reader.LocalName != RecordTableEnumerator.b("굼쐙좽", 14))))
        {
            throw new XmlException(RecordTableEnumerator.b("읨쑎좪琢핼좾朿", 14));
        }

        isChecked = (reader.LocalName == RecordTableEnumerator.b("굼쐙좽", 14));
        reader.Read();
        // Assigned before any return that follows, so value is null on the empty-element path and
        // whenever no child element sets it.
        value = null;

        if (reader.IsEmptyElement)
        {
            objectId = aprt.InnerSST.AddIncrease(string.Empty, false);
            reader.Skip();
            return objectId;
        }

        while ((reader.NodeType != XmlNodeType.EndElement))
        {
            localName = reader.LocalName;
            if ((localName == RecordTableEnumerator.b("", 14)))
            {
                objectId = this.ReadSharedStringIndex(reader, isChecked, out value);
            }
            else if ((localName == RecordTableEnumerator.b("", 14)))
            {
                objectId = ReadSharedStringIndex(reader);
            }
            else
            {
                reader.Skip();
            }
        }

        return objectId;
    }

    public void ReadShapes(XmlReader reader, ShapeCollectionBase shapes, RelationsCollection relations, string sheetName)
    {
        Dictionary<string, XlsShape> textBoxes;
        System.IO.Stream diagrams;
        string localName;

        if ((reader == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 11));
        }

        if ((shapes == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 11));
        }

        // Advances to the first element; NodeType None means the stream ran out, and the name
        // check below then throws XmlException.
        while ((reader.NodeType != XmlNodeType.Element))
        {
            reader.Read();
            if ((reader.NodeType == XmlNodeType.None))
            {
                break;
            }
        }

        if ((reader.LocalName != RecordTableEnumerator.b("読協凈□좤쥓", 11)))
        {
            throw new XmlException(RecordTableEnumerator.b("갺🤠爜協", 11));
        }

        reader.Read();
        textBoxes = new Dictionary<string, XlsShape>();
        diagrams = null;

        // The EOF test also ends the loop on truncated input that has no closing tag.
        while (((reader.NodeType != XmlNodeType.EndElement)
                    && !reader.EOF))
        {
            // Whitespace, comments and other non-element nodes are stepped over one at a time.
            if ((reader.NodeType != XmlNodeType.Element))
            {
                reader.Read();
                continue;
            }

            localName = reader.LocalName;
            if ((localName == RecordTableEnumerator.b("읨朿", 11)))
            {
                // Receives the shared textBoxes dictionary and the current diagrams value;
                // diagrams is still null here if its element has not been read yet.
                this.ReadShapeTypeDefinitions(reader, shapes, textBoxes, diagrams);
            }
            else if ((localName == RecordTableEnumerator.b("쑪微", 11)))
            {
                // Once textBoxes holds any entry, later shape elements go to ReadShape; while it
                // is empty they go to ReadShapeWithLayout, which also receives the shape
                // collection and diagrams.
                if ((textBoxes.Count != 0))
                {
                    this.ReadShape(reader, textBoxes, relations, sheetName);
                }
                else
                {
                    this.ReadShapeWithLayout(reader, textBoxes, relations, sheetName, shapes, diagrams);
                }
            }
            else if ((localName == RecordTableEnumerator.b("좮좼朏", 11)))
            {
                // The node is captured as a stream and rewound to position 0, so a later reader
                // starts at its beginning; only elements that come after it in document order
                // receive it.
                diagrams = ShapeParser.ReadNodeAsStream(reader);
                diagrams.Position = 0;
            }
            else
            {
                reader.Skip();
            }
        }
    }

    public RelationsCollection ReadRelations(XmlReader reader)
    {
        RelationsCollection relations;
        if ((reader == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 4));
        }

        relations = new RelationsCollection();
        // Unlike ReadShapes, there is no end-of-stream check, so a stream with no element keeps
        // this loop reading.
        while ((reader.NodeType != XmlNodeType.Element))
        {
            reader.Read();
        }

        if ((reader.LocalName != RecordTableEnumerator.b("굼쐙좽", 4)))
        {
            throw new XmlException(RecordTableEnumerator.b("굼쐙좽琾핀", 4) + reader.Name);
        }

        // A self-closing root returns null rather than an empty collection, so callers must handle
        // null.
        if (reader.IsEmptyElement)
        {
            return null;
        }

        reader.Read();
        while ((reader.NodeType != XmlNodeType.EndElement))
        {
            // Any child element whose name differs from the expected one aborts parsing, with
            // reader.Value appended to the message.
            if ((reader.NodeType == XmlNodeType.Element))
            {
                if ((reader.LocalName != RecordTableEnumerator.b("", 4)))
                {
                    throw new XmlException(RecordTableEnumerator.b("", 4) + reader.Value);
                }

                ReadRelation(reader, relations);
            }

            // Called after ReadRelation returns, so ReadRelation must leave the reader on the node
            // that this Read should step past.
            reader.Read();
        }

        return relations;
    }

    public Dictionary<string, string> ReadAttributeMap(XmlReader reader, IInternalWorksheet sheet, List<int> existNamesList, string sheetName)
    {
        Dictionary<string, string> attributes;
        int rowIndex;

        if ((reader == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 10));
        }

        if ((sheet == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 10));
        }

        if ((reader.LocalName != RecordTableEnumerator.b("굼쐙좽", 10)))
        {
            throw new XmlException(RecordTableEnumerator.b("", 10));
        }

        reader.MoveToElement();
        // Stays null when the element has no attributes; otherwise it maps each attribute's local
        // name to its value.
        attributes = null;
        if (reader.MoveToFirstAttribute())
        {
            attributes = new Dictionary<string, string>();
            // Dictionary.Add throws ArgumentException when two attributes share a local name, for
            // example the same name under different namespace prefixes.
            attributes.Add(reader.LocalName, reader.Value);
            while (reader.MoveToNextAttribute())
            {
                attributes.Add(reader.LocalName, reader.Value);
            }

            // Returns from the attribute nodes to the element itself so that IsEmptyElement below
            // reads the element.
            reader.MoveToElement();
        }

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // Row numbering starts at 1; ReadRow gets the current number and returns the one it
            // used, so a returned 5 makes the next row 6.
            rowIndex = 1;
            while ((reader.NodeType != XmlNodeType.EndElement))
            {
                if ((reader.LocalName == RecordTableEnumerator.b("굼쐙좽", 10)))
                {
                    rowIndex = this.ReadRow(reader, sheet, existNamesList, sheetName, rowIndex);
                    rowIndex++;
                }

                // Skip runs for every child, including after ReadRow, moving the loop on to the
                // next sibling.
                reader.Skip();
            }
        }

        // Steps past the closing tag, or past the element itself when it was self-closing.
        reader.Read();
        return attributes;
    }

    public void ReadWorksheetElements(XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        List<string> items;
        string localName;

        if ((reader == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 9));
        }

        if ((sheet == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 9));
        }

        // The do-while reads at least once, so the reader always leaves its current node, even if
        // that node is already an element.
        do
        {
            reader.Read();
        }
        while ((reader.NodeType != XmlNodeType.Element));

        // An optional wrapper element is entered; otherwise its children are read from the current
        // level.
        if ((reader.LocalName == RecordTableEnumerator.b("굼쐙좽", 9)))
        {
            reader.Read();
        }

        // Filled by ReadStringItems and passed to ReadExtendedFormat, which gets null if its
        // element comes before the string items.
        items = null;
        while ((reader.NodeType != XmlNodeType.EndElement))
        {
            if ((reader.NodeType != XmlNodeType.Element))
            {
                reader.Skip();
                continue;
            }

            localName = reader.LocalName;
            if ((localName == RecordTableEnumerator.b("", 9)))
            {
                items = ReadStringItems(reader);
            }
            else if ((localName == RecordTableEnumerator.b("", 9)))
            {
                this.ReadExtendedFormat(reader, items, sheet);
            }
            else
            {
                // Any element other than the two handled names aborts parsing, so unknown content
                // is not silently skipped here.
                throw new XmlException(RecordTableEnumerator.b("俤乶俥孰䄸развұ", 9));
            }
        }
    }

    public void ReadWorksheetContent(
                XmlReader reader,
                XlsWorksheetBase sheet,
                string sheetName,
                List<string> defaultNames,
                Dictionary<string, object> providers)
    {
        string localName;

        if ((reader == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 11));
        }

        if ((sheet == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("굼쐙좽琾핀", 11));
        }

        // defaultNames must not be null, but providers is not checked and is passed on as given.
        if ((defaultNames == null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }

        while ((reader.NodeType != XmlNodeType.Element))
        {
            reader.Read();
        }

        if (((reader.LocalName != RecordTableEnumerator.b("", 11))
                    && (reader.LocalName != RecordTableEnumerator.b("", 11))))
        {
            throw new XmlException(RecordTableEnumerator.b("굼쐙좽", 11) + reader.LocalName);
        }

        reader.Read();
        // NodeType None after Read means the stream ended right after the root start tag, so there
        // is nothing to read.
        if ((reader.NodeType == XmlNodeType.None))
        {
            return;
        }

        while ((reader.NodeType != XmlNodeType.EndElement))
        {
            if ((reader.NodeType != XmlNodeType.Element))
            {
                reader.Skip();
                continue;
            }

            localName = reader.LocalName;
            // Four element names are routed to ReadDrawingShapes, which gets the same sheet, names
            // and providers as the sheet-data path.
            if (((localName == RecordTableEnumerator.b("굼쐙좽", 11))
                        || (localName == RecordTableEnumerator.b("굼쐙좽", 11))
                        || (localName == RecordTableEnumerator.b("冤嬧", 11))
                        || (localName == RecordTableEnumerator.b("", 11))))
            {
                this.ReadDrawingShapes(reader, sheet, sheetName, defaultNames, providers);
            }
            else if ((localName == RecordTableEnumerator.b("굼쐙좽", 11)))
            {
                // Sheet data receives the same arguments; elements with any other name are skipped
                // whole by the branch below.
                ReadSheetData(reader, sheet, sheetName, defaultNames, providers);
            }
            else
            {
                reader.Skip();
            }
        }
    }
}
