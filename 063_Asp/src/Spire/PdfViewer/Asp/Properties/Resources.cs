using Spire.PdfViewer.Forms;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Spire.PdfViewer.Asp.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Resources.resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager(PdfPagePonit.b("校栋栐栟栟栎栖栬栙栐栚栛栄栿", 14), typeof(Resources).Assembly);
					Resources.resourceMan = resourceManager;
				}
				return Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return Resources.resourceCulture;
			}
			set
			{
				Resources.resourceCulture = value;
			}
		}

		internal static Bitmap FitPage
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栧栒桷栖桨", 14), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap FitWindow
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栧栒桷栘栗栙桯栺栌", 8), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap GoToFirstPage_Disabled
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栧栒栐栚栍栤桥桢栒栭栌栁栵", 4), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap GoToFirstPage_Enabled
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栧栒栐栚栍栤桥桢栒栭栌栁栬", 4), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap GoToLastPage_Disabled
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栧栒栚栙栳栛桥桢栒栭栌栁栵", 6), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap GoToLastPage_Enabled
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栧栒栚栙栳栛桥桢栒栭栌栁栬", 3), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap GoToNextPage_Disabled
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栧栒栖栭栎栞桥桢栒栭栌栁栵", 10), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap GoToNextPage_Enabled
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栧栒栖栭栎栞桥桢栒栭栌栁栬", 5), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap GoToPreviousPage_Disabled
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栧栒栠栟栢栄桥桢栒栭栌栁栵", 3), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap GoToPreviousPage_Enabled
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栧栒栠栟栢栄桥桢栒栭栌栁栬", 10), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Icon InfoIcon
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栜栚栍栐栟栨", 6), Resources.resourceCulture);
				return (Icon)@object;
			}
		}

		internal static Bitmap OpenDocument
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栠栚栕栃栧栨栐栜栬栉栫栟栰", 15), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap PrintDocument
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栜栍栚栙栟栥栧栐栜栬栉栫栟栰", 9), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap Save
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栙栛栨栟栒", 6), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap ShowOnePage
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栚栚栈栚栗栎桥栏栨栍栩栎栆栝栥栥", 18), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap SidePanelImage
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栖栆栐栍栗栢栄", 15), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap ZoomIn
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栥栏栚栢桥桢栒栭栌栁栬", 4), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap ZoomOut
		{
			get
			{
				object @object = Resources.ResourceManager.GetObject(PdfPagePonit.b("栥栏栚栢桥桢栒栭栌栁栻", 17), Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal Resources()
		{
		}
	}
}
