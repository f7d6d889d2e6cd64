/*
 * Reads a spreadsheet XML fragment through an XmlTextReader kept in a field. Named page-setup
 * elements become PrintSettings objects, and a "Default" style element becomes a FontInfo2; both
 * are added by key to collections on the shared WorkbookContext2 palette. ReadDocument stores the
 * reader and walks the root's children, and every other method reads from that same field, so
 * ReadDocument must run first. The leaf handlers read their attributes, return to the element with
 * MoveToElement and then call Skip, so the enclosing while loop moves on to the next sibling.
 * Attribute names are mapped to switch cases through static lookup tables that are built on first
 * use.
 */
using System;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// Parser whose methods all share the reader field; an instance stays bound to the one
/// WorkbookContext2 it was constructed with.
/// </summary>
internal class SpreadsheetXmlReader
{
    private WorkbookContext2 context;
    /// <summary>
    /// Set by ReadDocument and read by every private handler; it is null until ReadDocument has
    /// run.
    /// </summary>
    private XmlTextReader reader;

    internal SpreadsheetXmlReader(WorkbookContext2 context)
    {
        this.context = context;
    }

    /// <summary>
    /// Expects the reader on the container element. An empty element is skipped without reading
    /// anything; otherwise it steps into the children and lowercases each element name before
    /// matching, so "multipleoperation" matches in any letter case.
    /// </summary>
    internal void ReadDocument(XmlTextReader xmlReader)
    {
        string name;

        reader = xmlReader;

        // IsEmptyElement must be checked before Read, because on a self-closing element Read would
        // move to the following node rather than to a child.
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        // Moves from the start tag onto the first child node.
        xmlReader.Read();
        while (XmlElementSerializer.ValidateXmlReader(xmlReader))
        {
            if ((name = xmlReader.LocalName.ToLower()) != null && name == "multipleoperation")
                ReadPageLayout();
            else if (name != null && name == "Worksheet")
                ReadStyle();
            else
                xmlReader.Skip();
        }
    }

