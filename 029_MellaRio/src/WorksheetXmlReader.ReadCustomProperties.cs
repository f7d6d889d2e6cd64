/*
 * Reads workbook XML parts into the spreadsheet model: custom document properties and external
 * workbook links. ReadCustomProperties checks the root element and gets the property collection
 * from aprt. It then passes matching child elements to ReadProperty, which creates one property
 * and sets its type and value from a typed child element. ReadExternalLinks checks its root and
 * hands the first child to ReadExternalBook or ReadExternalLink. Both resolve an XlsExternWorkbook
 * through ResolveExternWorkbook from a relationship id. The book path then fills that workbook's
 * sheets and names through ReadExternalSheets and ReadExternalNames, whose children go to
 * ReadExternSheets and ReadExternalName.
 */
using Spire.CompoundFile.XLS;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Expects the reader anywhere before the root element and consumes the root's children until
    /// the root's end tag.
    /// </summary>
    public void ReadCustomProperties(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(@"blD`W`kxTw~vAxc", 0));
        }
        // Steps over the declaration, comments and whitespace so that the name check below sees
        // the root element rather than a leading node.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != RecordTableEnumerator.b(@"fawjwlwbqzqesjTgq`aw", 0))
        {
            // The message ends with the local name actually found, so the unexpected element can
            // be identified.
            throw new XmlException(RecordTableEnumerator.b(@"fawjwlwbqzqesjTgq`aw", 0) + reader.LocalName);
        }
        // An empty root holds no properties, so the collection is left untouched and the reader
        // stays on the root.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The cast to the concrete CustomDocumentProperties gives ReadProperty access to
        // CreateProperty; any other runtime type throws InvalidCastException here.
        CustomDocumentProperties customDocumentProperties = (CustomDocumentProperties) this.aprt.CustomDocumentProperties;
        // Moves from the root start tag onto its first child node.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 0))
                {
                    this.ReadProperty(reader, customDocumentProperties);
                }
                continue;
            }
            // Text, whitespace and comment nodes between property elements are skipped without
            // being read.
            reader.Skip();
        }
    }

    /// <summary>
    /// Builds one property from the element the reader is on and leaves the reader on the node
    /// after that element.
    /// </summary>
    public void ReadProperty(XmlReader reader, CustomDocumentProperties properties)
    {
        // Stays null unless the element carries the attribute checked below, whose value names the
        // new property.
        Spire.CompoundFile.XLS.XlsDocumentProperty xlsDocumentProperty = null;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(@"plQt eyy`tbwTwd{E{zgim|b", 6));
        }
        if (properties == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 6))
        {
            throw new XmlException(RecordTableEnumerator.b("", 6) + reader.LocalName);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
        {
            // CreateProperty registers the property under the attribute value; the result is cast
            // so its typed members can be set.
            xlsDocumentProperty = (Spire.CompoundFile.XLS.XlsDocumentProperty) properties.CreateProperty(reader.Value);
        }
        // Returns the reader from the attribute to the element itself, because IsEmptyElement and
        // Read act on the element node.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                int num = 0;
                string localName = reader.LocalName;
                if (localName == null)
                {
                    reader.Skip();
                    continue;
                }
                // The name-to-number table is built on first use and kept in the static
                // LookupTables.LookupTable212, so later calls reuse it. Its capacity of 7 matches
                // the seven entries added.
                if (LookupTables.LookupTable212 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                    dictionary.Add(RecordTableEnumerator.b(@"|b}zatq1", 6), 0);
                    dictionary.Add(RecordTableEnumerator.b(@"bw~zg0}wm}xq{", 6), 1);
                    dictionary.Add(RecordTableEnumerator.b(@"bw~zg0la`tbw", 6), 2);
                    dictionary.Add(RecordTableEnumerator.b(@"bw~zg0qse`j", 6), 3);
                    dictionary.Add(RecordTableEnumerator.b(@"bw~zg0lmiczghk", 6), 4);
                    dictionary.Add(RecordTableEnumerator.b(@"bw~zg0cg}|pk}bq", 6), 5);
                    dictionary.Add(RecordTableEnumerator.b(@"lmceKwbtmgK}zg{bm{", 6), 6);
                    LookupTables.LookupTable212 = dictionary;
                }
                // Child elements whose names are not in the table are skipped together with their
                // subtrees.
                if (!LookupTables.LookupTable212.TryGetValue(localName, out num))
                {
                    reader.Skip();
                    continue;
                }
                switch (num)
                {
                    case 0:
                        xlsDocumentProperty.PropertyType = PropertyType.String;
                        xlsDocumentProperty.Text = this.ReadElementText(reader);
                        break;

                    case 1:
                        xlsDocumentProperty.PropertyType = PropertyType.AsciiString;
                        xlsDocumentProperty.Text = this.ReadElementText(reader);
                        break;

                    case 2:
                        xlsDocumentProperty.PropertyType = PropertyType.DateTime;
                        // DateTime.Parse uses the current culture, unlike the XmlConvert calls in
                        // the numeric cases, so date text is read according to the machine's
                        // settings.
                        xlsDocumentProperty.DateTime = DateTime.Parse(this.ReadElementText(reader));
                        break;

                    case 3:
                        xlsDocumentProperty.PropertyType = PropertyType.Double;
                        xlsDocumentProperty.Double = XmlConvert.ToDouble(this.ReadElementText(reader));
                        break;

                    case 4:
                        xlsDocumentProperty.PropertyType = PropertyType.Int32;
                        // Cases 4 and 5 parse text the same way with XmlConvert.ToInt32 but record
                        // different PropertyType values and write different members, Int32 and
                        // Integer.
                        xlsDocumentProperty.Int32 = XmlConvert.ToInt32(this.ReadElementText(reader));
                        break;

                    case 5:
                        xlsDocumentProperty.PropertyType = PropertyType.Int;
                        xlsDocumentProperty.Integer = XmlConvert.ToInt32(this.ReadElementText(reader));
                        break;

                    case 6:
                        xlsDocumentProperty.PropertyType = PropertyType.Bool;
                        // bool.Parse accepts only "True" or "False", ignoring case and surrounding
                        // whitespace; text such as "1" throws FormatException.
                        xlsDocumentProperty.Boolean = bool.Parse(this.ReadElementText(reader));
                        break;

                    // Reached only if the table held a number above 6, because every entry added
                    // maps to 0 through 6.
                    default:
                        reader.Skip();
                        break;
                }
            }
        }
        // Steps past the end tag, or past an empty element, so the caller's loop continues at the
        // next sibling.
        reader.Read();
    }

    /// <summary>
    /// Reads exactly once after the root start tag, so the child that decides the branch must
    /// directly follow it. Whitespace between the two is not skipped.
    /// </summary>
    internal void ReadExternalLinks(XmlReader reader, RelationsCollection relations)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(@"flBj_puWyzn", 1));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 1))
        {
            throw new XmlException(RecordTableEnumerator.b(@"ilLp]ulUimn", 1));
        }
        reader.Read();
        string localName = reader.LocalName;
        if (localName == null)
        {
            throw new XmlException(RecordTableEnumerator.b(@"ilLp]ulUimn", 1));
        }
        if (localName == RecordTableEnumerator.b(@"Ygho", 1))
        {
            this.ReadExternalBook(reader, relations);
        }
        else
        {
            if (localName != RecordTableEnumerator.b(@"Hklk", 1))
            {
                throw new XmlException(RecordTableEnumerator.b(@"ilLp]ulUimn", 1));
            }
            this.ReadExternalLink(reader, relations);
        }
    }

    /// <summary>
    /// Turns one link element into a workbook that holds a single OLE-style extern name, with its
    /// URL taken from the relationship target.
    /// </summary>
    private void ReadExternalLink(XmlReader reader, RelationsCollection relations)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(@"btouQ~|~hm", 1));
        }
        if (reader.LocalName != RecordTableEnumerator.b(@"cHbwI", 1))
        {
            throw new XmlException(RecordTableEnumerator.b(@"cHbwI", 1));
        }
        string str = null;
        // The two-argument MoveToAttribute matches both the local name and the namespace URI, so
        // an attribute with the same local name in another namespace is ignored.
        if (reader.MoveToAttribute(RecordTableEnumerator.b(@"Nsf", 1), RecordTableEnumerator.b(@"Ch`fB{ua{", 1)))
        {
            str = reader.Value;
        }
        // The link path passes no attribute values, unlike ReadExternalBook, which passes the
        // values read from its child element.
        MellaRio.Core.Spreadsheet.XlsExternWorkbook current = this.ResolveExternWorkbook(relations, str, null);
        // AddExternName returns the position of the new entry, and that position is used to fetch
        // its record and set the flags.
        int index = current.ExternNames.AddExternName(RecordTableEnumerator.b(@"Cosgka", 1));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
        {
            current.ProgramId = reader.Value;
        }
        ExternNameRecord record = current.ExternNames.GetEntryAt(index).Record;
        // The record is marked as an OLE link that is not itself OLE, wants a picture and advise
        // updates, and is not built-in.
        record.SetIsOleLink(true);
        record.SetIsOle(false);
        record.SetWantsPicture(true);
        record.SetWantsAdvise(true);
        record.SetBuiltIn(false);
        NamedFlag relation = relations[str];
        // The relationship key is percent-decoded, so "%20" becomes a space before the prefix
        // test.
        string url = Uri.UnescapeDataString(relation.GetKey());
        // The prefix is removed once and only when it appears at the very start of the decoded
        // key.
        if (url.StartsWith(RecordTableEnumerator.b("", 1)))
        {
            url = url.Substring(RecordTableEnumerator.b("", 1).Length);
        }
        current.URL = url;
        reader.Skip();
    }

    /// <summary>
    /// The relationship id read here is combined with the attribute values of a later child element
    /// to resolve the workbook.
    /// </summary>
    private void ReadExternalBook(XmlReader reader, RelationsCollection relations)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 16))
        {
            throw new XmlException(RecordTableEnumerator.b("", 16));
        }
        string str = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16)))
        {
            str = reader.Value;
        }
        List<string> list = null;
        MellaRio.Core.Spreadsheet.XlsExternWorkbook current = null;
        if (!reader.IsEmptyElement)
        {
            // Sheets and names are written into current, which stays null until the child that
            // calls ResolveExternWorkbook has been read. That child must therefore come before the
            // sheet and name children.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                string localName = reader.LocalName;
                if (localName == null)
                {
                    throw new XmlException(RecordTableEnumerator.b("", 16));
                }
                if (localName == RecordTableEnumerator.b("", 16))
                {
                    list = ReadAttributeValues(reader);
                    current = this.ResolveExternWorkbook(relations, str, list);
                }
                else if (localName == RecordTableEnumerator.b("", 16))
                {
                    this.ReadExternalSheets(reader, current);
                }
                else if (localName == RecordTableEnumerator.b("", 16))
                {
                    this.ReadExternalNames(reader, current);
                }
                else
                {
                    throw new XmlException(RecordTableEnumerator.b("", 16));
                }
            }
        }
        // Moves past the end tag, or past the element when it was empty.
        reader.Read();
    }

    /// <summary>
    /// Any child element that fails the name test is skipped with its subtree, and only matching
    /// ones are added as names.
    /// </summary>
    private void ReadExternalNames(XmlReader reader, MellaRio.Core.Spreadsheet.XlsExternWorkbook workbook)
    {
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
        {
            throw new XmlException();
        }
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Skip on a leaf node such as text or whitespace acts like Read, so the loop
                    // advances one node at a time.
                    reader.Skip();
                    continue;
                }
                string localName = reader.LocalName;
                if (localName != null && localName == RecordTableEnumerator.b("", 8))
                {
                    this.ReadExternalName(reader, workbook);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // Leaves the reader after the container's end tag, or after the empty element.
        reader.Read();
    }

    /// <summary>
    /// Adds the value of one attribute as an extern name. When the attribute is absent, null is
    /// passed to AddExternName.
    /// </summary>
    private void ReadExternalName(XmlReader reader, MellaRio.Core.Spreadsheet.XlsExternWorkbook workbook)
    {
        string str = null;
        if (reader.LocalName != RecordTableEnumerator.b(@"Lbv~kK}zm", 19))
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b(@"Lbv~kK}zm", 19)))
        {
            str = reader.Value;
        }
        workbook.ExternNames.AddExternName(str);
    }

    /// <summary>
    /// Each child element that passes the name test goes to ReadExternSheets with the same
    /// workbook, and all others are skipped.
    /// </summary>
    private void ReadExternalSheets(XmlReader reader, MellaRio.Core.Spreadsheet.XlsExternWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (workbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(@"reufQ~|~hm", 14));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 14))
        {
            throw new XmlException();
        }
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
                string localName = reader.LocalName;
                if (localName != null && localName == RecordTableEnumerator.b(@"Dbba", 14))
                {
                    this.ReadExternSheets(reader, workbook);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // Skip on the end tag or an empty element moves one step past it, the same step the
        // sibling methods take with Read.
        reader.Skip();
    }
}
