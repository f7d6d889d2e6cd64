/*
 * Builds a package document page by page. The constructor opens a document-level writer over a new
 * package entry. InitializePages starts each page's content stream and opens one nested level in
 * that writer. While a page is open, WriteNode and WriteElement register named targets and
 * optional hierarchy entries, and WriteResourceNames then flushes the page's queued names, ends
 * the page and advances the page counter. WriteDocument finishes the shared writer and adds
 * sequence, core-property and, when entries exist, structure parts, so it belongs after the last
 * page.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;

internal class XpsDocumentWriter
{
    /// <summary>
    /// Raw target strings already registered, checked by AddNamedTarget so each target is written
    /// once per document, not once per page.
    /// </summary>
    private readonly ArrayList _registeredTargets;
    /// <summary>
    /// Hierarchy entries collected by AddPageEntry; they are written only by WriteDocumentStructure
    /// at the end.
    /// </summary>
    private readonly ArrayList _pageEntries;
    /// <summary>
    /// Unique names written on the current page; WriteResourceNames flushes and clears them.
    /// </summary>
    private readonly ArrayList _pendingTargetNames;
    /// <summary>
    /// Maps a key built from width and height to the entry name created for that size, so pages
    /// with a repeated size share one entry.
    /// </summary>
    private readonly Hashtable _pageSizeNames;
    private readonly ResourceCatalog _catalog;
    private readonly DocumentPackage _package;
    /// <summary>
    /// Level of the last added entry, starting at 0; it bounds how deep the next entry may go.
    /// </summary>
    private int _lastEntryLevel;
    /// <summary>
    /// Set by ApplyPageSize on page 1 only; it stays SizeF.Empty if no size is applied there, and
    /// AttachPageTicket reads it.
    /// </summary>
    private SizeF _pageSize;
    /// <summary>
    /// Opened in BeginDocument and kept open across pages: InitializePages and WriteResourceNames
    /// write into it, and WriteDocument finishes it.
    /// </summary>
    private PdfInfoDictionary _documentWriter;
    /// <summary>
    /// Incremented once per accepted WriteElement call to give each element target a distinct
    /// string.
    /// </summary>
    private int _targetCounter;
    /// <summary>
    /// One-based, and advanced only by WriteResourceNames.
    /// </summary>
    private int _pageNumber;
    /// <summary>
    /// Null until the first InitializePages, then replaced for each page.
    /// </summary>
    private ContentStreamWriter _contentWriter;

    public XpsDocumentWriter(DocumentPackage package, DocumentSource source)
    {
        this._registeredTargets = new ArrayList();
        this._pageEntries = new ArrayList();
        this._pendingTargetNames = new ArrayList();
        this._pageSizeNames = new Hashtable();
        this._pageSize = SizeF.Empty;
        this._pageNumber = 1;
        this._package = package;
        // The catalog must exist before ApplyDocumentSettings, which stores the source inside it.
        this._catalog = new ResourceCatalog(this._package, source.__ne7f6c011776e8db7cd330b54());
        this.ApplyDocumentSettings(source);
        // Runs last because it opens _documentWriter, which every page method writes to.
        this.BeginDocument();
    }

    /// <summary>
    /// These paired accessor methods expose the current page's content writer and the catalog's
    /// options and source.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ContentStreamWriter Pages()
    {
        return this._contentWriter;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public DocumentProperties PageSettings()
    {
        return this._catalog.Options();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyPageSettings(DocumentProperties properties)
    {
        this._catalog.SetOptions(properties);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public DocumentSource DocumentSettings()
    {
        return this._catalog.ResourceDictionary;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyDocumentSettings(DocumentSource source)
    {
        this._catalog.ResourceDictionary = source;
    }

    public void WriteDocument()
    {
        // This entry must already be in the package; it gains one relationship key for each cached
        // descriptor whose source reports ufb().
        Attachment target = this._package.GetEntries()[PdfNamedAction.b("MiO+oz2w4PL_it9Lg1CdvPlpq_qmHv3n_8W25NQsvcznY5z1VKTHrSvnkD-7Xehaf-vLav3v2CbwY7SeZh7Wuw==", 10)];
        foreach (DictionaryEntry entry in this._catalog.DescriptorCache())
        {
            Document4 document = ((ValueProvider) entry.Value).Source();
            if (document.ufb())
            {
                target.alux().Add(PdfNamedAction.b("MiO+oz2w4PL_it9Lg1CdvPlpq_qmHv3n_8W25NQsvcznY5z1VKTHrSvnkD-7Xehaf-vLav3v2CbwY7SeZh7Wuw==", 10), (string) entry.Key, false);
            }
        }
        // Closes the writer opened in BeginDocument, after every page has ended its nested level,
        // and before the remaining parts are added.
        this._documentWriter.ahki();
        this.WriteDocumentSequence();
        this.WriteCoreProperties();
        this.WriteDocumentStructure();
        // The reset comes after WriteCoreProperties, which still reads the catalog options.
        this._catalog.Reset();
        DocumentWriterHelper.akjr(this._package, false);
        PackageHelper.laz(this._package, false);
    }

    public void InitializePages(float width, float height)
    {
        // Matched by the final ahkk in WriteResourceNames, so each page opens exactly one nested
        // level and every InitializePages needs a WriteResourceNames before the next page.
        this._documentWriter.ahkj(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 8));
        this._documentWriter.ahkq(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 8), string.Format(PdfNamedAction.b("vZgO_5vk", 8), this._pageNumber));
        this._catalog.AddPage(this._pageNumber);
        // The content writer is built over CurrentStream() right after AddPage, so it targets the
        // stream that is current once this page is added.
        this._contentWriter = new ContentStreamWriter(this._catalog, new ContentStream2(this._catalog.CurrentStream().aluv(), true), true);
        this._contentWriter.WriteMatrixCommand(this._pageNumber, width, height);
    }

    public void WriteResourceNames()
    {
        // The wrapping group is written only when this page queued names; a page without targets
        // closes just its own level.
        if ((this._pendingTargetNames != null) && (this._pendingTargetNames.Count > 0))
        {
            this._documentWriter.ahkj(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 8));
            foreach (string str in this._pendingTargetNames)
            {
                this._documentWriter.ahkj(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 8));
                this._documentWriter.ahkq(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 8), str);
                this._documentWriter.ahkk();
            }
            // Clearing keeps this page's names from being written again on the next page.
            this._pendingTargetNames.Clear();
            this._documentWriter.ahkk();
        }
        // Closes the level opened by InitializePages for this page.
        this._documentWriter.ahkk();
        this._contentWriter.EndPage();
        this._pageNumber++;
    }

    public void WriteNode(ScriptAction action)
    {
        // AddNamedTarget returns "" when this script string was already registered, so a repeated
        // action can still add an entry, but with an empty target.
        string str = this.AddNamedTarget(action.Script(), action.Origin);
        // sfi() serves as the entry level; a value of zero or less, or a script action, adds no
        // entry.
        if ((this.DocumentSettings().sfi() > 0) && !action.IsScript())
        {
            this.AddPageEntry(this.DocumentSettings().sfi(), action.Script(), str);
        }
    }

    public void WriteElement(ElementNode element)
    {
        // Only elements whose ajsd() is below sfg() are kept; with sfg() at 3, values 0, 1 and 2
        // pass and become entry levels 1, 2 and 3.
        if (element.ajsd() < this.DocumentSettings().sfg())
        {
            // The counter advances only for accepted elements, so their target strings stay
            // distinct even when ajsb() positions or titles repeat.
            string str = this.AddNamedTarget(string.Format(PdfNamedAction.b("8YCIS9kV2R9IMFPzqWlueWj34wTtWVqXmYdkfNxu8jRxbYu1ZWlpct3t95zib6UhT1qHSZpD5FM_HImTorxYr3rY0R7uA6AW", 4), this._targetCounter++), element.ajsb());
            this.AddPageEntry(element.ajsd() + 1, element.ajsc(), str);
        }
    }
    internal void AddPageEntry(int level, string title, string target)
    {
        // The level may rise by at most one per entry: after level 1, a request for 4 becomes 2,
        // while equal or lower levels pass unchanged. Since _lastEntryLevel starts at 0, the first
        // entry is level 1 at most.
        if (level > this._lastEntryLevel)
        {
            level = this._lastEntryLevel + 1;
        }
        PageEntry3 item = new PageEntry3(level, title, target);
        this._pageEntries.Add(item);
        this._lastEntryLevel = level;
    }

    private string AddNamedTarget(string target, PointF location)
    {
        // This is a linear Contains on the raw string; a duplicate writes nothing and returns "".
        if (!this._registeredTargets.Contains(target))
        {
            string str = this._catalog.MakeUniqueName(target);
            // Needs _contentWriter from InitializePages, so targets can only be added while a page
            // is open.
            this._contentWriter.WriteTextAt(str, location);
            // Queued here and written into the document writer when WriteResourceNames ends the
            // page.
            this._pendingTargetNames.Add(str);
            this._registeredTargets.Add(target);
            return str;
        }
        return "";
    }

    public void ApplyPageSize(SizeF size)
    {
        // Only page 1's size is kept, for the page ticket that WriteDocument writes.
        if (1 == this._pageNumber)
        {
            this._pageSize = size;
        }
        string key = string.Format(PdfNamedAction.b("vZgO_5vkc-7i3zlAHz0GUw==", 14), size.Width, size.Height);
        string name = (string) this._pageSizeNames[key];
        // Example: page 1 at 612x792 creates a name from page number 1; page 2 at the same size
        // hits the cache and reuses it; page 3 at a new size creates a name from 3.
        if (name == null)
        {
            name = string.Format(PdfNamedAction.b("vZgO_5vkc-7i3zlAHz0GUw==", 14), this._pageNumber);
            this._pageSizeNames[key] = name;
            Attachment resource = new Attachment(name, PdfNamedAction.b("88zLhUOAzNvmnA==", 14));
            this._package.GetEntries().Add(resource);
            PageSizeWriter2.agmx(new PdfInfoDictionary(resource.aluv(), true), size, true);
        }
        // Every call links the current stream to the name, whether it is new or cached.
        this._catalog.CurrentStream().alux().Add(PdfNamedAction.b("MiO+oz2w4PL_it9Lg1CdvPlpq_qmHv3n_8W25NQsvcznY5z1VKTHrSvnkD-7Xehaf-vLav3v2CbwY7SeZh7Wuw==", 14), name, false);
    }

    private void AttachDocumentTicket(Attachment owner)
    {
        Attachment resource = new Attachment(PdfNamedAction.b("oWUS1dfocP_WKP_YCSDBAyR1iXDh9YKWKLl9t_VYmyI=", 16), PdfNamedAction.b("oWUS1dfocP_WKP_YCSDBAyR1iXDh9YKWKLl9t_VYmyI=", 16));
        this._package.GetEntries().Add(resource);
        PageSizeWriter2.agmy(new PdfInfoDictionary(resource.aluv(), true));
        // The ticket is linked from the owner by the new entry's alus() value.
        owner.alux().Add(PdfNamedAction.b("oWUS1dfocP_WKP_YCSDBAyR1iXDh9YKWKLl9t_VYmyI=", 16), resource.alus(), false);
    }

    private void AttachPageTicket(Attachment owner)
    {
        Attachment resource = new Attachment(PdfNamedAction.b("YA2ni8cC0pkCKTnC20lB9g==", 0), PdfNamedAction.b("YA2ni8cC0pkCKTnC20lB9g==", 0));
        this._package.GetEntries().Add(resource);
        // Reads _pageSize, so a size must be applied on page 1 before WriteDocument for this
        // ticket to carry a real size.
        PageSizeWriter2.agmx(new PdfInfoDictionary(resource.aluv(), true), this._pageSize, false);
        owner.alux().Add(PdfNamedAction.b("YA2ni8cC0pkCKTnC20lB9g==", 0), resource.alus(), false);
    }

    private void BeginDocument()
    {
        Attachment resource = new Attachment(PdfNamedAction.b("Xj6l8LghnnwH9dUlYrob2LOLTAAl6cXE2Ak7EbMYBB8=", 13), PdfNamedAction.b("Xj6l8LghnnwH9dUlYrob2LOLTAAl6cXE2Ak7EbMYBB8=", 13));
        this._package.GetEntries().Add(resource);
        this._documentWriter = new PdfInfoDictionary(resource.aluv(), false);
        this._documentWriter.ahkh(PdfNamedAction.b("yeHhlpvD1dIDcZ3njdEeSyJd1DJUJA0XUKhIa0tD62E=", 13));
        this._documentWriter.ahkq(PdfNamedAction.b("yeHhlpvD1dIDcZ3njdEeSyJd1DJUJA0XUKhIa0tD62E=", 13), PdfNamedAction.b("Uz1kD_Cl8uPeoep9hJovdD_NXJTmVgEiIEKGj6gZ4OQ=", 13));
        this.AttachDocumentTicket(resource);
    }

    private void WriteDocumentSequence()
    {
        // Written once, from WriteDocument; it holds one nested level, is registered in the root
        // dictionary and receives the page ticket.
        Attachment resource = new Attachment(PdfNamedAction.b("FLkt0vRVwC4wsrlkEUzRpcSpMyzFW9saGwVACGvbVl4=", 14), PdfNamedAction.b("FLkt0vRVwC4wsrlkEUzRpcSpMyzFW9saGwVACGvbVl4=", 14));
        this._package.GetEntries().Add(resource);
        PdfInfoDictionary @imposingFormXObject = new PdfInfoDictionary(resource.aluv(), false);
        @imposingFormXObject.ahkh(PdfNamedAction.b("qhGrajG0HU9_OsfsYYFHHRGSPp9rhJazr_9gTjYAGhg=", 14));
        @imposingFormXObject.ahkq(PdfNamedAction.b("qhGrajG0HU9_OsfsYYFHHRGSPp9rhJazr_9gTjYAGhg=", 14), PdfNamedAction.b("zdvetEX-1Wp7ls981h0BEstRspQ3yJbrkk_urMXcmDM=", 14));
        @imposingFormXObject.ahkj(PdfNamedAction.b("I5571u_yxXJ-_C6aaklimRKaGsXxdaJUZjdl1MJ-ob0=", 14));
        @imposingFormXObject.ahkq(PdfNamedAction.b("I5571u_yxXJ-_C6aaklimRKaGsXxdaJUZjdl1MJ-ob0=", 14), PdfNamedAction.b("7hMUEwePRzI2v5fhye3wo8nv5zOutizol-qGY8zPn2Q=", 14));
        @imposingFormXObject.ahkk();
        @imposingFormXObject.ahki();
        this._package.GetRootDictionary().Add(PdfNamedAction.b("FLkt0vRVwC4wsrlkEUzRpcSpMyzFW9saGwVACGvbVl4=", 14), PdfNamedAction.b("FLkt0vRVwC4wsrlkEUzRpcSpMyzFW9saGwVACGvbVl4=", 14), false);
        this.AttachPageTicket(resource);
    }

    private void WriteCoreProperties()
    {
        Attachment resource = new Attachment(PdfNamedAction.b("x_bjThnzTj231fKqa8WN3PzJCRhbAaunVBRWPqSLUKg=", 17), PdfNamedAction.b("x_bjThnzTj231fKqa8WN3PzJCRhbAaunVBRWPqSLUKg=", 17));
        this._package.GetEntries().Add(resource);
        PdfInfoDictionary stampFormXObject = new PdfInfoDictionary(resource.aluv(), false);
        // All metadata comes from the catalog options as they stand when WriteDocument runs, so
        // ApplyPageSettings calls made after the pages still take effect.
        DocumentInfoWriter.WriteInfo(stampFormXObject, this._catalog.Options().GetAuthor(), this._catalog.Options().GetKeywords(), this._catalog.Options().GetCreator(), this._catalog.Options().GetProducer(), this._catalog.Options().GetCreationTool(), this._catalog.Options().GetLanguage(), this._catalog.Options().GetFormat(), this._catalog.Options().GetModifiedDate(), this._catalog.Options().GetCreatedDate(), this._catalog.Options().GetReleaseDate(), this._catalog.Options().GetComments());
        this._package.GetRootDictionary().Add(PdfNamedAction.b("x_bjThnzTj231fKqa8WN3PzJCRhbAaunVBRWPqSLUKg=", 17), PdfNamedAction.b("x_bjThnzTj231fKqa8WN3PzJCRhbAaunVBRWPqSLUKg=", 17), false);
    }

    private void WriteDocumentStructure()
    {
        // With no entries, neither the structure part nor its link is added.
        if (this._pageEntries.Count > 0)
        {
            Attachment resource = new Attachment(PdfNamedAction.b("Sr-3aTEbNOHpwNO6OxFboDkBAu5BBj2JtN-gyzA-8VI=", 7), PdfNamedAction.b("Sr-3aTEbNOHpwNO6OxFboDkBAu5BBj2JtN-gyzA-8VI=", 7));
            this._package.GetEntries().Add(resource);
            PdfInfoDictionary @imposingFormXObject = new PdfInfoDictionary(resource.aluv(), false);
            @imposingFormXObject.ahkh(PdfNamedAction.b("O70BhJyTelKfTEXx2AFiRdZuOxzKHgsPPZlY5oqHN7Q=", 7));
            @imposingFormXObject.ahkq(PdfNamedAction.b("O70BhJyTelKfTEXx2AFiRdZuOxzKHgsPPZlY5oqHN7Q=", 7), PdfNamedAction.b("sDDoac4WucSLHh87zWlhj8fsyn0ewj8ZARFQi1frS0c=", 7));
            @imposingFormXObject.ahkj(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 7));
            @imposingFormXObject.ahkj(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 7));
            @imposingFormXObject.ahkq(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 7), PdfNamedAction.b("wGBTrUZ0MZeiRCJvk86LOT-8Ev29hC_xHJGaWDeG-v4=", 7));
            // Each entry becomes one nested level holding its three values: the first converted
            // with ToString and the third passed through a format string.
            foreach (PageEntry3 item in this._pageEntries)
            {
                @imposingFormXObject.ahkj(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 7));
                @imposingFormXObject.ahkq(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 7), item.alaz().ToString());
                @imposingFormXObject.ahkq(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 7), item.alba());
                @imposingFormXObject.ahkq(PdfNamedAction.b("U2glt_Gh15sXQ_9pBOMqhjXlVGrOCyrYe", 7), string.Format(PdfNamedAction.b("gIs_23FIjZ_zpQCR-_rwZA==", 7), item.albb()));
                @imposingFormXObject.ahkk();
            }
            // These two closes balance the two opens before the loop.
            @imposingFormXObject.ahkk();
            @imposingFormXObject.ahkk();
            @imposingFormXObject.ahki();
            // The structure part is linked from an existing package entry looked up by key, not
            // from the root dictionary.
            Attachment sequenceResource = this._package.GetEntries()[PdfNamedAction.b("yeHhlpvD1dIDcZ3njdEeSyJd1DJUJA0XUKhIa0tD62E=", 7)];
            sequenceResource.alux().Add(PdfNamedAction.b("yeHhlpvD1dIDcZ3njdEeSyJd1DJUJA0XUKhIa0tD62E=", 7), PdfNamedAction.b("yeHhlpvD1dIDcZ3njdEeSyJd1DJUJA0XUKhIa0tD62E=", 7), false);
        }
    }
}