    /// <summary>
    /// Builds one PrintSettings from the current element: the name attribute becomes its Caption
    /// and its key, and child elements then fill in its fields.
    /// </summary>
    private void ReadPageLayout()
    {
        PrintSettings settings;
        string attributeName, elementName;

        settings = new PrintSettings();

        // An empty element is skipped before its attributes are read, so a self-closing element
        // registers nothing even if it carries a name.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if ((attributeName = reader.LocalName) != null && attributeName == "name")
                    settings.Caption = reader.Value;
            }
            reader.MoveToElement();
        }

        // Without a name attribute there is no key, so the element and all its children are
        // discarded.
        if (settings.Caption == null)
        {
            reader.Skip();
            return;
        }

        // Registration happens before the children are parsed, keyed by Caption.
        context.Palette.akwh.Add(settings.Caption, settings);
        reader.Read();

        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            if ((elementName = reader.LocalName.ToLower()) == null)
            {
                reader.Skip();
                continue;
            }

            // Child names were lowercased above, so "properties" matches in any letter case.
            if (elementName == "properties")
                ReadPageLayoutAttributes(settings);
            else if (elementName == "TableRow")
                ReadHeaderFooter(settings, true);
            else if (elementName == "TableColumn")
                ReadHeaderFooter(settings, false);
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Copies the attributes of a properties element onto settings, then skips the element. Names
    /// are matched case-sensitively through LookupTable117, and unknown names are ignored. Length
    /// values go through SpreadsheetHelpers.ParseLength with the context's DefaultRowHeight and are
    /// then divided by 72, so a parsed length of 144 is stored as 2.0.
    /// </summary>
    private void ReadPageLayoutAttributes(PrintSettings settings)
    {
        // Records whether width or height appeared, so that orientation is recomputed once, after
        // both may have been read.
        bool sizeChanged = false;
        string name, value;
        int index;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if ((name = reader.LocalName) == null)
                    continue;

                // The name-to-index table is static and built on the first call, then reused by
                // every later call.
                if (LookupTables.LookupTable117 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(16);
                    table.Add("width", 0);
                    table.Add("height", 1);
                    table.Add("copies", 2);
                    table.Add("serialxaxiscell", 3);
                    table.Add("leftmargin", 4);
                    table.Add("topmargin", 5);
                    table.Add("rightmargin", 6);
                    table.Add("bottommargin", 7);
                    table.Add("current", 8);
                    table.Add("till", 9);
                    table.Add("xval", 10);
                    table.Add("yval", 11);
                    table.Add("xaxis", 12);
                    // Index 13 has no case in the switch below, so "reserved" is recognized but
                    // ignored.
                    table.Add("reserved", 13);
                    table.Add("errorbars", 14);
                    table.Add("template", 15);

                    LookupTables.LookupTable117 = table;
                }

                if (!LookupTables.LookupTable117.TryGetValue(name, out index))
                    continue;

                switch (index)
                {
                    case 0:
                        sizeChanged = true;
                        settings.Width = SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value) / 72d;
                        break;

                    case 1:
                        sizeChanged = true;
                        settings.Height = SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value) / 72d;
                        break;

                    case 2:
                        // int.Parse throws FormatException on a non-integer value such as "2.5",
                        // and nothing in this class catches it.
                        settings.Copies = int.Parse(reader.Value);
                        break;

                    case 3:
                        // Only "true", in any letter case, gives FlagKind.Set; any other value,
                        // including "1", gives FlagKind.None.
                        settings.Mode = reader.Value.ToLower() == "true" ? FlagKind.Set : FlagKind.None;
                        break;

                    case 4:
                        settings.LeftMargin = SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value) / 72d;
                        break;

                    case 5:
                        settings.TopMargin = SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value) / 72d;
                        break;

                    case 6:
                        settings.RightMargin = SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value) / 72d;
                        break;

                    case 7:
                        settings.BottomMargin = SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value) / 72d;
                        break;

                    case 8:
                        // A numeric value such as "3" sets PageIndex to 3 and clears Repeating. A
                        // non-numeric value only sets Repeating and leaves PageIndex as it was.
                        if (SpreadsheetUtilities.IsNumericLiteral(reader.Value))
                        {
                            settings.PageIndex = int.Parse(reader.Value);
                            settings.Repeating = false;
                        }
                        else
                            settings.Repeating = true;
                        break;

                    case 9:
                        // till turns PrintAll on. "85%" loses its trailing percent sign and is
                        // parsed as 85, while a value without "%" is parsed unchanged.
                        settings.PrintAll = true;
                        value = reader.Value;
                        if (value.EndsWith("%"))
                            value = value.Substring(0, value.Length - 1);
                        settings.Percent = SpreadsheetHelpers.ParseDouble(value);
                        break;

                    case 10:
                        // xval and yval turn PrintAll off, so whichever of till or xval/yval comes
                        // last in attribute order decides the final mode.
                        settings.PrintAll = false;
                        settings.LeftOffset = int.Parse(reader.Value);
                        break;

                    case 11:
                        settings.PrintAll = false;
                        settings.TopOffset = int.Parse(reader.Value);
                        break;

                    case 12:
                        // Matched case-sensitively: "both" sets both flags, "yaxis" sets only
                        // AutoFit, "xaxis" sets only Centered, and any other value changes
                        // neither.
                        switch (reader.Value)
                        {
                            case "both":
                                settings.AutoFit = true;
                                settings.Centered = true;
                                break;

                            case "yaxis":
                                settings.AutoFit = true;
                                break;

                            case "xaxis":
                                settings.Centered = true;
                                break;
                            default:
                                break;
                        }
                        break;

                    case 14:
                        // The value is a space-separated list of tokens applied one by one.
                        // Unknown tokens, and the empty strings produced by repeated spaces, fall
                        // to default and are ignored. For "plus caps", Enabled and PrintInReverse
                        // both become true.
                        string[] parts = reader.Value.Split(' ');

                        for (int i = 0; i < parts.Length; i++)
                        {
                            switch (parts[i])
                            {
                                case "plus":
                                    settings.Enabled = true;
                                    break;

                                case "minus":
                                case "minimum":
                                case "none":
                                    settings.Draft = false;
                                    break;

                                case "caps":
                                    settings.PrintInReverse = true;
                                    break;

                                case "max":
                                    settings.Collated = true;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;

                    case 15:
                        // Only the exact value "hide" gives Hidden; every other value, including
                        // "Hide", gives Visible.
                        settings.Template = reader.Value == "hide" ? VisibilityState2.Hidden : VisibilityState2.Visible;
                        break;

                    default:
                        break;
                }
            }

            reader.MoveToElement();
        }

        // ComputeOrientation runs after the loop, so it sees both dimensions whatever order width
        // and height appeared in.
        if (sizeChanged)
            settings.ComputeOrientation();

        // Skip leaves the reader after this element, which lets the caller's loop advance to the
        // next sibling.
        reader.Skip();
    }

    /// <summary>
    /// Reads margins from a Scaling element, with isHeader choosing which fields are filled. number
    /// sets HeaderMargin or FooterMargin, separation is used only for the header and spacing only
    /// for the footer. Lengths are divided by 72 as in ReadPageLayoutAttributes, and names match
    /// case-sensitively.
    /// </summary>
    private void ReadHeaderFooterAttributes(PrintSettings settings, bool isHeader)
    {
        string name;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if ((name = reader.LocalName) == null)
                    continue;

                if (name == "number")
                {
                    if (isHeader)
                        settings.HeaderMargin = SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value) / 72d;
                    else
                        settings.FooterMargin = SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value) / 72d;
                }
                else if (name == "separation")
                {
                    if (isHeader)
                        settings.GutterMargin = SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value) / 72d;
                }
                else if (name == "spacing")
                {
                    if (!isHeader)
                        settings.GutterOffset = SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value) / 72d;
                }
            }

            reader.MoveToElement();
        }

        reader.Skip();
    }

    /// <summary>
    /// Walks the children of a header or footer container and passes each Scaling child, matched
    /// case-sensitively, to ReadHeaderFooterAttributes. When there are several Scaling children,
    /// later values overwrite earlier ones.
    /// </summary>
    private void ReadHeaderFooter(PrintSettings settings, bool isHeader)
    {
        string name;

        // Checked before Read for the same reason as in ReadDocument.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            if ((name = reader.LocalName) != null && name == "Scaling")
                ReadHeaderFooterAttributes(settings, isHeader);
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Reads the Table and Name attributes. Only an element whose Name is exactly "Default"
    /// produces a FontInfo2, which is added to context.Palette.akwi under the Table value; its
    /// ExcelWorksheet children then supply the font attributes.
    /// </summary>
    private void ReadStyle()
    {
        FontInfo2 font;
        string attributeName, elementName;
        string family = null, styleName = null;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if ((attributeName = reader.LocalName) == null)
                    continue;

                if (attributeName == "Table")
                    styleName = reader.Value;
                else if (attributeName == "Name")
                    family = reader.Value;
            }

            reader.MoveToElement();
        }

        // Any Name other than "Default", or no Name at all, returns here without creating a font.
        if (family == null || family != "Default")
            return;

        // An empty Default element also returns before any font is created.
        if (reader.IsEmptyElement)
            return;

        // The font is registered before its attributes are read.
        font = new FontInfo2(context.Owner.adbc(), null, false);
        context.Palette.akwi.Add(styleName, font);

        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            // ExcelWorksheet is matched case-sensitively, and other children are skipped.
            if ((elementName = reader.LocalName) != null && elementName == "ExcelWorksheet")
                ReadFontAttributes(font);
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Applies the attributes of one element to font, then skips the element. Names are lowercased
    /// before the LookupTable118 lookup, so matching here is case-insensitive, unlike the
    /// page-setup attributes.
    /// </summary>
    private void ReadFontAttributes(FontInfo2 font)
    {
        string name;
        string underline = null;
        int index, spaceIndex;
        string[] parts;
        bool lowered;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if ((name = reader.LocalName.ToLower()) != null)
                {
                    // Built once on first use, like LookupTable117. "lastcolor" (index 7) has no
                    // case below and is ignored.
                    if (LookupTables.LookupTable118 == null)
                    {
                        Dictionary<string, int> table = new Dictionary<string, int>(9);
                        table.Add("sparklineweight", 0);
                        table.Add("dashedline", 1);
                        table.Add("dataid", 2);
                        table.Add("latestcolor", 3);
                        table.Add("negativecolor", 4);
                        table.Add("markcolor", 5);
                        table.Add("firstcolor", 6);
                        table.Add("lastcolor", 7);
                        table.Add("linecolor", 8);

                        LookupTables.LookupTable118 = table;
                    }

                    if (LookupTables.LookupTable118.TryGetValue(name, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                // The value is first looked up in context.avwr. A non-null entry
                                // is used as the font name; otherwise the value itself is used.
                                if (context.avwr[reader.Value] != null)
                                    font.SetName((string)context.avwr[reader.Value]);
                                else
                                    font.SetName(reader.Value);
                                break;

                            case 1:
                                // Bold, italic and strikeout receive true only for "true" in any
                                // letter case; any other value passes false.
                                font.IsBold(reader.Value.ToLower() == "true");
                                break;

                            case 2:
                                font.IsItalic(reader.Value.ToLower() == "true");
                                break;

                            case 3:
                                font.IsStrikeout(reader.Value.ToLower() == "true");
                                break;

                            case 4:
                                // Font size uses ParseLength without the division by 72 that the
                                // page lengths get.
                                font.Size(SpreadsheetHelpers.ParseLength(context.DefaultRowHeight, reader.Value));
                                break;

                            case 5:
                                font.Color(SpreadsheetHelpers.ParseHexColor(reader.Value));
                                break;

                            case 6:
                                // The value is only stored here; it is applied after each
                                // attribute by the check below the switch.
                                underline = reader.Value;
                                break;

                            case 8:
                                // A value without a space, or exactly "none", changes nothing.
                                // With at least two space-separated parts, a first part starting
                                // with '-' turns on subscript and anything else turns on
                                // superscript: "-3 58%" gives subscript and "3 58%" gives
                                // superscript.
                                spaceIndex = reader.Value.IndexOf(' ');
                                if (spaceIndex != -1 && !reader.Value.Equals("none"))
                                {
                                    parts = reader.Value.Split(' ');
                                    if (parts.Length >= 2)
                                    {
                                        lowered = parts[0][0] == '-';
                                        if (lowered)
                                            font.IsSubscript(true);
                                        else
                                            font.IsSuperscript(true);
                                    }
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }

                // This check runs inside the attribute loop, after every attribute, so once
                // "idprefix" has been read, Single is applied again for each later attribute.
                if (underline != null && underline == "idprefix")
                {
                    font.UnderlineKind(MellaRio.FontUnderlineType.Single);
                    if (underline == "setprefix")
                        font.UnderlineKind(MellaRio.FontUnderlineType.Double);
                }
            }

            // Returns to the element so that the Skip below consumes it together with its
            // children.
            reader.MoveToElement();
        }

        reader.Skip();
    }
}
