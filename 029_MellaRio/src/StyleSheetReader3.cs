/*
 * Reads one XML style element into a CellFormula and registers it in the workbook's style
 * collection. ReadStyleSheet drives the sequence. ReadRoot checks the namespace and the root name,
 * and ReadStyleAttributes builds the style from the root's attributes. Each child element then
 * goes to ReadFont, to ReadFormats (which calls ReadFormat and ReadFormatAttributes for each "xf"
 * child) or to helpers on StyleSheetReader4. All of these write into the shared currentStyle
 * field, so they rely on it being set first, and each child handler must leave the reader past its
 * own element or the caller's loop cannot advance.
 */
using System;
using System.Xml;

internal class StyleSheetReader3
{
    /// <summary>
    /// Supplies the owner passed to each RangeSelection created for a " *k " child.
    /// </summary>
    private LookupRegistry registry;
    private Context context;
    private string namespaceUri;
    /// <summary>
    /// Source of the styles collection that each new CellFormula is built with and added to.
    /// </summary>
    private WorkbookContext workbook;
    /// <summary>
    /// The style being filled in. It is set by ReadStyleAttributes or through CurrentStyle, and
    /// every other reader method uses it without a null check.
    /// </summary>
    private CellFormula currentStyle;

    public CellFormula CurrentStyle
    {
        get
        {
            return currentStyle;
        }
        set
        {
            currentStyle = value;
        }
    }

    /// <summary>
    /// Takes the registry and the workbook from the given context once, so later reads use those
    /// same instances.
    /// </summary>
    internal StyleSheetReader3(Context workbookReader)
    {
        registry = workbookReader.Registry;
        context = workbookReader;
        workbook = context.Workbook;
    }

    private void ReadStyleAttributes(XmlTextReader reader)
    {
        if (!reader.HasAttributes)
        {
            return;
        }
        // GetAttribute does not move the reader. Without the " w " range no style is created, and
        // currentStyle keeps whatever value it already had.
        var rangeText = reader.GetAttribute(" w ");
        if (rangeText == null)
        {
            reader.MoveToElement();
            return;
        }
        CellRange5 range = ValueConverter4.ParseRange(rangeText);
        // The new style is bounded by the parsed range and added to the styles collection before
        // any of its other attributes are read.
        currentStyle = new CellFormula(workbook.GetStyles());
        currentStyle.SetFirstRow(range.firstRow);
        currentStyle.SetFirstColumn(range.firstColumn);
        currentStyle.SetLastColumn(range.lastColumn);
        currentStyle.SetLastRow(range.lastRow);
        workbook.GetStyles().Add(currentStyle);
        // The " rj " value is held back and applied only after every attribute has been visited,
        // whatever its position.
        string priority = null;
        while (reader.MoveToNextAttribute())
        {
            switch (reader.LocalName)
            {
                case " t ":
                    currentStyle.SetIndex(ValueConverter4.ParseInt(reader.Value));
                    break;
                case " rk ":
                    currentStyle.SetText(reader.Value);
                    break;
                case " p ":
                    currentStyle.SetCaption(reader.Value);
                    break;
                case " .j ":
                    currentStyle.SetStyleName(reader.Value);
                    break;
                case " n ":
                    currentStyle.SetLocked(ValueConverter4.ParseBool(reader.Value));
                    break;
                case " q ":
                    currentStyle.SetLevel(ValueConverter4.ParseInt(reader.Value));
                    break;
                case " rj ":
                    priority = reader.Value;
                    break;
                case " o ":
                    currentStyle.SetVisible(ValueConverter4.ParseBool(reader.Value));
                    break;
                case " r ":
                    // Six attributes fill the Offsets slots 0 through 5 in turn.
                    currentStyle.Offsets[0] = ValueConverter4.ParseInt(reader.Value);
                    break;
                case " a ":
                    currentStyle.Offsets[1] = ValueConverter4.ParseInt(reader.Value);
                    break;
                case " s ":
                    currentStyle.Offsets[2] = ValueConverter4.ParseInt(reader.Value);
                    break;
                case " b ":
                    currentStyle.Offsets[3] = ValueConverter4.ParseInt(reader.Value);
                    break;
                case " v ":
                    currentStyle.Offsets[4] = ValueConverter4.ParseInt(reader.Value);
                    break;
                case " u ":
                    currentStyle.Offsets[5] = ValueConverter4.ParseInt(reader.Value);
                    break;
                case " -g ":
                    currentStyle.SetColor(ValueConverter4.ParseInt(reader.Value));
                    break;
                case " m ":
                    currentStyle.SetKind(ValueConverter4.ParseKind(reader.Value));
                    break;
            }
        }
        // Moves back from the last attribute to the element itself, so the caller's IsEmptyElement
        // check and Read act on the element.
        reader.MoveToElement();
        if (priority != null)
        {
            currentStyle.SetPriority(ValueConverter4.ParseInt(priority));
            // HasPriority is set only when the attribute exists: a value of "0" gives false, and
            // "5" gives true.
            currentStyle.SetHasPriority(currentStyle.GetPriority() != 0);
        }
    }

