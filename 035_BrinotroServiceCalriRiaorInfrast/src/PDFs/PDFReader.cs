/*
 * Pulls text out of PDF documents in two ways: OCR over images embedded in pages, and collecting
 * the strings drawn by text operators in page content. The OCR methods take the same path for each
 * page. They read the page's /Resources /XObject dictionary and go through each referenced image.
 * ConvertToImage keeps only images whose /Filter matches the requested format and returns their
 * bytes, and a fresh Tesseract engine appends its recognized text line by line. ReadText instead
 * parses the content stream and lets the ExtractText overloads gather Tj and TJ string operands.
 * Other members count pages, hand back one page's image, or copy a page range into a new PDF.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using TesseractOCR;
using TesseractOCR.Enums;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Advanced;
using PdfSharpCore.Pdf.Content;
using PdfSharpCore.Pdf.Content.Objects;
using PdfSharpCore.Pdf.IO;
using Brinotro.Service.CalriRiaor.Domain.PDFs;
using System.Data;
using System.Linq;



namespace Brinotro.Service.CalriRiaor.Infrastructure.PDFs;

public class PDFReader : IPDFReader
{
    private readonly ILogger logger;

    public PDFReader(ILogger<PDFReader> logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// Reads every page from startPageIndex to the last one, so a start at or past PageCount
    /// returns an empty string. Only images whose /Filter matches specificFormat are read, so a
    /// null format produces no image text.
    /// </summary>
    public Task<string> ReadAsync(Stream stream, int startPageIndex = 0, string? specificFormat = null)
    {
        // 開啟 PDF 文件
        PdfDocument document = PdfReader.Open(stream);

        StringBuilder allText = new StringBuilder();

        for (int pageIndex = startPageIndex; pageIndex < document.PageCount; pageIndex++)
        {
            PdfPage page = document.Pages[pageIndex];

            PdfDictionary resources = page.Elements.GetDictionary("/Resources");
            if (resources != null)
            {
                PdfDictionary xObject = resources.Elements.GetDictionary("/XObject");
                if (xObject != null)
                {
                    // Only XObjects held as indirect references whose /Subtype is /Image are
                    // considered; form XObjects and other kinds are passed over.
                    foreach (var item in xObject.Elements.Values)
                    {
                        if (item is PdfReference xNewReference)
                        {
                            if (xNewReference.Value is PdfDictionary xObj &&
                                xObj.Elements.GetString("/Subtype") == "/Image")
                            {
                                try
                                {
                                    // A new engine is built for each image and disposed after it.
                                    // The first argument is the folder holding the language data,
                                    // which is read for English with the LSTM engine only.
                                    using (var engine = new Engine("Tesseract", "eng", TesseractOCR.Enums.EngineMode.LstmOnly))
                                    {
                                        engine.SetVariable("user_defined_dpi", "300");
                                        // The whitelist limits recognition to digits, ASCII
                                        // letters, a few punctuation marks and space, so no other
                                        // characters can appear in the output.
                                        engine.SetVariable("tessedit_char_whitelist", "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz/.,-' '");

                                        object data;
                                        if (!ConvertToImage(xObj, specificFormat, out data))
                                        {
                                            // Skipping here still disposes the engine through its
                                            // using block and then moves on to the next XObject.
                                            continue;
                                        }

                                        if (data is byte[] bytes)
                                        {
                                            using (var img = TesseractOCR.Pix.Image.LoadFromMemory(bytes))
                                            {
                                                using (var page1 = engine.Process(img))
                                                {
                                                    // Each image's recognized text is followed by a
                                                    // newline, which keeps images on the same page and
                                                    // on later pages apart in the result.
                                                    allText.Append($"{page1.Text}\n");
                                                }
                                            }
                                        }
                                        else if (data is System.Drawing.Bitmap bitmap)
                                        {
                                            // The Bitmap is disposed together with the temporary
                                            // BMP stream it is saved into for Tesseract to load.
                                            using (bitmap)
                                            using (var ms = new MemoryStream())
                                            {
                                                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                                                using (var img = TesseractOCR.Pix.Image.LoadFromMemory(ms))
                                                {
                                                    using (var page1 = engine.Process(img))
                                                    {
                                                        allText.Append($"{page1.Text}\n");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure on one image is logged with its page index and the
                                    // loop goes on, so one bad image does not stop the rest of the
                                    // document.
                                    logger.LogError(ex, "ReaddAsync failed. PageIndex={PageIndex}", pageIndex);
                                }
                            }
                        }
                    }
                }
            }
        }

        return Task.FromResult(allText.ToString());
    }

    /// <summary>
    /// Returns the text drawn by Tj and TJ operators on every page, one line per operator, with a
    /// blank line after each page. Strings are appended as parsed, with no font encoding mapping.
    /// Unlike the OCR methods, this method disposes the document it opens.
    /// </summary>
    public string ReadText(Stream stream)
    {
        using (PdfDocument document = PdfReader.Open(stream))
        {
            StringBuilder text = new StringBuilder();
            foreach (PdfPage page in document.Pages)
            {
                ExtractText(ContentReader.ReadContent(page), text);
                text.AppendLine();
            }

            return text.ToString();
        }
    }

    /// <summary>
    /// Opens the whole document only to read its page count, and disposes it before returning.
    /// </summary>
    public int GetPageCount(Stream stream)
    {
        using (PdfDocument document = PdfReader.Open(stream))
        {
            return document.Pages.Count;
        }
    }

    /// <summary>
    /// Returns the first image on page pageNo whose filter matches specificFormat. If no image
    /// matches or every attempt fails, it returns an empty stream.
    /// </summary>
    public Task<Stream> ConvertToImageAsync(Stream stream, int pageNo = 0, string? specificFormat = null)
    {
        PdfDocument document = PdfReader.Open(stream);
        PdfPage page = document.Pages[pageNo];

        PdfDictionary resources = page.Elements.GetDictionary("/Resources");
        if (resources != null)
        {
            PdfDictionary xObject = resources.Elements.GetDictionary("/XObject");
            if (xObject != null)
            {
                foreach (var item in xObject.Elements.Values)
                {
                    if (item is PdfReference xNewReference)
                    {
                        if (xNewReference.Value is PdfDictionary xObj &&
                            xObj.Elements.GetString("/Subtype") == "/Image")
                        {
                            try
                            {
                                using (var engine = new Engine("Tesseract", "eng", TesseractOCR.Enums.EngineMode.LstmOnly))
                                {
                                    engine.SetVariable("user_defined_dpi", "300");
                                    engine.SetVariable("tessedit_char_whitelist", "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz/.,-' '");

                                    object data;
                                    if (!ConvertToImage(xObj, specificFormat, out data))
                                    {
                                        continue;
                                    }

                                    if (data is byte[] bytes)
                                    {
                                        // Raw /DCTDecode data is already a JPEG file, and the
                                        // CCITT path yields complete TIFF bytes, so the bytes are
                                        // wrapped as they are and the stream starts at position 0.
                                        return Task.FromResult<Stream>(new MemoryStream(bytes));
                                    }
                                    else if (data is System.Drawing.Bitmap image)
                                    {
                                        // After Save, the stream's position sits at the end of the
                                        // BMP data, so a caller must rewind it before reading.
                                        Stream xStreamResult = new MemoryStream();
                                        image.Save(xStreamResult, System.Drawing.Imaging.ImageFormat.Bmp);
                                        image.Dispose();
                                        return Task.FromResult(xStreamResult);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.LogError(ex, "ConvertToImageAsync failed. PageIndex={PageIndex}", pageNo);
                            }
                        }
                    }
                }
            }
        }

        return Task.FromResult<Stream>(new MemoryStream());
    }

    /// <summary>
    /// Runs the same per-image OCR as ReadAsync but only on page pageNo. The text of every matching
    /// image on that page is joined, each followed by a newline.
    /// </summary>
    public Task<string> ReadSinglePageAsync(Stream stream, int pageNo = 0, string? specificFormat = null)
    {
        // 開啟 PDF 文件
        PdfDocument document = PdfReader.Open(stream);

        StringBuilder allText = new StringBuilder();

        PdfPage page = document.Pages[pageNo];

        PdfDictionary resources = page.Elements.GetDictionary("/Resources");
        if (resources != null)
        {
            PdfDictionary xObject = resources.Elements.GetDictionary("/XObject");
            if (xObject != null)
            {
                foreach (var item in xObject.Elements.Values)
                {
                    if (item is PdfReference xNewReference)
                    {
                        if (xNewReference.Value is PdfDictionary xObj &&
                            xObj.Elements.GetString("/Subtype") == "/Image")
                        {
                            try
                            {
                                using (var engine = new Engine("Tesseract", "eng", TesseractOCR.Enums.EngineMode.LstmOnly))
                                {
                                    engine.SetVariable("user_defined_dpi", "300");
                                    engine.SetVariable("tessedit_char_whitelist", "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz/.,-' '");

                                    object data;
                                    if (!ConvertToImage(xObj, specificFormat, out data))
                                    {
                                        continue;
                                    }

                                    if (data is byte[] bytes)
                                    {
                                        using (var img = TesseractOCR.Pix.Image.LoadFromMemory(bytes))
                                        {
                                            using (var page1 = engine.Process(img))
                                            {
                                                allText.Append($"{page1.Text}\n");
                                            }
                                        }
                                    }
                                    else if (data is System.Drawing.Bitmap bitmap)
                                    {
                                        using (bitmap)
                                        using (var ms = new MemoryStream())
                                        {
                                            bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                                            using (var img = TesseractOCR.Pix.Image.LoadFromMemory(ms))
                                            {
                                                using (var page1 = engine.Process(img))
                                                {
                                                    allText.Append($"{page1.Text}\n");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.LogError(ex, "ReaddAsync failed. PageIndex={PageIndex}", pageNo);
                            }
                        }
                    }
                }
            }
        }

        return Task.FromResult(allText.ToString());
    }

    /// <summary>
    /// Copies pages startPage through endPage, both included, into a new document. For example, 0
    /// and 2 give three pages, and the defaults give only the first page. Import mode is needed so
    /// that pages of one document can be added to another.
    /// </summary>
    public Stream TakePartialPDF(Stream sourcePDF, int startPage = 0, int endPage = 0)
    {
        using (PdfDocument cydaRelDocument = PdfReader.Open(sourcePDF, PdfDocumentOpenMode.Import))
        {
            using (PdfDocument xNewPdf = new PdfDocument())
            {
                for (var i = startPage; i <= endPage; i++)
                {
                    xNewPdf.AddPage(cydaRelDocument.Pages[i], default(PdfSharpCore.Pdf.AnnotationCopyingType));
                }

                // The memory stream is created outside the disposing scopes, so it outlives both
                // documents and is handed to the caller.
                MemoryStream xStreamResult = new MemoryStream();

                xNewPdf.Save(xStreamResult);

                return xStreamResult;
            }
        }
    }

    private byte[] ImageToByteArray(System.Drawing.Image imageIn)
    {
        // ImageConverter returns the image's bytes in the image's own stored format.
        return (byte[])new System.Drawing.ImageConverter().ConvertTo(imageIn, typeof(byte[]));
    }

    /// <summary>
    /// A case-insensitive match against specificFormat gates the conversion, and the switch then
    /// uses the filter name exactly as stored in the PDF. /DCTDecode images come back as their raw
    /// stream bytes and /CCITTFaxDecode images go through ToImage. Any other filter yields false
    /// with a null result.
    /// </summary>
    private bool ConvertToImage(PdfDictionary image, string? specificFormat, out object result)
    {
        string filter = image.Elements.GetName("/Filter");

        if (!filter.Equals(specificFormat, System.StringComparison.OrdinalIgnoreCase))
        {
            result = null;
            return false;
        }

        switch (filter)
        {
            case "/DCTDecode":
                result = image.Stream.Value;
                return true;
            case "/CCITTFaxDecode":
                result = image.ToImage();
                return true;
            default:
                result = null;
                return false;
        }
    }

    /// <summary>
    /// Sends a parsed content object to the overload for its runtime type. A type not listed here
    /// throws NotImplementedException naming that type, and the exception ends ReadText.
    /// </summary>
    private void ExtractText(CObject obj, StringBuilder target)
    {
        if (obj is CArray)
            ExtractText((CArray)obj, target);
        else if (obj is CComment)
            ExtractText((CComment)obj, target);
        else if (obj is CInteger)
            ExtractText((CInteger)obj, target);
        else if (obj is CName)
            ExtractText((CName)obj, target);
        else if (obj is CNumber)
            ExtractText((CNumber)obj, target);
        else if (obj is COperator)
            ExtractText((COperator)obj, target);
        else if (obj is CReal)
            ExtractText((CReal)obj, target);
        else if (obj is CSequence)
            ExtractText((CSequence)obj, target);
        else if (obj is CString)
            ExtractText((CString)obj, target);
        else
            throw new NotImplementedException(obj.GetType().AssemblyQualifiedName);
    }

    /// <summary>
    /// A CArray is walked as a sequence, which is how the strings and spacing numbers mixed in a TJ
    /// operand are reached.
    /// </summary>
    private void ExtractText(CArray obj, StringBuilder target)
    {
        foreach (CObject item in ((CSequence)obj))
            ExtractText(item, target);
    }

    /// <summary>
    /// Comments, integers, names, numbers and reals carry no drawn text, so these overloads add
    /// nothing.
    /// </summary>
    private void ExtractText(CComment obj, StringBuilder target)
    {

    }

    private void ExtractText(CInteger obj, StringBuilder target)
    {

    }

    private void ExtractText(CName obj, StringBuilder target)
    {

    }

    private void ExtractText(CNumber obj, StringBuilder target)
    {

    }

    /// <summary>
    /// Only Tj and TJ contribute: their string operands are appended and a newline closes each
    /// operator. As a result, text split across several Tj calls on one line comes out on separate
    /// lines.
    /// </summary>
    private void ExtractText(COperator obj, StringBuilder target)
    {

        if (obj.OpCode.OpCodeName == OpCodeName.Tj || obj.OpCode.OpCodeName == OpCodeName.TJ)
        {
            foreach (var cObject in obj.Operands)
            {
                ExtractText(cObject, target);
            }

            target.Append("\n");
        }
    }

    private void ExtractText(CReal obj, StringBuilder target)
    {

    }

    /// <summary>
    /// The top-level page content arrives as a CSequence, so recursing over its items reaches every
    /// operator.
    /// </summary>
    private void ExtractText(CSequence obj, StringBuilder target)
    {
        foreach (var cObject in ((CSequence)obj))
        {
            ExtractText(cObject, target);
        }
    }

    private void ExtractText(CString obj, StringBuilder target)
    {
        target.Append(obj.Value);
    }
}
