/*
 * Each of the five methods loads one document and writes it in another format. RTF, PDF, legacy
 * DOC and plain text each take a single save call. Page images are rendered first and then written
 * one file per page.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;

namespace DocX_WordDemo
{
    /// <summary>
    /// Provides methods for file convertion.
    /// </summary>
    public static class Conversion
    {
        public static void ConvertToRtf(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            document.SaveToFile(outputFileName, WelriTec.FileFormat.Rtf);
        }

        public static void ConvertToPdf(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            document.SaveToFile(outputFileName, WelriTec.FileFormat.PDF);
        }

        public static void ConvertToImg(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            Image[] images = document.SaveToImages(WelriTec.Documents.ImageType.Bitmap);
            // Each page is written as outputFileName-i.png with a zero-based index, e.g.
            // ToImage-0.png, ToImage-1.png. Every image is disposed right after saving to release
            // its bitmap.
            for (int i = 0; i < images.Length; i++)
            {
                images[i].Save(String.Format("{0}-{1}.png", outputFileName, i), ImageFormat.Png);
                images[i].Dispose();
            }
        }

        public static void ConvertToTxt(String fileName, String outputfileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            // Encoding.Default is used, so the code page of the text file depends on the runtime
            // and the machine.
            document.SaveToTxt(outputfileName, Encoding.Default);
        }

        public static void ConvertToDoc(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            document.SaveToFile(outputFileName, WelriTec.FileFormat.Doc);
        }
    }
}