    /// <summary>
    /// Skips the whole element when no style is available or the element has no content. Otherwise
    /// it reads children until the closing tag and leaves that tag unconsumed.
    /// </summary>
    internal void ReadStyleSheet(XmlTextReader reader)
    {
        ReadRoot(reader);
        ReadStyleAttributes(reader);
        if (currentStyle == null || reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Steps from the start tag to the first child node.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Text and other non-element nodes between children are skipped, so the switch only
            // sees elements.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            switch (reader.LocalName)
            {
                case " .m ":
                    StyleSheetReader4.ReadRootElement(reader, currentStyle.GetRoot());
                    break;
                case " border ":
                    ReadFormats(reader);
                    break;
                case " font ":
                    ReadFont(reader);
                    break;
                case " *k ":
                    // A fresh selection replaces any earlier one before the container's content is
                    // read into it.
                    currentStyle.Selection = new RangeSelection(registry.Owner);
                    StyleSheetReader4.ReadContainer(reader, currentStyle.Selection);
                    break;
                default:
                    // Unknown elements are skipped together with their subtrees.
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Copies font attributes onto the style, then skips the element and ignores any child content.
    /// An element without attributes leaves the style unchanged.
    /// </summary>
    private void ReadFont(XmlTextReader reader)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        // A default name is set first so that a " -n " attribute, if present, overrides it.
        currentStyle.SetName(" 1i ");
        while (reader.MoveToNextAttribute())
        {
            switch (reader.LocalName)
            {
                case " -n ":
                    currentStyle.SetName(reader.Value);
                    break;
                case " ,n ":
                    currentStyle.SetBold(ValueConverter4.ParseBool(reader.Value));
                    break;
                case " .n ":
                    currentStyle.SetItalic(ValueConverter4.ParseBool(reader.Value));
                    break;
                case " 0l ":
                    currentStyle.SetUnderline(ValueConverter4.ParseBool(reader.Value));
                    break;
                case " /n ":
                    currentStyle.SetStrikeout(ValueConverter4.ParseBool(reader.Value));
                    break;
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadFormats(XmlTextReader reader)
    {
        // A new StyleItem is attached even when the element turns out to be empty.
        currentStyle.SetItem(new StyleItem(currentStyle));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // index counts "xf" children in document order, so the third one read gets 2. Other
        // children are skipped without being counted.
        var index = 0;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "xf")
            {
                ReadFormat(reader, index++);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the closing tag so the caller's loop moves on to the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Maps format attributes onto the given format. " -t " and " .i " both go to SetLabel, and "
    /// #h " and " .c " both go to SetFormat; in each pair one value is parsed and one is passed
    /// raw.
    /// </summary>
    private void ReadFormatAttributes(XmlTextReader reader, CellFormat13 format)
    {
        if (!reader.HasAttributes)
        {
            return;
        }
        while (reader.MoveToNextAttribute())
        {
            switch (reader.LocalName)
            {
                case " *h ":
                    format.Values[1] = ValueConverter4.ParseInt(reader.Value);
                    break;
                case " -t ":
                    format.SetLabel(reader.Value);
                    break;
                case " .i ":
                    format.SetLabel(ValueConverter4.ParseInt(reader.Value));
                    break;
                case " #h ":
                    format.SetFormat(ValueConverter4.ParseFormat(reader.Value));
                    break;
                case " .c ":
                    format.SetFormat(reader.Value);
                    break;
                case " i.h ":
                    format.Values[0] = ValueConverter4.ParseInt(reader.Value);
                    break;
                case " ,h ":
                    format.Values[2] = ValueConverter4.ParseInt(reader.Value);
                    break;
                case " +h ":
                    format.Size = ValueConverter4.ParseInt(reader.Value);
                    break;
            }
        }
        // Returns to the element so the IsEmptyElement check in ReadFormat sees the element rather
        // than an attribute.
        reader.MoveToElement();
    }

    private void ReadFormat(XmlTextReader reader, int index)
    {
        // A format needs its " a " id. Without it nothing is added and the reader is not moved.
        var id = reader.GetAttribute(" a ");
        if (id == null)
        {
            return;
        }
        // The format is added to the collection before its attributes and children are read, so an
        // exception thrown later still leaves it registered.
        var format = new CellFormat13(currentStyle.GetFormats(), ValueConverter4.ParseId(id), index);
        currentStyle.GetFormats().Add(format);
        ReadFormatAttributes(reader, format);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            switch (reader.LocalName)
            {
                case " n ":
                    {
                        // The flag is read before ReadElementString because that call moves the
                        // reader past the element and its attributes. A missing flag means false.
                        var flagText = reader.GetAttribute(" e ");
                        var description = reader.ReadElementString();
                        var flag = false;
                        if (flagText != null)
                        {
                            flag = ValueConverter4.ParseBool(flagText);
                        }
                        format.SetDescription(description, flag);
                    }
                    break;
                case " *e ":
                    format.File = new FileEntry();
                    // All three values come from attributes, and the Skip that follows moves past
                    // the element and any content it has.
                    format.File.Length = ValueConverter4.ParseInt(reader.GetAttribute(" a "));
                    format.File.Name = reader.GetAttribute(" b ");
                    format.File.Location = reader.GetAttribute(" c ");
                    reader.Skip();
                    break;
                case " m ":
                    {
                        // Same pattern as the description: the " f " flag is read before the text,
                        // and it defaults to false.
                        var flagText = reader.GetAttribute(" f ");
                        var label = reader.ReadElementString();
                        var flag = false;
                        if (flagText != null)
                        {
                            flag = ValueConverter4.ParseBool(flagText);
                        }
                        format.SetLabel(label, flag);
                    }
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // Consumes the "xf" closing tag so the loop in ReadFormats continues with the next
        // sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Positions the reader on the root element and checks its namespace, then its local name,
    /// throwing on the first mismatch.
    /// </summary>
    private void ReadRoot(XmlTextReader reader)
    {
        // Significant mode drops insignificant whitespace nodes. Any remaining text nodes are
        // handled by the skip branches in the reading loops.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        var uri = reader.NamespaceURI;
        if (!ValueConverter4.IsKnownNamespace(uri))
        {
            // The thrown message ends with the rejected namespace URI.
            throw new FormulaException3(ErrorCode.CorruptedDocument, " " + "N" + " " + "o" + " " + "t" + " " + " " + "a" + " " + "t" + " " + " " + "i" + " " + "n" + " " + "d" + " " + "e" + " " + "x" + " " + " " + "(" + " " + "0" + " " + ")" + " " + "." + " " + "/" + " " + uri);
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != " * ")
        {
            throw new ApplicationException(" " + "n" + " " + "a" + " " + "l" + " " + "o" + " " + "g" + " " + "y" + " " + " " + "(" + " " + ")" + " " + " " + "n" + " " + "o" + " " + "t" + " " + " " + "s" + " " + "u" + " " + "p" + " " + "p" + " " + "o" + " " + "r" + " " + "t" + " " + "e" + " " + "d" + " ");
        }
        var nameTable = reader.NameTable;
        // NameTable.Add returns the atomized instance of the URI, and that instance is kept in
        // namespaceUri.
        namespaceUri = nameTable.Add(uri);
    }
}
