// Written from its callers (PdfDocument.SaveToHttpResponse): the document saved as PDF into an HTTP response.
using System.IO;
using System.Web;

namespace LanvoDex
{
    public abstract partial class PdfDocumentBase
    {
        /// <summary>
        /// Saves the document as PDF into the stream and sends the stream's content as the context's response.
        /// </summary>
        public void Save(Stream stream, HttpContext context)
        {
            Save(stream);
            if (stream.CanSeek)
                stream.Position = 0;
            HttpResponse response = context.Response;
            response.ClearContent();
            response.ContentType = "application/pdf";
            stream.CopyTo(response.OutputStream);
            response.Flush();
        }

        /// <summary>
        /// Sends the document as a PDF file of the name, to be opened in the browser (Open) or saved (Save).
        /// </summary>
        public void Save(string fileName, HttpResponse response, HttpReadType type)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Save(stream);
                response.ClearContent();
                response.ContentType = "application/pdf";
                response.AddHeader("Content-Disposition",
                    (type == HttpReadType.Open ? "inline" : "attachment") + "; filename=" + HttpUtility.UrlEncode(fileName));
                response.AddHeader("Content-Length", stream.Length.ToString());
                stream.WriteTo(response.OutputStream);
                response.Flush();
            }
        }
    }
}
