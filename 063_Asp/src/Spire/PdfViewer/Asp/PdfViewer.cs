/*
 * Hosts a toolbar and a document viewer in a panel and serves a PDF to the browser through ASP.NET
 * client callbacks. Each Load method first copies the shared settings into the document viewer
 * (ApplySettings), then loads the file or stream, then sizes and names both children from the page
 * bounds (ApplyLayout). Rendering writes a block of JavaScript globals prefixed with ClientID,
 * with one entry per page, plus a startup script whose CallPdfServer function sends callbacks to
 * this control. In each callback, RaiseCallbackEvent parses a Key:Value;Key:Value argument into
 * _dictionary, and GetCallbackResult builds its reply from that same dictionary. Most tuning
 * values sit in static fields, so they are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.IO;
using Spire.PdfViewer.Forms;

namespace Spire.PdfViewer.Asp
{
    [ToolboxData("<{0}:PdfViewer runat=server></{0}:PdfViewer>")]
    public class PdfViewer : Panel, ICallbackEventHandler, IPostBackEventHandler
    {
        #region 字段
        /// <summary>
        /// Both children are created in the constructor and added to Controls in
        /// CreateChildControls. ApplyLayout gives them IDs built from this control's ClientID, and
        /// the emitted script refers to those same IDs as _toolbarId and _documentId.
        /// </summary>
        private  PdfViewerToolbar fldPdfViewerToolbar;
        private  PdfDocumentViewer fldPdfDocumentViewer;
        private string cacheStream;
        
        #endregion
        /// <summary>
        /// 新建 PdfViewer 类
        /// </summary>
        public PdfViewer()
        {
            fldPdfViewerToolbar = new PdfViewerToolbar();
            fldPdfDocumentViewer = new PdfDocumentViewer();
        }

        #region 属性

        /// <summary>
        /// 获取文件所在目录
        /// </summary>
        public string FileName
        {
            get 
            {  
                // Returns the directory part of the viewer's VirtualPdfFile, not a file name.
                // Path.GetDirectoryName gives null when VirtualPdfFile is null and an empty string
                // when the value has no directory part.
                return Path.GetDirectoryName(fldPdfDocumentViewer.VirtualPdfFile); }
        }
        /// <summary>
        /// 获取Pdf页面数
        /// </summary>
        public int CountPage
        {
            get
            {
                return fldPdfDocumentViewer.CountPage;
            }
        }

        /// <summary>
        /// 当使用鼠标滚轮浏览PDF文档时页面之间的滚动间隔（毫秒）默认500
        /// </summary>
        private static ushort scrollInterval = 500;
        /// <summary>
        /// The backing field is static, so setting this on one viewer changes it for every
        /// PdfViewer in the application domain. It reaches the child viewer only when ApplySettings
        /// runs, and RenderContents also writes it into the client settings object.
        /// </summary>
        public ushort ScrollInterval
        {
            get
            {
                return scrollInterval;
            }
            set
            {
                scrollInterval= value;
            }
        }

        /// <summary>
        /// 预加载PDF页面间隔（旧）
        /// </summary>
        private static ushort cacheInterval = 1000;
        public ushort CacheInterval
        {
            get
            {
                return cacheInterval;
            }
            set
            {
                cacheInterval = value;
            }
        }

        private static ushort cacheTime = 1200;
        public ushort CacheTime
        {
            get
            {
                return cacheTime;
            }
            set
            {
                cacheTime=value;
            }
        }



        /// <summary>
        /// 预加载PDF时间间隔（新）
        /// </summary>
        private static ushort cacheStreamInterval = 1000;
        public ushort CacheStreamInterval
        {
            get
            {
                return cacheStreamInterval;
            }
            set
            {
                cacheStreamInterval = value;
            }
        }

        private static ushort cacheStreamTime = 1200;
        public ushort CacheStreamTime
        {
            get
            {
                return cacheStreamTime;
            }
            set
            {
                cacheStreamTime = value;
            }
        }

        /// <summary>
        /// 预加载PDF图片
        /// </summary>
        private static ushort cacheNumberImage = 100;
        public ushort CacheNumberImage
        {
            get
            {
                return cacheNumberImage;
            }
            set
            {
                cacheNumberImage = value;
                // A zero image cache count also sets the static CacheInterval and CacheTime to
                // zero. Setting a nonzero count later does not restore them.
                if (cacheNumberImage == 0)
                {
                    this.CacheInterval = 0;
                    this.CacheTime = 0;
                }
            }
        }

        private static float zoomFactor = 1.0f;
        public float ZoomFactor
        {
            get
            {
                return zoomFactor;
            }
            set
            {
                zoomFactor = value;
            }
        }

 


        /// <summary>
        /// RaiseCallbackEvent fills this from the callback argument. GetCallbackResult reads it,
        /// and ASP.NET calls it after RaiseCallbackEvent within the same callback request.
        /// </summary>
        private Dictionary<string, string> _dictionary = new Dictionary<string, string>();
        /// <summary>
        /// 预加载流数目
        /// </summary>
        private static ushort cacheNumberStream = 100;
        public ushort CacheNumberStream
        {
            get
            {

                return cacheNumberStream;

            }
            set
            {
                cacheNumberStream = value;

            }
        }

        /// <summary>
        /// 自定义错误信息
        /// </summary>
        private static string customErrorMessages =string.Empty;
        public string CustomErrorMessages
        {
            get
            {
                return customErrorMessages;
            }
            set
            {
                customErrorMessages = value;
            }
        }

        /// <summary>
        /// Only the LoadFromStream overloads set this; the LoadFromFile overloads leave it false.
        /// </summary>
        private bool loadStreamComplete = false;

        /// <summary>
        /// 是否完整加载PDF
        /// </summary>
        public bool LoadStreamComplete
        {
            get
            {

                return loadStreamComplete;
            }
          
        }

        #endregion


        #region 方法
        /// <summary>
        /// 实例化所有配置
        /// </summary>
       internal void ApplySettings()
        {
            // Resets the document viewer to page 1 and copies the static settings into it. Every
            // Load method calls this before loading, so the document loads with the current cache,
            // zoom and error-message values. RegisterSessionViewer records this ClientID with the
            // viewer.
            fldPdfDocumentViewer.CurrentPage = 1;
            fldPdfDocumentViewer.CacheInterval = this.CacheInterval;
            fldPdfDocumentViewer.CacheTime = this.CacheTime;
            fldPdfDocumentViewer.CacheNumberImage = this.CacheNumberImage;
            fldPdfDocumentViewer.ScrollInterval = this.ScrollInterval;
            fldPdfDocumentViewer.ZoomFactor = this.ZoomFactor;
            fldPdfDocumentViewer.CustomErrorMessages = this.CustomErrorMessages;
            // The toolbar receives only the zoom factor from these settings.
            fldPdfViewerToolbar.ZoomFactor = this.ZoomFactor;
            fldPdfDocumentViewer.CacheStreamInterval = this.CacheStreamInterval;
            fldPdfDocumentViewer.CacheStreamTime = this.CacheStreamTime;
            fldPdfDocumentViewer.CacheNumberStream =this.CacheNumberStream;
            fldPdfDocumentViewer.IsUsedPdfViewer = true;
            fldPdfDocumentViewer.RegisterSessionViewer(this.ClientID);
        }

        /// <summary>
        /// 实例化工具条和内容
        /// </summary>
        internal void ApplyLayout()
        {
            // A nonzero Height reserves 40 units for the toolbar. For example, Height 600 gives
            // the document viewer 560.
            if (this.Height.Value != 0)
            {
                fldPdfViewerToolbar.Height = new Unit(40);
                fldPdfDocumentViewer.Height = new Unit(this.Height.Value - 40);
            }
            // Width is first taken from the first page's bounds and then replaced by the control's
            // own Width when that is nonzero, so an explicit Width always wins.
            if (fldPdfDocumentViewer.PageBounds != null)
            {
                if (fldPdfDocumentViewer.PageBounds.Length > 0)
                {
                    fldPdfDocumentViewer.Width = fldPdfDocumentViewer.PageBounds[0].Width;
                    fldPdfViewerToolbar.Width = fldPdfDocumentViewer.PageBounds[0].Width;
                }
            }

            if (this.Width.Value != 0)
            {
                fldPdfDocumentViewer.Width = this.Width;
                fldPdfViewerToolbar.Width = this.Width;
            }

            if (fldPdfDocumentViewer.PageBounds != null)
            {
                if (fldPdfDocumentViewer.PageBounds.Length > 0)
                {
                    // With no page bounds the toolbar's page count is left unchanged.
                    fldPdfViewerToolbar.CountPage = fldPdfDocumentViewer.PageBounds.Length;
                }

            }
            // These IDs must match the _toolbarId and _documentId strings that RenderContents
            // writes; both are built as ClientID plus a fixed suffix.
            fldPdfViewerToolbar.PdfViewerID = this.ClientID;
            fldPdfViewerToolbar.ID = fldPdfViewerToolbar.PdfViewerID + "PdfViewerToolbar";
            fldPdfViewerToolbar.BackColor = Color.FromArgb(255, 191, 191, 191);
            fldPdfViewerToolbar.Style.Add(HtmlTextWriterStyle.Position,"relative");
            fldPdfDocumentViewer.Style.Add(HtmlTextWriterStyle.Position, "relative");
            fldPdfDocumentViewer.Style.Add(HtmlTextWriterStyle.MarginTop, "10px");
            fldPdfDocumentViewer.PdfViewerID = this.ClientID;
            fldPdfDocumentViewer.ID = fldPdfDocumentViewer.PdfViewerID + "PdfDocumentViewer";
        }

        /// <summary>
        /// 实例化工具条、内容
        /// </summary>
        protected override void CreateChildControls()
        {
            // An empty PdfViewerID means ApplyLayout has not run, as when no document was loaded.
            // In that case the viewer gets default sizing with a 28-unit toolbar allowance instead
            // of the 40 that ApplyLayout uses; for example, Height 600 gives 572.
            if (string.IsNullOrEmpty(fldPdfViewerToolbar.PdfViewerID))
            {
                fldPdfViewerToolbar.PdfViewerID = this.ClientID;
            }
            if (string.IsNullOrEmpty(fldPdfDocumentViewer.PdfViewerID))
            {
                fldPdfDocumentViewer.PdfViewerID = this.ClientID;
                fldPdfDocumentViewer.IsUsedPdfViewer = true;
                fldPdfDocumentViewer.Height = new Unit(this.Height.Value - 28);
                fldPdfDocumentViewer.Width = this.Width;
            }
            // The toolbar is added before the document viewer, so it renders first inside the
            // panel.
            Controls.Add(fldPdfViewerToolbar);
            Controls.Add(fldPdfDocumentViewer);
           
        }

        /// <summary>
        /// 向页面输出脚本
        /// </summary>
        /// <param name="writer">模型</param>
        protected override void Render(HtmlTextWriter writer)
        {
            List<string> _funcNames = fldPdfDocumentViewer.GetSessionViewers();
            StringBuilder _wholeScript = new StringBuilder();
            _wholeScript.AppendLine("<script type=\"text/javascript\">");
            _wholeScript.AppendLine("function CallPdfServer(arg, context) {");

            // CallPdfServer(arg, context) wraps the callback reference to this control, and the
            // server's reply is passed to the client function RaisePdfCallback.
            string funcRefToPostBack = Page.ClientScript.GetCallbackEventReference(this, "arg", "RaisePdfCallback", string.Empty);
            _wholeScript.AppendLine(funcRefToPostBack);

            _wholeScript.AppendLine("}");

            // Each name from GetSessionViewers is written into the script as is, both as a
            // function declaration and as the expression that the declaration evaluates.
            foreach (string _funcName in _funcNames)
            {
                _wholeScript.AppendLine("function " + _funcName + " {");
                _wholeScript.AppendLine("if(typeof(" + _funcName + ") != \"undefined\"){" + _funcName + ";}}");
            }

            _wholeScript.AppendLine("</script>");
            // The type and key are the same for every PdfViewer on a page, because ClientID is a
            // string. ASP.NET therefore registers this block only once per page, and later
            // instances do not add their own.
            this.Page.ClientScript.RegisterStartupScript(this.ClientID.GetType(), "PdfViewerScript", _wholeScript.ToString());
            base.Render(writer);
        }

        /// <summary>
        /// 输出PDF查看器内容
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Writes the compatibility script and an opening div ahead of the per-instance script.
            // The scripts are addressed through GetWebResourceUrl, so they must be embedded in the
            // assembly under these names.
            StringBuilder _styleCollection = new StringBuilder();
            string _compatibilityUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "PdfViewer.Compatibility.js");
            _styleCollection.AppendLine("<script type=\"text/javascript\" src=" + _compatibilityUrl + "></script>");
            _styleCollection.AppendLine("<div>");
            writer.Write(_styleCollection.ToString());

            StringBuilder _wholeScript = new StringBuilder();
            _wholeScript.AppendLine("<script type=\"text/javascript\">");
            // Defaults used when no page bounds exist: one page of zero size. The control's Width
            // and Height may replace the size below.
            int _countPage = 1;
            double _maxWidth = 0, _maxHeight = 0;
            if (fldPdfDocumentViewer != null && fldPdfDocumentViewer.PageBounds != null && fldPdfDocumentViewer.PageBounds.Length > 0)
            {
                _countPage = fldPdfDocumentViewer.PageBounds.Length;
                _maxWidth = fldPdfDocumentViewer.PageBounds[0].Width;
                _maxHeight = fldPdfDocumentViewer.PageBounds[0].Height;
            }

            if (fldPdfDocumentViewer != null)
            {
                // Every global is prefixed with ClientID, so each viewer on a page keeps its own
                // copies of these values.
                _wholeScript.AppendLine("var " + this.ClientID + "_VirtualPdfFile='" + fldPdfDocumentViewer.VirtualPdfFile + "';");
                _wholeScript.AppendLine("var " + this.ClientID + "_Password='" + fldPdfDocumentViewer.Password + "';");
            }
            _wholeScript.AppendLine("var " + this.ClientID + "_CountPage=" + _countPage + ";");
            if (this.Width.Value > 0)
            {
                _maxWidth = this.Width.Value;
            }
            if (this.Height.Value > 0)
            {
                // Subtracts 28 for the toolbar and a further 8. For example, Height 600 gives 564.
                _maxHeight = this.Height.Value - 28 - 8;
            }

            _wholeScript.AppendLine("var " + this.ClientID + "_toolbarId='" + this.ClientID + "PdfViewerToolbar';");
            _wholeScript.AppendLine("var " + this.ClientID + "_documentId='" + this.ClientID + "PdfDocumentViewer';");
            _wholeScript.AppendLine("var " + this.ClientID + "_sourceId='" + this.ClientID + "';");
            // The main viewer script loads partway through this block. The variables declared
            // above exist before it runs, and Init_Document is called as soon as it loads, before
            // the page array is filled.
            _wholeScript.AppendLine("</script><script type=\"text/javascript\" src=" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "PdfViewer.PdfViewerJs.js") + "></script><script type=\"text/javascript\">");
            _wholeScript.AppendLine("window." + this.ClientID + "_PdfViewerJs.Init_Document('" + this.ClientID + "');");
            _wholeScript.AppendLine("var " + this.ClientID + "_TotalHeight=0;");
            _wholeScript.AppendLine("var " + this.ClientID + "_MouseScrollFlag=true;");
            _wholeScript.AppendLine("var " + this.ClientID + "_mouseScrollIntervalId;");
            _wholeScript.AppendLine("var " + this.ClientID + "_MouseScrollStartTime=0;");
            _wholeScript.AppendLine("var " + this.ClientID + "_Pages=new Array();");

            Rectangle[] fldPdfPageBounds = fldPdfDocumentViewer.PageBounds;
            if (fldPdfPageBounds == null || fldPdfPageBounds.Length == 0)
            {
                // With no loaded document, a single placeholder page 595 wide and Height minus 8
                // tall is emitted, and the viewer's MaxPageBoundsWidth is set to match.
                fldPdfPageBounds = new Rectangle[1] { new Rectangle(0,0,595,(int)(this.Height.Value-8))};
                fldPdfDocumentViewer.MaxPageBoundsWidth = 595;
            }

            // Offset is the running top of each page in the zoomed layout: the zoomed heights of
            // all earlier pages plus a 4-unit gap after each. For example, two 842-high pages at
            // zoom 1.5 get offsets 0 and 1267 (842 × 1.5 + 4).
            float _top = 0;
            for (int i = 0; i < fldPdfPageBounds.Length; i++)
            {
                Rectangle _bounds = fldPdfPageBounds[i];
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "]=new Object();");
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].Loaded=false;");
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].Url='';");
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].Image=null;");
                // Top, Bottom, Width and Height are the unzoomed bounds. The Zoom fields multiply
                // them by the static ZoomFactor.
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].Top=" + _bounds.Top + ";");
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].Bottom=" + _bounds.Bottom + ";");
                if (i > 0)
                {
                    _top += (fldPdfPageBounds[i - 1].Bottom - fldPdfPageBounds[i - 1].Top) * ZoomFactor + 4;
                }
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].Offset=" + _top + ";");
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].ZoomBottom=" + (_bounds.Bottom * ZoomFactor) + ";");
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].Width=" + _bounds.Width + ";");
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].Height=" + _bounds.Height + ";");
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].ZoomWidth=" + (_bounds.Width * ZoomFactor) + ";");
                _wholeScript.AppendLine(this.ClientID + "_Pages[" + i + "].ZoomHeight=" + (_bounds.Height * ZoomFactor) + ";");
            }

            // The settings object's variable name uses the lower-cased ClientID, but its id and
            // its key in _pdfViewerInstances use the original ClientID. _pdfViewerInstances is
            // shared by all viewers on the page and is created only if it does not already exist.
            string _lowerId = this.ClientID.ToLower();
            _wholeScript.AppendLine("var " + _lowerId + "inputThis=new Object();");
            _wholeScript.AppendLine("var " + this.ClientID + "_CurrentCountPage=0;");
            _wholeScript.AppendLine("var _pdfViewerInstances=_pdfViewerInstances||{};");
            _wholeScript.AppendLine(_lowerId + "inputThis.settings={ id:'" + this.ClientID + "', scrollInterval:" + ScrollInterval + ", countPage:" + _countPage + " };");
            _wholeScript.AppendLine(this.ClientID + "PdfViewerJs = " + this.ClientID + "_PdfViewerJs;");
            // pageRecordSize and pageZoomSettings are declared without the ClientID prefix, so a
            // later viewer on the same page assigns over them.
            _wholeScript.AppendLine("var pageRecordSize={ width:" + _maxWidth + ", height:" + _maxHeight + " };");
            _wholeScript.AppendLine(this.ClientID + "_CacheInterval=" + this.ClientID + "_PdfViewerJs.cacheInterval;" + this.ClientID + "_CacheTime=" + this.ClientID + "_PdfViewerJs.cacheTime;");
            // Uses the zoom factor held by the document viewer, whereas the page entries above use
            // the static ZoomFactor.
            _wholeScript.AppendLine("var pageZoomSettings={ zoomFactor:" + fldPdfDocumentViewer.ZoomFactor + ", maxPageBoundsWidth:" + fldPdfDocumentViewer.MaxPageBoundsWidth + ", viewerId:'" + this.ClientID + "' };");
            _wholeScript.AppendLine(this.ClientID + "_ZoomFactor=" + this.ClientID + "PdfViewerJs.zoomFactor;" + this.ClientID + "typeOf = " + this.ClientID + "PdfViewerJs._getBrowserType();");
            _wholeScript.AppendLine("if(typeof(_pdfViewerInstances) != \"undefined\"){");
            _wholeScript.AppendLine(_lowerId + "inputThis.Loaded=true;");
            _wholeScript.AppendLine("}");
            _wholeScript.AppendLine("var " + this.ClientID + "_MaxPageBoundsWidth = " + this.ClientID + "PdfViewerJs.maxPageBoundsWidth;");
            _wholeScript.AppendLine("_pdfViewerInstances['" + this.ClientID + "']=" + _lowerId + "inputThis;");
            // Init is emitted last, after every global, page entry and instance registration above
            // it.
            _wholeScript.AppendLine("window." + this.ClientID + "_PdfViewerJs.Init();");
            _wholeScript.AppendLine("</script>");
            writer.Write(_wholeScript.ToString());
           
            base.RenderContents(writer);
        }

        #region 回调接口

        /// <summary>
        /// 服务器端回调处理函数
        /// </summary>
        public void RaiseCallbackEvent(string argument)
        {
            // The argument is read as Key:Value pairs separated by semicolons, for example
            // Method:GetPageImage;Index:2_4;ClientID:V1. Only the text between a pair's first and
            // second colon is kept as its value. A pair without a colon, or a key repeated within
            // one argument, throws.
            string[] args = argument.Split(';');
            for(int i=0;i < args.Length;i++)
            {
                string[] arg = args[i].Split(':');
                _dictionary.Add(arg[0], arg[1]);
            }
            string _quote = "'";
            // The Method key must be present, because the indexer throws when it is missing. An
            // empty Method value ends processing.
            if (string.IsNullOrEmpty(_dictionary["Method"]))
            {
                return;
            }
            string _method = _dictionary["Method"].ToString();
            // SetPageNumberAZMD reads Parameters as the zoom factor and Path as
            // underscore-separated text whose first and last parts are page numbers. For Path
            // 3_x_7, pages 3 to 7 are requested and page 3 becomes current. VirtualPdfFile becomes
            // Path with single quotes trimmed from its ends.
            if (_method == "SetPageNumberAZMD")
            {
                cacheStream = argument;
                fldPdfDocumentViewer.ZoomFactor = float.Parse(_dictionary["Parameters"].ToString());
                string[] ccgArr = _dictionary["Path"].Split('_');
                fldPdfDocumentViewer.VirtualPdfFile = _dictionary["Path"].ToString().Trim(_quote[0]);
                fldPdfDocumentViewer.CurrentPage = int.Parse(ccgArr[0]);

                string _Path;
                if (_dictionary["Path"] != null)
                {
                    _Path = _dictionary["Path"].Trim("".ToCharArray());
                }
                else {
                    _Path = string.Empty;
                }

                // A name containing _Stream_ is reloaded as a cached file. Otherwise a stream
                // stored in PageCache.Streams under the same name is reused. If neither applies,
                // nothing is loaded.
                if (fldPdfDocumentViewer.VirtualPdfFile.Contains("_Stream_"))
                {
                    fldPdfDocumentViewer.LoadFileCached(fldPdfDocumentViewer.VirtualPdfFile, _Path, int.Parse(ccgArr[0]), int.Parse(ccgArr[ccgArr.Length - 1]));
                }
                else if (PageCache.Streams.ContainsKey(this.fldPdfDocumentViewer.VirtualPdfFile))
                {
                    Stream stream = PageCache.Streams[this.fldPdfDocumentViewer.VirtualPdfFile];
                    fldPdfDocumentViewer.LoadStreamDocument(stream, fldPdfDocumentViewer.VirtualPdfFile, _Path, int.Parse(ccgArr[0]), int.Parse(ccgArr[ccgArr.Length - 1]));
                }
                // Here the document viewer takes the full control height, without the toolbar
                // allowance that ApplyLayout uses.
                fldPdfDocumentViewer.Height = this.Height;
            }
            else if (_method == "IsCacheStream")
            {
                // IsCacheStream only stores the raw argument, and GetCallbackResult returns an
                // empty string for it.
                cacheStream = argument;
            }
        }
        
        /// <summary>
        /// 返回回调结果
        /// </summary>
        public string GetCallbackResult()
        {
            // Relies on RaiseCallbackEvent having filled _dictionary in this request. Any method
            // other than GetPageImage or DownFile yields an empty string.
            string _callbackResult = string.Empty;

            if (string.IsNullOrEmpty(_dictionary["Method"]))
            {
                return _callbackResult;
            }
            string _method = _dictionary["Method"].ToString();
            if (_method == "GetPageImage")
            {
                // Index is underscore-separated, and its first and last parts give the page range.
                // Each page is looked up in the viewer's Dictionary under the display name, an
                // underscore, the zoom times 100, an ampersand and the page number. For Index 2_4,
                // ClientID V1 and zoom 1.5, the keys end in _150&2 to _150&4, and the result is
                // *2_4_V1*|2&a,|3&b,|4&c|. Pages missing from the Dictionary are left out.
                string[] _Index = _dictionary["Index"].Split('_');
                string _path = UrlHelper.GetDisplayName(fldPdfDocumentViewer.VirtualPdfFile) + "_" + (fldPdfDocumentViewer.ZoomFactor * 100);
                _callbackResult = "*" + _dictionary["Index"] + "_" + _dictionary["ClientID"] + "*";
                int _lastIndex = int.Parse(_Index[_Index.Length - 1]);
                for (int _i = int.Parse(_Index[0]); _i <= _lastIndex; _i++)
                {
                    string _name = _path + "&" + _i;
                    if (fldPdfDocumentViewer.Dictionary.ContainsKey(_name))
                    {
                        _callbackResult = _callbackResult + "|" + _i + "&" + fldPdfDocumentViewer.Dictionary[_name] + ",";
                    }
                }
                _callbackResult = _callbackResult.TrimEnd(',') + "|";
            }
            else if (_method == "DownFile")
            {
                // DownFile echoes Parameters between asterisks. When PageImageType is non-empty,
                // it also adds the web resource URL for that image type. Both keys must be present
                // in the argument.
                _callbackResult = "*" + _dictionary["Parameters"] + "*";
                if (string.IsNullOrEmpty(_dictionary["PageImageType"]) == false)
                {
                    _callbackResult = _callbackResult + "*" + GetPageImageUrl(_dictionary["PageImageType"].ToString()) + "*";
                }
                _callbackResult = _callbackResult.TrimEnd(',') + "|";
            }
            return _callbackResult;
        }

        /// <summary>
        /// 获取页面WebResourceUrl
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns></returns>
        private string GetPageImageUrl(string path)
        {
            // The resource name is "PdfViewer." followed by the given path, resolved against this
            // control's assembly.
            return this.Page.ClientScript.GetWebResourceUrl(this.GetType(),"PdfViewer."+ path);
        }


        /// <summary>
        /// 回发服务器文件条
        /// </summary>
        public virtual void RaisePostBackEvent(string args)
        {
          
        }

        #endregion
        /// <summary>
        /// 加流方式加载本地文档（无相对路径）
        /// </summary>
        public void LoadFromStream(Stream stream,string password)
        {
           
            // Settings are applied before loading and layout after it, because ApplyLayout sizes
            // the children from the loaded document's PageBounds. The copy made by CopyStream is
            // what gets loaded, and its PageCache.HashToHex value becomes the document name. The
            // arguments 1 and 5 fill the positions where the callback passes the first and last
            // requested page.
            ApplySettings();
             Stream PdfDocument = fldPdfDocumentViewer.CopyStream(stream);
            string name = PageCache.HashToHex(PdfDocument);
            fldPdfDocumentViewer.LoadStreamDocument(PdfDocument,name, password, 1, 5);
            loadStreamComplete = true;
            ApplyLayout();
        }
        
        /// <summary>
        /// 加流方式加载本地文档（无相对路径）
        /// </summary>
        public void LoadFromStream(Stream stream)
        {
            // Rejects a null, unreadable or empty stream before anything changes, then rewinds it
            // so reading starts at the beginning.
            if (stream == null || (!stream.CanRead) || (stream.Length == 0))
            {
                throw new Exception("The stream cannot be empty.");
            }

            stream.Position = 0;
            ApplySettings();
            Stream PdfDocument=fldPdfDocumentViewer.CopyStream(stream);
            string name = PageCache.HashToHex(PdfDocument);
            // Unlike the password overload, this loads the caller's stream itself, while the name
            // still comes from the copy.
            fldPdfDocumentViewer.LoadStreamDocument(stream,name,string.Empty, 1, 5);
            loadStreamComplete = true;
            ApplyLayout();
        }

        /// <summary>
        /// pDF文档路径
        /// </summary>
        public void LoadFromFile(string filePath)
        {
            // Any exception from settings, loading or layout is caught and discarded, so a failed
            // load leaves the control without a document and LoadStreamComplete false. The
            // overload that takes a password lets exceptions propagate.
            try
            {
                
                ApplySettings();
                fldPdfDocumentViewer.LoadFileCached(filePath, string.Empty, 1, 5);
                ApplyLayout();
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// 加载pdf文档
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <param name="password">密码</param>
        public void LoadFromFile(string fileName, string password)
        {
            // Same order as the other loaders: settings first, then loading with the given
            // password and the same 1 and 5 arguments, then layout.
            ApplySettings();
            fldPdfDocumentViewer.LoadFileCached(fileName, password, 1, 5);
            ApplyLayout();
        }

        #endregion
    }
}
