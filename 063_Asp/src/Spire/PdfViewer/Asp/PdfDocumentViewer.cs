/*
 * An ASP.NET Web Forms panel control that shows a PDF as a column of page images, each page
 * rendered to JPEG and embedded as a base64 string in an img tag. LoadFromFile and LoadFromStream
 * record the control's ClientID in session state and render the first five pages through
 * LoadFileCached or LoadStreamDocument, which fill the per-instance imageCache and the shared
 * PageCache. Render, RenderScripts and RenderContents then emit the client script plus one div per
 * page, using a cached image or a loading placeholder. Further pages arrive through client
 * callbacks, where RaiseCallbackEvent renders a requested range and GetCallbackResult returns the
 * stored images. The cache settings are static, so every viewer in the application domain shares
 * them.
 */
namespace Spire.PdfViewer.Asp
{
	using LanvoDex;
	using LanvoDex.Graphics;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	[ToolboxData("<{0}:PdfDocumentViewer runat=server></{0}:PdfDocumentViewer>"), LicenseProviderAttribute(typeof(Spire.License.LicenseProvider))]
	public partial class PdfDocumentViewer : Panel, ICallbackEventHandler, IPostBackEventHandler, Spire.PdfViewer.Drawing.IPdfDocumentViewer
	{
		/// <summary>
		/// When true, Render and RenderScripts emit no script, and RenderContents keeps the
		/// PdfViewerID assigned from outside instead of copying ClientID into it.
		/// </summary>
		private bool usedPdfViewer;
		/// <summary>
		/// A virtual path for file documents, which RenderFilePages maps with Server.MapPath. For
		/// stream documents it holds the name passed to LoadStreamDocument, which is the hex hash
		/// when the stream came through LoadFromStream.
		/// </summary>
		private string virtualPdfFile;
		private string password;
		/// <summary>
		/// Filled lazily by the PageBounds getter from PageCache.Rectangles. Once the getter finds
		/// a non-null array, that array is kept for the rest of this instance's life.
		/// </summary>
		private Rectangle[] pageBounds;
		/// <summary>
		/// LoadPageBounds appends one rectangle per document page to this list, and the render
		/// methods store its array in PageCache.Rectangles.
		/// </summary>
		private List<Rectangle> pageBoundsList;
		/// <summary>
		/// The widest page width in pixels, found by the PageBounds getter. RenderContents compares
		/// pages against it to centre narrower pages.
		/// </summary>
		private float maxPageBoundsWidth;
		/// <summary>
		/// These settings are static and set in the static constructor. Setting one of them through
		/// an instance property, such as CacheTime, changes it for every viewer in the application
		/// domain.
		/// </summary>
		private static ushort cacheNumberStream;
		/// <summary>
		/// The static constructor, the instance constructor and ValidateLicense all write this
		/// flag, and the page renderer receives it on every page. Because it is static, the most
		/// recent license check decides it for all instances.
		/// </summary>
		private static bool writeWarning;
		private static ushort cacheTime;
		private static ushort scrollInterval;
		private static ushort cacheInterval;
		private static ushort cacheStreamInterval;
		private static ushort cacheStreamTime;
		private static ushort cacheNumberImage;
		private static string customErrorMessages;
		private string callbackArgument;
		/// <summary>
		/// Becomes true only at the end of a LoadFromStream overload. Loading from a file never
		/// sets it.
		/// </summary>
		private bool loadStreamComplete;
		/// <summary>
		/// Opened inside RenderFilePages or RenderStreamPages and disposed at their end, so it can
		/// be used only during one of those calls.
		/// </summary>
		private PdfDocument document;
		private System.ComponentModel.License license;
		/// <summary>
		/// Turns page sizes given in points into pixel sizes inside LoadPageBounds.
		/// </summary>
		private PdfUnitConvertor unitConvertor = new PdfUnitConvertor();
		/// <summary>
		/// A value of 1 means 100 percent. Cache keys contain zoomFactor * 100, so a zoom of 1.5
		/// adds 150 to each key, and each zoom level keeps its own set of images.
		/// </summary>
		private float zoomFactor = 1f;
		/// <summary>
		/// One-based. RaiseCallbackEvent sets it to the first page of the requested range.
		/// </summary>
		private int currentPage = 1;
		/// <summary>
		/// Maps each page key (file label, zoom and one-based page number) to the image string
		/// written as an img src. RenderContents and GetCallbackResult both read from it.
		/// </summary>
		private Dictionary<string, string> imageCache = new Dictionary<string, string>();
		private string pdfViewerId = string.Empty;
		/// <summary>
		/// Holds the key/value pairs parsed from the callback argument. RaiseCallbackEvent fills it
		/// and GetCallbackResult reads it within the same callback.
		/// </summary>
		private Dictionary<string, string> callbackValues = new Dictionary<string, string>();

