/*
 * Parses the sparkline and OLE object elements of a worksheet XML part with a forward-only
 * XmlReader, building Sparkline and OleObject instances tied to the given XlsWorksheet.
 * ReadSparklines calls ReadSparkline once per matching child element. ReadOleObjects dispatches to
 * ReadOleObject, ReadBounds or ReadOleObjectList, and the list reader goes through
 * ReadOleLinkEntry and ReadOleObjectEntry, which both end in ReadOleObject. The methods share no
 * state except the reader's position, so where one method leaves the reader decides what its
 * caller must still consume.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Returns a new collection filled from the matching child elements of the current element,
	/// ignoring every other child.
	/// </summary>
	private  SparklineCollection ReadSparklines(XmlReader reader, 
		XlsWorksheet sheet)
	{
		if (reader == null)
		{
            throw new ArgumentNullException(RecordTableEnumerator.b(".\u001d\u0003\u000f\u0017\u00160\u0016\u0001\f", 8));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}

        // The reader must already sit on the expected start tag; a different element raises
        // XmlException rather than being skipped.
        if (reader.LocalName != RecordTableEnumerator.b(".\u001d\u0003\u000f\u0017\u00160\u0016\u0001\f", 8))
		{
			throw new XmlException();
		}

		SparklineCollection sparklineCollection = new SparklineCollection();
		// An empty element yields an empty collection and leaves the reader where it was.
		if (!reader.IsEmptyElement)
		{
            reader.Read();

			// The loop ends on this element's own end tag, which is left unconsumed for the
			// caller.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string name = reader.LocalName;
					if (name == RecordTableEnumerator.b("", 8))
					{
						sparklineCollection.Add(ReadSparkline(reader, sheet));
                        // ReadSparkline returns while still on its element's end tag, or on the
                        // element itself when it is empty, so this Read steps to the next sibling.
                        reader.Read();
					}
					else
					{
						// Skip moves past the whole subtree of an unrecognised child, not just its
						// start tag.
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}

		return sparklineCollection;
	}

	/// <summary>
	/// Builds one Sparkline by resolving the text of two child elements as ranges of the sheet;
	/// other children are skipped.
	/// </summary>
	private  Sparkline ReadSparkline(XmlReader reader,XlsWorksheet sheet)
	{
		if (reader == null)
		{
            throw new ArgumentNullException(RecordTableEnumerator.b(".\u001d\u0003\u000f\u0017\u00160\u0016\u0001\f", 12));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		if (reader.LocalName != RecordTableEnumerator.b(".\u001d\u0003\u000f\u0017\u00160\u0016\u0001\f", 12))
		{
			throw new XmlException();
		}

		Sparkline sparkline = new Sparkline(); 

		// This flag is reset for each child, so one child's empty form does not affect the next.
		bool isEmpty = false;
		if (!reader.IsEmptyElement)
		{
            reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("\u000f\u001d\u001b\u001d;\u0017\u001f\u001d\u000e", 12))
				{
					isEmpty = reader.IsEmptyElement;
					if (!isEmpty)
					{
						// For a non-empty child this moves onto its text node, so reader.Value
						// below is the range text; for an empty child the value is read on the
						// element node itself.
						reader.Read();
					}
					// The indexer result is cast to CellRange, so a range object of another type
					// makes the cast throw InvalidCastException.
					sparkline.DataRange = (MellaRio.CellRange)sheet.Range[reader.Value];
					if (!isEmpty)
					{
						reader.Skip();
					}
					// The first Skip steps off the text node and this one moves past the child's
					// closing tag.
					reader.Skip();
				}
				else if (name == RecordTableEnumerator.b(".\u001d\u0003\u000f\u0017\u00160\u0016", 12))
				{
					isEmpty = reader.IsEmptyElement;
					if (!isEmpty)
					{
						reader.Read();
					}
					sparkline.RefRange = (MellaRio.CellRange)sheet.Range[reader.Value];
					if (!isEmpty)
					{
						reader.Skip();
					}
					reader.Read();
				}
				else
				{
                    reader.Skip();
				}
			}
		}
		
		// When the element is not empty, the reader is left on its end tag for ReadSparklines to
		// consume.
		return sparkline;
	}

	private void ReadOleObjects(XmlReader reader, XlsWorksheetBase sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 1))
		{
			throw new XmlException();
		}

        // A sheet that is not an XlsWorksheet passes the argument checks but is then ignored
        // without reading anything.
        XlsWorksheet worksheet = sheet as XlsWorksheet;
		if (worksheet == null)
		{
			return;
		}
        reader.ReadSubtree();
        OleObjectCollection oleObjects = worksheet.TypedOleObjects;
		// An empty element adds no objects.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
			// MoveToContent skips whitespace, comments and processing instructions so the element
			// tests below see real content.
			reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("!\u001f\u0016\u001d\b\u001f", 1))
                {
                    OleObject oleObject = ReadOleObject(reader, worksheet);
                    oleObjects.Add(oleObject);
                    // Reading stops at the first recognised child: each branch returns at once
                    // instead of continuing the loop.
                    return;
                }
                if (reader.LocalName == RecordTableEnumerator.b("\f\u0017\u0015\u001a\f\u0015\u0017\u0015\u001b\u0016\u0001", 1))
                {
                    ReadBounds(reader);
                    reader.Read();
                    return;
                }
                if (reader.LocalName == RecordTableEnumerator.b("\u000e\u0017\u001d\u0017\u0016\u0003\b\f\u0015", 1))
                {
                    ReadOleObjectList(reader, worksheet, oleObjects);
                    return;
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds an OleObject from the attributes of the current element and, when one follows, a
    /// properties child.
    /// </summary>
    private OleObject ReadOleObject(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (sheet == null)
		{
            throw new ArgumentNullException(RecordTableEnumerator.b(".\u001d\u0003\u000f\u0017\u00160\u0016\u0001\f", 5));
		}
		if (reader.LocalName != RecordTableEnumerator.b("\u001f\u0017\u001f", 5))
		{
			throw new XmlException();
		}
		OleObject oleObject = new OleObject(sheet);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("+\u0018\u001d\u001c:\u0016\u0019", 5)))
        {
            // The object type is derived from the attribute text by OleObjectTypeMapper.
            oleObject.SetObjectType(OleObjectTypeMapper.DetectOleObjectType(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b(")\u001f\b7\u0017\u001c8\u000f\u001f:\u0016", 5)))
        {
            // Only a value equal to the text of DVASPECT_ICON changes the display aspect; any
            // other value keeps the default.
            if (reader.Value == DVAspect.DVASPECT_ICON.ToString())
            {
                oleObject.SetDisplayAspect(DVAspect.DVASPECT_ICON);
            }
        }
        // This overload matches both local name and namespace URI; the embedded part's path is
        // passed to DataHolder before being stored as the link.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("\u0010\u0013", 5), RecordTableEnumerator.b("\u0010\u0013", 5)))
        {
            string path = reader.Value;
            sheet.DataHolder.WriteShapeImage(sheet, path, oleObject);
            oleObject.SetOleLink(path);
            oleObject.SetOleLinkType(OleLinkType.Embed);
        }
        else if (reader.MoveToAttribute(RecordTableEnumerator.b("'=;\u0013\u000e\u000f\u000f=", 5)))
        {
            oleObject.SetOleLinkType(OleLinkType.Link);
            string linkPath = ResolveExternalUrl(reader.Value, oleObject);
            oleObject.SetLinkPath(linkPath);
        }
        else
        {
            // An element carrying neither an embed nor a link attribute is rejected.
            throw new XmlException();
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("\u0019\u001f\u001b", 5)))
        {
            // XmlConvert.ToInt32 throws FormatException or OverflowException on text that is not a
            // 32-bit integer.
            oleObject.SetFormulaIndex(XmlConvert.ToInt32(reader.Value));
        }
        // The reader must return from the attribute to the element before Read can advance to the
        // first child.
        reader.MoveToElement();
        reader.Read();
		if (reader.LocalName == RecordTableEnumerator.b("\u001e\u000f\t,\u0017\u0013", 5))
		{
			// ReadCells receives the object under construction along with the reader.
			ValueHolder2 properties = ReadCells(reader, sheet, oleObject);
			oleObject.SetObjectProperties(properties);
			reader.Read();
		}
		return oleObject;
	}

    public void ReadOleObjectList(XmlReader reader, XlsWorksheet sheet, OleObjectCollection oleObjects)
    {
        // An empty list element is skipped whole, so ReadEndElement below is never reached for it.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.Read();
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("!\u001f\u0016\u001d\b\u001f", 10))
            {
                OleObject oleObject = new OleObject(sheet);
                oleObject = ReadOleLinkEntry(reader, sheet);
                oleObjects.Add(oleObject);
                reader.Read();
            }
            reader.Skip();

            if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                OleObject oleObject1 = new OleObject(sheet);
                oleObject1 = ReadOleObjectEntry(reader, sheet);
                oleObjects.Add(oleObject1);
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        // ReadEndElement throws XmlException unless the reader is on an end tag, so the loop must
        // stop exactly on the list's closing tag.
        reader.ReadEndElement();
    }

	private OleObject ReadOleObjectEntry(XmlReader reader, XlsWorksheet sheet)
	{
		OleObject oleObject = new OleObject(sheet);
		// An empty entry element is reported as ArgumentNullException rather than returning a
		// default object.
		if (reader.IsEmptyElement)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("\u001f\u0017\u001f", 11))
                {
                    // When several matching children appear, the last one read replaces the
                    // earlier results.
                    oleObject = ReadOleObject(reader, sheet);
                }
                else
                {
                    reader.Read();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the entry's closing tag, so the caller starts on the following node.
        reader.ReadEndElement();
        return oleObject;
    }

	private OleObject ReadOleLinkEntry(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}

		OleObject oleObject = new OleObject(sheet);
		reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Any non-element node ends the loop after being skipped, so content after text or
            // whitespace is not examined.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                break;
            }
            if (reader.LocalName == RecordTableEnumerator.b("\u001f\u0017\u001f", 4))
            {
                oleObject = ReadOleObject(reader, sheet);
            }
            else
            {
                reader.Read();
            }
        }
        // Moves past the node where the loop stopped before returning the object.
        reader.Read();
        return oleObject;
    }
}
