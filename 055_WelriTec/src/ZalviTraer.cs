/*
 * Converts a document, file, stream or single image into a new PDF document. The document
 * overloads all lead to Convert(Document), which lays the document out through a renderer and
 * hands that renderer to ConvertPages. ConvertPages records one page setup per rendered page,
 * draws each page as a metafile onto its own zero-margin section, makes a second pass over the
 * finished pages, then copies document properties. One parameter list, created on first use, is
 * read by all these steps.
 */
using WelriTec;
using WelriTec.Documents;
using LanvoDex;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;

[ToolboxItem(false)]
internal partial class ZalviTraer : Component
{
  private const ImageType MetafileImageType = ImageType.Metafile;

  private List<PageSetup> pageSetups;

  private PdfNewDocument pdfDocument;

  /// <summary>
  /// Applied to every metafile drawn; it defaults to 80 and can be changed through SetQuality
  /// before converting.
  /// </summary>
  private int quality = 80;

  private PdfPageBase currentPage;

  /// <summary>
  /// Null until GetParameters creates a default list or Convert(Document, ToPdfParameterList)
  /// replaces it; a replaced list stays in effect for later calls on the same instance.
  /// </summary>
  private ToPdfParameterList parameters;

  private List<PageSetup> GetPageSetups()
  {
    return this.pageSetups;
  }

  private ToPdfParameterList GetParameters()
  {
    if (this.parameters == null)
      this.parameters = new ToPdfParameterList();
    return this.parameters;
  }

  internal void SetQuality(int value)
  {
    this.quality = value;
  }

  public ZalviTraer()
  {
    this.pageSetups = new List<PageSetup>();
  }

  /// <summary>
  /// The operation type is Layout only while the renderer receives the parameters and the document,
  /// and it is reset to None before the pages are converted; the renderer is disposed after
  /// ConvertPages returns.
  /// </summary>
  public PdfNewDocument Convert(Document document)
  {
    using (sprᤸ renderer = new sprᤸ())
    {
      document.OperationType = DocumentOperationType.Layout;
      renderer.ᜀ(this.GetParameters());
      renderer.ᜁ(document);
      document.OperationType = DocumentOperationType.None;
      return this.ConvertPages(renderer);
    }
  }

  public PdfNewDocument Convert(Document document, ToPdfParameterList parameterList)
  {
    this.parameters = parameterList;
    return this.Convert(document);
  }

  /// <summary>
  /// The font names go into a fresh parameter list, so parameters set earlier on this instance are
  /// replaced by defaults.
  /// </summary>
  public PdfNewDocument Convert(Document document, List<string> embeddedFontNames)
  {
    ToPdfParameterList toPdfParameterList = new ToPdfParameterList();
    toPdfParameterList.EmbeddedFontNameList = embeddedFontNames;
    return this.Convert(document, toPdfParameterList);
  }

  public PdfNewDocument Convert(string fileName)
  {
    Document document = new Document(fileName, FileFormat.Auto);
    return this.Convert(document);
  }

  public PdfNewDocument Convert(Stream stream)
  {
    Document document = new Document(stream, FileFormat.Auto);
    return this.Convert(document);
  }

  /// <summary>
  /// Builds a one-page document sized to the image scaled by 0.75, so an 800 by 600 image gives a
  /// 600 by 450 page, and draws the image over the whole page.
  /// </summary>
  internal PdfNewDocument Convert(Image image)
  {
    this.pdfDocument = this.CreatePdfDocument();
    PdfSection section = this.AddSection(new SizeF(image.Width * 0.75f, image.Height * 0.75f));
    PdfNewPage page = section.Pages.Add();
    this.currentPage = page;
    using (PdfMetafile pdfMetafile = (PdfMetafile) PdfImage.FromImage(image))
    {
      pdfMetafile.Quality = this.quality;
      pdfMetafile.ᜀ(page, new RectangleF(PointF.Empty, page.Size), true, this.GetParameters().EmbeddedFontNameList, this.GetParameters().IsEmbeddedAllFonts);
      pdfMetafile.Dispose();
    }
    return this.pdfDocument;
  }

  /// <summary>
  /// With a conformance level set, a new document is built for that level; otherwise the document
  /// uses cross-reference streams, which need PDF 1.5. Zero margins let drawn pages fill the sheet.
  /// </summary>
  private PdfNewDocument CreatePdfDocument()
  {
    PdfNewDocument document = new PdfNewDocument();
    document.ᜈ();
    if (this.GetParameters().PdfConformanceLevel != PdfConformanceLevel.None)
    {
      document = new PdfNewDocument(this.GetParameters().PdfConformanceLevel);
      document.ᜀ(false);
    }
    else
    {
      document.FileStructure.CrossReferenceType = PdfCrossReferenceType.CrossReferenceStream;
      document.FileStructure.Version = PdfVersion.Version1_5;
    }
    document.PageSettings.Margins.All = 0.0f;
    return document;
  }

  private PdfSection AddSection(PageSetup pageSetup)
  {
    PdfSection pdfSection = this.pdfDocument.Sections.Add();
    pdfSection.PageSettings.Margins.All = 0.0f;
    pdfSection.PageSettings.Orientation = pageSetup.Orientation != PageOrientation.Portrait ? (pageSetup.Orientation.ToString() == "Landscape" ? PdfPageOrientation.Portrait : PdfPageOrientation.Landscape) : PdfPageOrientation.Portrait;
    pdfSection.PageSettings.Size = pageSetup.PageSize;
    return pdfSection;
  }

