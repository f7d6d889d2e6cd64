/*
 * Static entry point that turns a URL or HTML source into a PDF file through the native conversion
 * proxy. The shorter overloads fill in defaults or store the content type in a static field, then
 * funnel into the six-argument overload. That overload copies page size and margins into an
 * HTML2PDFOption, fixes resolution, layout and clipping, checks the proxy's provider and hands the
 * job off. PluginPath supplies the folder the proxy loads its library from.
 */
using System;
using System.Reflection;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System.Drawing;

namespace LanvoDex.HtmlConverter.Qt
{
    public class HtmlConverter
    {
        static String pluginPath;
        private static LoadHtmlType urlContent;

        /// <summary>
        /// Proxy's static constructor reads this once, so a custom value must be set before the
        /// first conversion; later sets do not change the loaded library.
        /// </summary>
        public static string PluginPath
        {
            get
            {
                // Lazily defaults to a subfolder beside the executing assembly's file.
                if (pluginPath == null)
                {
                    String applicationDirectory = (new FileInfo(Assembly.GetExecutingAssembly().Location)).DirectoryName;
                    pluginPath = Path.Combine(applicationDirectory, /*Bin*/PdfNamedAction.b("Bin",5));
                }

                return pluginPath;
            }
            set
            {
                pluginPath = value;
            }
        }

        public static void Convert(string url, string fileName)
        {
            // Defaults are JavaScript on, timeout 30000, page 612 by 792 and PdfMargins(90, 72);
            // the content type is whatever urlContent last held.
            Convert(url, fileName, true, 30000, new SizeF(612, 792), new PdfMargins(90, 72));
        }
        public static void Convert(string url, string fileName, LoadHtmlType urlHtml)
        {
            // Stored statically, so later calls through overloads without a content type reuse
            // this value.
            urlContent = urlHtml;
            Convert(url, fileName);
        }
        public static void Convert(string url, string fileName,
            bool enableJavaScript, int timeout, SizeF pageSize, PdfMargins margins)
        {
            HTML2PDFOption option = new HTML2PDFOption();
            option.Resolution = 96;
            option.PageSize.Width = pageSize.Width;
            option.PageSize.Height = pageSize.Height;
            option.PageMargins.Left = margins.Left;
            option.PageMargins.Top = margins.Top;
            option.PageMargins.Right = margins.Right;
            option.PageMargins.Bottom = margins.Bottom;
            option.Layout = PdfLayoutType.Paginate;
            option.FitToPage = Clip.None;
            option.FitToHtml = Clip.Both;
            option.TrimPage = Clip.None;
            option.JavascriptEnabled = enableJavaScript;

            option.LoadHtmlTimeout = timeout;

            // Blocks until the proxy's background thread has finished trying to load the native
            // library, then reports whether that worked.
            if (!Proxy.HasProvider())
                throw new InvalidOperationException(/*conversion convertor service is null!*/PdfNamedAction.b("conversion convertor service is null!",0));

            // The returned layout result is discarded.
            Proxy.Convert(url, fileName, option, urlContent);
        }

        public static void Convert(string url, string fileName,
            bool enableJavaScript, int timeout, SizeF pageSize, PdfMargins margins, LoadHtmlType urlHtml)
        {
            urlContent = urlHtml;
            Convert(url, fileName, enableJavaScript, timeout, pageSize, margins);
        }

    }
}
