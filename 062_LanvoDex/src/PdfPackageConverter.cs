/// <summary>
/// Converts a PDF document into a package document and saves it to the given stream, along one of
/// three paths. Convert sends documents with RenderPagesFirst to ConvertPreRendered, documents over
/// the page threshold to ConvertLargeDocument, and the rest to ConvertSmallDocument. Each path
/// builds package properties from the document information and fills the source's font cache by
/// preparing or rendering every page. It then replaces each cached face's data with
/// FontSubsetWriter output and commits the cache before any page is built. The large and
/// pre-rendered paths turn per-page metafiles into vector nodes, while the small path takes page
/// nodes straight from the source; all three finish the writer and save its package.
/// </summary>
internal class PdfPackageConverter {
    /// <summary>
    /// Documents with 61 or more pages take the large path, while a document of exactly 60 pages
    /// stays on the small path.
    /// </summary>
    private const int LargeDocumentPageCount = 60;

    private LanvoDex.PdfDocumentBase document;

    internal int ImageQuality {
        set {
            imageQuality = value;
        }
    }

    /// <summary>
    /// Holds 80 until a value is assigned through ImageQuality.
    /// </summary>
    private int imageQuality = 80;

    public PdfPackageConverter() {
    }

    public void Convert(LanvoDex.PdfDocumentBase source, System.IO.Stream stream) {
        // This flag is checked before the page count, so it overrides the size split, and the
        // document field is left unassigned on this path.
        if (source.RenderPagesFirst) {
            ConvertPreRendered(source, stream);
            return;
        }

        document = source;
        if (source.Pages.Count > LargeDocumentPageCount) {
            ConvertLargeDocument(source, stream);
            return;
        }

        ConvertSmallDocument(source, stream);
    }

    private PackageDocumentWriter CreateWriter(PackageProperties properties) {
        return new PackageDocumentWriter(properties, new ConfiguredRange());
    }

    /// <summary>
    /// Keywords feeds both Category and Keywords, and Creator goes into Comments. An exception
    /// while copying is swallowed, so the fields set before the failure keep their values and the
    /// rest stay at their defaults.
    /// </summary>
    private PackageProperties CreateProperties(LanvoDex.PdfDocumentInformation information) {
        PackageProperties properties = new PackageProperties();
        try {
            properties.Author = information.Author;
            properties.Created = information.CreationDate;
            properties.Comments = information.Creator;
            properties.Category = information.Keywords;
            properties.Keywords = information.Keywords;
            properties.Subject = information.Subject;
            properties.Title = information.Title;
        } catch {
        }

        return properties;
    }

