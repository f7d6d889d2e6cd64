/*
 * Collects attribute values from an XML part and checks a document for table styles.
 * ReadAttributeValues rewinds the stream and walks every node with a reader from XmlReaderFactory
 * until EOF. It maps each node's local name to one of nine cases through a name table that is
 * built once into StyleTables.AttributeElementMap and reused after that. Depending on the case it
 * reads one, two or four attributes and appends the non-empty ones in document order, keeping
 * duplicates. HasTableStyle checks a fixed set of style names, and the static constructor fills
 * the HexDigits table.
 */
using System;
using System.IO;

internal partial class DocxWriter : IDisposable
{
    /// <summary>
    /// The stream must be seekable, because Position is set to 0 first; reading always starts at
    /// the beginning, wherever the caller left the stream.
    /// </summary>
    private System.Collections.Generic.List<string> ReadAttributeValues(System.IO.Stream stream)
    {
        string value;
        string secondValue;
        string localName;
        int index;
        bool added;
        int stringKey = 7;
        stream.Position = 0L;
        System.Xml.XmlReader reader = XmlReaderFactory.Create(stream);
        System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
        do
        {
            // The flag and both values are reset for each node, so a node with no matching
            // attributes adds nothing left over from the node before it.
            added = false;
            reader.Read();
            value = string.Empty;
            secondValue = string.Empty;
            if ((localName = reader.LocalName) != null)
            {
                // The table is built only while StyleTables.AttributeElementMap is null, so the
                // first call fills it and every later call, from any DocxWriter, reuses it.
                if (StyleTables.AttributeElementMap == null)
                {
                    System.Collections.Generic.Dictionary<string, int> map = new System.Collections.Generic.Dictionary<string, int>(9);
                    map.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 0);
                    map.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 1);
                    map.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 2);
                    map.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 3);
                    map.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 4);
                    map.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 5);
                    map.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 6);
                    map.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 7);
                    map.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 8);
                    StyleTables.AttributeElementMap = map;
                }
                if (StyleTables.AttributeElementMap.TryGetValue(localName, out index))
                {
                    switch (index)
                    {
                        // Cases 0 to 6 read two attributes, and both are appended after the
                        // switch, the first before the second; an element with both present yields
                        // two entries, and one with only the second yields one.
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            value = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), WelriTec.BookmarkStart.DecodeString("", stringKey));
                            secondValue = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), WelriTec.BookmarkStart.DecodeString("", stringKey));
                            break;
                        case 7:
                            value = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), WelriTec.BookmarkStart.DecodeString("", stringKey));
                            break;
                        // Case 8 appends up to four attributes itself, in this order, and skips
                        // any that are missing or empty.
                        case 8:
                            value = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), WelriTec.BookmarkStart.DecodeString("", stringKey));
                            if (!string.IsNullOrEmpty(value))
                                values.Add(value);
                            value = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), WelriTec.BookmarkStart.DecodeString("", stringKey));
                            if (!string.IsNullOrEmpty(value))
                                values.Add(value);
                            value = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), WelriTec.BookmarkStart.DecodeString("", stringKey));
                            if (!string.IsNullOrEmpty(value))
                                values.Add(value);
                            value = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), WelriTec.BookmarkStart.DecodeString("", stringKey));
                            if (!string.IsNullOrEmpty(value))
                                values.Add(value);
                            // Without this flag, the check after the switch would append the
                            // fourth attribute, still held in value, a second time.
                            added = true;
                            break;
                    }
                }
            }
            if (!string.IsNullOrEmpty(value) && !added)
                values.Add(value);
            // Cases 7 and 8 leave secondValue empty, so only cases 0 to 6 can add a second entry
            // here.
            if (!string.IsNullOrEmpty(secondValue))
                values.Add(secondValue);
        }
        while (!reader.EOF);
        return values;
    }

    /// <summary>
    /// Checks four style names in a fixed order and returns true at the first one that exists and
    /// is a table style; a name that exists with another style type does not end the search.
    /// </summary>
    private bool HasTableStyle()
    {
        WelriTec.Documents.Style style;
        int stringKey = 10;
        if ((style = document.Styles.FindByName(WelriTec.BookmarkStart.DecodeString("", stringKey))) != null
            && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
            return true;
        if ((style = document.Styles.FindByName(WelriTec.BookmarkStart.DecodeString("", stringKey))) != null
            && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
            return true;
        if ((style = document.Styles.FindByName(WelriTec.BookmarkStart.DecodeString("", stringKey))) != null
            && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
            return true;
        if ((style = document.Styles.FindByName(WelriTec.BookmarkStart.DecodeString("", stringKey))) != null
            && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
            return true;
        return false;
    }

    static DocxWriter()
    {
        // Uppercase digits indexed by nibble value, so HexDigits[11] is 'B'; the static
        // constructor sets it once, before any DocxWriter member uses it.
        HexDigits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
    }
}
