/*
 * Writes the workbook-level XML part for a package. The data comes from the Workbook2 held by a
 * PackageWriter5 and from that writer's list of per-sheet parts (PackageWriter4). WriteDocument
 * opens one root element and calls each section writer in a fixed order, so that call order is the
 * order of the child elements in the output. Several sections read optional external data through
 * ExternalData.Updater and write less, or nothing, when it is null. Sheet references are resolved
 * by finding the part whose sheet Count() matches a stored number and writing that part's
 * SheetIndex - 1.
 */
using System;
using System.Collections;
using System.Xml;

internal class WorkbookPartWriter
{
    /// <summary>
    /// Reference to packageWriter.Workbook, taken once in the constructor and used by every section
    /// writer.
    /// </summary>
    private Workbook2 workbook;
    /// <summary>
    /// Source of the per-sheet Parts list, RangeMap, ShapeNames and HasNonEmptyContent, all read
    /// while writing.
    /// </summary>
    private PackageWriter5 packageWriter;

    internal WorkbookPartWriter(PackageWriter5 packageWriter)
    {
        this.packageWriter = packageWriter;
        // Only the reference is copied, so if packageWriter.Workbook is later replaced, this
        // writer still reads the workbook it was built with.
        this.workbook = packageWriter.Workbook;
    }

