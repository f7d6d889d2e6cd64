// Written from its callers (Program.Main, the path without "Y"): PDF to Word/PDF and to images over LanvoDex's PdfDocument, with the same page range rule as the part's Aspose converters.
using LanvoDex;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ZalviTraor
{
    class SpireTransPDF
    {
        /// <summary>Saves pages nStart..nEnd (1-based, nEnd capped at the page count) in the format named by format ("doc", "docx", "pdf", ...).</summary>
        public static int Convert(string input, string password, string output, int nStart, int nEnd, string format)
        {
            int status = 0;
            try
            {
                FileFormat fileFormat;
                if (!Enum.TryParse(format.TrimStart('.'), true, out fileFormat))
                {
                    throw new NotSupportedException("LanvoDex saves no " + format + " file.");
                }
                PdfDocument doc = new PdfDocument(input, password);
                PdfDocument docNew = new PdfDocument();
                int nLen = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;
                if (nStart <= nLen)
                {
                    docNew.InsertPageRange(doc, nStart - 1, nLen - 1);
                }
                docNew.SaveToFile(output, fileFormat);
                docNew.Close();
                doc.Close();
            }
            catch (Exception ex1)
            {
                Console.WriteLine(ex1.Message);
                status = -1;
            }
            return status;
        }

        /// <summary>
        /// Saves pages nStart..nEnd as images of type suffix (jpg, jpeg, png, bmp, tiff), each shrunk to 1/nRate of its
        /// size: the first to output, the next ones beside it as name_page.ext.
        /// </summary>
        public static int Convert2Img(string input, string password, string output, int nStart, int nEnd, int nRate, string suffix)
        {
            int status = 0;
            try
            {
                ImageFormat imageFormat = ImageFormatOf(suffix);
                int rate = nRate < 1 ? 1 : nRate;
                PdfDocument doc = new PdfDocument(input, password);
                int nLen = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;
                for (int i = nStart; i <= nLen; i++)
                {
                    string file = i == nStart ? output
                        : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(output)), Path.GetFileNameWithoutExtension(output) + "_" + i + Path.GetExtension(output));
                    using (Image page = doc.SaveAsImage(i - 1))
                    using (Bitmap small = new Bitmap(page, Math.Max(1, page.Width / rate), Math.Max(1, page.Height / rate)))
                    {
                        small.Save(file, imageFormat);
                    }
                }
                doc.Close();
            }
            catch (Exception ex1)
            {
                Console.WriteLine(ex1.Message);
                status = -1;
            }
            return status;
        }

        static ImageFormat ImageFormatOf(string suffix)
        {
            switch (suffix)
            {
                case "jpg":
                case "jpeg":
                    return ImageFormat.Jpeg;
                case "png":
                    return ImageFormat.Png;
                case "bmp":
                    return ImageFormat.Bmp;
                case "tiff":
                    return ImageFormat.Tiff;
                default:
                    throw new NotSupportedException("No image type " + suffix + ".");
            }
        }
    }
}
