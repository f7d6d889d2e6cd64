internal partial class PdfPageExporter {
    /// <summary>
    /// Exports pages startPage through endPage, both inclusive and zero-based, either as one
    /// archive at fileName or as separate files. Fonts are prepared for every page of the document
    /// before conversion, whatever the range.
    /// </summary>
    public static void ExportPages(LanvoDex.PdfDocumentBase document, string fileName, bool zip, int startPage, int endPage) {
        int pageCount = document.Pages.Count;
        PrepareFonts(document, pageCount);
        SaveExports(BuildExports(document, fileName, zip, startPage, endPage), fileName, zip);
    }

    /// <summary>
    /// Snapshots each page of the inclusive range in order, then converts them with writeToFile
    /// true, the document's warning flag and its SVG pixel size.
    /// </summary>
    private static System.Collections.Generic.Queue<PdfPageExporter.ExportedFile> BuildExports(LanvoDex.PdfDocumentBase document, string fileName, bool zip, int startPage, int endPage) {
        System.Collections.Generic.Queue<PageSnapshot> pages = new System.Collections.Generic.Queue<PageSnapshot>();
        for (int index = startPage; index <= endPage; index++) {
            pages.Enqueue(document.cuz(index));
        }
        return ConvertPages(pages, fileName, zip, true, document.WriteWarning, document.ConvertOptions.SvgWidthPixel, document.ConvertOptions.SvgHeightPixel);
    }

    /// <summary>
    /// Returns each converted page's UTF-8 bytes instead of saving them. zip is forced to false, so
    /// the pages keep fileName's own extension. Pages that ConvertPages writes straight to disk are
    /// not in the list: that happens when writeToFile is true and fileName has a directory.
    /// </summary>
    internal static System.Collections.Generic.List<byte[]> ExportPageBytesInRange(LanvoDex.PdfDocumentBase document, string fileName, bool writeToFile, int startPage, int endPage) {
        int pageCount = document.Pages.Count;
        System.Collections.Generic.Queue<PageSnapshot> pages = new System.Collections.Generic.Queue<PageSnapshot>();
        PrepareFonts(document, pageCount);
        for (int index = startPage; index <= endPage; index++) {
            pages.Enqueue(document.cuz(index));
        }
        System.Collections.Generic.Queue<PdfPageExporter.ExportedFile> exports = ConvertPages(pages, fileName, false, writeToFile, document.WriteWarning, document.ConvertOptions.SvgWidthPixel, document.ConvertOptions.SvgHeightPixel);
        System.Collections.Generic.List<byte[]> result = new System.Collections.Generic.List<byte[]>();
        foreach (PdfPageExporter.ExportedFile export in exports) {
            result.Add(export.data);
        }
        return result;
    }

    /// <summary>
    /// Covers pages 0 to Count - 1. For an empty document the range is 0 to -1, so no page is
    /// converted, though fonts are still prepared.
    /// </summary>
    public static System.Collections.Generic.List<byte[]> ExportPageBytes(LanvoDex.PdfDocumentBase document, string fileName, bool writeToFile) {
        return ExportPageBytesInRange(document, fileName, writeToFile, 0, document.Pages.Count - 1);
    }

    /// <summary>
    /// Replaces fileName with an archive holding one entry per queued export, named by the file
    /// part of its path, and empties the queue. The final parameterless aejx call runs before the
    /// stream is disposed.
    /// </summary>
    private static void WriteArchive(System.Collections.Generic.Queue<PdfPageExporter.ExportedFile> exports, string fileName) {
        System.IO.File.Delete(fileName);
        System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
        try {
            spr2573 archive = new spr2573(stream);
            while (exports.Count > 0) {
                PdfPageExporter.ExportedFile export = exports.Dequeue();
                archive.aejx(System.IO.Path.GetFileName(export.fileName), export.data);
            }
            archive.aejx();
        } finally {
            if (null != stream) {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Empties the queue, writing each export's bytes to its own path and overwriting any file
    /// already there.
    /// </summary>
    private static void WriteFiles(System.Collections.Generic.Queue<PdfPageExporter.ExportedFile> exports) {
        while (exports.Count > 0) {
            PdfPageExporter.ExportedFile export = exports.Dequeue();
            System.IO.File.WriteAllBytes(export.fileName, export.data);
        }
    }

    /// <summary>
    /// With zip, everything goes into one archive at fileName; otherwise each export goes to its
    /// own path. Either way the queue is emptied.
    /// </summary>
    protected static void SaveExports(System.Collections.Generic.Queue<PdfPageExporter.ExportedFile> exports, string fileName, bool zip) {
        if (zip) {
            WriteArchive(exports, fileName);
            return;
        }
        WriteFiles(exports);
    }

    /// <summary>
    /// Converts the queued pages in order into text and encodes it as UTF-8. Each result is either
    /// written to disk at once or queued together with its path.
    /// </summary>
    private static System.Collections.Generic.Queue<PdfPageExporter.ExportedFile> ConvertPages(System.Collections.Generic.Queue<PageSnapshot> pages, string fileName, bool zip, bool writeToFile, bool writeWarning, float width, float height) {
        System.Collections.Generic.Queue<PdfPageExporter.ExportedFile> exports = new System.Collections.Generic.Queue<PdfPageExporter.ExportedFile>();
        string extension;
        // In zip mode the extension comes from spr2538.sol rather than from fileName.
        if (zip) {
            extension = spr2538.sol("");
        } else {
            extension = System.IO.Path.GetExtension(fileName);
        }
        string directory = System.IO.Path.GetDirectoryName(fileName);
        // The suffix from spr2538.sol is added only when fileName has a directory part.
        if (!string.IsNullOrEmpty(directory)) {
            directory += spr2538.sol("");
        }
        int index = 0;
        string path = directory + System.IO.Path.GetFileNameWithoutExtension(fileName) + extension;
        // total is read before the loop because pages.Count shrinks with every dequeue.
        int total = pages.Count;
        while (pages.Count > 0) {
            index++;
            // A single page keeps the plain name. With several pages, each name gets a suffix and
            // a 1-based index, so three pages of report.x become report plus the suffix plus 1, 2
            // or 3, then .x.
            if (total > 1) {
                path = directory + System.IO.Path.GetFileNameWithoutExtension(fileName) + spr2538.sol("") + index.ToString() + extension;
            }
            PageSnapshot page = pages.Dequeue();
            string content = ConvertPage(ref page, fileName, writeToFile, writeWarning, width, height);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content);
            // Direct writing needs both writeToFile and a directory. A bare file name goes to the
            // queue even when writeToFile is true.
            if (writeToFile && directory != "") {
                System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create);
                try {
                    stream.Write(bytes, 0, bytes.Length);
                } finally {
                    if (null != stream) {
                        stream.Dispose();
                    }
                }
            } else {
                exports.Enqueue(new PdfPageExporter.ExportedFile(path, bytes));
            }
        }
        // Two static fields of spr5007 are set back to 0 once the whole batch has been converted.
        spr5007.ahvq = 0;
        spr5007.ahvu = 0;
        return exports;
    }

    /// <summary>
    /// The snapshot is passed by ref on to spr5007.ahvz; fileName is not forwarded.
    /// </summary>
    private static string ConvertPage(ref PageSnapshot page, string fileName, bool writeToFile, bool writeWarning, float width, float height) {
        return spr5007.ahvz(ref page, true, writeToFile, writeWarning, width, height);
    }

    /// <summary>
    /// Prepares fonts before conversion. wkx is called on the cache, every page goes through cut
    /// with false, and each non-null font is embedded into a memory stream. The stream's bytes are
    /// then stored back under the same key with true.
    /// </summary>
    private static void PrepareFonts(LanvoDex.PdfDocumentBase document, int pageCount) {
        FontCache2 fontCache = document.DocumentFontCache;
        fontCache.wkx();
        for (int index = 0; index < pageCount; index++) {
            document.cut(index, false);
        }
        // The values of the wkt result serve as the keys for the lookups below.
        foreach (string key in fontCache.wkt().Values) {
            // Keys with no font are skipped, and the font is fetched a second time for the cast.
            if (fontCache.wkz(key) == null) {
                continue;
            }
            FontResource3 font = (FontResource3)fontCache.wkz(key);
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            try {
                FontEmbedderBase embedder = FontEmbedderBase.aecq((IFont)font, stream);
                embedder.aecq();
                fontCache.wkv(key, stream.ToArray(), true);
            } finally {
                if (null != stream) {
                    stream.Dispose();
                }
            }
        }
        // The parameterless wkz call comes last, after every font has been stored.
        fontCache.wkz();
    }
}
