/*
 * Reads one XML part from a package archive and hands matching elements to handler methods.
 * ReadElement checks that the part exists, opens an XmlTextReader on it, steps three nodes in and
 * checks that element's name and attribute value before passing control down. ReadBody, ReadTable
 * and ReadEntries each walk the children of the current element, send recognised names to avuo,
 * ReadTable, ReadEntries or avus, and skip the rest. All of them share the reader field, so
 * ReadElement must run before any of the others.
 */
using System;
using System.Xml;

internal partial class WorksheetXmlReader3
{
    private ReadContext context;

    private Workbook3 book;

    /// <summary>
    /// Set only by ReadElement; the private readers all advance this same instance.
    /// </summary>
    private XmlTextReader reader;

    internal WorksheetXmlReader3(ReadContext context)
    {
        this.context = context;
        this.book = this.context.Book;
    }

    internal void ReadElement(PackageArchive archive)
    {
        int key = 0;
        // A result of -1 from fbb means the part cannot be read, so nothing is parsed and the
        // reader field stays unset.
        if (archive.fbb(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), true) == -1)
        {
            return;
        }
        this.reader = ReportLoader.CreateXmlReader(archive, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        // Three Read calls move past the leading nodes to the element whose name is checked below;
        // if the stream ends early, the method stops without skipping.
        for (int count = 0; count < 3; count++)
        {
            this.reader.Read();
            if (!XmlHelper.CheckReader(this.reader))
            {
                return;
            }
        }
        string name = this.reader.LocalName.ToLower();
        if (name != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            this.reader.Skip();
            return;
        }
        string value = null;
        if (this.reader.HasAttributes)
        {
            // If the attribute appears more than once, the last value read wins.
            while (this.reader.MoveToNextAttribute())
            {
                if (this.reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    value = this.reader.Value;
                }
            }
            // Returns the reader from the attributes to the element, so the following Skip or Read
            // acts on the whole element.
            this.reader.MoveToElement();
        }
        if (value == null)
        {
            this.reader.Skip();
            return;
        }
        if (value.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        {
            // Removes the first four characters whatever the length of the matched prefix, so a
            // value and its prefixed form compare the same below.
            value = value.Substring(4);
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            this.ReadBody();
            return;
        }
        this.reader.Skip();
    }

    private void ReadBody()
    {
        int key = 9;
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        // Each branch must move the reader forward, by handing the element to a method that
        // consumes it or by calling Skip, or this loop would never end.
        while (XmlHelper.CheckReader(this.reader))
        {
            string name = this.reader.LocalName;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                this.avuo();
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                this.ReadTable();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    private void ReadTable()
    {
        int key = 18;
        // Stays false when the attribute is missing, so a table without it is skipped whole.
        bool visible = false;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                if (this.reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    visible = this.reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                }
            }
            this.reader.MoveToElement();
        }
        if (!visible || this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        if (!XmlHelper.CheckReader(this.reader))
        {
            return;
        }
        // Only the first child is checked: if it has another name, Skip drops it and
        // ReadEndElement consumes the table's end tag, so any later siblings are never read.
        if (this.reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            this.reader.Skip();
            this.reader.ReadEndElement();
            return;
        }
        this.reader.Read();
        while (XmlHelper.CheckReader(this.reader))
        {
            string name = this.reader.LocalName;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                this.avuo();
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                this.ReadEntries();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// Reads one container element and calls avus for each recognised child; other children and an
    /// empty container are skipped.
    /// </summary>
    private void ReadEntries()
    {
        int key = 11;
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlHelper.CheckReader(this.reader))
        {
            if (this.reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                this.avus();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }
}
