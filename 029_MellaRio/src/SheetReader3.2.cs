/*
 * Reads parts of a spreadsheet XML document with a forward-only XmlTextReader and stores what it
 * finds in the shared Context and workbook2 objects. Most readers follow one pattern: skip an
 * empty element, step into its children, handle the known child names, skip everything else, then
 * consume the closing tag. Nested readers hand elements down, so Items, Locale and Culture
 * elements end in ReadFormatEntry, which adds entries to Context.Entries. ReadStringTable calls
 * itself for nested tables and builds spans and formats in workbook2.Tables. ApplyDefaultSettings
 * sets a fixed set of display and calculation flags.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

#pragma warning disable



///<summary>
///Spreadsheet XML document deserializer
///</summary>
partial class SheetReader3
{
    private void ReadAttributeMap(XmlTextReader r)
    {
        // An empty element has no end tag, so stepping into it with Read would run the loop into
        // the parent's children and ReadEndElement would consume the parent's closing tag.
        if (r.IsEmptyElement)
        {
            r.Skip();
            return;
        }

        // Replaces any earlier property map, but only when the element has children; an empty
        // element leaves the previous map in place.
        Context.Properties = new Hashtable();
        r.Read();
        while (r.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions so that
            // only elements and the closing tag reach the checks below.
            r.MoveToContent();
            if (r.NodeType == XmlNodeType.Element)
            {
                if (r.LocalName == "Name")
                {
                    string s = r.GetAttribute("Name");
                    string t = r.GetAttribute("Value", LegacyNamespaceUri);
                    // A repeated name overwrites the earlier value, and a missing Value attribute
                    // stores null. A child without a Name attribute gives a null key, which
                    // Hashtable rejects with ArgumentNullException.
                    Context.Properties[s] = t;
                    r.Skip();
                }
                else
                {
                    r.Skip();
                }
            }
            else
            {
                r.Skip();
            }
        }

        r.ReadEndElement();
    }


    private void ReadRequiredName(XmlTextReader r)
    {
        // The attribute is read before Skip because Skip moves the reader off this element. When
        // the exception is thrown, the reader has already moved past the element.
        Context.TypeName = r.GetAttribute("Type", LegacyNamespaceUri);
        r.Skip();
        if (Context.TypeName == null)
        {
            throw new RecordException(ErrorCode.MissingAttribute, "Type");
        }
    }


    private void ReadItems(XmlTextReader r)
    {
        if (r.IsEmptyElement)
        {
            r.Skip();
            return;
        }

        r.Read();
        while (r.NodeType != XmlNodeType.EndElement)
        {
            r.MoveToContent();
            if (r.NodeType == XmlNodeType.Element)
            {
                // Culture children are read directly, while Locale children go through two more
                // levels: ReadItem looks for Locale children and ReadNamedElement looks for
                // children named by the passed string.
                if (r.LocalName == "Culture")
                {
                    ReadFormatEntry(r);
                }
                else if (r.LocalName == "Locale")
                {
                    ReadItem(r, "Culture");
                }
                else
                {
                    r.Skip();
                }
            }
            else
            {
                r.Skip();
            }
        }

        r.ReadEndElement();
    }


    private void ReadItem(XmlTextReader r, string s)
    {
        if (r.IsEmptyElement)
        {
            r.Skip();
            return;
        }

        r.Read();
        while (r.NodeType != XmlNodeType.EndElement)
        {
            r.MoveToContent();
            if (r.NodeType == XmlNodeType.Element)
            {
                if (r.LocalName == "Locale")
                {
                    ReadNamedElement(r, s);
                }
                else
                {
                    r.Skip();
                }
            }
            else
            {
                r.Skip();
            }
        }

        r.ReadEndElement();
    }


    private void ReadNamedElement(XmlTextReader r, string s)
    {
        if (r.IsEmptyElement)
        {
            r.Skip();
            return;
        }

        r.Read();
        while (r.NodeType != XmlNodeType.EndElement)
        {
            r.MoveToContent();
            if (r.NodeType == XmlNodeType.Element)
            {
                if (r.LocalName == s)
                {
                    // Only the string "Culture" leads to an entry, so with any other name the
                    // matching children are still skipped.
                    if (s == "Culture")
                    {
                        ReadFormatEntry(r);
                    }
                    else
                    {
                        r.Skip();
                    }
                }
                else
                {
                    r.Skip();
                }
            }
            else
            {
                r.Skip();
            }
        }

        r.ReadEndElement();
    }


    private void ReadFormatEntry(XmlTextReader r)
    {
        // An element with no attributes adds nothing to Context.Entries and is only skipped.
        if (r.HasAttributes)
        {
            ExportOptions3 entry = new ExportOptions3();
            // Each attribute is checked against the branches in order, and the first one that
            // matches takes its value; attributes matching no branch are ignored.
            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == RecordTableEnumerator.b("", 16))
                {
                    entry.FirstText = r.Value;
                }
                else if (r.LocalName == RecordTableEnumerator.b("", 16) && r.NamespaceURI == LegacyNamespaceUri)
                {
                    string s = r.Value;
                    // When FindLocation returns null, ThirdText and FourthText stay at whatever
                    // ExportOptions3 sets by default.
                    FileLocation location = Context.FindLocation(s);
                    if (location != null)
                    {
                        entry.ThirdText = location.path;
                        entry.FourthText = location.suffix;
                    }
                }
                else if (r.LocalName == RecordTableEnumerator.b("", 16))
                {
                    entry.SecondText = r.Value;
                }
                else if (r.LocalName == RecordTableEnumerator.b("", 16))
                {
                    entry.FifthText = r.Value;
                }
                else if (r.LocalName == RecordTableEnumerator.b("", 16))
                {
                    entry.SixthText = r.Value;
                }
                else if (r.LocalName == RecordTableEnumerator.b("", 16))
                {
                    entry.SeventhText = r.Value;
                }
            }

            // Moves back from the last attribute to the element so that Skip below passes over the
            // whole element, children included.
            r.MoveToElement();
            Context.Entries.Add(entry);
        }

        r.Skip();
    }


    private void ReadStringTable(XmlTextReader r)
    {
        if (r.IsEmptyElement)
        {
            r.Skip();
            return;
        }

        r.Read();
        while (r.NodeType != XmlNodeType.EndElement)
        {
            r.MoveToContent();
            if (r.NodeType != XmlNodeType.Element)
            {
                r.Skip();
                continue;
            }

            // The first test compares by reference, so it matches only when namespaceUri is the
            // same string instance. Otherwise the value comparison with the second namespace
            // decides, and an element in any other namespace is skipped.
            if (!object.ReferenceEquals(r.NamespaceURI, namespaceUri) && r.NamespaceURI != RecordTableEnumerator.b("", 16))
            {
                r.Skip();
                continue;
            }

            if (r.LocalName == RecordTableEnumerator.b("", 16))
            {
                if (!r.HasAttributes)
                {
                    r.Skip();
                    continue;
                }

                // A span is added even if none of its attributes match, and then its fields keep
                // their defaults.
                ColumnSpan2 span = new ColumnSpan2();
                while (r.MoveToNextAttribute())
                {
                    if (r.LocalName == RecordTableEnumerator.b("", 16))
                    {
                        span.Name = r.Value;
                    }
                    else if (r.LocalName == RecordTableEnumerator.b("", 16) && r.NamespaceURI == LegacyNamespaceUri)
                    {
                        span.Reference = r.Value;
                        // The target is resolved from the reference as soon as that attribute is
                        // read, so a later attribute cannot change it.
                        span.Target = Context.ResolveTarget(span.Reference);
                    }
                    else if (r.LocalName == RecordTableEnumerator.b("", 16))
                    {
                        span.Title = r.Value;
                    }
                }

                r.MoveToElement();
                workbook2.Tables.Spans.Add(span);
                r.Skip();
            }
            else if (r.LocalName == RecordTableEnumerator.b("", 16))
            {
                if (r.IsEmptyElement)
                {
                    r.Skip();
                    continue;
                }

                r.Read();
                string text = null;
                // The span count is recorded before any nested table is read, so that the spans
                // this element adds can be counted afterwards.
                int first = workbook2.Tables.Spans.Count;
                int last = first;
                // Children are handled until XmlHelper.CheckReader returns false. Text is taken
                // from one kind of child, nested tables go back into this method, and other
                // children are skipped.
                while (XmlHelper.CheckReader(r))
                {
                    string name = r.LocalName;
                    if (name == RecordTableEnumerator.b("", 16))
                    {
                        text = XmlHelper.CleanText(r.ReadInnerXml());
                    }
                    else if (name == RecordTableEnumerator.b("", 16))
                    {
                        ReadStringTable(r);
                        last = workbook2.Tables.Spans.Count;
                    }
                    else
                    {
                        r.Skip();
                    }
                }

                // Text goes to a span only when the nested reading added exactly one. For example,
                // with 5 spans before and 6 after, the span at index 5 gets the text. If nothing
                // is added, or if two or more are added, no span gets it.
                if (last - first == 1)
                {
                    ColumnSpan2 added = (ColumnSpan2)workbook2.Tables.Spans[first];
                    added.Text = text;
                }

                if (text != null)
                {
                    FormatSettings2 format = new FormatSettings2();
                    format.Description = text;
                    // A format is recorded only when the marker string is found in the text, and
                    // its name is read from the characters that follow.
                    int i = text.IndexOf(RecordTableEnumerator.b("", 16));
                    if (i != -1)
                    {
                        StringBuilder sb = new StringBuilder(4);
                        // Copying starts 9 characters after the start of the match and stops at
                        // the next double quote or at the end of the text. For example, a match at
                        // index 4 starts the copy at index 13.
                        i += 9;
                        while (i < text.Length && text[i] != '"')
                        {
                            sb.Append(text[i]);
                            i++;
                        }

                        format.Name = sb.ToString();
                        workbook2.Tables.Formats.Add(format);
                        // The format is enabled only when the count of spans did not change,
                        // meaning no nested table recorded a span here. This is set after the
                        // format is already in the list.
                        format.IsEnabled = last == first;
                    }
                }
            }
            else
            {
                r.Skip();
            }
        }

        r.ReadEndElement();
    }


    private void ApplyDefaultSettings()
    {
        // Every call writes the same fixed values, overwriting any settings the workbook already
        // had, whatever the document contained.
        ElementBuilder settings = workbook2.GetSettings();
        settings.SetAutoRecalculate(false);
        settings.SetCalculateOnLoad(false);
        settings.SetShowDetails(true);
        settings.SetShowFormulas(true);
        settings.SetShowStatusBar(true);
        settings.SetShowHelp(false);
        settings.SetShowRows(false);
        settings.SetShowColumns(false);
        settings.SetShowRowHeaders(false);
        settings.SetShowColumnHeaders(false);
        settings.SetShowSheetTabs(false);
        settings.SetShowPageBreaks(false);
        settings.SetShowZeroes(true);
        settings.SetShowOutlineSymbols(true);
        settings.SetRelativeSheetReference(false);
        settings.SetShowSelectionInActiveSheet(false);
    }
}
