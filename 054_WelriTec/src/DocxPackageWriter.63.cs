/*
 * Holds two helpers of the package writer and the static setup of its hex digit table. ReadValues
 * scans an XML stream node by node and collects attribute values from elements named ruby,
 * rubyBase, rt, rubyPr, rubyAlign, hpsRaise, hpsBaseText, lid and dirty, matching the attributes
 * by prefix and local name. NeedsStyleFallback runs four style-name lookups and reports whether
 * any of them finds a table style. The static constructor fills HexDigits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Rewinds A_0 first, so a stream already read elsewhere is scanned from its start. Each pass
    /// of the loop reads one node. Only element nodes whose local name is in LookupTables.ahqx are
    /// inspected, and all other nodes add nothing.
    /// </summary>
    private List<string> ReadValues(Stream A_0)
    {
        int key = 0;
        A_0.Position = 0;
        XmlReader reader = XmlReaderFactory.cnm(A_0);
        List<string> values = new List<string>();
        bool valueCollected = false;
        do
        {
            valueCollected = false;
            reader.Read();
            string value = String.Empty;
            string extra = String.Empty;
            string name;
            int index;
            if (reader.NodeType == XmlNodeType.Element && (name = reader.LocalName) != null)
            {
                // Built on first use and then shared by later calls; the index given to each name
                // selects the switch case below.
                if (LookupTables.ahqx == null)
                {
                    var px = new Dictionary<string, int>(9);
                    px.Add("ruby", 0);
                    px.Add("rubyBase", 1);
                    px.Add("rt", 2);
                    px.Add("rubyPr", 3);
                    px.Add("rubyAlign", 4);
                    px.Add("hpsRaise", 5);
                    px.Add("hpsBaseText", 6);
                    px.Add("lid", 7);
                    px.Add("dirty", 8);
                    LookupTables.ahqx = px;
                }
                if (LookupTables.ahqx.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        // For these seven elements, a matching attribute named rt sets value and
                        // the other matching local name sets extra. A later attribute of the same
                        // name overwrites an earlier one, so each element adds at most one of
                        // each.
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            for (int i = 0, count = reader.AttributeCount; i < count; i++)
                            {
                                reader.MoveToAttribute(i);
                                if (reader.Prefix == BookmarkStart.b("", key))
                                {
                                    if (reader.LocalName == "rt")
                                        value = reader.Value;
                                    else if (reader.LocalName == BookmarkStart.b("", key))
                                        extra = reader.Value;
                                }
                            }
                            break;
                        // For lid only rt is taken, and extra stays empty.
                        case 7:
                            for (int i = 0, count = reader.AttributeCount; i < count; i++)
                            {
                                reader.MoveToAttribute(i);
                                if (reader.Prefix == BookmarkStart.b("", key) && reader.LocalName == "rt")
                                    value = reader.Value;
                            }
                            break;
                        // For dirty, each matching non-empty attribute is added as soon as it is
                        // read, so one element can add several values. valueCollected stops the
                        // last of them, still held in value, from being added a second time below.
                        case 8:
                            for (int i = 0, count = reader.AttributeCount; i < count; i++)
                            {
                                reader.MoveToAttribute(i);
                                if (reader.Prefix == BookmarkStart.b("", key))
                                {
                                    if (reader.LocalName == "rPr"
                                        || reader.LocalName == BookmarkStart.b("", key)
                                        || reader.LocalName == BookmarkStart.b("", key)
                                        || reader.LocalName == BookmarkStart.b("", key))
                                    {
                                        value = reader.Value;
                                        if (!string.IsNullOrEmpty(value))
                                            values.Add(value);
                                    }
                                }
                            }
                            valueCollected = true;
                            break;
                    }
                }
            }
            // Empty values are skipped. For an element with both values, value goes into the list
            // before extra.
            if (value != null && value != string.Empty && !valueCollected)
                values.Add(value);
            if (extra != null && extra != string.Empty)
                values.Add(extra);
        }
        while (!reader.EOF);
        return values;
    }

    /// <summary>
    /// Returns true at the first lookup that finds a style of type TableStyle. A missing style or a
    /// style of another type moves on to the next lookup, and false means none of the four matched.
    /// </summary>
    private bool NeedsStyleFallback()
    {
        int key = 8;
        WelriTec.Documents.Style style;
        if ((style = document.Styles.FindByName(BookmarkStart.b("", key))) != null && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
            return true;
        if ((style = document.Styles.FindByName(BookmarkStart.b("", key))) != null && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
            return true;
        if ((style = document.Styles.FindByName(BookmarkStart.b("", key))) != null && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
            return true;
        if ((style = document.Styles.FindByName(BookmarkStart.b("", key))) != null && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
            return true;
        return false;
    }

    /// <summary>
    /// Each index holds its own digit, so a value from 0 to 15 picks its character, for example
    /// HexDigits[10] is 'A'.
    /// </summary>
    static DocxPackageWriter()
    {
        HexDigits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
    }
}
