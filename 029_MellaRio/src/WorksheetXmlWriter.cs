/*
 * Writes one worksheet's settings as a standalone XML document through an XmlTextWriter. The
 * constructor caches the workbook, worksheet and page setup taken from the package writer, and the
 * private helpers read these shared fields. WriteDocument opens the root element and calls the
 * helpers in a fixed order: sheet properties, sheet view, raw picture markup, margins and page
 * setup. It then adds up to three single-attribute reference elements, one for each non-null id,
 * and closes and flushes the writer. Most helpers omit attributes whose values match the defaults
 * they test for, and some skip their whole element.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter
{
    /// <summary>
    /// Filled from packageWriter.ContentRegistry; it is read only in WriteSheetView, to get the
    /// active sheet index.
    /// </summary>
    private Workbook2 workbook;
    private Worksheet2 worksheet;
    private PackageWriter4 packageWriter;
    /// <summary>
    /// Page setup of the worksheet's first child, cached once and read by WriteSheetProperties,
    /// WritePageMargins and WritePageSetup.
    /// </summary>
    private PageSetup2 pageSetup;

    internal WorksheetXmlWriter(PackageWriter4 packageWriter)
    {
        this.packageWriter = packageWriter;
        this.workbook = packageWriter.ContentRegistry;
        this.worksheet = packageWriter.Workbook;
        // Assumes the worksheet has at least one child, because index 0 is read here without a
        // check.
        this.pageSetup = this.worksheet.Children()[0].PageSetup;
    }

    internal void WriteDocument(XmlTextWriter writer)
    {
        int num = 3;
        // Passing true makes the XML declaration carry standalone="yes".
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", num));
        // The root attribute's value depends on EnumTextConverter2.IsFirstRun: ResolvedSuffix when
        // it is false, akpl when it is true.
        if (!EnumTextConverter2.IsFirstRun)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ResolvedSuffix);
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.akpl);
        }
        // Uses the prefix, local name, namespace, value overload with a null namespace URI, so
        // only the given prefix qualifies the attribute.
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null, RecordTableEnumerator.b("", num));
        // The call order fixes the order of child elements in the output, so reordering these
        // calls changes the document's structure.
        this.WriteSheetProperties(writer);
        this.WriteSheetView(writer);
        this.WritePictureData(writer);
        this.WritePageMargins(writer);
        this.WritePageSetup(writer);
        // Each of the three optional elements holds one attribute with the id read from the
        // package writer, and is written only when that id is not null.
        if (this.packageWriter.PrimaryPart.MarkupRelationId != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), (string)null, this.packageWriter.PrimaryPart.MarkupRelationId);
            writer.WriteEndElement();
        }
        if (this.packageWriter.ImageRelations.Output != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), (string)null, this.packageWriter.ImageRelations.Output);
            writer.WriteEndElement();
        }
        if (this.packageWriter.DefinedNames.Output != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), (string)null, this.packageWriter.DefinedNames.Output);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        // WriteEndDocument closes any elements still open. Flush pushes buffered output to the
        // underlying stream without closing the writer, which stays owned by the caller.
        writer.WriteEndDocument();
        writer.Flush();
    }

    private void WritePictureData(XmlTextWriter writer)
    {
        // Nothing is written when Pictures or its RawXml is null.
        if (this.worksheet.Pictures == null)
        {
            return;
        }
        if (this.worksheet.Pictures.RawXml != null)
        {
            // WriteRaw copies the string as it stands with no escaping, so RawXml must already be
            // well-formed markup for the document to stay valid.
            writer.WriteRaw(this.worksheet.Pictures.RawXml);
        }
    }

    private void WritePageMargins(XmlTextWriter writer)
    {
        int num = 19;
        PageSetup2 setup = this.pageSetup;
        writer.WriteStartElement(RecordTableEnumerator.b("", num));
        // Six attributes are always written, in the order left, right, top, bottom, header,
        // footer.
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.LeftMargin()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.RightMargin()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.TopMargin()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.BottomMargin()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.HeaderMargin()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.FooterMargin()));
        writer.WriteEndElement();
    }

    private void WritePageSetup(XmlTextWriter writer)
    {
        int num = 16;
        PageSetup2 setup = this.pageSetup;
        // When the setup is null or not modified, the header and footer are skipped as well as
        // this element.
        if (setup == null || !setup.IsModified)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", num));
        if (setup.BlackAndWhite())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        // Each attribute below is written only when its value differs from the one treated as the
        // default: PrintComments 1, PrintErrors 2, both FitToPages values 1, Order 0, PaperSize 1,
        // Zoom 100. For example, a Zoom of 75 writes "75", while 100 writes nothing.
        if (setup.PrintComments != (Alignment5)1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.FormatReferenceStyle(setup.PrintComments));
        }
        if (setup.Draft())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        if (setup.PrintErrors != (HAlign)2)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.FormatAnchorMode(setup.PrintErrors));
        }
        // A fixed first page number needs two attributes: the number itself and a second attribute
        // with a constant value.
        if (!setup.AutoFirstPageNumber)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.FirstPageNumber()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        if (setup.FitToPagesWide != 1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.FitToPagesWide));
        }
        if (setup.FitToPagesTall != 1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.FitToPagesTall));
        }
        // The same PrintQuality value is written under two attribute names, and a value of zero or
        // less omits both.
        if (setup.PrintQuality > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.PrintQuality));
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.PrintQuality));
        }
        // Orientation is the one attribute this element always carries once it is opened.
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), CellTokenMapper.GetOrientationName(setup.Orientation()));
        if (setup.Order != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.FormatSheetScope(setup.Order));
        }
        if (setup.PaperSize() != (PaperSize3)1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString((int)setup.PaperSize()));
        }
        if (setup.Zoom() != 100)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(setup.Zoom()));
        }
        writer.WriteEndElement();
        // String concatenation turns a null section into an empty one. If the sections are "", "
        // " and "", trimming leaves an empty string, so no header element is written.
        string header = setup.GetHeader(0) + setup.GetHeader(1) + setup.GetHeader(2);
        string footer = setup.GetFooter(0) + setup.GetFooter(1) + setup.GetFooter(2);
        header = header.Trim();
        footer = footer.Trim();
        // The wrapping element is emitted only when the trimmed header or the trimmed footer is
        // non-empty.
        if (header.Length > 0 || footer.Length > 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", num));
            if (header.Length > 0)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", num));
                writer.WriteString(header);
                writer.WriteEndElement();
            }
            if (footer.Length > 0)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", num));
                writer.WriteString(footer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    private void WriteSheetView(XmlTextWriter writer)
    {
        int num = 10;
        // Two nested elements are opened here and both are closed at the end, so every attribute
        // below belongs to the inner one.
        writer.WriteStartElement(RecordTableEnumerator.b("", num));
        writer.WriteStartElement(RecordTableEnumerator.b("", num));
        // These two tests are inverted: each attribute is written when IsLocked or IsProtected is
        // false.
        if (!this.worksheet.IsLocked())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        if (!this.worksheet.IsProtected())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        // Written when the sheet is merged or when Count() equals the workbook's
        // ActiveSheetIndex(). For example, with Count() 2 and an active index of 2, the attribute
        // is written.
        if (this.worksheet.IsMerged() || this.worksheet.Count() == this.workbook.Sheets().ActiveSheetIndex())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        // This attribute is written unconditionally.
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        if (this.worksheet.IsVerticalText())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        // Direction is written only when it differs from 100.
        if (this.worksheet.Direction() != 100)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(this.worksheet.Direction()));
        }
        if (this.worksheet.Children().ajws(0).IsZoomToFit())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteSheetProperties(XmlTextWriter writer)
    {
        int num = 15;
        string codeName = null;
        if (this.worksheet.Pictures != null)
        {
            codeName = this.worksheet.Pictures.CodeName;
        }
        string tabName = this.worksheet.TabDisplay();
        // The element is skipped entirely when there is no code name and no tab name, the scale is
        // a percentage, and objectFlags is at its default.
        if (codeName == null && this.pageSetup.IsPercentScale && tabName == null && this.worksheet.objectFlags.IsDefault())
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", num));
        // The tab name and code name attributes must come before the child element, because an
        // XmlWriter accepts attributes only before an element's content.
        if (tabName != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), tabName);
        }
        if (codeName != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), codeName);
        }
        // The nested child element is written only when the page setup is not in percent-scale
        // mode.
        if (!this.pageSetup.IsPercentScale)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
            writer.WriteEndElement();
        }
        // Non-default objectFlags are handed to WorksheetXmlWriter2.WriteColorAttribute, which
        // writes to the same writer.
        if (!this.worksheet.objectFlags.IsDefault())
        {
            WorksheetXmlWriter2.WriteColorAttribute(writer, this.worksheet.objectFlags, RecordTableEnumerator.b("", num));
        }
        writer.WriteEndElement();
    }
}
