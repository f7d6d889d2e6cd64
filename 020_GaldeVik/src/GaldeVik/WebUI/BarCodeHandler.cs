/*
 * Serves a barcode image over HTTP. ProcessRequest parses the query string into barcode settings
 * and builds a generator from them. It picks the image format from the "format" request value and
 * sets the response content type from that format. The generated image is saved into a memory
 * stream, rewound, and copied in chunks to the response output stream. Every value lives in
 * locals; the handler has no fields.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace GaldeVik.WebUI
{
    /// <summary>
    /// An ASP.NET handler that is used to produce a barcode image.
    /// </summary>
    public class BarCodeHandler : IHttpHandler
    {
        /// <summary>
        /// Gets an image format from the request's query string
        /// </summary>
        internal ImageFormat GetImageFormat(HttpContext context)
        {
            // The HttpRequest indexer looks in the query string, form, cookies and server
            // variables, not only the query string.
            string format = context.Request["format"];
            // Jpeg is returned whenever the value is missing, empty or unmatched, or when the
            // lookup throws.
            ImageFormat defaultFormat = ImageFormat.Jpeg;
            if (format != null && format.Length > 0)
            {
                // Any exception from the reflection lookup is swallowed, leaving Jpeg in place.
                try
                {
                    // Matches the value to a public static property of ImageFormat by name,
                    // ignoring case, so "png" and "PNG" both resolve to ImageFormat.Png.
                    PropertyInfo property = typeof(ImageFormat).GetProperty(format, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                    // The type check rejects static properties that are not ImageFormat values,
                    // and a match on MemoryBmp also falls back to Jpeg.
                    if (property != null && property.PropertyType == typeof(ImageFormat) && property.Name != "MemoryBmp")
                        defaultFormat = (ImageFormat)property.GetValue(null, null);
                }
                catch { }
            }
            return defaultFormat;
        }
        /// <summary>
        /// Copies data from one stream to another stream
        /// </summary>
        /// <param name="inStream">The source stream</param>
        /// <param name="outStream">The destination stream</param>

        private void CopyStream(Stream inStream, Stream outStream)
        {
            byte[] buffer = new byte[4096];
            int read;
            // Read returns 0 at the end of the stream, which ends the loop; only the bytes
            // actually read are written, since the last chunk may be shorter than the buffer.
            while ((read = inStream.Read(buffer, 0, 4096)) > 0)
            {
                outStream.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Gets the content type from the image format
        /// </summary>

        private string getContentType(ImageFormat format)
        {
            // Known formats print their name, for example "Png". Any other format prints a string
            // that is not in the table below, so the lookup throws.
            string name = format.ToString();
            if (name == null)
                throw new Exception(BarCodeHtmlHelper.DecodeString("",15));
            // Maps each format name to a case number for the switch; the capacity of 10 matches
            // the ten entries.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
            dictionary.Add("Bmp", 0);
            dictionary.Add("Jpeg", 1);
            dictionary.Add("Gif", 2);
            dictionary.Add("Exif", 3);
            dictionary.Add("Png", 4);
            dictionary.Add("Icon", 5);
            dictionary.Add("Jpg", 6);
            dictionary.Add("Emf", 7);
            dictionary.Add("Wmf", 8);
            dictionary.Add("Tiff", 9);
            int number;
            // An unlisted name throws instead of falling back to a default type.
            if (!dictionary.TryGetValue(name, out number))
                throw new Exception(BarCodeHtmlHelper.DecodeString("",15));
            // Tiff (9) has no case of its own and is handled by the default branch.
            switch (number)
            {
                case 0: return BarCodeHtmlHelper.DecodeString("",15);
                case 1: return BarCodeHtmlHelper.DecodeString("",15);
                case 2: return BarCodeHtmlHelper.DecodeString("",15);
                case 3: return BarCodeHtmlHelper.DecodeString("",15);
                case 4: return BarCodeHtmlHelper.DecodeString("",15);
                case 5:return BarCodeHtmlHelper.DecodeString("",15);
                case 6: return BarCodeHtmlHelper.DecodeString("",15);
                case 7: return BarCodeHtmlHelper.DecodeString("",15);
                case 8:return BarCodeHtmlHelper.DecodeString("",15);
                default:return BarCodeHtmlHelper.DecodeString("",15);
            };
        }

        #region IHttpHandler Members
        /// <summary>
        /// Process a HTTP request
        /// </summary>

        void IHttpHandler.ProcessRequest(HttpContext context)
        {
            // The settings are read back from the query string that BarCodeHtmlHelper builds with
            // QueryStringSerializer.ToQueryString.
            IBarcodeSettings settings = QueryStringSerializer.ParseQueryString(context.Request.QueryString);
            BarCodeGenerator generator = new BarCodeGenerator(settings);
            ImageFormat format = GetImageFormat(context);
            // The content type is chosen before the image is generated, so an unknown format
            // throws before any bytes reach the response.
            String contentType = getContentType(format);
            context.Response.ContentType = contentType;
            
            using (System.Drawing.Image i = generator.GenerateImage())
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    i.Save(stream, format);
                    // Saving leaves the position at the end; without this rewind, CopyStream would
                    // read nothing and the response would be empty.
                    stream.Seek(0, SeekOrigin.Begin);
                    CopyStream(stream, context.Response.OutputStream);
                }
            }
        }
        /// <summary>
        /// Is this handle reusable?
        /// </summary>

        bool IHttpHandler.IsReusable
        {
            // Lets ASP.NET reuse one instance for many requests, which holds because the handler
            // keeps no state between calls.
            get { return true; }
        }
        #endregion
    }
}