		/// <summary>
		/// Returns the number of page rectangles, or 1 when none are known. A viewer with nothing
		/// loaded therefore still reports one page.
		/// </summary>
		public int CountPage
		{
			get
			{
				if (PageBounds != null)
				{
					if (PageBounds.Length != 0)
					{
						return PageBounds.Length;
					}
				}
				return 1;
			}
		}
		public string FileName { get { return string.Empty; } }
		public ushort ScrollInterval { get { return scrollInterval; } set { scrollInterval = value; } }
		public ushort CacheTime { get { return cacheTime; } set { cacheTime = value; } }
		public ushort CacheInterval { get { return cacheInterval; } set { cacheInterval = value; } }
		public ushort CacheStreamInterval { get { return cacheStreamInterval; } set { cacheStreamInterval = value; } }
		public ushort CacheStreamTime { get { return cacheStreamTime; } set { cacheStreamTime = value; } }
		/// <summary>
		/// A value of 0 turns off image caching. The setter then also zeroes cacheInterval and
		/// cacheTime, and the load and render methods skip PageCache.ConfigurePages and
		/// PageCache.AddPage.
		/// </summary>
		public ushort CacheNumberImage
		{
			get { return cacheNumberImage; }
			set
			{
				cacheNumberImage = value;
				if (value == 0)
				{
					cacheInterval = 0;
					cacheTime = 0;
				}
			}
		}
		internal bool IsUsedPdfViewer { set { usedPdfViewer = value; } }
		internal Dictionary<string, string> Dictionary { get { return imageCache; } }
		internal int CurrentPage { get { return currentPage; } set { currentPage = value; } }
		internal string VirtualPdfFile { get { return virtualPdfFile; } set { virtualPdfFile = value; } }
		internal string Password { get { return password; } set { password = value; } }
		public float ZoomFactor { get { return zoomFactor; } set { zoomFactor = value; } }
		public ushort CacheNumberStream { get { return cacheNumberStream; } set { cacheNumberStream = value; } }
		public string CustomErrorMessages { get { return customErrorMessages; } set { customErrorMessages = value; } }
		public bool LoadStreamComplete { get { return loadStreamComplete; } }
		internal string PdfViewerID { get { return pdfViewerId; } set { pdfViewerId = value; } }
		/// <summary>
		/// Resolves page rectangles in order: the array already held by this instance, then nothing
		/// if no document is set, then PageCache.Rectangles under the display name of
		/// VirtualPdfFile. A null result is not remembered, so the lookup runs again on the next
		/// read.
		/// </summary>
		internal Rectangle[] PageBounds
		{
			get
			{
				if (pageBounds != null)
				{
					return pageBounds;
				}
				if (string.IsNullOrEmpty(VirtualPdfFile))
				{
					pageBounds = null;
					return pageBounds;
				}
				// RenderFilePages stores rectangles under this same UrlHelper.GetDisplayName key,
				// so this lookup finds a file once any viewer has rendered it.
				string key = UrlHelper.GetDisplayName(VirtualPdfFile);
				if (!PageCache.Rectangles.ContainsKey(key))
				{
					pageBounds = null;
					return pageBounds;
				}
				pageBounds = PageCache.Rectangles[key];
				if ((pageBounds != null) && (pageBounds.Length > 0))
				{
					// This scan runs only when the array is first fetched, since later reads
					// return early above. For widths 612, 792 and 612 it leaves maxPageBoundsWidth
					// at 792, unless an earlier value was larger.
					for (int i = 0; i < pageBounds.Length; i++)
					{
						if (maxPageBoundsWidth < pageBounds[i].Width)
						{
							maxPageBoundsWidth = pageBounds[i].Width;
						}
					}
				}
				return pageBounds;
			}
		}
		internal float MaxPageBoundsWidth { get { return maxPageBoundsWidth; } set { maxPageBoundsWidth = value; } }
		internal bool WriteWarning { get { return writeWarning; } }
		internal List<Rectangle> PageBoundsList { get { return pageBoundsList; } set { pageBoundsList = value; } }

		/// <summary>
		/// Turns the warning flag on first; ValidateLicense then clears it only for a current
		/// purchased license.
		/// </summary>
		public PdfDocumentViewer()
		{
			writeWarning = true;
			ValidateLicense();
		}

		/// <summary>
		/// A null license or one of another type counts as Free. A LicenseInfo whose update right
		/// has expired also counts as Free, even when bought. Otherwise a Buy type gives Buy, and
		/// every other type gives Trial.
		/// </summary>
		internal static Spire.License.LicenseType GetLicenseType(System.ComponentModel.License license)
		{
			if (license == null || license.GetType() != typeof(Spire.License.LicenseInfo))
			{
				return Spire.License.LicenseType.Free;
			}
			Spire.License.LicenseInfo info = (Spire.License.LicenseInfo)license;
			if (info.IsUpdateRightExpired)
			{
				return Spire.License.LicenseType.Free;
			}
			if (info.Type == Spire.License.LicenseType.Buy)
			{
				return Spire.License.LicenseType.Buy;
			}
			return Spire.License.LicenseType.Trial;
		}

		/// <summary>
		/// LicenseManager.IsValid reports the license through its out parameter and does not throw.
		/// Only the Buy result turns the page-image warning off. RenderFilePages and
		/// RenderStreamPages call this again before each render, so the static flag follows the
		/// current license.
		/// </summary>
		private void ValidateLicense()
		{
			writeWarning = true;
			license = null;
			System.ComponentModel.License defaultLicense = null;
			LicenseManager.IsValid(typeof(PdfDocumentViewer), this, out defaultLicense);
			license = defaultLicense;
			switch (GetLicenseType(defaultLicense))
			{
				case Spire.License.LicenseType.Trial:
					writeWarning = true;
					break;
				case Spire.License.LicenseType.Free:
					writeWarning = true;
					break;
				case Spire.License.LicenseType.Buy:
					writeWarning = false;
					break;
			}
		}

