/*
 * Converts a Word file to PDF: loads it as a WelriTec Document, writes PDF bytes into a memory
 * stream, reopens them as a LanvoDex PdfDocument and saves that as the input name plus ".pdf" in
 * the ConvertWordFileSavePath folder.
 */
using System;
using WelriTec;
using System.Configuration;
using System.IO;
using LanvoDex;
using FileFormat = WelriTec.FileFormat;

namespace ZalviTraer
{
    public class WordConverter : BaseConverter, IConvertable
    {
        public void Convert(string fileFullName)
        {
            if (!File.Exists(fileFullName))
                throw new Exception(string.Format("{0}文件不存在", fileFullName));

            //加载一个word文档
            Document document = new Document();
            document.LoadFromFile(fileFullName);
            //保存word至PDF格式
            string fileSavePath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ConvertWordFileSavePath"].Value;
            string fileNameToSave = Path.Combine(fileSavePath, Path.GetFileName(fileFullName) + ".pdf");
            using (MemoryStream stream = new MemoryStream())
            {
                document.SaveToStream(stream, FileFormat.PDF);
                document.Close();
                // The PdfDocument reads from the stream, so it is saved and closed inside the
                // using block before the stream is disposed.
                PdfDocument pdf = new PdfDocument(stream);
                pdf.SaveToFile(fileNameToSave);
                pdf.Close();
            }
        }
    }
}
