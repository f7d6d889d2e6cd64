/*
 * Parses a styles XML document from an XmlTextReader into the object reached through
 * registry.Owner.ahgx().fgj(). ReadStyles starts with ReadRoot, which checks the root's namespace
 * and name and atomizes the namespace, and only then reads the root's attributes and children.
 * Matching children are either kept as raw outer XML in pfn or turned into CellStyleInfo objects
 * by ReadStyleEntry. ReadStyleEntry fills a FormatInfo for a matching child through ReadFormat.
 */
using System;
using System.Xml;

internal class StylesReader
{
    private LookupRegistry registry;
    /// <summary>
    /// Set by ReadRoot from the reader's own NameTable and compared by reference, so it must come
    /// from the same table the reader uses.
    /// </summary>
    private string namespaceUri;

    internal StylesReader(LookupRegistry registry)
    {
        this.registry = registry;
    }

    internal void ReadStyles(XmlTextReader reader)
    {
        this.ReadRoot(reader);
        // An empty root yields no data at all, not even its attributes.
        if (reader.IsEmptyElement)
            return;
        if (reader.HasAttributes)
        {
            // Root attributes whose local name matches are copied as raw strings, and the rest are
            // ignored.
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15))
                    this.registry.Owner.ahgx().fgj().pfp = reader.Value;
                else if (localName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15))
                    this.registry.Owner.ahgx().fgj().pfo = reader.Value;
            }
        }
        // Moves from the root, or its last attribute, to the first child node.
        reader.Read();
        // Any exception while reading children is swallowed, so values stored before the failure
        // remain and the caller sees no error.
        try
        {
            // Stops at the first EndElement at this level, the root's end tag, which is left
            // unconsumed.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // ReferenceEquals works because both strings are atomized in the reader's
                    // NameTable, and a child in another namespace fails it. ReadOuterXml returns
                    // the element's markup and moves past it.
                    if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15) && ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
                        this.registry.Owner.ahgx().fgj().pfn.Add(reader.ReadOuterXml());
                    else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15))
                        this.ReadStyleEntry(reader);
                    else
                        reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        catch
        {
        }
    }

    internal void ReadStyleEntry(XmlTextReader reader)
    {
        CellStyleInfo style = new CellStyleInfo();
        // The new style is handed to pfq before any attribute is read, so pfq receives it even if
        // later parsing throws.
        this.registry.Owner.ahgx().fgj().pfq(style);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Each recognised attribute is converted by a ValueConverter4 helper or stored as
                // text, and unknown ones are ignored.
                if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
                    style.atct = ValueConverter4.adtl(reader.Value);
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
                    style.atdb(reader.Value);
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
                    style.atcx = reader.Value;
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
                    style.atcy = reader.Value;
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
                    style.atcz = ValueConverter4.advo(reader.Value);
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
                    style.atcs = ValueConverter4.advo(reader.Value);
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
                    style.atcr = ValueConverter4.advo(reader.Value);
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
                    style.atcw = ValueConverter4.advo(reader.Value);
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
                    style.atcv = ValueConverter4.advo(reader.Value);
            }
            // Returns from the attribute to the element, since IsEmptyElement below reports false
            // on an attribute node.
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            // Skip moves past a self-closing element, so the caller's loop resumes at the next
            // sibling.
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
                {
                    // A later matching child replaces the FormatInfo set by an earlier one.
                    FormatInfo format = new FormatInfo();
                    style.atda = format;
                    this.ReadFormat(reader, format);
                    // ReadFormat leaves the reader on the child element, so Skip is needed to move
                    // past it and its content.
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes this entry's end tag. Without it the caller's loop would stop here, taking it
        // for the root's end.
        reader.ReadEndElement();
    }

    private void ReadFormat(XmlTextReader reader, FormatInfo format)
    {
        // With no attributes the reader stays on the element, as the caller's following Skip
        // expects.
        if (!reader.HasAttributes)
            return;
        // Any attribute matching none of the tests, including a namespace declaration, falls to
        // the last branch and overwrites atdg through adrv, so the last such attribute wins.
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
                format.atde = ValueConverter4.advo(reader.Value);
            else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
                format.atdf = reader.Value;
            else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
                format.atdc = ValueConverter4.adtl(reader.Value);
            else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
                format.atdc = ValueConverter4.adtl(reader.Value);
            else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
                format.atdh(reader.Value);
            else
                format.atdg = ValueConverter4.adrv(reader.Value);
        }
        // Puts the reader back on the element for ReadStyleEntry's Skip.
        reader.MoveToElement();
    }

    private void ReadRoot(XmlTextReader reader)
    {
        // Only significant whitespace is reported as nodes.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // MoveToContent passes the declaration, comments and whitespace to reach the root element.
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        // The namespace is checked before the name, so a rejected namespace throws
        // FormulaException3 with the namespace appended, even when the name is also wrong.
        if (!ValueConverter4.adrt(namespaceUri))
            throw new FormulaException3((ErrorCode) 6, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12) + namespaceUri);
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12))
            throw new ApplicationException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12));
        XmlNameTable nameTable = reader.NameTable;
        // Add returns the table's shared instance of the string, which makes the ReferenceEquals
        // test in ReadStyles hold.
        this.namespaceUri = nameTable.Add(namespaceUri);
    }
}
