/*
 * Reads the root element of a worksheet XML part through an XmlTextReader and copies its settings
 * into the Worksheet2 taken from the ItemIndex, into a cached PageSetup2, and into relationship
 * ids stored on the ItemIndex. The constructor prepares the worksheet and caches the page setup.
 * ReadWorksheet then calls InitializeNamespaces, which validates the root and stores atomized
 * namespace strings, and walks the root's children, passing each recognised element to one Read
 * method. Each handler must leave the reader past the element it handled, because every loop stops
 * only when it reaches an end element. Unrecognised elements and elements in other namespaces are
 * skipped whole.
 */
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetReader5
{
    #region Fields
    private RecordIndex recordIndex;
    /// <summary>
    /// Atomized through the reader's NameTable in InitializeNamespaces, so it can be compared with
    /// reader.NamespaceURI by reference instead of by string content.
    /// </summary>
    private string mainNamespace;
    /// <summary>
    /// Namespace used when reading the relationship-id attributes in the drawing handlers; it is
    /// also added to the reader's NameTable.
    /// </summary>
    private string relationshipNamespace;
    private Worksheet2 worksheet;
    /// <summary>
    /// Receives the relationship ids (Prefix, Extension, Directory) read from drawing elements, and
    /// supplies the worksheet and target-path lookups.
    /// </summary>
    private ItemIndex itemIndex;
    /// <summary>
    /// A single PageSetup2 instance shared by the page setup, margin, header/footer and
    /// sheet-properties handlers, so all of them write into the same object.
    /// </summary>
    private PageSetup2 pageSetup;
    #endregion

    #region Constructor
    internal WorksheetReader5(RecordIndex recordIndex, ItemIndex itemIndex)
    {
        this.recordIndex = recordIndex;
        this.itemIndex = itemIndex;
        // The worksheet being filled is the Schema of the item index, so every setter below
        // changes that shared object rather than a copy owned by this reader.
        worksheet = itemIndex.Schema;
        // The context is added before ajws(0) is read below, and before anything else is
        // configured.
        worksheet.Children().ajwr(new SheetContext(worksheet));
        worksheet.SetPrintMode(BoundSheetType.Chart);
        // Cached once here so the handlers do not look it up again for every element they read.
        pageSetup = worksheet.Children().ajws(0).pvw();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Expects the reader to be at or before the worksheet root; on return it is at the root's end
    /// element, or still on the root if the root is empty.
    /// </summary>
    internal void ReadWorksheet(XmlTextReader reader)
    {
        int key = 6;
        // Must run first: it validates the root and sets mainNamespace, which the reference
        // comparisons in the loop depend on.
        InitializeNamespaces(reader);
        // A self-closing root has no children and no end element, so reading further would run
        // past it.
        if (reader.IsEmptyElement)
            return;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Text, comments and elements from other namespaces are skipped. The reference
            // comparison works only because mainNamespace came from the same NameTable that the
            // reader uses to atomize names.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadSheetViews(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadSheetProperties(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadPageMargins(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadPageSetup(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadHeaderFooter(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadDrawing(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadLegacyDrawing(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadSheetProtection(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadLegacyDrawingHeaderFooter(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadOuterXmlElement(reader);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadOuterXmlElement(XmlTextReader reader)
    {
        // ReadOuterXml returns the element's complete markup and moves the reader past it, so the
        // element is kept verbatim without being parsed.
        worksheet.Pictures.RawXml = reader.ReadOuterXml();
    }

    private void ReadLegacyDrawingHeaderFooter(XmlTextReader reader)
    {
        int key = 2;
        // The attribute is read before Skip, because Skip moves the reader off the element and its
        // attributes.
        itemIndex.Directory = reader.GetAttribute(RecordTableEnumerator.b("", key), relationshipNamespace);
        reader.Skip();
        // A missing relationship attribute is treated as an invalid format and raises an error,
        // not silently ignored.
        if (itemIndex.Directory == null)
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Sets both flags on the worksheet's format record; ReadSheetProtection calls it before
    /// reading attributes, so these values act as defaults.
    /// </summary>
    private void EnableProtection()
    {
        EntryRecord format = worksheet.Format();
        format.SetIsVisibleFlag(true);
        format.SetIsEnabled(true);
    }

    /// <summary>
    /// When the element has any attributes, protection is switched on first and individual
    /// attributes can then turn its parts off. An element without attributes changes nothing and is
    /// only skipped.
    /// </summary>
    private void ReadSheetProtection(XmlTextReader reader)
    {
        int key = 7;
        if (reader.HasAttributes)
        {
            EnableProtection();
            EntryRecord format = worksheet.Format();
            while (reader.MoveToNextAttribute())
            {
                // Only unprefixed attributes are considered; namespaced attributes are ignored.
                if (reader.NamespaceURI != "")
                    continue;
                if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    // The value is parsed as hexadecimal into 16 bits; for example "CC1A" gives
                    // 0xCC1A. Text longer than four hex digits overflows ushort and throws.
                    format.SetChecksum(ushort.Parse(reader.Value, NumberStyles.HexNumber));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    // Any value other than the one matched turns the flag off; the only way to
                    // keep it on is that exact value.
                    if (reader.Value == RecordTableEnumerator.b("", key))
                        format.SetIsVisibleFlag(true);
                    else
                        format.SetIsVisibleFlag(false);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    if (reader.Value == RecordTableEnumerator.b("", key))
                        format.SetIsEnabled(true);
                    else
                        format.SetIsEnabled(false);
                }
            }
            // Returns from the last attribute to the owning element, so the following Skip moves
            // past the whole element and not just an attribute.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    private void ReadLegacyDrawing(XmlTextReader reader)
    {
        int key = 4;
        // The value is stored before the null check, so Extension is already null when the
        // exception is thrown.
        itemIndex.Extension = reader.GetAttribute(RecordTableEnumerator.b("", key), relationshipNamespace);
        reader.Skip();
        if (itemIndex.Extension == null)
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", key));
    }

    private void ReadSheetProperties(XmlTextReader reader)
    {
        int key = 11;
        // Both attributes are read while the reader is still on the element, before it moves into
        // the children.
        worksheet.Pictures.CodeName = reader.GetAttribute(RecordTableEnumerator.b("", key));
        string tabName = reader.GetAttribute(RecordTableEnumerator.b("", key));
        if (tabName != null)
            worksheet.SetTabName(tabName);
        // A self-closing element has no end element, so ReadEndElement below would fail; Skip
        // moves past it instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Steps into a nested child and reads its grandchildren; the inner loop stops at that
            // child's end element, which ReadEndElement then consumes.
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.LocalName == RecordTableEnumerator.b("", key))
                    {
                        string fitValue = reader.GetAttribute(RecordTableEnumerator.b("", key));
                        // Only a matching attribute value clears percent scaling on the shared
                        // page setup; a missing attribute or any other value leaves it unchanged.
                        if (fitValue != null && fitValue == RecordTableEnumerator.b("", key))
                            pageSetup.IsPercentScale = false;
                    }
                    reader.Skip();
                }
                reader.ReadEndElement();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // Parsing of this child element is delegated to WorksheetReader3, and the value it
                // returns is stored in objectFlags.
                worksheet.objectFlags = WorksheetReader3.ReadGradientStop(reader, recordIndex);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadDrawing(XmlTextReader reader)
    {
        int key = 8;
        itemIndex.Prefix = reader.GetAttribute(RecordTableEnumerator.b("", key), relationshipNamespace);
        reader.Skip();
        // Unlike the other drawing handlers, a target path is resolved afterwards from the stored
        // id, so the id must be present.
        if (itemIndex.Prefix == null)
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", key));
        string targetPath = itemIndex.GetTargetPath(itemIndex.Prefix);
        // A rooted target has three leading characters dropped and any other target has two,
        // before a fixed prefix is prepended. For example, "/abc/d" keeps "c/d" and "abc/d" keeps
        // "c/d".
        if (targetPath[0] == '/')
            worksheet.Pictures.VmlDrawingTarget = RecordTableEnumerator.b("", key) + targetPath.Substring(3);
        else
            worksheet.Pictures.VmlDrawingTarget = RecordTableEnumerator.b("", key) + targetPath.Substring(2);
    }

    private void ReadHeaderFooter(XmlTextReader reader)
    {
        int key = 8;
        // An empty element carries no header or footer text, so the page setup is left as it is.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        PageSetup2 setup = pageSetup;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // ReadElementString reads the element's text and moves past its end tag. Only
                // sections that received text are applied, so a header that lacks a left part
                // keeps its existing left text.
                string[] sections = SplitSections(reader.ReadElementString());
                for (int i = 0; i < 3; i++)
                {
                    if (sections[i] != null)
                        setup.SetHeader(i, sections[i]);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string[] sections = SplitSections(reader.ReadElementString());
                for (int i = 0; i < 3; i++)
                {
                    if (sections[i] != null)
                        setup.SetFooter(i, sections[i]);
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Splits header or footer text into left, center and right parts (indexes 0, 1 and 2) at the
    /// two-character codes &amp;L, &amp;C and &amp;R, in either case. Text before the first code
    /// goes to center. For example "&amp;Lleft&amp;Cmid&amp;Rright" gives section 0 = "left", 1 =
    /// "mid", 2 = "right", and "Page" gives only section 1 = "Page". Empty string: all three are
    /// null.
    /// </summary>
    private static string[] SplitSections(string text)
    {
        string[] sections = new string[3];
        int section = 1;
        int start = 0;
        for (int pos = 0; pos < text.Length; pos++)
        {
            // A trailing '&' with no following character is left in the text; other codes such as
            // &P are not section markers and stay in the section text.
            if (text[pos] != '&' || pos + 1 >= text.Length)
                continue;
            char code = text[pos + 1];
            int next;
            if (code == 'L' || code == 'l')
                next = 0;
            else if (code == 'C' || code == 'c')
                next = 1;
            else if (code == 'R' || code == 'r')
                next = 2;
            else
                continue;
            // A code followed directly by another code leaves the first section null rather than
            // an empty string. If a code repeats, the later text replaces the earlier.
            if (pos - start > 0)
                sections[section] = text.Substring(start, pos - start);
            section = next;
            // Skips both characters of the code, so the marker itself never appears in any
            // section.
            start = pos + 2;
        }
        if (start < text.Length)
            sections[section] = text.Substring(start);
        return sections;
    }

    private void ReadPageSetup(XmlTextReader reader)
    {
        int key = 8;
        // An element without attributes leaves the page setup untouched; defaults are applied only
        // when at least one attribute is present.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        PageSetup2 setup = pageSetup;
        // Defaults are applied before the attributes are read, so any attribute that is absent is
        // reset to its default rather than keeping an earlier value.
        ApplyPageSetupDefaults(setup);
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
                continue;
            // This flag, like draft below, is set only when the value matches exactly; any other
            // value leaves the default false in place.
            if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
            {
                setup.BlackAndWhite(true);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                setup.PrintComments = EnumTextConverter2.ParseReferenceStyle(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
            {
                setup.Draft(true);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                setup.PrintErrors = EnumTextConverter2.ParseAnchorMode(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                setup.FirstPageNumber(EnumTextConverter2.ParseInt(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                setup.FitToPagesTall = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                setup.FitToPagesWide = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // Two different attributes both feed PrintQuality; whichever comes later in the
                // element wins.
                TrySetResolution(setup, reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                TrySetResolution(setup, reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                setup.Orientation(EnumTextConverter2.ParseReferenceKind(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                setup.Order = EnumTextConverter2.ParseSheetScope(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                setup.PaperSize((PaperSize3)EnumTextConverter2.ParseInt(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                int scale = EnumTextConverter2.ParseInt(reader.Value);
                // Values outside 10 to 400 inclusive are ignored, so for example scale 5 or 500
                // leaves the default zoom of 100.
                if (scale >= 10 && scale <= 400)
                    setup.Zoom(scale);
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    private void TrySetResolution(PageSetup2 setup, string value)
    {
        // A value that cannot be parsed is swallowed and PrintQuality keeps its current value,
        // which is 600 after ApplyPageSetupDefaults.
        try
        {
            setup.PrintQuality = EnumTextConverter2.ParseInt(value);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Values used for every setting that the element does not specify; ReadPageSetup overwrites
    /// only the ones present as attributes.
    /// </summary>
    private void ApplyPageSetupDefaults(PageSetup2 setup)
    {
        setup.BlackAndWhite(false);
        setup.PrintComments = Alignment5.Default;
        setup.Draft(false);
        setup.PrintErrors = HAlign.Center;
        setup.FirstPageNumber(1);
        setup.FitToPagesTall = 1;
        setup.FitToPagesWide = 1;
        setup.PrintQuality = 600;
        setup.Order = PrintOrder.DownThenOver;
        setup.PaperSize(PaperSize3.Letter);
        setup.Zoom(100);
    }

    private void ReadPageMargins(XmlTextReader reader)
    {
        int key = 3;
        // No defaults are applied here, so only the margins present as attributes change and the
        // others keep their current values.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        PageSetup2 setup = pageSetup;
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
                continue;
            if (reader.LocalName == RecordTableEnumerator.b("", key))
                setup.LeftMargin(EnumTextConverter2.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
                setup.RightMargin(EnumTextConverter2.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
                setup.TopMargin(EnumTextConverter2.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
                setup.BottomMargin(EnumTextConverter2.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
                setup.HeaderMargin(EnumTextConverter2.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
                setup.FooterMargin(EnumTextConverter2.ParseDouble(reader.Value));
        }
        // Goes back from the attributes to the element so that Skip moves past the whole margins
        // element.
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadSheetViews(XmlTextReader reader)
    {
        int key = 2;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // Every matching child in the main namespace is handled in document order, so a
                // later view overwrites the worksheet settings written by an earlier one.
                ReadSheetView(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadSheetView(XmlTextReader reader)
    {
        int key = 15;
        // Records whether either of the two attributes that feed the view flag was present. If
        // neither was, the flag on ajws(0) is set to false after the attribute loop.
        bool viewFlagSet = false;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                    continue;
                if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    worksheet.SetLocked(EnumTextConverter2.IsBooleanText(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    worksheet.SetProtected(EnumTextConverter2.IsBooleanText(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    worksheet.SetMerged(EnumTextConverter2.IsBooleanText(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    worksheet.SetVerticalText(reader.Value == RecordTableEnumerator.b("", key));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    worksheet.SetDirection(EnumTextConverter2.ParseInt(reader.Value));
                    viewFlagSet = true;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    string address = reader.Value;
                    int row = 0;
                    int column = 0;
                    // The cell address is split into a row and a column, which become the first
                    // visible row and column.
                    FormatDetector.ParseCellAddress(address, out row, out column);
                    worksheet.SetFirstRow(row);
                    worksheet.SetFirstColumn(column);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    worksheet.Children().ajws(0).pto(EnumTextConverter2.IsBooleanText(reader.Value));
                    viewFlagSet = true;
                }
            }
            reader.MoveToElement();
            // Applies only when the element has attributes; a view element with no attributes
            // leaves the flag unchanged.
            if (!viewFlagSet)
                worksheet.Children().ajws(0).pto(false);
        }
        reader.Skip();
    }

    private void InitializeNamespaces(XmlTextReader reader)
    {
        int key = 11;
        // Must be set before MoveToContent, so that whitespace-only text between elements is not
        // reported as content nodes.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // Moves past the XML declaration, comments and other prolog nodes to the root element.
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        // The root namespace must be one that CellTokenMapper recognises; otherwise the error
        // message includes the namespace that was found.
        if (!CellTokenMapper.IsPresent(namespaceUri))
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", key) + namespaceUri);
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", key))
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", key));
        XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the atomized instance the reader also uses for names, which is
        // what allows the ReferenceEquals namespace checks in the element loops.
        mainNamespace = nameTable.Add(namespaceUri);
        relationshipNamespace = nameTable.Add(RecordTableEnumerator.b("", key));
    }
    #endregion
}
