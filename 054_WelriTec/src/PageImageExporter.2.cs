/*
 * Converts a document into PDF output. Export prepares a paginator over the document, and
 * SaveToPdf then renders each page to a metafile in memory, wraps it in a page-sized fragment and
 * hands that fragment to a property context built from the document's built-in properties. After
 * the last page, the context is written to the output stream. The file, stream and parameter
 * variants all funnel into Export. Pages is filled by AddPages before the render loop, and the
 * loop reads it by page number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using WelriTec;

/// <summary>
/// Represents a DOC file to pdf converter.
/// </summary>
[ToolboxItem(false)]
internal class PageImageExporter : Component
{
    #region Variables

    //声明类变量
    List<PageSetup> pages;
    int zoom = 80;
    /// <summary>
    /// Every page is rendered in this image type into a memory stream before it becomes a PDF page.
    /// </summary>
    const WelriTec.Documents.ImageType pictype = WelriTec.Documents.ImageType.Metafile;
    ToPdfParameterList param;

    #endregion
    #region Properties
    /// <summary>
    /// Gets the pages of the pdf.
    /// </summary>
    private List<PageSetup> Pages
    {
        get { return pages; }
    }

    /// <summary>
    /// Gets the ToPdfParameters.
    /// </summary>
    private ToPdfParameterList ToPdfParameters
    {
        get
        {
            // Created on first use so Export always has parameters to pass; after
            // ExportWithParameters replaces it, the replacement also applies to later calls on
            // this instance.
            if (param == null)
                param = new ToPdfParameterList();
            return param;
        }
    }

    /// <summary>
    /// Sets the zoom percentage.
    /// </summary>
    internal void SetResolution(int value)
    {
        zoom = value;
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="PageImageExporter"/> class.
    /// </summary>
    public PageImageExporter()
    {
        this.pages = new List<PageSetup>();
    }

    #region Save to file method
    /// <summary>
    /// Converts a word document to PDF.
    /// </summary>
    /// <param name="doc">Word document.</param>
    /// <param name="stream">Output PDF stream.</param>
    public void Export(WelriTec.Document doc, Stream stream)
    {
        //加载word文档
        using (DocumentPaginator zalvitraer = new DocumentPaginator())
        {
            // The operation type is ConvertToPDF while the paginator initializes from the
            // document, then switches to ConvertToImage before SaveToPdf renders the pages as
            // metafiles.
            doc.OperationType = DocumentOperation.ConvertToPDF;
            zalvitraer.SetPdfParameters(ToPdfParameters);
            zalvitraer.SetIsFirstLine(true);
            zalvitraer.Initialize(doc);
            doc.OperationType = DocumentOperation.ConvertToImage;
            //调用方法转换
            SaveToPdf(zalvitraer, stream);
        }
    }
    public void ExportWithParameters(WelriTec.Document doc, Stream stream, ToPdfParameterList param)
    {
        this.param = param;
        Export(doc, stream);
    }
    /// <summary>
    /// Builds a new parameter list that sets only the embedded font name list, then stores it as
    /// this instance's parameters.
    /// </summary>
    public void ExportWithFontNames(WelriTec.Document doc, Stream stream, List<string> embededFontsPath)
    {
        ToPdfParameterList param = new ToPdfParameterList();
        param.EmbeddedFontNameList = embededFontsPath;
        ExportWithParameters(doc, stream, param);
    }
    public void ExportFile(string docPath, string outputPdfPath)
    {
        WelriTec.Document doc = new WelriTec.Document(docPath, FileFormat.Auto);
        // FileMode.Create creates or truncates the output file, and the using block closes it
        // after Export returns.
        using (FileStream stream = new FileStream(outputPdfPath, FileMode.Create))
            Export(doc, stream);
    }
    public void ExportStreams(Stream documentStream, Stream pdfStream)
    {
        // This method closes neither stream, so both stay open for the caller.
        WelriTec.Document doc = new WelriTec.Document(documentStream, FileFormat.Auto);
        Export(doc, pdfStream);
    }
    #endregion

    /// <summary>
    /// Initializes the pdf.
    /// </summary>
    /// <param name="property"></param>
    /// <returns></returns>
    private PropertyContext InitializePDF(DocumentProperties property)
    {
        PropertyStore fontExport = new PropertyStore();
        PropertyContext pdf = new PropertyContext(property, fontExport);
        return pdf;
    }

    /// <summary>
    /// 添加新页面
    /// </summary>
    /// <param name="exporter"></param>
    private void AddPages(DocumentPaginator exporter)
    {
        // Adds one page setup per layout item, in layout order.
        for (int i = 0; i < exporter.GetLayoutItems().Count; i++)
        {
            PageLayoutCalculator section = exporter.GetLayoutItems()[i];
            Pages.Add(section.lif());
        }
    }

    /// <summary>
    /// Reads the properies of the document and return a property object.
    /// </summary>
    /// <param name="properties"></param>
    /// <returns></returns>
    private DocumentProperties GetProperty(WelriTec.BuiltinDocumentProperties properties)
    {

        // Copies author, creation date, company, keywords, subject and title from the built-in
        // properties.
        DocumentProperties property = new DocumentProperties();
        property.__n4523540f1504cd17100c4835(properties.Author);
        property.__ne629fa6598d732768f7c726b(properties.CreateDate);
        property.__n6f4b6612125fb3a0daecd279(properties.Company);
        property.__n8527a891e224136950ff32ca(properties.Keywords);
        property.__n785f3ec7eb32f30b90cd0fcf(properties.Subject);
        property.__nb17ef6d19c7a5b1ee83b907c(properties.Title);
        return property;
    }

    #region Actual conversion method
    private void SaveToPdf(DocumentPaginator exporter, Stream stream)
    {
        AddPages(exporter);

        // Larger documents force garbage collection more often. With 100 pages the interval is 3
        // (pages 0, 3, 6 and so on); with 45 it is 10; with 20 it equals the count, so collection
        // runs only at page 0. With zero pages the loop never runs, so the zero interval is never
        // used in the modulo.
        int pageCount = exporter.GetLayoutItems().Count;
        int collectInterval;
        if (pageCount > 90)
            collectInterval = 3;
        else if (pageCount > 60)
            collectInterval = 5;
        else if (pageCount > 30)
            collectInterval = 10;
        else
            collectInterval = pageCount;

        DocumentProperties doc = GetProperty(exporter.GetDocument().BuiltinDocumentProperties);
        PropertyContext pdf = InitializePDF(doc);
        for (int i = 0; i < pageCount; i++)
        {
            using (MemoryStream metastream = new MemoryStream())
            {
                // Renders exactly one page, starting at i with a count of 1, into the memory
                // stream in point units.
                exporter.RenderPageRange(i, 1, pictype, metastream, false, false, System.Drawing.GraphicsUnit.Point);
                StreamSource source = new StreamSource(metastream);
                RenderSettings param = new RenderSettings();
                // Render settings take a value from cache entry i, so that entry must still exist
                // when its page is rendered.
                param.__nef2d127de37b942baad06145(exporter.GetRenderCache().lfx()[i].lgc());
                PageRenderer wri = new PageRenderer(source, param);
                CompositeShape page = ((IRenderer)wri).__n4e07408562bedb8b60ce05c1(Pages[i].PageSize, true);
                // The fragment has the page's own width and height, so pages of different sizes
                // keep their dimensions in the output.
                PageFragment background = new PageFragment(Pages[i].PageSize.Width, Pages[i].PageSize.Height);
                ((BrushSettings)background).__n454f63ac30c8322997ef025e(page);
                pdf.__n9400f1b21cb527d7fa3d3eab(background);
                // The cached item for this page is disposed and its reference cleared as soon as
                // the page is handed on, so rendered data does not pile up across the loop.
                exporter.GetRenderCache().lfx()[i].lgb().Dispose();
                exporter.GetRenderCache().lfx()[i].lgb(null);
            }
            if (i % collectInterval == 0)
                GC.Collect();
        }

        // Caches are cleared only after every page is rendered; the context is then finished and
        // written to the output stream, in that order.
        exporter.ClearCaches();
        ((IPropertySource)pdf).__n535fa30d7e25dd8a49f15367();
        ((IPackageWriter)pdf.__n6f4b6612125fb3a0daecd279()).__nd4735e3a265e16eee03f5971(stream);
    }
    #endregion
}
