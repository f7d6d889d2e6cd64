/*
 * Writes one worksheet part as an XML document through an XmlTextWriter, pulling its content from
 * a package writer and the sheet and registry objects it exposes. The constructor captures those
 * objects and sizes a column-name cache, and WriteDocument then opens the root element and calls
 * each section writer in a fixed sequence, so the output order is exactly the call order. Most
 * optional sections are skipped when their source is null or empty. A SheetFeatureWriter pass
 * receives this instance last, before the root is closed and the writer is flushed.
 */
using System;
using System.Xml;
using System.Collections;

internal partial class SheetXmlWriter9
{
    private Workbook2 workbook;
    private PackageWriter4 definedNames;
    private PartBuilder partBuilder;
    /// <summary>
    /// Created in the constructor with an initial capacity taken from ResolveWidth(0) when that
    /// value is positive.
    /// </summary>
    private Hashtable columnNameCache;
    /// <summary>
    /// Copied once from settings.IsActive at construction, so this field keeps the value IsActive
    /// had at that moment.
    /// </summary>
    private bool settingsEnabled;
    private ArrayList pendingItems;
    private ExportSettingsWrapper exportSettings;
    internal WorksheetXmlWriter2 worksheetWriter;
    private int counter;
    private string pendingText = "";

    internal SheetXmlWriter9(PackageWriter4 package, PartBuilder builder, ExportSettingsWrapper settings)
    {
        this.definedNames = package;
        this.workbook = package.ContentRegistry;
        this.worksheet = package.Workbook;
        this.partBuilder = builder;
        // A negative capacity would make the Hashtable constructor throw, so widths of zero or
        // less fall back to the default capacity instead.
        if (this.worksheet.Context().ResolveWidth(0) <= 0)
        {
            this.columnNameCache = new Hashtable();
        }
        else
        {
            this.columnNameCache = new Hashtable(this.worksheet.Context().ResolveWidth(0));
        }
        this.exportSettings = settings;
        this.settingsEnabled = settings.IsActive;
        this.pendingItems = new ArrayList();
    }

    internal void WriteDocument(XmlTextWriter writer)
    {
        // Passing true writes an XML declaration with standalone="yes".
        writer.WriteStartDocument(true);
        writer.WriteStartElement(spr151.aqgz);
        // Root attributes must be written before any child element starts, because the writer
        // cannot add attributes to an element once it has content, so this call has to come first.
        this.WriteCustomAttributes(writer);
        this.WriteDocumentProperties(writer);
        this.WriteSheetView(writer);
        this.WriteSelectionDetails(writer);
        this.WriteSheetFormatPr(writer);
        this.WriteSheetData(writer);
        this.WriteCellRecord(writer);
        this.WriteStyleAttributes(writer);
        this.WriteElements(writer);
        // The filter tree is written only when at least one filter exists.
        if (this.worksheet.FilterCount() > 0)
        {
            WriteTreeNode(writer, this.worksheet.Filters());
        }
        this.WriteRawContent(writer);
        this.WriteMergedRanges(writer);
        this.WriteColumns(writer);
        this.WriteRowGroups(writer);
        this.WriteRows(writer);
        this.WriteDefinedNames(writer);
        this.WriteHeaderXml(writer);
        this.WriteFormatAttributes(writer);
        this.WriteSheetLinks(writer);
        // Each of these four single-attribute elements is written only when its value is non-null,
        // and always in this order.
        if (this.definedNames.PrimaryPart.MarkupRelationId != null)
        {
            writer.WriteStartElement(spr151.aqgz);
            writer.WriteAttributeString(spr151.aqgz, null, this.definedNames.PrimaryPart.MarkupRelationId);
            writer.WriteEndElement();
        }
        if (this.definedNames.ImageRelations.Output != null)
        {
            writer.WriteStartElement(spr151.aqgz);
            writer.WriteAttributeString(spr151.aqgz, null, this.definedNames.ImageRelations.Output);
            writer.WriteEndElement();
        }
        if (this.definedNames.DefinedNames.Output != null)
        {
            writer.WriteStartElement(spr151.aqgz);
            writer.WriteAttributeString(spr151.aqgz, null, this.definedNames.DefinedNames.Output);
            writer.WriteEndElement();
        }
        if (this.definedNames.ImageRelationId != null)
        {
            writer.WriteStartElement(spr151.aqgz);
            writer.WriteAttributeString(spr151.aqgz, null, this.definedNames.ImageRelationId);
            writer.WriteEndElement();
        }
        this.WriteEntries(writer);
        this.WriteColumnDefs(writer);
        this.WriteRawSegments(writer);
        this.WriteDictionaryEntries(writer);
        // Passing this lets the feature writer read this instance while it writes the closing
        // content.
        this.WriteChildSheet(writer, this);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flush pushes buffered output to the underlying stream; the writer is not closed here, so
        // the caller still owns it.
        writer.Flush();
    }

