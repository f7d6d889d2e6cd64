using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.HtmlConverter.Qt
{
	/// <summary>
	/// Convert the html document to pdf document.
	/// </summary>
	public class HtmlConverter
	{
        private static string pluginPath;
        /// <summary>
		/// Gets or sets the plugin path to HTMLConverter.dll, HTMLConverter.dll need other dlls to support, other
        /// dlls include Qt5Core.dll, Qt5Gui.dll, Qt5Network.dll, Qt5Widgets.dll, Qt5WebKit.dll, Qt5WebKitWidgets.dll,
        /// Qt5V8.dll and so on..
		/// </summary>
        public static string PluginPath
		{
			get 
			{
                if (pluginPath == null)
                {
					System.IO.FileInfo info = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    string path = info.DirectoryName;
                    pluginPath = System.IO.Path.Combine(path, "ll-Plugin_x64");
                }
                return pluginPath;
			}
			set 
			{
				pluginPath = value;
			}
		}

        static LoadHtmlType urlContent;

		/// <summary>
		/// Convert the html web page to pdf document use default option.
		/// default option includes:
		/// pdf width = 612, pdf height = 792.
		/// enable Javascipt.
		/// timeout to load the html = 30000 msec.
		/// </summary>
		/// <param name="url"></param>
		/// <param name="fileName"></param>
		public static void Convert(string url, string fileName)
		{
            Convert(url, fileName, true, 30000, new SizeF(612f, 792f), new PdfMargins(90f, 72f));
		}

        public static void Convert(string url, System.IO.Stream stream)
        {
            Convert(url, stream, true, 30000, new SizeF(612f, 792f), new PdfMargins(90f, 72f));
        }

        public static void Convert(string url, string fileName, LoadHtmlType urlHtml)
        {
            urlContent = urlHtml;
            Convert(url, fileName);
        }

        public static void Convert(string url, System.IO.Stream stream, LoadHtmlType urlHtml)
        {
            urlContent = urlHtml;
            Convert(url, stream);
        }

        /// <summary>
		/// Convert the html web page to pdf document use default option.
		/// </summary>
		/// <param name="url">URL of the html web page.</param>
		/// <param name="fileName">Path to save the pdf document.</param>
		/// <param name="enableJavaScript">Enable or disable javascript in html web page. true: enable, false: disable.</param>
		/// <param name="timeout">Timeout to load the html web page.</param>
		/// <param name="pageSize">The size of the pdf document. for example: SizeF(595f, 842f)</param>
		/// <param name="margins">the margins of the pdf document. for example: PorbMargins(0f, 0f, 0f, 0f)</param>
		public static void Convert(string url, string fileName, bool enableJavaScript, int timeout, SizeF pageSize, PdfMargins margins)
		{
            HTML2PDFOption option = init(url, enableJavaScript, timeout, pageSize, margins);

            Proxy.Convert(url, fileName, option, urlContent);

		}

        public static void Convert(string url, System.IO.Stream stream, bool enableJavaScript, int timeout, SizeF pageSize, PdfMargins margins)
        {
            HTML2PDFOption option = init(url, enableJavaScript, timeout, pageSize, margins);

            Proxy.Convert(url, stream, option, urlContent);
        }

        private static HTML2PDFOption init(string url, bool enableJavaScript, int timeout, System.Drawing.SizeF pageSize, LanvoDex.Graphics.PdfMargins margins)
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

            if (!Proxy.HasProvider())
            {
                throw new InvalidOperationException("There is no PDF layout plugins");
            }

            return option;
        }

        public static void Convert(string url, string fileName, bool enableJavaScript, int timeout, SizeF pageSize, PdfMargins margins, LoadHtmlType urlHtml)
        {
            urlContent = urlHtml;
            Convert(url, fileName, enableJavaScript, timeout, pageSize, margins);
        }

        public static void Convert(string url, System.IO.Stream stream, bool enableJavaScript, int timeout, SizeF pageSize, PdfMargins margins, LoadHtmlType urlHtml)
        {
            urlContent = urlHtml;
            Convert(url, stream, enableJavaScript, timeout, pageSize, margins);
        }
    }
}
