using Spire.PdfViewer.Forms;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal class ImageResources
{
	private static ResourceManager resourceManager;

	private static CultureInfo resourceCulture;

	internal ImageResources()
	{
	}

	internal static ResourceManager ResourceManager
	{
		get
		{
			if (object.ReferenceEquals(resourceManager, null))
			{
				resourceManager = new ResourceManager(PdfPagePonit.Unscramble("", 1), typeof(ImageResources).Assembly);
			}
			return resourceManager;
		}
	}

	internal static CultureInfo Culture
	{
		get
		{
			return resourceCulture;
		}
		set
		{
			resourceCulture = value;
		}
	}

	internal static Bitmap ResourceImage01()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 3), resourceCulture);
	}

	internal static Bitmap ResourceImage02()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 11), resourceCulture);
	}

	internal static Bitmap ResourceImage03()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 16), resourceCulture);
	}

	internal static Bitmap ResourceImage04()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 8), resourceCulture);
	}

	internal static Bitmap ResourceImage05()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 0), resourceCulture);
	}

	internal static Bitmap ResourceImage06()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 0), resourceCulture);
	}

	internal static Bitmap ResourceImage07()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 19), resourceCulture);
	}

	internal static Bitmap ResourceImage08()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 5), resourceCulture);
	}

	internal static Bitmap ResourceImage09()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 2), resourceCulture);
	}

	internal static Bitmap ResourceImage10()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 0), resourceCulture);
	}

	internal static Bitmap ResourceImage11()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 14), resourceCulture);
	}

	internal static Bitmap ResourceImage12()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 2), resourceCulture);
	}

	internal static Icon ResourceIcon13()
	{
		return (Icon)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 5), resourceCulture);
	}

	internal static Bitmap ResourceImage14()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 13), resourceCulture);
	}

	internal static Bitmap ResourceImage15()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 17), resourceCulture);
	}

	internal static Bitmap ResourceImage16()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 0), resourceCulture);
	}

	internal static Bitmap ResourceImage17()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 18), resourceCulture);
	}

	internal static Bitmap ResourceImage18()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 8), resourceCulture);
	}

	internal static Bitmap ResourceImage19()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 16), resourceCulture);
	}

	internal static Bitmap ResourceImage20()
	{
		return (Bitmap)ResourceManager.GetObject(PdfPagePonit.Unscramble("", 1), resourceCulture);
	}
}
