/**
* convert PDF to Html
*/
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Implementation.Exporting.PdfToHtml;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class PdfToHtmlConverter
{
  private const int MinimumDpi = 60;

  private PdfToHtmlParameter parameter;

  internal PdfToHtmlParameter GetParameter()
  {
    return parameter;
  }

  internal void SetParameter(PdfToHtmlParameter value)
  {
    parameter = value;
  }

  internal void SetDpi(int value)
  {
    dpi = value;
  }

  /// <summary>
  /// Starts at 80 until SetDpi replaces it.
  /// </summary>
  private int dpi = 80;
  
  public PdfToHtmlConverter()
  {

  }
  /// <summary>
  /// Convert PDF document to HTML
  /// </summary>
  /// <param name="pdfDocument">PDF document instance</param>
  /// <param name="htmlFilePath">Converted HTML file path</param>
  public void SaveToFile(PdfDocumentBase pdfDocument, string htmlFilePath)
  {
    // Always uses StandardHtmlOptions and passes true as the setting, so output is split into
    // section files named from htmlFilePath.
    ConvertDocument(pdfDocument, htmlFilePath, true, true);
  }

  /// <summary>
  /// All pages are exported before the file is opened, then written as header, body start, each
  /// page followed by the same separator bytes, and footer. FileMode.Create replaces any existing
  /// file.
  /// </summary>
  internal void WriteDocument(PdfDocumentBase pdfDocument, string htmlFilePath)
  {
    byte[] array = Encoding.UTF8.GetBytes(PdfNamedAction.b("", 11));
    List<byte[]> htmlBytes = PdfPageExporter.ExportPageBytes(pdfDocument, htmlFilePath, false);
    using (FileStream fs = new FileStream(htmlFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
    {
      WriteHtmlHeader(fs, htmlFilePath);
      WriteBodyStart(fs);
      foreach (byte[] htmlByte in htmlBytes)
      {
        fs.Write(htmlByte, 0, htmlByte.Length);
        fs.Write(array, 0, array.Length);
      }
      WriteHtmlFooter(fs);
    }
  }

  /// <summary>
  /// Same layout as WriteDocument but into the caller's stream, which is left open. The header is
  /// given an empty file name, so the title part is empty.
  /// </summary>
  internal void WritePages(PdfDocumentBase pdfDocument, Stream stream, int startPageNumber, int endPageNumber)
  {
    byte[] array = Encoding.UTF8.GetBytes(PdfNamedAction.b("", 8));
    List<byte[]> htmlBytes = PdfPageExporter.ExportPageBytesInRange(pdfDocument, PdfNamedAction.b("", 8), false, startPageNumber, endPageNumber);
    WriteHtmlHeader(stream, "");
    WriteBodyStart(stream);
    foreach (byte[] htmlByte in htmlBytes)
    {
      stream.Write(htmlByte, 0, htmlByte.Length);
      stream.Write(array, 0, array.Length);
    }
    WriteHtmlFooter(stream);
  }

  /// <summary>
  /// Pages are batched and each full batch of SplitHtmlNumber pages becomes one section, and any
  /// remainder becomes a last, shorter section. With 10 pages and SplitHtmlNumber 4, sections hold
  /// pages 1-4, 5-8 and 9-10. A SplitHtmlNumber of 0 throws DivideByZeroException at the modulo.
  /// </summary>
  private void ConvertDocument(PdfDocumentBase pdfDocument, string fileName, bool standard, bool setting)
  {
    int pageCount = pdfDocument.Pages.Count;
    ArrayList pages = new ArrayList();
    EmbedFonts(pdfDocument, pageCount);
    FontCache2 fontCache = pdfDocument.DocumentFontCache;
    fontCache.wkz();
    ExportOptions2 options;
    if (!standard)
    {
      options = new CompactHtmlOptions();
    }
    else
    {
      options = new StandardHtmlOptions();
    }
    options.ovo(setting);
    options.ovn(this.GetParameter());
    if (options.ovp())
    {
      options.ovn(true);
    }
    int sectionNumber = 0;
    for (int pageNumber = 0; pageNumber < pageCount; pageNumber++)
    {
      pages.Add(pdfDocument.cuz(pageNumber));
      // This fires each time the batch reaches SplitHtmlNumber only because WriteSection clears
      // the list.
      if (pages.Count % this.GetParameter().SplitHtmlNumber == 0)
      {
        sectionNumber++;
        this.WriteSection(pages, options, fileName, pageCount, sectionNumber);
      }
    }
    if (pages.Count > 0)
    {
      sectionNumber++;
      this.WriteSection(pages, options, fileName, pageCount, sectionNumber);
    }
  }

  private void WriteSection(ArrayList pages, ExportOptions2 options, string fileName, int countPage, int sectionNumber)
  {
    // With no dot, the extension is empty and the whole name is the base.
    int dotIndex = fileName.LastIndexOf('.');
    if (dotIndex < 0)
    {
      dotIndex = fileName.Length;
    }
    string baseName = fileName.Substring(0, dotIndex);
    string extension = fileName.Substring(dotIndex, fileName.Length - dotIndex);
    // For section 3 with SplitHtmlNumber 4 and 10 pages, firstPage is 2*4+1 = 9, and lastPage is
    // 10 because 3*4 = 12 is not below 10.
    int firstPage = (sectionNumber - 1) * this.GetParameter().SplitHtmlNumber + 1;
    int lastPage = ((sectionNumber * this.GetParameter().SplitHtmlNumber < countPage) ? (sectionNumber * this.GetParameter().SplitHtmlNumber) : countPage);
    string sectionFileName = string.Concat(baseName, PdfNamedAction.b("", 2), firstPage, PdfNamedAction.b("", 2), lastPage, extension);
    ConvertToFlow(sectionFileName, options, pages);
    // Emptying the shared list starts the next batch.
    pages.Clear();
  }

  /// <summary>
  /// Calls cuy for every page index, then, for each font named in wkt whose wkz lookup is not null,
  /// writes it through a FontEmbedderBase into memory and stores the bytes back with wkv. The cast
  /// to FontResource3 throws InvalidCastException for any other type.
  /// </summary>
  private static void EmbedFonts(PdfDocumentBase pdfDocument, int pageCount)
  {
    FontCache2 fontCache = pdfDocument.DocumentFontCache;
    fontCache.wkx();
    for (int i = 0; i < pageCount; i++)
    {
      pdfDocument.cuy(i);
    }
    foreach (string text in fontCache.wkt().Values)
    {
      if (fontCache.wkz(text) != null)
      {
        FontResource3 ttfReader = (FontResource3)fontCache.wkz(text);
        using (MemoryStream mStream = new MemoryStream())
        {
          FontEmbedderBase localFontStorage = FontEmbedderBase.aecq((IFont)ttfReader, mStream);
          localFontStorage.aecq();
          fontCache.wkv(text, mStream.ToArray(), true);
        }
      }
    }
    fontCache.wkz();
  }

  /// <summary>
  /// RecognitionMode becomes Layout when ovp is true and Flow otherwise; line splitting and compact
  /// mode are always on. The writer is disposed once hta returns, even if it throws.
  /// </summary>
  public static void ConvertToFlow(string fileName, ExportOptions2 options, ArrayList pages)
  {
    if (options.ovp())
    {
      options.ovn(true);
    }
    using (HtmlDocumentWriter outPutter = CreateDocumentWriter(options, fileName, Path.GetFileNameWithoutExtension(fileName)))
    {
      DocumentWriter convertor = new DocumentWriter();
      LayoutOptions2 fpara = new LayoutOptions2();
      fpara.SetRecognitionMode(options.ovp() ? RecognitionMode.Layout : RecognitionMode.Flow);
      fpara.SetSplitLines(true);
      fpara.SetCompact(true);
      convertor.hta(pages, (DocumentWriterBase)outPutter, fpara);
    }
  }

  /// <summary>
  /// Only Xhtml and Html5 have writers; any other document type throws an Exception whose message
  /// is formatted with that type.
  /// </summary>
  public static HtmlDocumentWriter CreateDocumentWriter(ExportOptions2 options, string fileName, string title)
  {
    switch (options.ovm())
    {
      case HtmlDocumentType.Xhtml:
        return new XhtmlDocumentWriter(options, fileName, title);
      case HtmlDocumentType.Html5:
        return new Html5DocumentWriter(options, fileName, title);
      default:
        throw new Exception(string.Format(PdfNamedAction.b("", 4), options.ovm()));
    }
  }

  /// <summary>
  /// Six fragments are joined, the fifth wrapping the file name without directory or extension, and
  /// written as one UTF-8 block.
  /// </summary>
  private void WriteHtmlHeader(Stream stream, string fileName)
  {
    StringBuilder stringBuilder = new StringBuilder();
    stringBuilder.Append(PdfNamedAction.b("", 1));
    stringBuilder.Append(PdfNamedAction.b("", 1));
    stringBuilder.Append(PdfNamedAction.b("", 1));
    stringBuilder.Append(PdfNamedAction.b("", 1));
    stringBuilder.Append(PdfNamedAction.b("", 1) + System.IO.Path.GetFileNameWithoutExtension(fileName) + PdfNamedAction.b("", 1));
    stringBuilder.Append(PdfNamedAction.b("", 1));
    byte[] bytes = Encoding.UTF8.GetBytes(stringBuilder.ToString());
    stream.Write(bytes, 0, bytes.Length);
  }

  private void WriteBodyStart(Stream stream)
  {
    byte[] bytes = Encoding.UTF8.GetBytes(PdfNamedAction.b("", 15));
    stream.Write(bytes, 0, bytes.Length);
  }

  /// <summary>
  /// Closes what WriteHtmlHeader and WriteBodyStart opened, so it must come last.
  /// </summary>
  private void WriteHtmlFooter(Stream stream)
  {
    byte[] bytes = Encoding.UTF8.GetBytes(PdfNamedAction.b("", 17));
    stream.Write(bytes, 0, bytes.Length);
  }
}
