using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using LanvoDex.Graphics;

namespace LanvoDex.HtmlConverter
{
    // Written from its caller (PdfSection.ConvertHtml, the path of PdfDocument.LoadFromHTML): loads an HTML
    // page (URL or source code) into the framework's web browser control on an STA thread, waits for it,
    // and renders the whole page into an image with the page-break positions the section splits it at.
    internal class HtmlConverter : IDisposable
    {
        private const int DefaultViewWidth = 1024;
        private const int DefaultViewHeight = 768;
        private const int DefaultTimeout = 30000;
        private static readonly Regex ScriptBlock = new Regex(@"<script\b[^>]*>.*?</script\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex PageBreakStyle = new Regex(@"page-break-(before|after)\s*:\s*always", RegexOptions.IgnoreCase);

        private bool enableJavaScript = true;
        private bool enableHyperlinks = true;
        private int loadHtmlTimeout = DefaultTimeout;

        public bool EnableJavaScript
        {
            get { return enableJavaScript; }
            set { enableJavaScript = value; }
        }

        public bool EnableHyperlinks
        {
            get { return enableHyperlinks; }
            set { enableHyperlinks = value; }
        }

        /// <summary>Whether the page-break-before/after: always elements of the page split it.</summary>
        public bool AutoDetectPageBreak { get; set; }

        /// <summary>Milliseconds to wait for the page to load.</summary>
        public int LoadHtmlTimeout
        {
            get { return loadHtmlTimeout; }
            set { loadHtmlTimeout = value; }
        }

        /// <summary>Whether to wait WaitingTime milliseconds more after loading (for scripts that draw late).</summary>
        public bool IsWaiting { get; set; }

        public int WaitingTime { get; set; }

        /// <summary>Whether the url argument is a URL or the HTML source itself.</summary>
        public LoadHtmlType HtmlType { get; set; }

        /// <summary>Set once a page has finished loading.</summary>
        public bool LoadComplete { get; set; }

        public PdfPageSettings PageSettings { get; set; }

        /// <summary>
        /// Renders the page. width/height are the view size in pixels (0: the page's own size); ratio says
        /// which of them is kept: KeepWidth lays the page out at the width, KeepHeight cuts it at the height,
        /// FitPageSize scales the whole page into width x height.
        /// </summary>
        public HtmlToPdfResult Convert(string url, ImageType imageType, int width, int height, AspectRatio ratio)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }
            HtmlToPdfResult result = null;
            Exception error = null;
            Thread worker = new Thread(delegate()
            {
                try
                {
                    result = Render(url, width, height, ratio);
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            worker.SetApartmentState(ApartmentState.STA);
            worker.Start();
            worker.Join();
            if (error != null)
            {
                throw new InvalidOperationException("The HTML page could not be rendered: " + error.Message, error);
            }
            return result;
        }

        private HtmlToPdfResult Render(string url, int width, int height, AspectRatio ratio)
        {
            using (WebBrowser browser = new WebBrowser())
            {
                browser.ScrollBarsEnabled = false;
                browser.ScriptErrorsSuppressed = true;
                browser.Size = new Size(width > 0 ? width : DefaultViewWidth, height > 0 ? height : DefaultViewHeight);
                Load(browser, url);

                HtmlElement body = browser.Document != null ? browser.Document.Body : null;
                Size pageSize = browser.Size;
                if (body != null)
                {
                    Rectangle scroll = body.ScrollRectangle;
                    pageSize = new Size(Math.Max(scroll.Width, 1), Math.Max(scroll.Height, 1));
                }
                int renderWidth = pageSize.Width;
                int renderHeight = pageSize.Height;
                if (ratio == AspectRatio.KeepWidth && width > 0)
                {
                    renderWidth = width;
                }
                else if (ratio == AspectRatio.KeepHeight && height > 0)
                {
                    renderHeight = Math.Min(renderHeight, height);
                }
                browser.Size = new Size(renderWidth, renderHeight);
                Pump(browser);
                if (body != null && ratio == AspectRatio.KeepWidth)
                {
                    renderHeight = Math.Max(body.ScrollRectangle.Height, 1);
                    browser.Size = new Size(renderWidth, renderHeight);
                    Pump(browser);
                }

                Bitmap image = new Bitmap(renderWidth, renderHeight);
                browser.DrawToBitmap(image, new Rectangle(0, 0, renderWidth, renderHeight));
                if (ratio == AspectRatio.FitPageSize && width > 0 && height > 0)
                {
                    image = Fit(image, width, height);
                }
                ArrayList pageBreaks = GetPageBreaks(browser, image.Height, (float)image.Height / renderHeight);
                return new HtmlToPdfResult(image, pageBreaks);
            }
        }

        // Loads the page and pumps the message loop until it is complete (or the timeout passes).
        private void Load(WebBrowser browser, string url)
        {
            bool completed = false;
            browser.DocumentCompleted += delegate { completed = true; };
            if (HtmlType == LoadHtmlType.SourceCode)
            {
                browser.DocumentText = enableJavaScript ? url : ScriptBlock.Replace(url, string.Empty);
            }
            else
            {
                browser.Navigate(url);
            }
            DateTime deadline = DateTime.Now.AddMilliseconds(loadHtmlTimeout > 0 ? loadHtmlTimeout : DefaultTimeout);
            while (!completed || browser.ReadyState != WebBrowserReadyState.Complete)
            {
                if (DateTime.Now > deadline)
                {
                    throw new TimeoutException("Loading the HTML page timed out.");
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            if (IsWaiting && WaitingTime > 0)
            {
                DateTime until = DateTime.Now.AddMilliseconds(WaitingTime);
                while (DateTime.Now < until)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            LoadComplete = true;
        }

        private static void Pump(WebBrowser browser)
        {
            Application.DoEvents();
        }

        private static Bitmap Fit(Bitmap image, int width, int height)
        {
            float scale = Math.Min((float)width / image.Width, (float)height / image.Height);
            if (scale >= 1f)
            {
                return image;
            }
            Bitmap scaled = new Bitmap(Math.Max((int)(image.Width * scale), 1), Math.Max((int)(image.Height * scale), 1));
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(scaled))
            {
                g.DrawImage(image, 0, 0, scaled.Width, scaled.Height);
            }
            image.Dispose();
            return scaled;
        }

        // The heights (in points) of the parts between page breaks, top to bottom; one part (the whole
        // image) when breaks are not detected or there are none.
        private ArrayList GetPageBreaks(WebBrowser browser, int imageHeight, float scale)
        {
            System.Collections.Generic.List<int> positions = new System.Collections.Generic.List<int>();
            if (AutoDetectPageBreak && browser.Document != null)
            {
                foreach (HtmlElement element in browser.Document.All)
                {
                    string style = element.Style;
                    if (style == null)
                    {
                        continue;
                    }
                    Match match = PageBreakStyle.Match(style);
                    if (!match.Success)
                    {
                        continue;
                    }
                    int top = 0;
                    for (HtmlElement e = element; e != null; e = e.OffsetParent)
                    {
                        top += e.OffsetRectangle.Top;
                    }
                    int y = match.Groups[1].Value.ToLowerInvariant() == "before" ? top : top + element.OffsetRectangle.Height;
                    y = (int)(y * scale);
                    if (y > 0 && y < imageHeight)
                    {
                        positions.Add(y);
                    }
                }
                positions.Sort();
            }
            positions.Add(imageHeight);
            PdfUnitConvertor convertor = new PdfUnitConvertor();
            ArrayList parts = new ArrayList();
            int last = 0;
            foreach (int y in positions)
            {
                if (y > last)
                {
                    parts.Add(convertor.ConvertFromPixels(y - last, PdfGraphicsUnit.Point));
                    last = y;
                }
            }
            return parts;
        }

        public void Dispose()
        {
        }
    }
}
