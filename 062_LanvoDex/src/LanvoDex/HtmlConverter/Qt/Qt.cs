namespace LanvoDex.HtmlConverter.Qt
{
    internal struct FRect
    {
        public float Left;
        public float Top;
        public float Width;
        public float Height;

    }

    /// <summary>
    /// Both is its own bit (0x04), not Width | Height (0x03). Test for it by equality, not by
    /// testing the Width and Height bits.
    /// </summary>
    internal enum Clip
    {
        None = 0x00,
        Width = 0x01,
        Height = 0x02,
        Both = 0x04
    }

    internal struct Size
    {
        public float Width;
        public float Height;
    }
    
    internal struct Margins
    {

        public float Left;
        public float Top;
        public float Right;
        public float Bottom;

    }

    internal struct PdfLayoutHTMLResult
    {

        public FRect Bounds;
        public int Page;
        public FRect HTMLViewBounds;

    }

    internal enum PdfLayoutType
    {

        /// <summary>
        /// Sequentially paginate elements for all pages of the document.
        /// </summary>
        Paginate = 0x00,
        /// <summary>
        /// Layout the HTML on one PDF page, even if the view exceeds a PDF
        /// page's client height.
        /// </summary>
        OnePage = 0x01

    }

    /// <summary>
    /// Being a struct, a default instance has Resolution 0, LoadHtmlTimeout 0, Layout Paginate, all
    /// Clip fields None and JavaScript disabled.
    /// </summary>
    internal struct HTML2PDFOption
    {

        public int Resolution;
        public Size InitViewSize;
        public Size PageSize;
        public Margins PageMargins;
        public PdfLayoutType Layout;
        public Clip FitToPage;
        public Clip FitToHtml;
        public Clip TrimPage;
        public bool JavascriptEnabled;
        public int LoadHtmlTimeout;

    }
}