    private void ConvertLargeDocument(LanvoDex.PdfDocumentBase source, System.IO.Stream stream) {
        int count = source.Pages.Count;
        PackageProperties properties = CreateProperties(source.DocumentInformation);
        PackageDocumentWriter writer = CreateWriter(properties);
        System.Collections.Generic.List<System.IO.Stream> list = new System.Collections.Generic.List<System.IO.Stream>();
        FontCache fontCache = source.DocumentFontCache;
        // The cache is reset before the pages are prepared, so the prepare loop rebuilds the
        // cache's content from its default state.
        fontCache.ResetToDefaults();
        for (int i = 0; i < count; i++) {
            source.PreparePage(i);
        }

        // Aliases whose entry has no value are skipped. Each face that remains is written by
        // FontSubsetWriter into a memory stream, and the bytes replace the entry's data.
        foreach (string value in fontCache.AliasNames().Values) {
            if (fontCache.GetEntryValue(value) == null) {
                continue;
            }

            CachedFontFace face = (CachedFontFace)fontCache.GetEntryValue(value);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            try {
                FontSubsetWriter fontWriter = FontSubsetWriter.Create(face, memoryStream);
                fontWriter.Parse();
                fontCache.SetEntryData(value, memoryStream.ToArray(), true);
            } finally {
                if (memoryStream != null) {
                    ((System.IDisposable)memoryStream).Dispose();
                }
            }
        }

        // Commit runs after all subset data is stored and before any page is read, because each
        // MetafileReader below is handed this same cache.
        fontCache.CommitEntries();
        LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor();
        int num = 0;
        // Each page is rendered to its metafile just before it is converted, so only one page's
        // metafile is held at a time, unlike the pre-rendered path. The stream is rewound so the
        // reader starts at its beginning.
        for (int j = 0; j < count; j++) {
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            source.RenderPageToMetafile(memoryStream, j);
            memoryStream.Position = 0L;
            // The page size is the render page's pixel bounds converted to points. num advances
            // with j, so it always indexes the same page being rendered.
            float width = pdfUnitConvertor.ConvertFromPixels(source.Pages[num].RenderPage.GetBounds().Width, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float height = pdfUnitConvertor.ConvertFromPixels(source.Pages[num].RenderPage.GetBounds().Height, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            System.Drawing.SizeF sizeF = new System.Drawing.SizeF(width, height);
            MetafileReader reader = new MetafileReader(memoryStream);
            reader.SetFontCache(source.DocumentFontCache);
            RenderOptions options = new RenderOptions();
            options.SetVectorOutput(true);
            MetadorraRener converter = new MetadorraRener(reader, options);
            // The metafile is converted with vector output enabled. The converter is disposed at
            // once, and its node is placed on a fixed page of the same size.
            DocumentNode node = converter.Convert(sizeF, false);
            converter.Dispose();
            FixedPageNode page = new FixedPageNode(sizeF.Width, sizeF.Height);
            page.Add3(node);
            writer.AddPage(page);
            num++;
        }

        // The writer must be finished before its package is saved. Only this path disposes the
        // font cache and the shared GlyphNameTable instance afterwards.
        writer.Finish();
        writer.GetPackage().Save(stream);
        list.Clear();
        fontCache.Dispose();
        GlyphNameTable.Instance().Dispose();
    }

    private void ConvertPreRendered(LanvoDex.PdfDocumentBase source, System.IO.Stream stream) {
        int count = source.Pages.Count;
        PackageProperties properties = CreateProperties(source.DocumentInformation);
        PackageDocumentWriter writer = CreateWriter(properties);
        System.Collections.Generic.List<System.IO.Stream> list = new System.Collections.Generic.List<System.IO.Stream>();
        FontCache fontCache = source.DocumentFontCache;
        fontCache.ResetToDefaults();
        // Every page is rendered to a metafile before any fonts are subset. Here the rendering,
        // rather than PreparePage, is what fills the cache, and the streams wait in the list for
        // the conversion loop.
        for (int i = 0; i < count; i++) {
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            source.RenderPageToMetafile(memoryStream, i);
            memoryStream.Position = 0L;
            list.Add(memoryStream);
        }

        foreach (string value in fontCache.AliasNames().Values) {
            if (fontCache.GetEntryValue(value) == null) {
                continue;
            }

            CachedFontFace face = (CachedFontFace)fontCache.GetEntryValue(value);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            FontSubsetWriter fontWriter = FontSubsetWriter.Create(face, memoryStream);
            fontWriter.Parse();
            // The stream is closed before ToArray, which MemoryStream still permits after closing.
            memoryStream.Close();
            fontCache.SetEntryData(value, memoryStream.ToArray(), true);
            memoryStream.Dispose();
        }

        fontCache.CommitEntries();
        LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor();
        int num = 0;
        // The loop follows the stored metafiles in page order, so list[j] and source.Pages[num]
        // refer to the same page.
        for (int j = 0; j < list.Count; j++) {
            float width = pdfUnitConvertor.ConvertFromPixels(source.Pages[num].RenderPage.GetBounds().Width, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float height = pdfUnitConvertor.ConvertFromPixels(source.Pages[num].RenderPage.GetBounds().Height, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            System.Drawing.SizeF sizeF = new System.Drawing.SizeF(width, height);
            MetafileReader reader = new MetafileReader(list[j]);
            reader.SetFontCache(source.DocumentFontCache);
            RenderOptions options = new RenderOptions();
            options.SetVectorOutput(true);
            MetadorraRener converter = new MetadorraRener(reader, options);
            DocumentNode node = converter.Convert(sizeF, false);
            converter.Dispose();
            FixedPageNode page = new FixedPageNode(sizeF.Width, sizeF.Height);
            page.Add3(node);
            writer.AddPage(page);
            num++;
        }

        writer.Finish();
        writer.GetPackage().Save(stream);
        list.Clear();
    }

    private void ConvertSmallDocument(LanvoDex.PdfDocumentBase source, System.IO.Stream stream) {
        int num = source.Pages.Count;
        PackageProperties properties = CreateProperties(source.DocumentInformation);
        PackageDocumentWriter writer = CreateWriter(properties);
        System.Collections.Generic.List<FixedPageNode> list = new System.Collections.Generic.List<FixedPageNode>();
        // Fonts are subset and committed before any page node is created.
        PrepareFonts(source, num);
        for (int i = 0; i < num; i++) {
            list.Add(source.CreatePageNode(i));
        }

        // The writer is switched to prebuilt pages before any page is added, since these nodes
        // come directly from CreatePageNode.
        writer.SetPrebuiltPages(true);
        for (int j = 0; j < list.Count; j++) {
            writer.AddPage(list[j]);
        }

        writer.Finish();
        writer.GetPackage().Save(stream);
        list.Clear();
    }

    /// <summary>
    /// Runs the same reset, prepare, subset and commit sequence that ConvertLargeDocument performs
    /// inline, using try/finally so each memory stream is disposed even if subsetting throws.
    /// </summary>
    private void PrepareFonts(LanvoDex.PdfDocumentBase source, int pageCount) {
        FontCache fontCache = source.DocumentFontCache;
        fontCache.ResetToDefaults();
        for (int num = 0; num < pageCount; num++) {
            source.PreparePage(num);
        }

        foreach (string value in fontCache.AliasNames().Values) {
            if (fontCache.GetEntryValue(value) == null) {
                continue;
            }

            CachedFontFace face = (CachedFontFace)fontCache.GetEntryValue(value);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            try {
                FontSubsetWriter fontWriter = FontSubsetWriter.Create(face, memoryStream);
                fontWriter.Parse();
                memoryStream.Close();
                fontCache.SetEntryData(value, memoryStream.ToArray(), true);
            } finally {
                if (memoryStream != null) {
                    ((System.IDisposable)memoryStream).Dispose();
                }
            }
        }

        fontCache.CommitEntries();
    }
}