		/// <summary>
		/// Unless the control is used through another viewer, registers a startup script built from
		/// PdfPagePonit.Unscramble fragments, the callback reference from
		/// GetCallbackEventReference, and two lines for each viewer id stored in session. The panel
		/// markup is then rendered by base.Render, which calls RenderContents.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			int textId = 6;
			if (!usedPdfViewer)
			{
				// This is null when no viewer has registered in this session; the per-viewer loop
				// is then skipped.
				List<string> viewers = GetSessionViewers();
				StringBuilder script = new StringBuilder();
				script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				string callback = this.Page.ClientScript.GetCallbackEventReference(this, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId), Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId), string.Empty);
				script.AppendLine(callback);
				script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				if (viewers != null)
				{
					foreach (string item in viewers)
					{
						script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + item + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + item + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + item + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
					}
				}
				script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				// ClientScript.RegisterStartupScript emits a given type and key pair only once per
				// page, so further registrations with the same key add nothing.
				this.Page.ClientScript.RegisterStartupScript(this.ClientID.GetType(), Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId), script.ToString());
			}
			base.Render(writer);
		}

		/// <summary>
		/// Writes a script include pointing at an embedded web resource, then an inline script with
		/// this control's settings: document name, password, page count, sizes, scroll interval,
		/// zoom, widest page width and per-page geometry. RenderContents calls it first, so the
		/// output lands inside the panel.
		/// </summary>
		private void RenderScripts(HtmlTextWriter writer)
		{
			int textId = 10;
			if (usedPdfViewer)
			{
				return;
			}
			StringBuilder resources = new StringBuilder();
			string scriptUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			resources.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + scriptUrl + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			resources.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			writer.Write(resources.ToString());

			StringBuilder script = new StringBuilder();
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			double width = 0;
			double height = 0;
			// Without page rectangles, the script gets a page count of 1 and a width and height of
			// 0, unless the control's own size replaces them below.
			int pageCount = 1;
			if (PageBounds != null && PageBounds.Length > 0)
			{
				pageCount = PageBounds.Length;
				width = PageBounds[0].Width;
				height = PageBounds[0].Height;
			}
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + VirtualPdfFile + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + Password + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + pageCount + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			// An explicit control size overrides the first page's size. The height loses 8 pixels,
			// so a 600-pixel control passes 592.
			if (this.Width.Value > 0)
			{
				width = this.Width.Value;
			}
			if (this.Height.Value > 0)
			{
				height = this.Height.Value - 8;
			}
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + pageCount + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));

			// Without rectangles, one placeholder rectangle 595 pixels wide is used, as tall as
			// the control minus 8. MaxPageBoundsWidth is set to 595 so that RenderContents centres
			// this placeholder with the same width.
			Rectangle[] bounds = PageBounds;
			if (bounds == null || bounds.Length == 0)
			{
				bounds = new Rectangle[] { new Rectangle(0, 0, 595, (int)(this.Height.Value - 8)) };
				MaxPageBoundsWidth = 595f;
			}
			// The script gets both the raw rectangle from LoadPageBounds and a zoomed vertical
			// offset. The offset grows by each previous page's scaled height plus a 4-pixel gap:
			// with two pages 1000 pixels tall at zoom 0.5, page 0 starts at 0 and page 1 at 504.
			float top = 0f;
			for (int i = 0; i < bounds.Length; i++)
			{
				Rectangle rec = bounds[i];
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + rec.Top + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + rec.Bottom + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				if (i > 0)
				{
					top += (bounds[i - 1].Bottom - bounds[i - 1].Top) * ZoomFactor + 4f;
				}
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + top + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (rec.Bottom * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + rec.Width + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + rec.Height + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (rec.Width * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + i.ToString() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (rec.Height * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			}
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			// Passes ScrollInterval and the page count to the client code under a name based on
			// the lower-case ClientID.
			script.AppendLine(this.ClientID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + ScrollInterval + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + pageCount + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + width + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + height + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + ZoomFactor + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + MaxPageBoundsWidth + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(this.ClientID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.ClientID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			script.AppendLine(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			writer.Write(script.ToString());
		}

		/// <summary>
		/// Writes the script block, picks the outer size, builds the cache-key prefix, then writes
		/// the outer markup and either an error layout or one div per page.
		/// </summary>
		protected override void RenderContents(HtmlTextWriter writer)
		{
			int textId = 2;
			this.RenderScripts(writer);
			double width = 0;
			double height = 0;
			// The width comes from, in order, the control's Width, the first page's width, or 595.
			if (this.Width.Value != 0)
			{
				width = this.Width.Value;
			}
			else if (PageBounds != null && PageBounds.Length != 0)
			{
				width = PageBounds[0].Width;
			}
			else
			{
				width = 595;
			}
			// The height comes from, in order, the control's Height, the first page's height, or
			// the control's height minus 8.
			if (this.Height.Value != 0)
			{
				height = this.Height.Value;
			}
			else if (PageBounds != null && PageBounds.Length != 0)
			{
				height = PageBounds[0].Height;
			}
			else
			{
				height = (int)(this.Height.Value - 8);
			}

			// Built from the file name with a fixed suffix replaced, or a separator appended,
			// followed by zoom * 100; a zoom of 1.25 adds 125. The imageKey values below are
			// looked up in imageCache, whose entries come from RenderFilePages and
			// RenderStreamPages. A key that does not match leaves that page showing only its
			// placeholder images.
			string cacheName = "";
			if (!string.IsNullOrEmpty(VirtualPdfFile))
			{
				cacheName = Path.GetFileName(VirtualPdfFile);
				if (cacheName.Contains(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)))
				{
					cacheName = cacheName.Substring(0, cacheName.Length - Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId).Length) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (zoomFactor * 100f);
				}
				else
				{
					cacheName = cacheName + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (zoomFactor * 100f);
				}
			}
			// URLs of two embedded web resources: one used as the loading image and one as the
			// page background in the per-page img tags.
			string loadingImageUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			string pageBackgroundUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			// When the control stands alone, all element ids derive from its ClientID. Otherwise
			// the PdfViewerID assigned from outside is kept.
			if (!usedPdfViewer)
			{
				PdfViewerID = this.ClientID;
			}
			string scriptText = string.Empty;
			// Opens the outer markup with the chosen width and height and several lower-case id
			// variants. The write after the page loop closes it.
			writer.Write(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + scriptText + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + width + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + height + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)
				+ PdfViewerID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + PdfViewerID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + PdfViewerID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)
				+ PdfViewerID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + PdfViewerID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + PdfViewerID.ToLower() + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));

			// Without page rectangles, writes a spacer div, then a page-sized box holding
			// CustomErrorMessages inside an inner div, then a trailing spacer.
			if (PageBounds == null || PageBounds.Length == 0)
			{
				Rectangle[] bounds = new Rectangle[] { new Rectangle(0, 0, 595, (int)(this.Height.Value - 8)) };
				writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddStyleAttribute(HtmlTextWriterStyle.Height, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.RenderEndTag();
				writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				// Three centring cases. If the control is wider than the widest zoomed page, the
				// margin is half of control width minus 17 minus page width: 1000, 17 and 816 give
				// 83.5, floored at 0. A page as wide as the widest gets a fixed margin. A narrower
				// page gets half the difference: 816 and 612 give 102. RenderScripts set
				// MaxPageBoundsWidth to 595 earlier in this case unless it returned early.
				if (this.Width.Value > MaxPageBoundsWidth * ZoomFactor)
				{
					float margin = (float)((this.Width.Value - 17d - bounds[0].Width * ZoomFactor) / 2d);
					if (margin < 0f)
					{
						margin = 0f;
					}
					writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, margin + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				}
				else if (bounds[0].Width * ZoomFactor == MaxPageBoundsWidth * ZoomFactor)
				{
					writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				}
				else if (bounds[0].Width * ZoomFactor < MaxPageBoundsWidth * ZoomFactor)
				{
					float margin = (MaxPageBoundsWidth * ZoomFactor - bounds[0].Width * ZoomFactor) / 2f;
					if (margin < 0f)
					{
						margin = 0f;
					}
					writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, margin + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				}
				// The outer box takes the zoomed page size; the inner element is 8 pixels narrower
				// at the same height.
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width, (bounds[0].Width * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddStyleAttribute(HtmlTextWriterStyle.Height, (bounds[0].Height * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddStyleAttribute(HtmlTextWriterStyle.Position, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width, (bounds[0].Width * ZoomFactor - 8f) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddStyleAttribute(HtmlTextWriterStyle.Height, (bounds[0].Height * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.Write(CustomErrorMessages);
				writer.RenderEndTag();
				writer.RenderEndTag();
				writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.AddStyleAttribute(HtmlTextWriterStyle.Height, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.RenderEndTag();
			}
			else
			{
				// One spacer div and one page box per rectangle, with ids ending in the one-based
				// page number so client code can address each page.
				for (int i = 0; i < PageBounds.Length; i++)
				{
					string cachedImage = null;
					string imageKey = cacheName + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (i + 1);
					// When no image is cached for the page, cachedImage stays null and the page
					// gets an img with an empty src instead of the page image.
					if (imageCache.ContainsKey(imageKey))
					{
						cachedImage = imageCache[imageKey];
					}
					writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (i + 1));
					writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
					writer.AddStyleAttribute(HtmlTextWriterStyle.Height, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
					writer.RenderBeginTag(HtmlTextWriterTag.Div);
					writer.RenderEndTag();
					writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (i + 1));
					writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
					// The pageBounds field used in the margin formulas is the same array as
					// PageBounds, which the getter filled before this loop.
					if (this.Width.Value > MaxPageBoundsWidth * ZoomFactor)
					{
						float margin = (float)((this.Width.Value - 17d - pageBounds[i].Width * ZoomFactor) / 2d);
						if (margin < 0f)
						{
							margin = 0f;
						}
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, margin + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
					}
					else if (PageBounds[i].Width * ZoomFactor == MaxPageBoundsWidth * ZoomFactor)
					{
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
					}
					else if (PageBounds[i].Width * ZoomFactor < MaxPageBoundsWidth * ZoomFactor)
					{
						float margin = (MaxPageBoundsWidth * ZoomFactor - pageBounds[i].Width * ZoomFactor) / 2f;
						if (margin < 0f)
						{
							margin = 0f;
						}
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, margin + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
					}
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width, (PageBounds[i].Width * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
					writer.AddStyleAttribute(HtmlTextWriterStyle.Height, (PageBounds[i].Height * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
					writer.RenderBeginTag(HtmlTextWriterTag.Div);
					// With a cached image the page gets three img tags: the page image, then the
					// background and the loading image. Without one it gets an empty-src image,
					// the background and the loading image, so the client can fill the src later.
					if (cachedImage != null)
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Alt, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (i + 1));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Position, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Width, (PageBounds[i].Width * ZoomFactor - 8f) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Height, (PageBounds[i].Height * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Src, cachedImage);
						writer.RenderBeginTag(HtmlTextWriterTag.Img);
						writer.RenderEndTag();
						writer.AddAttribute(HtmlTextWriterAttribute.Alt, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (i + 1));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Position, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Display, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Width, (PageBounds[i].Width * ZoomFactor - 8f) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Height, (PageBounds[i].Height * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Src, pageBackgroundUrl);
						writer.RenderBeginTag(HtmlTextWriterTag.Img);
						writer.RenderEndTag();
						writer.AddAttribute(HtmlTextWriterAttribute.Alt, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (i + 1));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Position, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Display, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						// The loading image is placed at half of the zoomed page size minus 32 in
						// each direction. A page 1000 pixels tall at zoom 1 gets a top margin of
						// 484.
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, ((PageBounds[i].Height * ZoomFactor - 32f) / 2f) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, ((PageBounds[i].Width * ZoomFactor - 32f) / 2f) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Src, loadingImageUrl);
						writer.RenderBeginTag(HtmlTextWriterTag.Img);
						writer.RenderEndTag();
					}
					else
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Alt, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (i + 1));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Position, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Display, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Width, (PageBounds[i].Width * ZoomFactor - 8f) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Height, (PageBounds[i].Height * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Src, "");
						writer.RenderBeginTag(HtmlTextWriterTag.Img);
						writer.RenderEndTag();
						writer.AddAttribute(HtmlTextWriterAttribute.Alt, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (i + 1));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Position, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Width, (PageBounds[i].Width * ZoomFactor - 8f) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Height, (PageBounds[i].Height * ZoomFactor) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Src, pageBackgroundUrl);
						writer.RenderBeginTag(HtmlTextWriterTag.Img);
						writer.RenderEndTag();
						writer.AddAttribute(HtmlTextWriterAttribute.Alt, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (i + 1));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Position, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, ((PageBounds[i].Height * ZoomFactor - 32f) / 2f) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, ((PageBounds[i].Width * ZoomFactor - 32f) / 2f) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddAttribute(HtmlTextWriterAttribute.Src, loadingImageUrl);
						writer.RenderBeginTag(HtmlTextWriterTag.Img);
						writer.RenderEndTag();
					}
					writer.RenderEndTag();
					// After the last page, one more spacer div closes the column.
					if (i == PageBounds.Length - 1)
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Id, PdfViewerID + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (i + 1));
						writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.AddStyleAttribute(HtmlTextWriterStyle.Height, Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
						writer.RenderBeginTag(HtmlTextWriterTag.Div);
						writer.RenderEndTag();
					}
				}
			}
			writer.Write(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId));
			// Closes the outer markup, then lets the Panel render any child controls.
			base.RenderContents(writer);
		}

		/// <summary>
		/// Records the document and password, configures the shared page cache when image caching
		/// is on, and asks PageCache.CollectPageRange for the keys of the requested range. Only
		/// when it returns a non-empty list does RenderFilePages render those pages; otherwise
		/// nothing is rendered.
		/// </summary>
		internal void LoadFileCached(string filePath, string password, int firstPage, int lastPage)
		{
			VirtualPdfFile = filePath;
			Password = password;
			if (CacheNumberImage > 0)
			{
				PageCache.ConfigurePages(CacheNumberImage, CacheTime, CacheInterval);
			}
			// This label must match the keys RenderFilePages builds for each page, because that
			// method renders only the pages whose keys are in the returned list.
			string fileName = UrlHelper.FormatFileLabel(filePath, ZoomFactor);
			List<string> paths = PageCache.CollectPageRange(imageCache, fileName, firstPage, lastPage);
			if (paths != null)
			{
				if (paths.Count > 0)
				{
					RenderFilePages(filePath, password, paths, firstPage, lastPage);
					return;
				}
			}
			VirtualPdfFile = filePath;
			Password = password;
		}

		/// <summary>
		/// Adds a client id to the list kept in session state and ignores ids already listed. The
		/// list is written back each time, so a list created here is kept for later requests.
		/// </summary>
		internal void RegisterSessionViewer(string clientId)
		{
			int textId = 1;
			List<string> loadedViewers = this.Context.Session[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)] as List<string>;
			if (loadedViewers == null)
			{
				loadedViewers = new List<string>();
			}
			if (!loadedViewers.Contains(clientId))
			{
				loadedViewers.Add(clientId);
			}
			this.Context.Session[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)] = loadedViewers;
		}

		/// <summary>
		/// Returns null when no list is stored under this session key.
		/// </summary>
		internal List<string> GetSessionViewers()
		{
			int textId = 2;
			return this.Context.Session[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)] as List<string>;
		}

		/// <summary>
		/// Maps the virtual path and returns quietly if the file does not exist. Otherwise it
		/// rechecks the license, opens the document with a password only when one is given, and
		/// records page rectangles in the shared cache if they are not there yet. Each page in
		/// firstPage..lastPage whose key is in pageKeys is then rendered to JPEG and stored. The
		/// document is disposed at the end.
		/// </summary>
		private void RenderFilePages(string filePath, string password, List<string> pageKeys, int firstPage, int lastPage)
		{
			int textId = 6;
			string physicalPath = HttpContext.Current.Server.MapPath(VirtualPdfFile);
			if (!File.Exists(physicalPath))
			{
				return;
			}
			ValidateLicense();
			if (!string.IsNullOrEmpty(password))
			{
				document = new PdfDocument(physicalPath, password);
			}
			else
			{
				document = new PdfDocument(physicalPath);
			}
			LoadPageBounds();
			string boundsKey = UrlHelper.GetDisplayName(filePath);
			if (!PageCache.Rectangles.ContainsKey(boundsKey))
			{
				PageCache.Rectangles.Add(boundsKey, PageBoundsList.ToArray());
			}
			string name = Path.GetFileName(VirtualPdfFile);
			// Cuts from the file name as many trailing characters as the fragment is long. A name
			// shorter than that makes Substring throw ArgumentOutOfRangeException.
			name = name.Substring(0, name.Length - Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId).Length);
			string label = name + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (ZoomFactor * 100f) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId);
			string key = string.Empty;
			// PageBounds can now find the rectangles stored just above. For a request of pages 1
			// to 5 on a three-page file, numbers 3 and 4 are skipped by the check below.
			int countPage = CountPage;
			for (int number = firstPage - 1; number < lastPage; number++)
			{
				key = label + (number + 1);
				if (!pageKeys.Contains(key) || number >= countPage)
				{
					continue;
				}
				System.Drawing.Image image = document.__n5feceb66ffc86f38d952786c(number, ZoomFactor, WriteWarning);
				MemoryStream mstream = new MemoryStream();
				image.Save(mstream, System.Drawing.Imaging.ImageFormat.Jpeg);
				// The prefix plus base64 JPEG bytes form the string that RenderContents writes as
				// an img src and GetCallbackResult returns.
				string imgPath = Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + Convert.ToBase64String(mstream.ToArray());
				// The shared PageCache gets the page only when image caching is on, but imageCache
				// always gets it. An existing key is left unchanged rather than replaced.
				if (CacheNumberImage > 0)
				{
					PageCache.AddPage(new CachedPage(key, imgPath));
				}
				if (!imageCache.ContainsKey(key))
				{
					imageCache.Add(key, imgPath);
				}
				// The memory stream and bitmap are freed for each page, so rendering many pages
				// does not hold every bitmap at once.
				mstream.Dispose();
				image.Dispose();
			}
			document.Dispose();
			GC.SuppressFinalize(this);
			GC.Collect();
		}

		/// <summary>
		/// Works like LoadFileCached, but also configures the stream cache on every call. After
		/// rendering it keeps the stream in PageCache.Streams under documentName, so later
		/// callbacks can render more pages from the same stream. The stream is stored only when at
		/// least one page key was returned for rendering.
		/// </summary>
		internal void LoadStreamDocument(Stream stream, string documentName, string password, int firstPage, int lastPage)
		{
			VirtualPdfFile = documentName;
			Password = password;
			if (CacheNumberImage > 0)
			{
				PageCache.ConfigurePages(CacheNumberImage, CacheTime, CacheInterval);
			}
			PageCache.ConfigureStreams(CacheNumberStream, CacheStreamTime, CacheStreamInterval);
			string fileName = UrlHelper.FormatFileLabel(documentName, ZoomFactor);
			List<string> paths = PageCache.CollectPageRange(imageCache, fileName, firstPage, lastPage);
			if (paths != null)
			{
				if (paths.Count > 0)
				{
					RenderStreamPages(stream, documentName, password, paths, firstPage, lastPage);
					if (!PageCache.Streams.ContainsKey(documentName))
					{
						PageCache.AddStream(documentName, stream);
					}
					return;
				}
			}
			VirtualPdfFile = documentName;
			Password = password;
		}

		/// <summary>
		/// Returns at once for a null or empty stream. Otherwise it follows the same steps as
		/// RenderFilePages, except that rectangles are keyed by documentName itself. Page keys are
		/// UrlHelper.FormatFileLabel plus the page number, the same label LoadStreamDocument passed
		/// to CollectPageRange.
		/// </summary>
		private void RenderStreamPages(Stream stream, string documentName, string password, List<string> pageKeys, int firstPage, int lastPage)
		{
			int textId = 18;
			if (stream == null || stream.Length == 0)
			{
				return;
			}
			ValidateLicense();
			if (!string.IsNullOrEmpty(password))
			{
				document = new PdfDocument(stream, password);
			}
			else
			{
				document = new PdfDocument(stream);
			}
			LoadPageBounds();
			string boundsKey = documentName;
			if (!PageCache.Rectangles.ContainsKey(boundsKey))
			{
				PageCache.Rectangles.Add(boundsKey, PageBoundsList.ToArray());
			}
			string name = UrlHelper.FormatFileLabel(documentName, ZoomFactor);
			string key = string.Empty;
			int images = CountPage;
			for (int number = firstPage - 1; number < lastPage; number++)
			{
				key = name + (number + 1);
				if (!pageKeys.Contains(key) || number >= images)
				{
					continue;
				}
				System.Drawing.Image image = document.__n5feceb66ffc86f38d952786c(number, ZoomFactor, WriteWarning);
				MemoryStream mstream = new MemoryStream();
				image.Save(mstream, System.Drawing.Imaging.ImageFormat.Jpeg);
				string imgPath = Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + Convert.ToBase64String(mstream.ToArray());
				if (CacheNumberImage > 0)
				{
					PageCache.AddPage(new CachedPage(key, imgPath));
				}
				if (!imageCache.ContainsKey(key))
				{
					imageCache.Add(key, imgPath);
				}
				mstream.Dispose();
				image.Dispose();
			}
			document.Dispose();
			GC.SuppressFinalize(this);
			GC.Collect();
		}

		/// <summary>
		/// Copies the whole source, starting at position 0, into a new MemoryStream, so the caller
		/// may dispose its own stream. The source must be seekable because Length and Position are
		/// used. The copy is returned with its position at the end of the written data.
		/// </summary>
		internal Stream CopyStream(Stream stream)
		{
			var readBuf = new byte[stream.Length];
			stream.Position = 0;
			stream.Read(readBuf, 0, readBuf.Length);
			var ms = new MemoryStream();
			ms.Write(readBuf, 0, readBuf.Length);
			readBuf = null;
			return ms;
		}

		/// <summary>
		/// For each document page, takes its size in points, swapping width and height for 90 and
		/// 270 degree rotations. It converts the size to pixels and appends a rectangle whose Top
		/// stacks pages vertically with a 4-pixel gap. For example, unrotated pages of 800 by 1000
		/// pixels get tops of 0 and 1004.
		/// </summary>
		internal void LoadPageBounds()
		{
			int top = 0;
			if (pageBoundsList == null)
			{
				pageBoundsList = new List<Rectangle>();
			}
			PdfPageBase page = null;
			int width = 0;
			int height = 0;
			int pixelWidth = 0;
			int pixelHeight = 0;
			int count = document.Pages.Count;
			for (int i = 0; i < count; i++)
			{
				page = document.Pages[i];
				switch (page.Rotation)
				{
					case PdfPageRotateAngle.RotateAngle0:
					case PdfPageRotateAngle.RotateAngle180:
						width = (int)page.Size.Width;
						// Only the unrotated and 180 degree case uses the absolute value of the
						// height, so a negative height still gives a positive rectangle.
						height = (int)Math.Abs(page.Size.Height);
						break;
					case PdfPageRotateAngle.RotateAngle90:
					case PdfPageRotateAngle.RotateAngle270:
						width = (int)page.Size.Height;
						height = (int)page.Size.Width;
						break;
				}
				pixelWidth = (int)unitConvertor.ConvertToPixels((float)width, PdfGraphicsUnit.Point);
				pixelHeight = (int)unitConvertor.ConvertToPixels((float)height, PdfGraphicsUnit.Point);
				pageBoundsList.Add(new Rectangle(0, top, pixelWidth, pixelHeight));
				switch (page.Rotation)
				{
					case PdfPageRotateAngle.RotateAngle0:
					case PdfPageRotateAngle.RotateAngle180:
						// For rotated pages the step uses pixelWidth, which already holds the
						// swapped size from the first switch.
						top += pixelHeight + 4;
						break;
					case PdfPageRotateAngle.RotateAngle90:
					case PdfPageRotateAngle.RotateAngle270:
						top += pixelWidth + 4;
						break;
				}
			}
		}

		/// <summary>
		/// Splits the argument on ';' into pairs and each pair on ':', keeping the first two parts,
		/// so "a:b:c" stores a with value b. A pair without ':' throws IndexOutOfRangeException. A
		/// key already in callbackValues makes Dictionary.Add throw ArgumentException.
		/// </summary>
		public void RaiseCallbackEvent(string argument)
		{
			int textId = 3;
			string[] infos = argument.Split(';');
			for (int index = 0; index < infos.Length; index++)
			{
				string[] values = infos[index].Split(':');
				callbackValues.Add(values[0], values[1]);
			}
			string separator = Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId);
			// A missing command key throws KeyNotFoundException, and an empty command ends the
			// callback without work.
			if (string.IsNullOrEmpty(callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)]))
			{
				return;
			}
			string command = callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)].ToString();
			// The page-load command parses the zoom, the page range and the document name. A range
			// such as "3_7" gives first page 3 and last page 7, and CurrentPage becomes 3. The
			// name is trimmed of the separator's first character.
			if (command == Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId))
			{
				callbackArgument = argument;
				ZoomFactor = float.Parse(callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)].ToString());
				string[] splits = callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)].Split('_');
				VirtualPdfFile = callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)].ToString().Trim(separator[0]);
				CurrentPage = int.Parse(splits[0]);
				string pdfPassword;
				if (callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)] == null)
				{
					pdfPassword = string.Empty;
				}
				else
				{
					pdfPassword = callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)].Trim(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId).ToCharArray());
				}
				// A name containing the fragment is treated as a file path and reloaded from disk.
				// Any other name is rendered again only if its stream is still in
				// PageCache.Streams; otherwise the callback renders nothing.
				if (VirtualPdfFile.Contains(Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)))
				{
					this.LoadFileCached(VirtualPdfFile, pdfPassword, int.Parse(splits[0]), int.Parse(splits[splits.Length - 1]));
					return;
				}
				if (PageCache.Streams.ContainsKey(VirtualPdfFile))
				{
					Stream stream = PageCache.Streams[VirtualPdfFile];
					this.LoadStreamDocument(stream, VirtualPdfFile, pdfPassword, int.Parse(splits[0]), int.Parse(splits[splits.Length - 1]));
				}
			}
			else if (command == Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId))
			{
				callbackArgument = argument;
			}
		}

		/// <summary>
		/// ASP.NET calls this after RaiseCallbackEvent in the same callback, and it reads the pairs
		/// parsed there. For the page-load command it returns a header with two request values,
		/// then each page number in the range with its image from imageCache. Pages without a
		/// cached image are left out. The other command returns a value and, when given, an
		/// embedded resource URL.
		/// </summary>
		public string GetCallbackResult()
		{
			int textId = 14;
			string paths = string.Empty;
			if (string.IsNullOrEmpty(callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)]))
			{
				return paths;
			}
			string command = callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)].ToString();
			if (command == Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId))
			{
				string[] range = callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)].Split('_');
				// The key uses the display name and zoom * 100, matching the key built for that
				// page when it was rendered and stored in imageCache.
				string cacheName = UrlHelper.GetDisplayName(VirtualPdfFile) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + (ZoomFactor * 100f);
				paths = Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)] + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)] + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId);
				int lastPage = int.Parse(range[range.Length - 1]);
				for (int page = int.Parse(range[0]); page <= lastPage; page++)
				{
					string key = cacheName + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + page;
					if (Dictionary.ContainsKey(key))
					{
						paths = paths + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + page + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + Dictionary[key] + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId);
					}
				}
				// TrimEnd removes every trailing comma, so the list closes cleanly even when the
				// last page had no image.
				paths = paths.TrimEnd(',') + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId);
			}
			else if (command == Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId))
			{
				paths = Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)] + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId);
				if (!string.IsNullOrEmpty(callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)]))
				{
					paths = paths + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + this.GetResourceUrl(callbackValues[Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId)].ToString()) + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId);
				}
				paths = paths.TrimEnd(',') + Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId);
			}
			return paths;
		}

		/// <summary>
		/// Builds the URL of an embedded web resource whose name is a fixed prefix followed by
		/// resourceName.
		/// </summary>
		private string GetResourceUrl(string resourceName)
		{
			int textId = 2;
			return this.Page.ClientScript.GetWebResourceUrl(this.GetType(), Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", textId) + resourceName);
		}

		/// <summary>
		/// Postback events raised for this control are ignored.
		/// </summary>
		public virtual void RaisePostBackEvent(string args)
		{
			return;
		}

		/// <summary>
		/// Registers this viewer in session, copies the caller's stream and names the copy by the
		/// hex hash of its content. Identical content therefore reuses the same cache entries and
		/// stored stream. Only pages 1 to 5 are rendered now; later pages come through callbacks.
		/// </summary>
		public void LoadFromStream(Stream stream)
		{
			RegisterSessionViewer(this.ClientID);
			Stream newStream = CopyStream(stream);
			string name = PageCache.HashToHex(newStream);
			LoadStreamDocument(newStream, name, string.Empty, 1, 5);
			loadStreamComplete = true;
		}

		/// <summary>
		/// Same as the overload above, with the password passed through to opening the document.
		/// </summary>
		public void LoadFromStream(Stream stream, string password)
		{
			RegisterSessionViewer(this.ClientID);
			Stream newStream = CopyStream(stream);
			string name = PageCache.HashToHex(newStream);
			LoadStreamDocument(newStream, name, password, 1, 5);
			loadStreamComplete = true;
		}

		/// <summary>
		/// Takes a virtual path, which RenderFilePages maps to a physical file, and renders pages 1
		/// to 5 with no password.
		/// </summary>
		public void LoadFromFile(string filePath)
		{
			RegisterSessionViewer(this.ClientID);
			LoadFileCached(filePath, string.Empty, 1, 5);
		}

		/// <summary>
		/// Same as the overload above, with the password passed through to opening the document.
		/// </summary>
		public void LoadFromFile(string filePath, string password)
		{
			RegisterSessionViewer(this.ClientID);
			LoadFileCached(filePath, password, 1, 5);
		}

		/// <summary>
		/// Sets the shared defaults once per application domain: 100 cached streams and 100 cached
		/// images, cache times of 1200, cache intervals of 1000, and a scroll interval of 500, in
		/// whatever units PageCache and the client script use.
		/// </summary>
		static PdfDocumentViewer()
		{
			cacheNumberStream = 100;
			writeWarning = true;
			cacheTime = 1200;
			scrollInterval = 500;
			cacheInterval = 1000;
			cacheStreamInterval = 1000;
			cacheStreamTime = 1200;
			cacheNumberImage = 100;
			customErrorMessages = string.Empty;
		}
	}
}