    /// <summary>
    /// A first pass looks for any record with a non-empty item list, so an empty "effects" wrapper
    /// is never emitted. The second pass skips the same empty records, so with three records where
    /// only the second has items, "effects" holds one child. Each child gets the joined items from
    /// index 0 to Count, then one fixed attribute for each flag that is not clear.
    /// </summary>
    private void WriteFormatAttributes(XmlTextWriter writer)
    {
        PrintSetup2 printSetup = this.worksheet.PrintSetup;
        if (printSetup == null)
        {
            return;
        }
        if (printSetup.Count == 0)
        {
            return;
        }
        bool hasItems = false;
        for (int i = 0; i < printSetup.Count; i++)
        {
            RecordList3 item = printSetup[i];
            if (item.items != null && item.items.Count != 0)
            {
                hasItems = true;
                break;
            }
        }
        if (!hasItems)
        {
            return;
        }
        writer.WriteStartElement("effects");
        for (int num = 0; num < printSetup.Count; num++)
        {
            RecordList3 spr2 = printSetup[num];
            if (spr2.items == null || spr2.items.Count == 0)
            {
                continue;
            }
            writer.WriteStartElement(spr151.aqgz);
            writer.WriteAttributeString(spr151.aqgz, EnumTextConverter2.JoinRangeWithSeparator(spr2.items, 0, spr2.items.Count));
            // Flags are checked in the order 4, 2, 128, 1, 32, 16, 8, 64, which sets the attribute
            // order in the output.
            if (!spr2.IsFlagClear(FlagOption.Option4))
            {
                writer.WriteAttributeString(spr151.aqgz, spr151.aqgz);
            }
            if (!spr2.IsFlagClear(FlagOption.Option2))
            {
                writer.WriteAttributeString(spr151.aqgz, spr151.aqgz);
            }
            if (!spr2.IsFlagClear(FlagOption.Option128))
            {
                writer.WriteAttributeString(spr151.aqgz, spr151.aqgz);
            }
            if (!spr2.IsFlagClear(FlagOption.Option1))
            {
                writer.WriteAttributeString(spr151.aqgz, spr151.aqgz);
            }
            if (!spr2.IsFlagClear(FlagOption.Option32))
            {
                writer.WriteAttributeString(spr151.aqgz, spr151.aqgz);
            }
            if (!spr2.IsFlagClear(FlagOption.Option16))
            {
                writer.WriteAttributeString(spr151.aqgz, spr151.aqgz);
            }
            if (!spr2.IsFlagClear(FlagOption.Option8))
            {
                writer.WriteAttributeString(spr151.aqgz, spr151.aqgz);
            }
            if (!spr2.IsFlagClear(FlagOption.Option64))
            {
                writer.WriteAttributeString(spr151.aqgz, spr151.aqgz);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The first attribute's value depends on IsFirstRun: ResolvedSuffix when it is false, akpl
    /// when it is true.
    /// </summary>
    private void WriteCustomAttributes(XmlTextWriter writer)
    {
        if (!EnumTextConverter2.IsFirstRun)
        {
            writer.WriteAttributeString(spr151.aqgz, EnumTextConverter2.ResolvedSuffix);
        }
        else
        {
            writer.WriteAttributeString(spr151.aqgz, EnumTextConverter2.akpl);
        }
        // This four-argument overload writes the attribute with a prefix and namespace URI.
        writer.WriteAttributeString(spr151.aqgz, spr151.aqgz, null, spr151.aqgz);
        if (this.worksheet.Pictures == null)
        {
            return;
        }
        if (this.worksheet.Pictures.Attributes.Count <= 0)
        {
            return;
        }
        // Each stored key/value pair is copied onto the root as is, after the fixed attributes
        // above.
        foreach (NamePair pair in this.worksheet.Pictures.Attributes)
        {
            writer.WriteAttributeString(pair.Key, pair.Value);
        }
    }

    private void WriteChildSheet(XmlTextWriter writer, SheetXmlWriter9 sheet)
    {
        var featureWriter = new SheetFeatureWriter(definedNames);
        featureWriter.WriteBody(writer, sheet);
    }

    /// <summary>
    /// WriteRaw inserts the text without escaping, so RawXml must already be well-formed XML that
    /// fits at this spot in the document.
    /// </summary>
    private void WriteRawContent(XmlTextWriter writer)
    {
        if (this.worksheet.Pictures == null)
        {
            return;
        }
        if (this.worksheet.Pictures.RawXml != null)
        {
            writer.WriteRaw(this.worksheet.Pictures.RawXml);
        }
    }

    /// <summary>
    /// Writes one "name" element per entry, holding its Title and its Path, the Path through the
    /// namespace overload; every entry is cast to DocumentData, so an entry of another type throws
    /// InvalidCastException.
    /// </summary>
    private void WriteSheetLinks(XmlTextWriter writer)
    {
        int num = this.definedNames.Documents.Count;
        if (num == 0)
        {
            return;
        }
        writer.WriteStartElement("externals");
        for (int i = 0; i < num; i++)
        {
            var spr = (DocumentData)this.definedNames.Documents[i];
            writer.WriteStartElement("name");
            writer.WriteAttributeString(spr151.aqgz, spr.Title);
            writer.WriteAttributeString(spr151.aqgz, null, spr.Path);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Only the collection's values are written, one per "s" child; the keys never reach the
    /// output.
    /// </summary>
    private void WriteDictionaryEntries(XmlTextWriter writer)
    {
        if (this.definedNames.EntryNames.Count == 0)
        {
            return;
        }
        writer.WriteStartElement("metadataStrings");
        foreach (string text in this.definedNames.EntryNames.Values)
        {
            writer.WriteStartElement("s");
            writer.WriteAttributeString(spr151.aqgz, null, text);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The "titlesOfParts" wrapper appears only when there is at least one descriptor, and each
    /// entry is cast to ImageDescriptor before WriteEntry is called.
    /// </summary>
    private void WriteEntries(XmlTextWriter writer)
    {
        ArrayList arrayList = definedNames.ImageDescriptors;
        int num = arrayList.Count;
        if (num == 0)
        {
            return;
        }
        writer.WriteStartElement("titlesOfParts");
        for (int i = 0; i < num; i++)
        {
            ImageDescriptor spr = (ImageDescriptor)arrayList[i];
            WriteEntry(writer, spr);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Every attribute here is optional; the tag from BuildEntryTag is written only when IsLocked3
    /// is true, and IsDetached is checked only inside that branch, so a detached owner that is not
    /// locked gets neither attribute.
    /// </summary>
    private void WriteEntry(XmlTextWriter writer, ImageDescriptor image)
    {
        var text = "lpwstr";
        writer.WriteStartElement(text);
        if (image.Owner.DisplayName() != null)
        {
            writer.WriteAttributeString(spr151.aqgz, image.Owner.DisplayName());
        }
        if (image.Owner.IsReadOnly())
        {
            writer.WriteAttributeString(spr151.aqgz, spr151.aqgz);
        }
        if (image.Owner.IsLocked3())
        {
            writer.WriteAttributeString(spr151.aqgz, image.Owner.BuildEntryTag());
            if (image.Owner.IsDetached())
            {
                writer.WriteAttributeString(spr151.aqgz, spr151.aqgz);
            }
        }
        if (image.ImageName != null)
        {
            writer.WriteAttributeString(spr151.aqgz, image.ImageName);
        }
        if (image.ImagePath != null)
        {
            writer.WriteAttributeString(spr151.aqgz, null, image.ImagePath);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Skipped when there are no pictures or no references; otherwise one child per ReferenceEntry
    /// carries its Key, its Suffix through the null-prefix overload, and its Source.
    /// </summary>
    private void WriteColumnDefs(XmlTextWriter writer)
    {
        if (this.worksheet.Pictures == null)
        {
            return;
        }
        if (this.worksheet.Pictures.References.Count == 0)
        {
            return;
        }
        writer.WriteStartElement(spr151.aqgz);
        ArrayList arrayList = this.worksheet.Pictures.References;
        for (int i = 0; i < arrayList.Count; i++)
        {
            ReferenceEntry entry = (ReferenceEntry)arrayList[i];
            writer.WriteStartElement(spr151.aqgz);
            writer.WriteAttributeString(spr151.aqgz, entry.Key);
            writer.WriteAttributeString(spr151.aqgz, null, entry.Suffix);
            writer.WriteAttributeString(spr151.aqgz, entry.Source);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}
