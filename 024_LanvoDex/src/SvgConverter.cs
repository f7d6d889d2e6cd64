using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.AutomaticFields;

internal class SvgConverter
{
    public static void SavePageRange(PdfDocumentBase document, string fileName, bool singleFile, int startIndex, int endIndex)
    {
        int numberOfPages = document.Pages.Count;
        PrepareFonts(document, numberOfPages);
        SaveFiles(CreateTaskWithPageRange(document, fileName, singleFile, startIndex, endIndex), fileName, singleFile);
    }

    private static Queue<PageFile> CreateTaskWithPageRange(PdfDocumentBase document, string fileName, bool singleFile, int startIndex, int endIndex)
    {
        Queue<SizedShape> task = new Queue<SizedShape>();
        for (int i = startIndex; i <= endIndex; i++)
        {
            task.Enqueue(document.CreatePageContext(i));
        }
        Queue<PageFile> current = ExecuteSvgTask(task, fileName, singleFile, true, document.WriteWarning, document.ConvertOptions.SvgWidthPixel, document.ConvertOptions.SvgHeightPixel);
        return current;
    }

    internal static List<byte[]> ConvertPageRange(PdfDocumentBase document, string fileName, bool saveToDisk, int startIndex, int endIndex)
    {
        int numberOfPages = document.Pages.Count;
        Queue<SizedShape> task = new Queue<SizedShape>();
        PrepareFonts(document, numberOfPages);
        for (int i = startIndex; i <= endIndex; i++)
        {
            task.Enqueue(document.CreatePageContext(i));
        }
        Queue<PageFile> current = ExecuteSvgTask(task, fileName, false, saveToDisk, document.WriteWarning, document.ConvertOptions.SvgWidthPixel, document.ConvertOptions.SvgHeightPixel);
        List<byte[]> data = new List<byte[]>();
        foreach (PageFile pageFile in current)
        {
            data.Add(pageFile.Data);
        }
        return data;
    }

    public static List<byte[]> ConvertDocument(PdfDocumentBase document, string fileName, bool saveToDisk)
    {
        return ConvertPageRange(document, fileName, saveToDisk, 0, document.Pages.Count - 1);
    }

