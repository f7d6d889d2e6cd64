using System.Collections.Generic;
using System.IO;
using LanvoDex;

internal class PdfToSvgConverter
{
    /// <summary>
    /// Converts pdf document to SVG file collections.
    /// </summary>
    public static void SaveRangeAsFiles(LanvoDex.PdfDocumentBase document, string outputFileName, bool mergeFiles, int startPageIndex, int endPageIndex)
    {
        int pageCount = document.Pages.Count;
        PrepareFonts(document, pageCount);
        WriteOutput(ConvertRangeToFiles(document, outputFileName, mergeFiles, startPageIndex, endPageIndex), outputFileName, mergeFiles);
    }

    private static Queue<PageFile> ConvertRangeToFiles(PdfDocumentBase document, string outputFileName, bool mergeFiles, int startPageIndex, int endPageIndex)
    {
        Queue<Document2> queue = new Queue<Document2>();
        int num = startPageIndex;
        while (num <= endPageIndex)
        {
            queue.Enqueue(document.ᜂ(num));
            num++;
        }
        return ConvertPages(queue, outputFileName, mergeFiles, true, document.WriteWarning, document.ConvertOptions.SvgWidthPixel, document.ConvertOptions.SvgHeightPixel);
    }

    /// <summary>
    /// Converts pdf document to a SVG string collection
    /// </summary>
    /// <param name="document">Input pdf document object.</param>
    /// <param name="outputFileName">Out file name.</param>
    /// <param name="writeFiles">If set, pages are written to files beside the output file instead of being returned.</param>
    /// <param name="startPageIndex">Start index of page to be converted.</param>
    /// <param name="endPageIndex"> End index of page to be converted.</param>
    /// <returns>A svg string collections</returns>
    internal static List<byte[]> ConvertPagesToBytes(PdfDocumentBase document, string outputFileName, bool writeFiles, int startPageIndex, int endPageIndex)
    {
        List<byte[]> list = new List<byte[]>();
        int pageCount = document.Pages.Count;
        Queue<Document2> queue = new Queue<Document2>();
        PrepareFonts(document, pageCount);
        int num = startPageIndex;
        while (num <= endPageIndex)
        {
            queue.Enqueue(document.ᜂ(num));
            num++;
        }
        Queue<PageFile> queue2 = ConvertPages(queue, outputFileName, false, writeFiles, document.WriteWarning, document.ConvertOptions.SvgWidthPixel, document.ConvertOptions.SvgHeightPixel);
        foreach (PageFile item in queue2)
        {
            list.Add(item.Data);
        }
        return list;
    }

    /// <summary>
    /// Converts pdf document to SVG file collections
    /// </summary>
    /// <param name="document">Input pdf document object.</param>
    /// <param name="outputFileName">Out file name.</param>
    /// <param name="writeFiles">If set, pages are written to files beside the output file instead of being returned.</param>
    public static List<byte[]> ConvertAllPagesToBytes(LanvoDex.PdfDocumentBase document, string outputFileName, bool writeFiles)
    {
        return ConvertPagesToBytes(document, outputFileName, writeFiles, 0, document.Pages.Count - 1);
    }

    private static void WriteArchive(Queue<PageFile> pageCollection, string outputFileName)
    {
        File.Delete(outputFileName);
        using (FileStream stream = new FileStream(outputFileName, FileMode.Create))
        {
            ZipWriter zipWriter = new ZipWriter(stream);
            while (pageCollection.Count > 0)
            {
                PageFile pageFile = pageCollection.Dequeue();
                zipWriter.ᜀ(Path.GetFileName(pageFile.FileName), pageFile.Data);
            }
            zipWriter.ᜀ();
        }
    }

    private static void WriteFiles(Queue<PageFile> pageCollection)
    {
        while (pageCollection.Count > 0)
        {
            PageFile pageFile = pageCollection.Dequeue();
            File.WriteAllBytes(pageFile.FileName, pageFile.Data);
        }
    }

