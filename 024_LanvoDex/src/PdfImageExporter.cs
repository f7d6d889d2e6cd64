/*
 * Renders PDF pages to SVG text and delivers the results as separate files on disk, as one zip
 * archive, or as byte arrays. Each export first rebuilds the document's font cache over all pages
 * and embeds font subsets. It then queues the selected pages, renders each to a UTF-8 buffer under
 * a generated file name, and finally writes or returns those buffers. The page range is inclusive
 * at both ends, so index 0 with count 2 exports three pages. Rendering shares static image and
 * clip counters in SvgExporter, which are reset after every batch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LanvoDex;

/// <summary>
/// Exports pages of PDF documents as SVG markup.
/// </summary>
internal class PdfImageExporter
{
    #region Methods
    /// <summary>
    /// Exports a range of pages.
    /// </summary>
    /// <param name="doc">doc</param>
    /// <param name="outPath">outPath</param>
    /// <param name="isRemoveAll">Indicates whether the pages are packed into one archive.</param>
    /// <param name="index">index</param>
    /// <param name="count">count</param>
    public static void ExportPages(PdfDocumentBase doc, string outPath, bool isRemoveAll ,int index, int count)
    {
        // Fonts are prepared for every page of the document, not only for the exported range.
        int pageCount = doc.Pages.Count;
        PrepareFonts(doc, pageCount);
        // When isRemoveAll is true, the queued pages go into one zip at outPath; otherwise each
        // page goes to its own generated file name.
        WriteQueue(CreateDocument(doc , outPath , isRemoveAll , index , count),outPath , isRemoveAll);
    }
    private static Queue<OutputFile> CreateDocument(PdfDocumentBase doc, string outPath, bool isRemoveAll, int index, int count)
    {
        Queue<PageSizeItem> pagequeue = new Queue<PageSizeItem>();
        // count is the last page index and is included, so index 2 with count 4 queues pages 2, 3
        // and 4, and a count below index queues nothing.
        int i = index;
        while (i <= count)
        {
            pagequeue.Enqueue(doc.GetPage(i));
            ++i;
        }
        // isRemoveAll is passed as the byte flag that chooses the extension, and true is passed as
        // the write-files flag. When outPath has a non-empty folder, the helper writes the pages
        // straight to disk, and the returned queue holds only the pages it did not write.
        return CreateDocument(pagequeue, outPath, isRemoveAll, true, doc.WriteWarning, doc.ConvertOptions.SvgWidthPixel, doc.ConvertOptions.SvgHeightPixel);
    }		
    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <param name="outPath">out path</param>
    /// <param name="isRemoveAll">Indicates whether the pages are also written to files.</param>
    /// <param name="index">index</param>
    /// <param name="count">count</param>
    /// <returns></returns>
    internal static List<byte[]> RenderToBytes(PdfDocumentBase doc, string outPath, bool isRemoveAll, int  index, int count)
    {
        int pageCount = doc.Pages.Count;
        Queue<PageSizeItem> pageQueue = new Queue<PageSizeItem>();
        PrepareFonts(doc, pageCount);
        int i = index;
        while (i <=count)
        {
            pageQueue.Enqueue(doc.GetPage(i));
            ++i;
        }
        // Here the byte flag is false, so the extension comes from outPath. isRemoveAll decides
        // whether pages under a non-empty folder are written to disk instead of returned.
        Queue<OutputFile> fileBytes = CreateDocument(pageQueue, outPath, false, isRemoveAll, doc.WriteWarning, doc.ConvertOptions.SvgWidthPixel, doc.ConvertOptions.SvgHeightPixel);
        
        List<byte[]> b = new List<byte[]>();
        // Only queued pages contribute data, so pages already written to disk are absent from the
        // list.
        foreach (OutputFile by in fileBytes)
        {
            b.Add(by.Data);
        }
        return b;
    }
    public static List<byte[]> RenderToBytes(PdfDocumentBase document, string outPath, bool isRemoveAll)
    {
        // Covers the whole document. With no pages the last index is -1, the loop never runs and
        // the list is empty.
        return RenderToBytes(document, outPath, isRemoveAll, 0, document.Pages.Count - 1);
    }
    #endregion

    #region Helpers
    private static void WriteToFile(Queue<OutputFile> pages, string path)
    {
        // Any existing file at path is removed before the archive is created.
        System.IO.File.Delete(path);
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            ZipWriter writer = new ZipWriter(stream);
            // Dequeuing drains the queue, so it is empty once the archive is saved.
            while (pages.Count > 0)
            {
                OutputFile b = pages.Dequeue();
                // Entries are named by file name only, so folder parts of the generated names are
                // dropped inside the archive.
                writer.AddBytes(System.IO.Path.GetFileName(b.FileName), b.Data);
            }
            writer.Save();
        }
    }
    private static void WriteToFiles(Queue<OutputFile> pages)
    {
        while (pages.Count > 0)
        {
            OutputFile b = pages.Dequeue();
            // Each page is written to its full generated path, overwriting any existing file
            // there.
            System.IO.File.WriteAllBytes(b.FileName, b.Data);
        }
    }
    protected static void WriteQueue(Queue<OutputFile> fileBytes, string path, bool isRemoveAll)
    {
        if (isRemoveAll)
        {
            WriteToFile(fileBytes, path);
        }
        else
        {
            WriteToFiles(fileBytes);
        }
    }
    private static Queue<OutputFile> CreateDocument(Queue<PageSizeItem> pageQueue, string path, bool isByte, bool isWriteFiles, bool isCreateWarnings, float svgWidthPixel, float svgHeightPixel)
    {
        Queue<OutputFile> fileBytes = new Queue<OutputFile>();
        int i = 14;
        string ext = isByte ? LanvoDex.Actions.PdfNamedAction.b("", i) : System.IO.Path.GetExtension(path);
        string folder = System.IO.Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            folder += LanvoDex.Actions.PdfNamedAction.b("", i);
        }
        int fileIndex = 0;
        // With a single page the name is the folder, the base name and the extension, with no
        // number.
        string fileName = folder + System.IO.Path.GetFileNameWithoutExtension(path) + ext;
        int fileCount = pageQueue.Count;
        while (pageQueue.Count > 0)
        {
            fileIndex++;
            // With more than one page, each name gains a separator and the page's 1-based
            // position, so the third of five pages carries 3.
            if (fileCount > 1)
            {
                fileName = folder + System.IO.Path.GetFileNameWithoutExtension(path) + LanvoDex.Actions.PdfNamedAction.b("", i) + fileIndex.ToString() + ext;
            }
            PageSizeItem pageBase = pageQueue.Dequeue();
            string content = CreateDocument(ref pageBase, path, isWriteFiles, isCreateWarnings, svgWidthPixel, svgHeightPixel);
            byte[] buffer = Encoding.UTF8.GetBytes(content);
            // Pages are written here only when writing is requested and the folder string is not
            // empty; otherwise they are queued with their name for the caller.
            if (isWriteFiles && folder != "")
            {
                using (FileStream split = new FileStream(fileName, FileMode.Create))
                {
                    split.Write(buffer, 0, buffer.Length);
                }
            }
            else
            {
                fileBytes.Enqueue(new OutputFile(fileName, buffer));
            }
        }
        // These static counters are shared across exports, so resetting them after the batch lets
        // the next export start numbering from zero.
        SvgExporter.ImageIndex = 0;
        SvgExporter.ClipIndex = 0;
        return fileBytes;
    }
    
    private static string CreateDocument(ref PageSizeItem pageBase, string path, bool isWriteFiles, bool isCreateWarnings, float svgWidthPixel, float svgHeightPixel)
    {
        return SvgExporter.RenderToString(ref pageBase, true, isWriteFiles, isCreateWarnings, svgWidthPixel, svgHeightPixel);
    }
    private static void PrepareFonts(PdfDocumentBase doc, int count)
    {
        FontCache cache = doc.DocumentFontCache;
        // The cache is cleared before pages are prepared, so the name map read below is filled
        // only after the reset.
        cache.ResetFonts();
        for (int i = 0; i < count; ++i)
        {
            doc.PreparePage(i, false);
        }
        // Each mapped font that resolves in the cache is cast to EmbeddedFont and then to
        // FontProgram3; a font of any other type makes the cast throw InvalidCastException.
        foreach (string fontID in (IEnumerable<string>)cache.GetNameMap().Values)
        {
            if (cache.GetFont(fontID) != null)
            {
                EmbeddedFont font = (EmbeddedFont)cache.GetFont(fontID);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The subset is built into a memory stream, and its bytes are registered under
                    // the same font id.
                    FontSubsetBuilder subSetterFile = FontSubsetBuilder.Create((FontProgram3)font, ms);
                    subSetterFile.Build();
                    cache.RegisterFontData(fontID, ms.ToArray(), true);
                }
            }
        }
        // Font resources are emitted only after every resolvable font has been subset.
        cache.EmitFontResources();
    }
    #endregion

    #region Nested Classes
    protected class OutputFile
    {
        internal string FileName = string.Empty;
        internal byte[] Data;

        internal OutputFile(string fileName, byte[] data)
        {
            FileName = fileName;
            // The buffer is cloned so that later changes to the caller's array do not alter the
            // stored page; a null array stays null.
            this.Data = data != null ? (byte[])data.Clone() : null;
        }
    }
    #endregion
}
