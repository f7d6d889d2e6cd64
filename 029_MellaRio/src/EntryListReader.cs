/*
 * Reads a list of PageSettings entries from an XML stream. ReadItems first calls ReadRoot, which
 * sets whitespace handling, interns namespace strings from the reader's name table into the fields
 * and checks the root element. ReadItems then walks the children and hands each matching,
 * non-empty entry to ReadEntry. ReadEntry fills a PageSettings from the entry's attributes and
 * child elements, passing one kind of child to ReadAttributes and converting text through
 * ParseBool and ParseNumber. ReadEntry and ReadAttributes both leave the reader just past the node
 * they handled, so the calling loops continue without extra reads.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class EntryListReader
{
    /// <summary>
    /// Set by ReadRoot from the reader's name table so that ReadItems can compare namespaces by
    /// reference; it is null until ReadRoot runs.
    /// </summary>
    private string primaryNamespace;
    private string secondaryNamespace;
    private string tertiaryNamespace;
    /// <summary>
    /// Reads the entries of the list element.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>The read entries, or null for an empty list element.</returns>
    internal ArrayList ReadItems(XmlTextReader reader)
    {
        ArrayList list = null;

        // ReadRoot must run before the loop because it sets primaryNamespace, which the reference
        // comparison below relies on; it throws CriteriaException when the root element does not
        // match.
        ReadRoot(reader);

        // An empty list element has no children, so null is returned rather than an empty list.
        if (reader.IsEmptyElement)
        {
            return null;
        }

        list = new ArrayList();
        // Steps inside the list element onto its first child.
        reader.Read();

        // The loop stops on the list's own end tag and leaves the reader positioned on it without
        // consuming it.
        while (!(reader.NodeType == System.Xml.XmlNodeType.EndElement))
        {
            reader.MoveToContent();
            // Reference equality works because NamespaceURI strings come from the same name table
            // that ReadRoot added primaryNamespace to; an equal string built elsewhere would not
            // match.
            if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, primaryNamespace))
            {
                if (RecordTableEnumerator.GetString("", 6) == reader.LocalName && !reader.IsEmptyElement)
                {
                    PageSettings cell = ReadEntry(reader);
                    list.Add(cell);
                    // ReadEntry has already consumed the entry through its end tag, so a Skip here
                    // would drop the next sibling.
                    continue;
                }
            }
            // Anything else, including empty entries and elements in other namespaces, is passed
            // over with its whole subtree.
            reader.Skip();
        }

        return list;
    }
    private PageSettings ReadEntry(XmlTextReader reader)
    {
        string value = null;
        PageSettings c = new PageSettings();
        if (reader.HasAttributes)
        {
            // Read all the attributes
            while (reader.MoveToNextAttribute())
            {
                if (RecordTableEnumerator.GetString("", 11) == reader.LocalName)
                {
                    c.Name = reader.Value;
                }
                else if (RecordTableEnumerator.GetString("", 11) == reader.LocalName)
                {
                    c.Source = reader.Value;
                }
                else if (RecordTableEnumerator.GetString("", 11) == reader.LocalName)
                {
                    // Any value that differs from the compared string sets IsEnabled to true.
                    c.IsEnabled = reader.Value != RecordTableEnumerator.GetString("", 11);
                }
            }

            // Returns from the attributes to the element node so the Read below steps into its
            // children instead of continuing from an attribute.
            reader.MoveToElement();
        }

        reader.Read();
        while (!(reader.NodeType == System.Xml.XmlNodeType.EndElement))
        {
            reader.MoveToContent();
            if (RecordTableEnumerator.GetString("", 11) == reader.LocalName)
            {
                ReadAttributes(reader, c);
            }
            else if (RecordTableEnumerator.GetString("", 11) == reader.LocalName)
            {
                // The attribute is read before Skip because Skip moves the reader off this
                // element; a missing attribute leaves IsDirty unchanged.
                value = reader.GetAttribute(RecordTableEnumerator.GetString("", 11));
                reader.Skip();
                if (value != null)
                {
                    c.IsDirty = ParseBool(value);
                }
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the entry's end tag, leaving the reader on the next sibling as ReadItems
        // expects.
        reader.ReadEndElement();

        return c;
    }
    /// <summary>
    /// Copies recognised attributes of the current element into settings, with numeric values going
    /// through ParseNumber and flags through ParseBool.
    /// </summary>
    private void ReadAttributes(XmlTextReader reader, PageSettings settings)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.Label = reader.Value;
                }
                else if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.Description = reader.Value;
                }
                else if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.Top = ParseNumber(reader.Value);
                }
                else if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.Bottom = ParseNumber(reader.Value);
                }
                else if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.Left = ParseNumber(reader.Value);
                }
                else if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.Right = ParseNumber(reader.Value);
                }
                else if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.Gap = ParseNumber(reader.Value);
                }
                else if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.Margin = ParseNumber(reader.Value);
                }
                else if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.IsEnabled = ParseBool(reader.Value);
                }
                else if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.IsVisible = ParseBool(reader.Value);
                }
                else if (RecordTableEnumerator.GetString("", 6) == reader.LocalName)
                {
                    settings.IsLocked = ParseBool(reader.Value);
                }
            }

            reader.MoveToElement();
        }

        // Skip moves past the whole element, children included, so ReadEntry's loop resumes at the
        // next sibling.
        reader.Skip();
    }
    /// <summary>
    /// Parses a boolean value.
    /// </summary>
    /// <param name="value">The text to parse.</param>
    /// <returns>The parsed value.</returns>
    internal static bool ParseBool(string value)
    {
        // The checks run in order, so the false forms are tested first; some forms are matched
        // both exactly and after lower-casing.
        if (value == RecordTableEnumerator.GetString("", 15) || value.ToLower() == RecordTableEnumerator.GetString("", 15))
        {
            return false;
        }

        if (value == RecordTableEnumerator.GetString("", 15) || value.ToLower() == RecordTableEnumerator.GetString("", 15) || value == RecordTableEnumerator.GetString("", 15))
        {
            return true;
        }

        if (value == RecordTableEnumerator.GetString("", 15))
        {
            return false;
        }

        // Text that matches none of the forms is a format error rather than a default value,
        // unlike in ParseNumber.
        throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.GetString("", 15) + value);
    }
    /// <summary>
    /// Parses a number, which may be given in fixed point or as a percentage.
    /// </summary>
    /// <param name="value">The text to parse.</param>
    /// <returns>The parsed value, or 0 if it cannot be parsed.</returns>
    internal static double ParseNumber(string value)
    {
        double retValue = 0.0;

        try
        {
            // With the first suffix, the suffix character is removed and the number is divided by
            // 65536, so a body of 131072 gives 2.0.
            if (value.EndsWith(RecordTableEnumerator.GetString("", 2)))
            {
                value = value.Substring(0, value.Length - 1);
                double pdValue = EnumTextConverter2.ParseDouble(value);
                retValue = pdValue / 65536.0;
            }
            else if (value.EndsWith(RecordTableEnumerator.GetString("", 2)))
            {
                value = value.Substring(0, value.Length - 1);
                double pdValue = EnumTextConverter2.ParseDouble(value);
                retValue = pdValue * 0.01;
            }
            else
            {
                retValue = EnumTextConverter2.ParseDouble(value);
            }
        }
        catch
        {
        }

        // Any exception inside the try, including one from a null value or from ParseDouble, is
        // swallowed and leaves retValue at 0.0.
        return retValue;
    }
    /// <summary>
    /// Prepares the reader and checks the root element.
    /// </summary>
    /// <param name="reader">The reader.</param>
    private void ReadRoot(XmlTextReader reader)
    {
        // With this setting, insignificant whitespace nodes between elements are not returned, so
        // the loops meet elements and end tags directly.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        XmlNameTable nameTable = reader.NameTable;
        // Add returns the table's single instance of each string, which the later reference
        // comparisons rely on.
        this.primaryNamespace = nameTable.Add(RecordTableEnumerator.GetString("", 5));
        this.secondaryNamespace = nameTable.Add(RecordTableEnumerator.GetString("", 5));
        this.tertiaryNamespace = nameTable.Add(RecordTableEnumerator.GetString("", 5));
        // Position the reader on the first element.
        reader.MoveToContent();

        // Any root other than the expected element, including an empty document where no element
        // is found, ends reading with CriteriaException.
        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.GetString("", 5))
        {
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.GetString("", 5));
        }
    }
}