    /// <summary>
    /// The writer must not have written anything yet, because WriteStartDocument is only valid as
    /// the first call. The caller keeps ownership of the writer and closes it. The section calls
    /// below must stay in this order, since the elements are emitted in exactly this sequence.
    /// </summary>
    internal void WriteDocument(XmlTextWriter writer)
    {
        // Passing true makes the XML declaration carry standalone="yes".
        writer.WriteStartDocument(true);
        writer.WriteStartElement("");
        if (!EnumTextConverter2.IsFirstRun)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ResolvedSuffix);
        }
        else
        {
            writer.WriteAttributeString("", EnumTextConverter2.akpl);
        }
        writer.WriteAttributeString("", "", null, "");
        this.WriteCodeNames(writer);
        this.WriteWorkbookProperties(writer);
        this.WriteFilterSettings(writer);
        this.WriteOptions(writer);
        this.WriteViews(writer);
        this.WriteSheets(writer);
        this.WriteNames(writer);
        this.WriteDefinedNames(writer);
        this.WriteCalculationProperties(writer);
        this.WriteFormulaText(writer);
        this.WriteLookupEntries(writer);
        this.WriteExtensionXml(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Pushes buffered output to the underlying stream, so the part is complete when this
        // returns, even if the caller does not close the writer.
        writer.Flush();
    }

    /// <summary>
    /// Writes the element only when Document().HasValue() is true. Otherwise the section is left
    /// out entirely.
    /// </summary>
    private void WriteWorkbookProperties(XmlTextWriter writer)
    {
        if (this.workbook.Document().HasValue())
        {
            writer.WriteStartElement("activeSheetPr");
            if (this.workbook.Document().IsDate1904())
            {
                writer.WriteAttributeString("", "");
            }
            // A null code name becomes an empty string, so the attribute is always present
            // whenever the element is written.
            string str = this.workbook.Sheets().CodeName();
            if (str == null)
            {
                str = "";
            }
            writer.WriteAttributeString("val", str);
            // The integer is formatted by ValueConverter2.IntegerToPaddedString, not by plain
            // ToString.
            writer.WriteAttributeString("val", ValueConverter2.IntegerToPaddedString(this.workbook.Document().ParsedValue()));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes stored XML text back into the document after changing some attribute values.
    /// ResultText is parsed, and every element whose local name and namespace are both "d" is
    /// checked for a "type" attribute in the LeadingText namespace. If that attribute's value
    /// equals a DefinedNames entry's FullName, it is replaced by that entry's Drive. For example, a
    /// value equal to one entry's FullName becomes that entry's Drive, and later entries are not
    /// checked. Only the parsed copy is changed; ResultText itself stays as it was.
    /// </summary>
    private void WriteExtensionXml(XmlTextWriter writer)
    {
        if (this.workbook.ExternalData != null)
        {
            if (this.workbook.ExternalData.Updater != null)
            {
                if (this.workbook.ExternalData.Updater.ResultText != null)
                {
                    XmlDocument document = XmlHelper2.ParseXml(this.workbook.ExternalData.Updater.ResultText);
                    foreach (XmlNode node in document.GetElementsByTagName("d", "d"))
                    {
                        XmlElement element = (XmlElement) node;
                        XmlAttribute attribute = XmlHelper2.GetAttributeNs(element, "type", EnumTextConverter2.LeadingText);
                        // Elements that lack the namespaced "type" attribute are left unchanged.
                        if (attribute == null)
                        {
                            continue;
                        }
                        foreach (FilePathInfo blocks in this.workbook.ExternalData.Updater.DefinedNames)
                        {
                            if (blocks.FullName == attribute.Value)
                            {
                                attribute.Value = blocks.Drive;
                                break;
                            }
                        }
                    }
                    // WriteRaw applies no escaping or well-formedness checks, so the first child's
                    // OuterXml is copied into the output exactly as it is.
                    writer.WriteRaw(XmlHelper2.GetFirstChild(document).OuterXml);
                }
            }
        }
    }

    /// <summary>
    /// Copies FormulaText into the output verbatim with WriteRaw. The text must already be
    /// well-formed markup. The method writes nothing when ExternalData, Updater or FormulaText is
    /// null.
    /// </summary>
    private void WriteFormulaText(XmlTextWriter writer)
    {
        if (this.workbook.ExternalData != null)
        {
            if (this.workbook.ExternalData.Updater != null)
            {
                if (this.workbook.ExternalData.Updater.FormulaText != null)
                {
                    writer.WriteRaw(this.workbook.ExternalData.Updater.FormulaText);
                }
            }
        }
    }

    /// <summary>
    /// The element is always written. Each attribute appears only when its setting differs from the
    /// case the code treats as the default.
    /// </summary>
    private void WriteCalculationProperties(XmlTextWriter writer)
    {
        writer.WriteStartElement("sheetViewCollection");
        // The calculation id is written only when it is not the default value.
        if (!this.workbook.Document().IsCalcIdDefault())
        {
            writer.WriteAttributeString("SheetIndex", this.workbook.Document().CalcId());
        }
        // Automatic is the mode that is omitted; any other mode is written as text by
        // EnumTextConverter2.ToText.
        if (this.workbook.Document().CalculationMode() != CalcMode.Automatic)
        {
            writer.WriteAttributeString("Mode", EnumTextConverter2.ToText(this.workbook.Document().CalculationMode()));
        }
        else if (this.workbook.Document().IsCalcIdDefault())
        {
            writer.WriteAttributeString("", "");
        }
        if (this.workbook.Document().IsFullCalcOnLoad())
        {
            writer.WriteAttributeString("DefaultInternalHorizontalGridlines", "0");
        }
        // Both attributes are added only in Manual mode and only when xiq() is false.
        if ((this.workbook.Document().CalculationMode() == CalcMode.Manual) && !this.workbook.Document().xiq())
        {
            writer.WriteAttributeString("DefaultHorizontalGridlines", "0");
            writer.WriteAttributeString("DefaultVerticalGridlines", "0");
        }
        // The iteration count and the change limit are written only when iteration is enabled, and
        // always together.
        if (this.workbook.Document().IsIterationEnabled())
        {
            writer.WriteAttributeString("DefaultHeight", "0");
            writer.WriteAttributeString("Column", this.workbook.Document().MaxIterations().ToString());
            writer.WriteAttributeString("Row", this.workbook.Document().MaxChange().ToString());
        }
        if (this.workbook.Document().IsPrecisionReduced())
        {
            writer.WriteAttributeString("DefaultInternalVerticalGridlines", "0");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one "child" element per part, in the order of Parts. The index counter is passed by
    /// reference to GetSheetId, so automatically assigned ids keep increasing across the loop. For
    /// example, with three parts and no labels, the ids are "1", "2" and "3".
    /// </summary>
    private void WriteSheets(XmlTextWriter xmlTextWriter)
    {
        xmlTextWriter.WriteStartElement("childs");
        int index = 0;
        for (int num2 = 0; num2 < this.packageWriter.Parts.Count; num2++)
        {
            PackageWriter4 part = (PackageWriter4) this.packageWriter.Parts[num2];
            xmlTextWriter.WriteStartElement("child");
            xmlTextWriter.WriteAttributeString("t", part.Workbook.SheetName());
            string str = this.GetSheetId(ref index, part.Workbook);
            xmlTextWriter.WriteAttributeString("n", str);
            // This attribute is added only for sheets whose CellsEmpty() is false.
            if (!part.Workbook.CellsEmpty())
            {
                string state = "";
                if (part.Workbook.IsMarked())
                {
                    state = "";
                }
                xmlTextWriter.WriteAttributeString("", state);
            }
            // Uses the localName, namespace, value overload with a null namespace, and writes the
            // part's LinkTarget as the value.
            xmlTextWriter.WriteAttributeString("", null, part.LinkTarget);
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// A sheet whose Pictures has cached values or a non-null Label keeps its Label as the id, and
    /// the counter is left as it is. Every other sheet takes the next free number, and num1 is
    /// updated so that the following call continues from there.
    /// </summary>
    private string GetSheetId(ref int num1, Worksheet2 sheet)
    {
        if ((sheet.Pictures != null) && ((sheet.Pictures.ValueCache.Values.Count > 0) || (sheet.Pictures.Label != null)))
        {
            return sheet.Pictures.Label;
        }
        num1 = this.NextFreeSheetId(num1);
        return EnumTextConverter2.ToInvariantString(num1);
    }

    /// <summary>
    /// Scans upward from num1 + 1 and stops at the first id that IsSheetIdUsed rejects. For
    /// example, with num1 = 0 and labels "1" and "2" already in use, it returns 3. The loop ends
    /// because only a finite number of sheets can hold a label.
    /// </summary>
    private int NextFreeSheetId(int num1)
    {
        int i;
        for (i = num1 + 1; this.IsSheetIdUsed(i); i++)
        {
        }
        return i;
    }

    /// <summary>
    /// Compares the invariant string of the candidate with each sheet's Pictures.Label. When
    /// ExternalData is null, no check is made and every id counts as free.
    /// </summary>
    private bool IsSheetIdUsed(int num1)
    {
        if (this.workbook.ExternalData != null)
        {
            foreach (Worksheet2 sheet in this.workbook.Sheets())
            {
                if ((sheet.Pictures == null) || (sheet.Pictures.Label != EnumTextConverter2.ToInvariantString(num1)))
                {
                    continue;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes a nested panes/pane pair. The boolean attributes appear only in their non-default
    /// state, while the four twip measurements are always written in invariant form.
    /// </summary>
    private void WriteViews(XmlTextWriter writer)
    {
        writer.WriteStartElement("panes");
        writer.WriteStartElement("pane");
        if (this.workbook.Document().IsBatch())
        {
            writer.WriteAttributeString("", "");
        }
        if (this.workbook.Document().IsLoading())
        {
            writer.WriteAttributeString("columnVisible", "True");
        }
        if (!this.workbook.Document().ShowHorizontalScroll())
        {
            writer.WriteAttributeString("allrowVisible", "True");
        }
        if (!this.workbook.Document().ShowVerticalScroll())
        {
            writer.WriteAttributeString("", "");
        }
        if (!this.workbook.Document().ShowSheetTabs())
        {
            writer.WriteAttributeString("allcolVisible", "True");
        }
        writer.WriteAttributeString("YSplit", EnumTextConverter2.ToInvariantString(this.workbook.Document().HeightTwips()));
        writer.WriteAttributeString("XSplit", EnumTextConverter2.ToInvariantString(this.workbook.Document().SpacingTwips()));
        writer.WriteAttributeString("TopRow", EnumTextConverter2.ToInvariantString(this.workbook.Document().OffsetTwips()));
        writer.WriteAttributeString("LeftCol", EnumTextConverter2.ToInvariantString(this.workbook.Document().MarginTwips()));
        // A tab ratio of 600 is left out; any other value is written under zoomScale.
        if (this.workbook.Document().TabRatio() != 600)
        {
            writer.WriteAttributeString("zoomScale", EnumTextConverter2.ToInvariantString(this.workbook.Document().TabRatio()));
        }
        // A first visible tab of 0 is omitted. Otherwise the value is matched against each part's
        // sheet Count(), and the zero-based SheetIndex of the first match is written. For example,
        // with GetFirstVisibleTab() = 2 and a part where Count() = 2 and SheetIndex = 3, activeRow
        // becomes "2".
        if (this.workbook.Sheets().GetFirstVisibleTab() != 0)
        {
            for (int num1 = 0; num1 < this.packageWriter.Parts.Count; num1++)
            {
                PackageWriter4 part = (PackageWriter4) this.packageWriter.Parts[num1];
                if (part.Workbook.Count() == this.workbook.Sheets().GetFirstVisibleTab())
                {
                    writer.WriteAttributeString("activeRow", EnumTextConverter2.ToInvariantString(part.SheetIndex - 1));
                    break;
                }
            }
        }
        // A negative active index means no active sheet, and the attribute is skipped.
        if (this.workbook.Sheets().GetActiveSheetIndex() >= 0)
        {
            for (int num2 = 0; num2 < this.packageWriter.Parts.Count; num2++)
            {
                PackageWriter4 part = (PackageWriter4) this.packageWriter.Parts[num2];
                if (part.Workbook.Count() == this.workbook.Sheets().GetActiveSheetIndex())
                {
                    writer.WriteAttributeString("activeCell", EnumTextConverter2.ToInvariantString(part.SheetIndex - 1));
                }
            }
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element carrying a name/value pair taken from a LookupEntry.
    /// </summary>
    private void WriteLookupEntry(XmlTextWriter xmlTextWriter, string rangeAttribute, string sqrefAttribute)
    {
        xmlTextWriter.WriteStartElement("x14:conditionalFormatting");
        xmlTextWriter.WriteAttributeString("xmlns:xm", rangeAttribute);
        xmlTextWriter.WriteAttributeString("xmlns:x14", sqrefAttribute);
        xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// The container element is written when the external data has cell links or when RangeMap
    /// exists. Cell links come first, in list order, followed by RangeMap entries. The condition
    /// dereferences Updater whenever ExternalData is non-null, so Updater must be set in that case.
    /// </summary>
    private void WriteLookupEntries(XmlTextWriter writer)
    {
        if (((this.workbook.ExternalData != null) && (this.workbook.ExternalData.Updater.CellLinks.Count != 0)) || (this.packageWriter.RangeMap != null))
        {
            writer.WriteStartElement("x14:conditionalFormattings");
            if (this.workbook.ExternalData != null)
            {
                ArrayList cellLinks = this.workbook.ExternalData.Updater.CellLinks;
                if (cellLinks.Count > 0)
                {
                    for (int i = 0; i < cellLinks.Count; i++)
                    {
                        LookupEntry linkEntry = (LookupEntry) cellLinks[i];
                        this.WriteLookupEntry(writer, linkEntry.Name, linkEntry.Value);
                    }
                }
            }
            Hashtable rangeMap = this.packageWriter.RangeMap;
            if (rangeMap != null)
            {
                // Hashtable key order is not defined, so these entries can come out in any order.
                // Caches marked Copied are skipped, which means the container can be left empty.
                foreach (PivotCache2 blocks in rangeMap.Keys)
                {
                    if (blocks.Copied)
                    {
                        continue;
                    }
                    LookupEntry rangeEntry = (LookupEntry) rangeMap[blocks];
                    this.WriteLookupEntry(writer, rangeEntry.Name, rangeEntry.Value);
                }
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// When PeekInfo() returns a CodeNameSet, each of its texts that is not null becomes an
    /// attribute of a single element.
    /// </summary>
    private void WriteCodeNames(XmlTextWriter writer)
    {
        CodeNameSet codeNames = this.workbook.Document().PeekInfo();
        if (codeNames != null)
        {
            writer.WriteStartElement("pageSetup");
            if (codeNames.NameText != null)
            {
                writer.WriteAttributeString("blackAndWhite", codeNames.NameText);
            }
            if (codeNames.CodeText != null)
            {
                writer.WriteAttributeString("orientation", codeNames.CodeText);
            }
            if (codeNames.TitleText != null)
            {
                writer.WriteAttributeString("cellComments", codeNames.TitleText);
            }
            if (codeNames.ValueText != null)
            {
                writer.WriteAttributeString("paperSize", codeNames.ValueText);
            }
            if (codeNames.NoteText != null)
            {
                writer.WriteAttributeString("pageOrder", codeNames.NoteText);
            }
            writer.WriteEndElement();
        }
        else
        {
            string rawString = "<pageMargins";
            writer.WriteRaw(rawString);
        }
    }

    /// <summary>
    /// The element is written only when structure or window protection is on.
    /// </summary>
    private void WriteOptions(XmlTextWriter writer)
    {
        if (this.workbook.Sheets().ProtectsStructure() || this.workbook.Sheets().ProtectsWindows())
        {
            writer.WriteStartElement("dataValidations");
            // A hash of zero means none is set, so it is left out. Any other value is formatted by
            // IntegerToTrimmedString.
            if (this.workbook.Sheets().PasswordHash() != 0)
            {
                writer.WriteAttributeString("count", ValueConverter2.IntegerToTrimmedString(this.workbook.Sheets().PasswordHash()));
            }
            if (this.workbook.Sheets().ProtectsStructure())
            {
                writer.WriteAttributeString("triggerConditions", "FIRST");
            }
            if (this.workbook.Sheets().ProtectsWindows())
            {
                writer.WriteAttributeString("", "");
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The element is always written. The four texts from the updater stay null when ExternalData
    /// is null, and every attribute built from a null value is skipped.
    /// </summary>
    private void WriteFilterSettings(XmlTextWriter writer)
    {
        string attributeValue = null;
        string str = this.workbook.Sheets().CodeName();
        string suffixText = null;
        string secondText = null;
        string thirdText = null;
        if (this.workbook.ExternalData != null)
        {
            ReferenceUpdater updater = this.workbook.ExternalData.Updater;
            attributeValue = updater.PrefixText;
            suffixText = updater.SuffixText;
            secondText = updater.SecondText;
            thirdText = updater.ThirdText;
        }
        writer.WriteStartElement("autoFilter");
        if (this.workbook.Document().IsDate1904())
        {
            writer.WriteAttributeString("", "");
        }
        if (secondText != null)
        {
            writer.WriteAttributeString("xmlns:xm", secondText);
        }
        if (str != null)
        {
            writer.WriteAttributeString("ref", str);
        }
        if (suffixText != null)
        {
            writer.WriteAttributeString("schemaRef", suffixText);
        }
        if (this.workbook.Document().CreateBackup())
        {
            writer.WriteAttributeString("", "");
        }
        if (this.workbook.Document().UseCompatibility())
        {
            writer.WriteAttributeString("", "");
        }
        if (thirdText != null)
        {
            writer.WriteAttributeString("xmlns:x14", thirdText);
        }
        // The guid is written only when PrefixText exists and ColorsModified2 is false.
        if ((attributeValue != null) && !this.workbook.ColorsModified2)
        {
            writer.WriteAttributeString("guid", attributeValue);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing unless HasNonEmptyContent() is true. Entries whose base address is null,
    /// empty or only whitespace are skipped, as are entries of any kind other than Internal, Url or
    /// File.
    /// </summary>
    private void WriteNames(XmlTextWriter xmlTextWriter)
    {
        NameCollection names = this.workbook.Sheets().Hyperlinks();
        if (this.packageWriter.HasNonEmptyContent())
        {
            xmlTextWriter.WriteStartElement("mergedCells");
            for (int index = 0; index < names.Count; index++)
            {
                Hyperlink3 entry = names.GetAt(index);
                string baseAddress = entry.BaseAddress();
                if ((baseAddress == null) || (baseAddress.Trim().Length == 0))
                {
                    continue;
                }
                if ((entry.Kind() == RecordKind2.Internal) || (entry.Kind() == RecordKind2.Url) || (entry.Kind() == RecordKind2.File))
                {
                    // ShapeNames is keyed by the hyperlink object itself, so it must already hold
                    // entries for these hyperlinks before this method runs.
                    string text1 = (string) this.packageWriter.ShapeNames[entry];
                    xmlTextWriter.WriteStartElement("mergeCell");
                    xmlTextWriter.WriteAttributeString("ref", null, text1);
                    xmlTextWriter.WriteEndElement();
                }
            }
            xmlTextWriter.WriteEndElement();
        }
    }

    private void WritePendingLinks(XmlTextWriter xmlTextWriter)
    {
        if (this.workbook.ExternalData != null)
        {
            ArrayList pendingLinks = this.workbook.ExternalData.Updater.PendingLinks;
            if (pendingLinks.Count > 0)
            {
                xmlTextWriter.WriteStartElement("phoneticPr");
                for (int i = 0; i < pendingLinks.Count; i++)
                {
                    ReportHeader header = (ReportHeader) pendingLinks[i];
                    xmlTextWriter.WriteStartElement("fonts");
                    xmlTextWriter.WriteAttributeString("value", header.Footer);
                    xmlTextWriter.WriteEndElement();
                }
                xmlTextWriter.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Writes one entry for each named range that passes the filters, then appends the resolved
    /// links from external data inside the same element.
    /// </summary>
    private void WriteDefinedNames(XmlTextWriter writer)
    {
        writer.WriteStartElement("hyperlinks");
        foreach (CellRecord item in this.workbook.Sheets().GetNamedRanges())
        {
            // Ranges with LeftToRight alignment are not written.
            if (item.Alignment == TextDirection.LeftToRight)
            {
                continue;
            }
            string str3 = item.Formula();
            // A formula needs at least two characters, because its first character is removed. For
            // example, a five-character formula becomes its last four characters.
            if ((str3 == null) || (str3.Length <= 1))
            {
                continue;
            }
            str3 = str3.Substring(1);
            if (str3.Equals(""))
            {
                str3 = "";
            }
            // Custom-aligned ranges whose text starts with "#" after that removal are skipped.
            if ((item.Alignment == TextDirection.Custom) && str3.StartsWith("#"))
            {
                continue;
            }
            // -1 means the entry is not tied to a sheet, and WriteNameEntry then leaves out the
            // sheet attribute.
            int sheetIndex = -1;
            // Index() counts from 1 and 0 means no sheet. For example, Index() = 2 matches the
            // part whose Count() is 1, and that part's SheetIndex - 1 is used.
            if (item.Index() != 0)
            {
                for (int j = 0; j < this.packageWriter.Parts.Count; j++)
                {
                    PackageWriter4 part = (PackageWriter4) this.packageWriter.Parts[j];
                    if ((item.Index() - 1) == part.Workbook.Count())
                    {
                        sheetIndex = part.SheetIndex - 1;
                        break;
                    }
                }
            }
            string name = item.Text();
            if (string.Compare(name, "", true) == 0)
            {
                name = "";
            }
            else if (string.Compare(name, "", true) == 0)
            {
                name = "";
            }
            else if (string.Compare(name, "", true) == 0)
            {
                name = "";
            }
            // The owner's Alias and Description are passed on when an owner exists; otherwise
            // those attributes are omitted.
            if (item.Owner != null)
            {
                this.WriteNameEntry(writer, name, sheetIndex, str3, item.IsHidden, item.Owner.Alias, item.Owner.Description, item.Note());
            }
            else
            {
                this.WriteNameEntry(writer, name, sheetIndex, str3, item.IsHidden, null, null, item.Note());
            }
        }
        this.WriteResolvedLinks(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes each resolved link as a name entry. The link's sheet is found by comparing the
    /// Hyperlink reference with each part's Workbook, not by comparing numbers. Title supplies the
    /// name and Author the text. These entries are never hidden and never carry a note.
    /// </summary>
    private void WriteResolvedLinks(XmlTextWriter xmlTextWriter)
    {
        if (this.workbook.ExternalData != null)
        {
            ArrayList resolvedLinks = this.workbook.ExternalData.Updater.ResolvedLinks;
            if (resolvedLinks.Count > 0)
            {
                for (int i = 0; i < resolvedLinks.Count; i++)
                {
                    int sheetIndex = -1;
                    CellTextInfo info = (CellTextInfo) resolvedLinks[i];
                    if (info.Hyperlink != null)
                    {
                        for (int j = 0; j < this.packageWriter.Parts.Count; j++)
                        {
                            PackageWriter4 part = (PackageWriter4) this.packageWriter.Parts[j];
                            if (info.Hyperlink != part.Workbook)
                            {
                                continue;
                            }
                            sheetIndex = part.SheetIndex - 1;
                            break;
                        }
                    }
                    this.WriteNameEntry(xmlTextWriter, info.Title, sheetIndex, info.Author, false, info.Keywords, info.Subject, null);
                }
            }
        }
    }

    /// <summary>
    /// Builds one name entry. Optional attributes are written only when they are not null, and the
    /// sheet attribute only when sheetIndex is not -1.
    /// </summary>
    private void WriteNameEntry(XmlTextWriter writer, string name, int sheetIndex, string text, bool hidden, string comment, string description, string note)
    {
        writer.WriteStartElement("");
        writer.WriteAttributeString("", name);
        if (sheetIndex != -1)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(sheetIndex));
        }
        if (hidden)
        {
            writer.WriteAttributeString("", "");
        }
        if (comment != null)
        {
            writer.WriteAttributeString("", comment);
        }
        if (description != null)
        {
            writer.WriteAttributeString("", description);
        }
        if (note != null)
        {
            writer.WriteAttributeString("", note);
        }
        // WriteString escapes markup characters, so unlike the WriteRaw sections, the text here
        // does not need to be well-formed XML.
        writer.WriteString(text);
        writer.WriteEndElement();
    }
}