    private static void WriteSingleFile(Queue<PageFile> pageFiles, string fileName)
    {
        File.Delete(fileName);
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            ZipWriter writer = new ZipWriter(stream);
            while (pageFiles.Count > 0)
            {
                PageFile pageFile = pageFiles.Dequeue();
                writer.AddBytes(Path.GetFileName(pageFile.FileName), pageFile.Data);
            }
            writer.Finish();
        }
    }

    private static void WriteMultipleFiles(Queue<PageFile> pageFiles)
    {
        while (pageFiles.Count > 0)
        {
            PageFile pageFile = pageFiles.Dequeue();
            File.WriteAllBytes(pageFile.FileName, pageFile.Data);
        }
    }

    protected static void SaveFiles(Queue<PageFile> pageFiles, string fileName, bool singleFile)
    {
        if (singleFile)
        {
            WriteSingleFile(pageFiles, fileName);
            return;
        }
        WriteMultipleFiles(pageFiles);
    }

    private static Queue<PageFile> ExecuteSvgTask(Queue<SizedShape> task, string fileName, bool singleFile, bool saveToDisk, bool writeWarning, float width, float height)
    {
        Queue<PageFile> result = new Queue<PageFile>();
        string extension;
        if (singleFile)
        {
            extension = ".svg";
        }
        else
        {
            extension = Path.GetExtension(fileName);
        }
        string directory = Path.GetDirectoryName(fileName);
        if (!string.IsNullOrEmpty(directory))
        {
            directory += @"\";
        }
        int index = 0;
        string pageFileName = directory + Path.GetFileNameWithoutExtension(fileName) + extension;
        int pageCount = task.Count;
        while (task.Count > 0)
        {
            index++;
            if (pageCount > 1)
            {
                pageFileName = directory + Path.GetFileNameWithoutExtension(fileName) + "spireExportIndex" + index.ToString() + extension;
            }
            SizedShape context = task.Dequeue();
            string svgContent = GetSvgFromContext(ref context, fileName, saveToDisk, writeWarning, width, height);
            byte[] byteArray = Encoding.UTF8.GetBytes(svgContent);
            if (saveToDisk && directory != "")
            {
                using (FileStream stream = new FileStream(pageFileName, FileMode.Create))
                {
                    stream.Write(byteArray, 0, byteArray.Length);
                }
            }
            else
            {
                result.Enqueue(new PageFile(pageFileName, byteArray));
            }
        }
        HtmlFragmentBuilder.UniqueKeyCounter = 0;
        HtmlFragmentBuilder.DefinitionCounter = 0;
        return result;
    }

    private static string GetSvgFromContext(ref SizedShape context, string fileName, bool saveToDisk, bool writeWarning, float width, float height)
    {
        return HtmlFragmentBuilder.ToHtml(ref context, true, saveToDisk, writeWarning);
    }

    private static void PrepareFonts(PdfDocumentBase document, int pageCount)
    {
        PdfFontCache fontCache = document.DocumentFontCache;
        fontCache.ResetFonts();
        for (int i = 0; i < pageCount; i++)
        {
            document.ᜃ(i);
        }
        foreach (string fontKey in fontCache.GetNameMap().Values)
        {
            if (fontCache.GetFontTag(fontKey) != null)
            {
                ITextRun info = (ITextRun)fontCache.GetFontTag(fontKey);
                using (MemoryStream stream = new MemoryStream())
                {
                    StreamProcessor subsetWriter = StreamProcessor.Create(info, stream);
                    subsetWriter.Process();
                    fontCache.RegisterFontData(fontKey, stream.ToArray(), true);
                }
            }
        }
        fontCache.EmitFontResources();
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

#if LANVODEX_024_AUTOFIELD_PLACEMENT_COPY // copy of 062 AutomaticFieldPlacement.cs (the built one)
internal class AutomaticFieldPlacement
{
    private PdfAutomaticField field;
    private PointF location = PointF.Empty;
    private float scaleX = 1f;
    private float scaleY = 1f;

    public AutomaticFieldPlacement(PdfAutomaticField field, PointF location)
    {
        if (field == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        this.field = field;
        this.location = location;
    }

    public AutomaticFieldPlacement(PdfAutomaticField field, PointF location, float scaleX, float scaleY)
    {
        if (field == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        this.field = field;
        this.location = location;
        this.scaleX = scaleX;
        this.scaleY = scaleY;
    }

    public AutomaticFieldPlacement(AutomaticFieldPlacement placement)
    {
        if (placement == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        field = placement.Field;
        location = placement.Location;
        scaleX = placement.ScaleX;
        scaleY = placement.ScaleY;
    }

    public PointF Location
    {
        get
        {
            return location;
        }
        set
        {
            location = value;
        }
    }

    public PdfAutomaticField Field
    {
        get
        {
            return field;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 7));
            }
            field = value;
        }
    }

    public float ScaleX
    {
        get
        {
            return scaleX;
        }
        set
        {
            scaleX = value;
        }
    }

    public float ScaleY
    {
        get
        {
            return scaleY;
        }
        set
        {
            scaleY = value;
        }
    }
}
#endif

#if LANVODEX_024_AUTOFIELD_COLLECTION_UNNAMED // named by nothing (PdfPageBase/PdfTemplate implement the interface IAutomaticFieldCollection)
internal class AutomaticFieldCollection : PdfCollection, IAutomaticFieldCollection
{
    public AutomaticFieldItem this[int index]
    {
        get
        {
            return (AutomaticFieldItem)List[index];
        }
    }

    private PdfArray array = new PdfArray();

    public AutomaticFieldCollection()
    {
    }

    public int AppendItem(AutomaticFieldItem item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        return DoAdd(item);
    }

    public void InsertItem(int index, AutomaticFieldItem item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        DoInsert(index, item);
    }

    public void RemoveItem(AutomaticFieldItem item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        DoRemove(item);
    }

    public void RemoveItemAt(int index)
    {
        DoRemoveAt(index);
    }

    public int IndexOfItem(AutomaticFieldItem item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        return List.IndexOf(item);
    }

    public bool ContainsItem(AutomaticFieldItem item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        return List.Contains(item);
    }

    public void ClearItems()
    {
        DoClear();
    }

    private int DoAdd(AutomaticFieldItem item)
    {
        array.Add(new PdfReference(item));
        return List.Add(item);
    }

    private void DoInsert(int index, AutomaticFieldItem item)
    {
        array.Insert(index, new PdfReference(item));
        List.Insert(index, item);
    }

    private void DoRemove(AutomaticFieldItem item)
    {
        int index = List.IndexOf(item);
        array.RemoveAt(index);
        List.RemoveAt(index);
    }

    private void DoRemoveAt(int index)
    {
        array.RemoveAt(index);
        List.RemoveAt(index);
    }

    private void DoClear()
    {
        array.Clear();
        List.Clear();
    }

    IStatusHolder IAutomaticFieldCollection.Element
    {
        get
        {
            return array;
        }
    }
}
#endif