    protected static void WriteOutput(Queue<PageFile> pageCollection, string outputFileName, bool mergeFiles)
    {
        if (mergeFiles)
        {
            WriteArchive(pageCollection, outputFileName);
        }
        else
        {
            WriteFiles(pageCollection);
        }
    }

    /// <summary>
    /// Converts pages to svg string collection
    /// </summary>
    /// <param name="pageCollection">The page collection.</param>
    /// <param name="outputFileName">Output file name.</param>
    /// <param name="mergeFiles">If set true all pages are packed into one archive.</param>
    /// <param name="writeFiles">If set, pages are written to files beside the output file instead of being returned.</param>
    /// <param name="writeWarning">Whether warnings are written for features not fully supported</param>
    /// <param name="svgWidth">Svg width</param>
    /// <param name="svgHeight">Svg height</param>
    /// <returns> The converted page files. </returns>
    private static Queue<PageFile> ConvertPages(Queue<Document2> pageCollection, string outputFileName, bool mergeFiles, bool writeFiles, bool writeWarning, float svgWidth, float svgHeight)
    {
        Queue<PageFile> queue = new Queue<PageFile>();
        string extension;
        if (mergeFiles)
        {
            extension = "from";
        }
        else
        {
            extension = Path.GetExtension(outputFileName);
        }
        string directory = Path.GetDirectoryName(outputFileName);
        if (!string.IsNullOrEmpty(directory))
        {
            directory += "to";
        }
        int num = 0;
        string text = directory + Path.GetFileNameWithoutExtension(outputFileName) + extension;
        int num2 = pageCollection.Count;
        while (pageCollection.Count > 0)
        {
            num++;
            if (num2 > 1)
            {
                text = directory + Path.GetFileNameWithoutExtension(outputFileName) + "dollar" + num + extension;
            }
            Document2 page = pageCollection.Dequeue();
            string xmlText = ConvertPage(ref page, outputFileName, writeFiles, writeWarning, svgWidth, svgHeight);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(xmlText);
            if (writeFiles && directory != "")
            {
                using (FileStream fileStream = new FileStream(text, FileMode.Create))
                {
                    fileStream.Write(bytes, 0, bytes.Length);
                }
            }
            else
            {
                queue.Enqueue(new PageFile(text, bytes));
            }
        }
        SvgConverter.ᜊ = 0;
        SvgConverter.ᜎ = 0;
        return queue;
    }

    private static string ConvertPage(ref Document2 page, string outputFileName, bool writeFiles, bool writeWarning, float svgWidth, float svgHeight)
    {
        return SvgConverter.ᜀ(ref page, true, writeFiles, writeWarning, svgWidth, svgHeight);
    }

    private static void PrepareFonts(PdfDocumentBase document, int pageCount)
    {
        sprỆ documentFontCache = document.DocumentFontCache;
        documentFontCache.ᜅ();
        for (int i = 0; i < pageCount; i++)
        {
            document.ᜁ(i, false);
        }
        foreach (string item in documentFontCache.ᜇ().Values)
        {
            sprᜳ font = (sprᜳ)documentFontCache.ᜃ(item);
            if (font != null)
            {
                MemoryStream memoryStream = new MemoryStream();
                try
                {
                    FontWriter fontWriter = FontWriter.ᜀ(font, memoryStream);
                    fontWriter.ᜀ();
                    documentFontCache.ᜀ(item, memoryStream.ToArray(), true);
                }
                finally
                {
                    memoryStream?.Dispose();
                }
            }
        }
        documentFontCache.ᜃ();
    }

    protected class PageFile
    {
        internal byte[] Data;

        internal string FileName = string.Empty;

        internal PageFile(string fileName, byte[] data)
        {
            FileName = fileName;
            Data = data != null ? (byte[])data.Clone() : null;
        }
    }
}