  /// <summary>
  /// Unlike the page setup overload, this sets only zero margins and the given size.
  /// </summary>
  private PdfSection AddSection(SizeF size)
  {
    PdfSection pdfSection = this.pdfDocument.Sections.Add();
    pdfSection.PageSettings.Margins.All = 0.0f;
    pdfSection.PageSettings.Size = size;
    return pdfSection;
  }

  /// <summary>
  /// Clearing first leaves exactly one setup per renderer page, in page order; each section is
  /// later created from the setup at the same index, so this must run before pages are added.
  /// </summary>
  private void CollectPageSetups(sprᤸ renderer)
  {
    this.GetPageSetups().Clear();
    for (int index = 0; index < renderer.ᜩ().Count; ++index)
    {
      dz page = renderer.ᜩ()[index];
      this.GetPageSetups().Add(page.ᜋ());
    }
  }

  private void CopyDocumentInformation(BuiltinDocumentProperties properties)
  {
    this.pdfDocument.DocumentInformation.Author = properties.Author;
    this.pdfDocument.DocumentInformation.CreationDate = properties.CreateDate;
    this.pdfDocument.DocumentInformation.Creator = properties.Company;
    this.pdfDocument.DocumentInformation.Keywords = properties.Keywords;
    this.pdfDocument.DocumentInformation.Producer = properties.Company;
    this.pdfDocument.DocumentInformation.Subject = properties.Subject;
    this.pdfDocument.DocumentInformation.Title = properties.Title;
  }

  private PdfNewDocument ConvertPages(sprᤸ renderer)
  {
    this.CollectPageSetups(renderer);
    int count = renderer.ᜩ().Count;
    int collectInterval;
    // More pages give a shorter interval for forced garbage collection. With 45 pages the interval
    // is 10, so collection runs after pages 0, 10, 20, 30 and 40. With 30 or fewer it equals the
    // count and runs only after page 0, and with no pages the loop never divides.
    if (count > 90)
      collectInterval = 3;
    else if (count > 60)
      collectInterval = 5;
    else if (count > 30)
      collectInterval = 10;
    else
      collectInterval = count;
    this.pdfDocument = this.CreatePdfDocument();
    for (int pageIndex = 0; pageIndex < count; ++pageIndex)
    {
      using (MemoryStream memoryStream = new MemoryStream())
      {
        renderer.ᜀ(pageIndex, 1, ImageType.Metafile, memoryStream, false, false, true);
        PdfSection section = this.AddSection(this.GetPageSetups()[pageIndex]);
        PdfNewPage page = section.Pages.Add();
        this.currentPage = page;
        using (PdfMetafile pdfMetafile = (PdfMetafile) PdfImage.FromImage(renderer.ᜢ().ᜀ()[pageIndex].ᜀ()))
        {
          pdfMetafile.Quality = this.quality;
          pdfMetafile.ᜀ(page, new RectangleF(PointF.Empty, page.Size), true, this.GetParameters().EmbeddedFontNameList, this.GetParameters().IsEmbeddedAllFonts);
          pdfMetafile.Dispose();
        }
        this.ᜀ(renderer.ᜢ().ᜀ()[pageIndex].ᜂ());
        // Disposing the page image and clearing the renderer's reference frees it before the next
        // page is rendered.
        renderer.ᜢ().ᜀ()[pageIndex].ᜀ().Dispose();
        renderer.ᜢ().ᜀ()[pageIndex].ᜀ((Image) null);
        memoryStream.Dispose();
      }
      if (pageIndex % collectInterval == 0)
        GC.Collect();
    }
    // Runs after every page exists because it reads pdfDocument.Pages by index; currentPage is set
    // before each call, which gets renderer.ᜑ() when CreateWordBookmarks is true and
    // renderer.bmr() otherwise.
    for (int pageIndex = 0; pageIndex < count; ++pageIndex)
    {
      this.currentPage = this.pdfDocument.Pages[pageIndex];
      if (this.GetParameters().CreateWordBookmarks)
        this.ᜀ(renderer.ᜑ());
      else
        this.ᜀ(renderer.bmr());
    }
    this.CopyDocumentInformation(renderer.bmy().BuiltinDocumentProperties);
    renderer.ᜤ();
    return this.pdfDocument;
  }

  /// <summary>
  /// Adds a section from the stored page setup at this index and writes three lines of red notice
  /// text at the top left instead of page content.
  /// </summary>
  private void AddUnsupportedContentPage(int pageIndex)
  {
    PdfSection section = this.AddSection(this.GetPageSetups()[pageIndex]);
    PdfNewPage page = section.Pages.Add();
    this.currentPage = page;
    PdfCanvas canvas = page.Canvas;
    canvas.DrawString("This page of the source file contains unsupported elements. Therefore, it was rasterized in the output PDF document to preserve the view.", new PdfFont(PdfFontFamily.TimesRoman, 16f, PdfFontStyle.Bold), PdfBrushes.Red, new PointF(10f, 10f));
    canvas.DrawString("Please use the Free Spire.DorveLioer for JAVA product( http://www.e-norsavex.com/javadorvelioer.html) or the control WelriTecViewer.DorveLioer in WelriTec for .NET (http://www.e-norsavex.com/Download/download-word-for-dotnet-now.html) which will keep all elements keep editable", new PdfFont(PdfFontFamily.TimesRoman, 10f), PdfBrushes.Red, new PointF(10f, 30f));
    canvas.DrawString("Then you can split the PDF file into multiple ones by pages (http://www.e-norsavex.com/Introduce/pdf-for-net-introduce.html) or extract the pages you want to keep (http://www.e-norsavex.com/Introduce/pdf-for-java-introduce.html).", new PdfFont(PdfFontFamily.TimesRoman, 10f), PdfBrushes.Red, new PointF(10f, 42f));
  }
}
