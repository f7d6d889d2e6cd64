/*
 * Builds a fixed-page package one page at a time, writing each page's markup through a shared
 * XmlStreamWriter and its drawing through a per-page NamedActionWriter. Callers open a page with
 * BeginPage, may call SetSize, WriteRun and WriteSpan, and close it with WriteResources; Finish is
 * called once after the last page. Named anchors registered during a page are queued in pageNames
 * and flushed when the page closes, while outline entries build up across all pages. Finish closes
 * the main document and adds the sequence, core-properties and optional structure parts before
 * writing the package out.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;

internal class FixedPageWriter
{
    private readonly XpsConverter converter;
    private readonly XpsPackage package;
    /// <summary>
    /// Starts at 0, so the first outline entry can be at most level 1, and each later entry at most
    /// one level deeper than the entry before it.
    /// </summary>
    private int lastOutlineLevel;
    private XmlStreamWriter writer;
    /// <summary>
    /// Counter that makes each generated span name distinct; it grows by one for every span that
    /// WriteSpan does not skip.
    /// </summary>
    private int spanIndex;
    private NamedActionWriter drawer;
    /// <summary>
    /// Texts already given an anchor name, across all pages; a repeated text gets no second anchor.
    /// </summary>
    private readonly ArrayList usedNames = new ArrayList();
    private readonly ArrayList outlineEntries = new ArrayList();
    /// <summary>
    /// Anchor names registered on the current page only; WriteResources writes them into the page
    /// element and clears the list.
    /// </summary>
    private readonly ArrayList pageNames = new ArrayList();
    /// <summary>
    /// Maps a size key built from width and height to the part name first created for that size, so
    /// pages of the same size share one part.
    /// </summary>
    private readonly Hashtable pageSizes = new Hashtable();
    private SizeF firstPageSize = SizeF.Empty;
    private int pageNumber = 1;

    #region Constructor

    /// <summary>
    /// Applies the settings as the converter's current page before CreateDocument opens the
    /// document part, which stays open until Finish ends it.
    /// </summary>
    public FixedPageWriter(XpsPackage package, ConfiguredRange settings)
    {
        this.package = package;
        converter = new XpsConverter(this.package, settings.GetDevice());
        Source = settings;
        CreateDocument();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Null until the first BeginPage, and replaced by a new writer on each page.
    /// </summary>
    public NamedActionWriter Drawer
    {
        get
        {
            return drawer;
        }
    }

    /// <summary>
    /// Read by WriteCoreProperties during Finish, so it must be set before Finish to appear in the
    /// package metadata.
    /// </summary>
    public DocumentProperties Info
    {
        get
        {
            return converter.Resources;
        }
        set
        {
            converter.Resources = value;
        }
    }

    public ConfiguredRange Source
    {
        get
        {
            return converter.GetCurrentPage();
        }
        set
        {
            converter.SetCurrentPage(value);
        }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Adds a relationship from the document part to each tracked font whose metrics are
    /// initialized, and skips the others. The main writer is ended before the sequence, properties
    /// and structure parts are added, and the package is written only after converter.Initialize
    /// has run.
    /// </summary>
    public void Finish()
    {
        int key = 0;
        EmbeddedFile2 documentPart = package.Entries.GetPart(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        foreach (DictionaryEntry entry in converter.Tracker)
        {
            FontMetrics font = ((LookupBase)entry.Value).Source;
            if (font.IsInitialized)
            {
                documentPart.Store.AddRelationship(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), (string)entry.Key, false);
            }
        }

        writer.EndDocument();
        WriteDocumentSequence();
        WriteCoreProperties();
        WriteDocumentStructure();
        converter.Initialize();
        CoreDocumentWriter.Write((DataExporterBase)package, false);
        PackageEntryWriter.WriteEntries(package, false);
    }

    /// <summary>
    /// Starts the page element, which stays open until WriteResources, and creates this page's
    /// image and drawer, both numbered by pageNumber.
    /// </summary>
    public void BeginPage(float width, float height)
    {
        int key = 13;
        writer.StartElement(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), pageNumber));
        converter.CreatePageImage(pageNumber);
        drawer = new NamedActionWriter(converter, new PageContentWriter(converter.GetCurrentImage().Content, true), true);
        drawer.Begin(pageNumber, width, height);
    }

    /// <summary>
    /// Closes the page that BeginPage opened. The block of anchor names is written only when names
    /// were queued on this page, but the page element is always closed, the drawer is ended and
    /// pageNumber moves to the next page.
    /// </summary>
    public void WriteResources()
    {
        int key = 17;
        if (pageNames != null && pageNames.Count > 0)
        {
            writer.StartElement(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            foreach (string name in pageNames)
            {
                writer.StartElement(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
                writer.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), name);
                writer.EndElement();
            }
            pageNames.Clear();
            writer.EndElement();
        }
        writer.EndElement();
        drawer.End();
        pageNumber++;
    }

    /// <summary>
    /// The run is always registered as an anchor when its text is new. It becomes an outline entry
    /// only when Source.Length is positive and the run has no prefix, and that entry's name is
    /// empty if the text was registered before.
    /// </summary>
    public void WriteRun(PositionedText run)
    {
        string name = RegisterName(run.Text, run.Location);
        if (Source.Length > 0 && !run.HasPrefix)
        {
            AddOutlineEntry(Source.Length, run.Text, name);
        }
    }

    /// <summary>
    /// Spans whose level is at or above Source.Start are skipped without using up a span index.
    /// Other spans get a generated name and are added one level deeper than their own level, so
    /// level 0 becomes 1.
    /// </summary>
    public void WriteSpan(OutlineSpan span)
    {
        int key = 4;
        if (span.Level >= Source.Start)
        {
            return;
        }
        string format = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        string text = string.Format(format, spanIndex++);
        string name = RegisterName(text, span.Location);
        AddOutlineEntry(span.Level + 1, span.Text, name);
    }

    /// <summary>
    /// Clamps the level so the outline never jumps more than one level at a time. For example, with
    /// lastOutlineLevel 0, a requested level of 3 is stored as 1; a second request for 3 is stored
    /// as 2.
    /// </summary>
    internal void AddOutlineEntry(int level, string text, string name)
    {
        if (level > lastOutlineLevel)
        {
            level = lastOutlineLevel + 1;
        }
        outlineEntries.Add(new OutlineEntry(level, text, name));
        lastOutlineLevel = level;
    }

    /// <summary>
    /// The first page's size is kept for the page box part that Finish writes later.
    /// </summary>
    public void SetSize(SizeF size)
    {
        int key = 19;
        if (pageNumber == 1)
        {
            firstPageSize = size;
        }
        string sizeKey = string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), size.Width, size.Height);
        string partName = (string)pageSizes[sizeKey];
        // A new size part is created and drawn only for an unseen size. For example, if page 1 and
        // page 2 are both 612 by 792, page 2 reuses the part name built for page 1, and only the
        // relationship from the current image is added again.
        if (partName == null)
        {
            partName = string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), pageNumber);
            pageSizes[sizeKey] = partName;
            EmbeddedFile2 part = new EmbeddedFile2(partName, LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            package.Entries.AddPart(part);
            PageBoxDrawer.DrawBox(new XmlStreamWriter(part.Content, true), size, true);
        }
        converter.GetCurrentImage().Store.AddRelationship(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), partName, false);
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Returns the generated name for new text after drawing it at the given location and queueing
    /// it for the current page. Repeated text returns an empty string and draws nothing.
    /// </summary>
    private string RegisterName(string text, PointF location)
    {
        if (!usedNames.Contains(text))
        {
            string name = converter.GenerateUniqueName(text);
            drawer.WriteName(name, location);
            pageNames.Add(name);
            usedNames.Add(text);
            return name;
        }
        return "";
    }

    /// <summary>
    /// Called once from CreateDocument; the new part is linked from the owner part by its FilePath.
    /// </summary>
    private void WriteBasicBoxPart(EmbeddedFile2 owner)
    {
        int key = 14;
        EmbeddedFile2 part = new EmbeddedFile2(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        package.Entries.AddPart(part);
        PageBoxDrawer.DrawBasic(new XmlStreamWriter(part.Content, true));
        owner.Store.AddRelationship(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), part.FilePath, false);
    }

    /// <summary>
    /// Depends on SetSize having stored the first page's size; if SetSize was never called on page
    /// 1, firstPageSize is still SizeF.Empty.
    /// </summary>
    private void WritePageBoxPart(EmbeddedFile2 owner)
    {
        int key = 15;
        EmbeddedFile2 part = new EmbeddedFile2(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        package.Entries.AddPart(part);
        PageBoxDrawer.DrawBox(new XmlStreamWriter(part.Content, true), firstPageSize, false);
        owner.Store.AddRelationship(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), part.FilePath, false);
    }

    /// <summary>
    /// The writer opened here is the one BeginPage and WriteResources write page elements into, so
    /// it must exist before any page begins.
    /// </summary>
    private void CreateDocument()
    {
        int key = 3;
        EmbeddedFile2 part = new EmbeddedFile2(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        package.Entries.AddPart(part);
        writer = new XmlStreamWriter(part.Content, false);
        writer.StartDocument(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        WriteBasicBoxPart(part);
    }

    /// <summary>
    /// Writes a one-element sequence part, links it from the package root and then attaches the
    /// page box part to it.
    /// </summary>
    private void WriteDocumentSequence()
    {
        int key = 18;
        EmbeddedFile2 part = new EmbeddedFile2(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        package.Entries.AddPart(part);
        XmlStreamWriter sequenceWriter = new XmlStreamWriter(part.Content, false);
        sequenceWriter.StartDocument(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        sequenceWriter.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        sequenceWriter.StartElement(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        sequenceWriter.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        sequenceWriter.EndElement();
        sequenceWriter.EndDocument();
        package.Root.AddRelationship(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key), false);
        WritePageBoxPart(part);
    }

    /// <summary>
    /// Passes every DocumentProperties field to MetadataWriter as it stands and links the part from
    /// the package root.
    /// </summary>
    private void WriteCoreProperties()
    {
        int key = 9;
        EmbeddedFile2 part = new EmbeddedFile2(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        package.Entries.AddPart(part);
        XmlStreamWriter propertiesWriter = new XmlStreamWriter(part.Content, false);
        DocumentProperties info = converter.Resources;
        MetadataWriter.WriteMetadata(propertiesWriter, info.Author, info.Keywords, info.Comments, info.Category, info.Manager, info.Company, info.Template, info.Created, info.Modified, info.Printed, info.Revision);
        package.Root.AddRelationship(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key), false);
    }

    /// <summary>
    /// With no outline entries, no structure part or relationship is written. Otherwise each entry
    /// becomes one element carrying its Index, its Label and its Value passed through a format
    /// string, and the part is then linked from an existing part fetched by name.
    /// </summary>
    private void WriteDocumentStructure()
    {
        int key = 15;
        if (outlineEntries.Count <= 0)
        {
            return;
        }
        EmbeddedFile2 part = new EmbeddedFile2(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        package.Entries.AddPart(part);
        XmlStreamWriter structureWriter = new XmlStreamWriter(part.Content, false);
        structureWriter.StartDocument(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        structureWriter.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        structureWriter.StartElement(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        structureWriter.StartElement(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        structureWriter.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        foreach (OutlineEntry entry in outlineEntries)
        {
            structureWriter.StartElement(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            int level = entry.Index;
            structureWriter.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), level.ToString());
            structureWriter.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), entry.Label);
            structureWriter.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), entry.Value));
            structureWriter.EndElement();
        }
        structureWriter.EndElement();
        structureWriter.EndElement();
        structureWriter.EndDocument();
        EmbeddedFile2 documentPart = package.Entries.GetPart(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        documentPart.Store.AddRelationship(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), LanvoDex.Actions.PdfNamedAction.DecryptString("", key), false);
    }

    #endregion

}
