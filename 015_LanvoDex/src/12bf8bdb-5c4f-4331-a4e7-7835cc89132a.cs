using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class NativeMethods2
{
	internal const uint FlagOne = 1;
	internal const uint FlagSixteen = 16;
	internal const uint FlagFour = 4;
	internal const uint FlagEight = 8;
	internal const uint FlagTwo = 2;
	internal const uint FlagThirtyTwo = 32;
	internal const uint FlagOneAlt = 1;
	internal const int TrueValue = 1;
	public const int NotImplementedHResult = -2147467263;
	internal const int DefaultFlags = 0;
	internal const uint WmPrint = 791;
	internal const uint WmPrintClient = 792;

	[DllImport("urlmon.dll", ExactSpelling = true, SetLastError = true)]
	public static extern int CoInternetSetFeatureEnabled(LanvoDex.HtmlConverter.Natives.INTERNETFEATURELIST FeatureEntry, [MarshalAs(UnmanagedType.U4)] int dwFlags, bool fEnable);

	[DllImport ("gdi32.dll")]
	public static extern IntPtr CreateCompatibleDC (IntPtr dc);

	[DllImport ("gdi32.dll")]
	public static extern bool DeleteDC (IntPtr dc);

	[DllImport ("gdi32.dll")]
	public static extern bool DeleteObject (IntPtr gdiObject);

	[DllImport ("ole32.dll", ExactSpelling = true, SetLastError = true)]
	public static extern bool OleDraw ([MarshalAs(UnmanagedType.IUnknown)]object po, int dwAspect, IntPtr hdcDraw, ref Rectangle rcBounds);

	[DllImport ("user32.dll")]
	public static extern bool PrintWindow (IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

	[DllImport ("gdi32.dll")]
	public static extern IntPtr SelectObject (IntPtr hdc, IntPtr gdiObject);

	[DllImport ("user32.dll")]
	public static extern int SendMessage (IntPtr hWnd, uint msg, uint wParam, uint lParam);
}

/// <summary>
/// Provides drawing of Rich Text as an image.
/// </summary>
internal class RichTextImageRenderer
{
	const int EmFormatRange = 1081;
	const int EmDisplayBand = 1075;
	const int EmSetEditStyle = 1228;
	const int SesExtendBackColor = 4;
	static readonly Type syncType;
	/// <summary>
	/// Represents the bounds of the content when converting Rich Text (RTF) into an image.
	/// </summary>
	private static Rectangle contentBounds;
	/// <summary>
	/// Prevents a default instance of the <see cref="RichTextImageRenderer"/> class from being created.
	/// </summary>
	private RichTextImageRenderer() { }

	/// <summary>
	/// Converts a specified Rich Text (RTF) content to an image.
	/// </summary>
	/// <param name="rtfContent">A string which consists of a Rich Text content.</param>
	/// <param name="width">A width of the bounding box to draw into.</param>
	/// <param name="height">A height of the bounding box to draw into.</param>
	/// <param name="imageType">Type of image to be drawn: raster or vector.</param>
	/// <returns>Image.</returns>
	public static Image RenderTextToImage(string rtfContent, float width, float height, LanvoDex.Graphics.PdfImageType imageType)
	{
		return RenderTextToImageFormatted(rtfContent, width, height, imageType, null);
	}

	/// <summary>
	/// Converts a specified Rich Text (RTF) content to an image.
	/// </summary>
	/// <param name="rtfContent">A string which consists of a Rich Text content.</param>
	/// <param name="width">A width of the bounding box to draw into.</param>
	/// <param name="height">A height of the bounding box to draw into.</param>
	/// <param name="imageType">Type of image to be drawn: raster or vector.</param>
	/// <param name="format">Pdf string format</param>
	/// <returns>Image.</returns>
	public static Image RenderTextToImageFormatted(string rtfContent, float width, float height, LanvoDex.Graphics.PdfImageType imageType, LanvoDex.Graphics.PdfStringFormat format)
	{
		int step = 17;
		if (rtfContent == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", step));
		}
		Image image;
		bool text = false;
		Type type = null;
		bool locked = false;
		try
		{
			System.Threading.Monitor.Enter(type = syncType, ref locked);
			width = (float)Math.Ceiling(width);
			height = (float)Math.Ceiling(height);
			contentBounds = Rectangle.Empty;
			using (PrintableRichTextBox rtfTextBox = new PrintableRichTextBox())
			{
				rtfTextBox.AutoSize = true;
				rtfTextBox.AcceptsTab = true;
				rtfTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
				rtfTextBox.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.White);
				rtfTextBox.Rtf = string.Empty;
				rtfTextBox.ContentsResized += new System.Windows.Forms.ContentsResizedEventHandler(OnContentsResized);
				rtfTextBox.Bounds = new System.Drawing.Rectangle(0, 0, (int)width, 1);
				if (format != null && format.WordWrap == LanvoDex.Graphics.PdfWordWrapType.None)
				{
					rtfTextBox.WordWrap = false;
				}
				SetContent(rtfTextBox, rtfContent);
				if (contentBounds.IsEmpty)
				{
					SetContent(rtfTextBox, string.Empty);
					SetContent(rtfTextBox, rtfContent);
				}
				if (format != null)
				{
					switch (format.Alignment)
					{
						case LanvoDex.Graphics.PdfTextAlignment.Center:
							rtfTextBox.SelectAll();
							rtfTextBox.tgk(LanvoDex.Graphics.TextAlign.Center);
							text = true;
							break;
						case LanvoDex.Graphics.PdfTextAlignment.Right:
							rtfTextBox.SelectAll();
							rtfTextBox.tgk(LanvoDex.Graphics.TextAlign.Right);
							text = true;
							break;
						case LanvoDex.Graphics.PdfTextAlignment.Justify:
							rtfTextBox.SelectAll();
							rtfTextBox.tgk(LanvoDex.Graphics.TextAlign.Justify);
							text = true;
							break;
					}
					if (text)
					{
						string str = rtfTextBox.Rtf;
						SetContent(rtfTextBox, string.Empty);
						SetContent(rtfTextBox, str);
					}
				}
				if (width == 0)
				{
					width = 1;
				}
				if (height <= 0)
				{
					height = contentBounds.Height;
				}
				NativeGdi.SendMessage(rtfTextBox.Handle, EmSetEditStyle, new IntPtr(SesExtendBackColor), new IntPtr(SesExtendBackColor));
				image = RenderImage(rtfTextBox, width, height, imageType);
			}
		}
		finally
		{
			if (locked)
			{
				System.Threading.Monitor.Exit(type);
			}
		}
		return image;
	}

	/// <summary>
	/// Converts the content of a specified Rich Text box to an image.
	/// </summary>
	/// <param name="rtfTextBox">A Rich Text box holding the content.</param>
	/// <param name="width">A width of the bounding box to draw into.</param>
	/// <param name="height">A height of the bounding box to draw into.</param>
	/// <param name="imageType">Type of image to be drawn: raster or vector.</param>
	private static Image RenderImage(System.Windows.Forms.RichTextBox rtfTextBox, float width, float height, LanvoDex.Graphics.PdfImageType imageType)
	{
		if (rtfTextBox == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		if (imageType == LanvoDex.Graphics.PdfImageType.Metafile)
		{
			return RenderMetafile(rtfTextBox, width, height);
		}
		return RenderBitmap(rtfTextBox, width, height);
	}

	/// <summary>
	/// Converts the content of a specified Rich Text box to an image
	/// as a metafile.
	/// </summary>
	/// <param name="rtfTextBox">A Rich Text box holding the content.</param>
	/// <param name="width">A width of the bounding box to draw into.</param>
	/// <param name="height">A height of the bounding box to draw into.</param>
	/// <returns>Metafile image.</returns>
	private static Image RenderMetafile(System.Windows.Forms.RichTextBox rtfTextBox, float width, float height)
	{
		if (rtfTextBox == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		Stream stream = new MemoryStream();
		IntPtr dc = NativeGdi.CreateDC(LanvoDex.Actions.PdfNamedAction.b("", 2), null, null, IntPtr.Zero);
		RectangleF frameRect = new RectangleF(0, 0, width, height);
		Metafile metafile = new Metafile(stream, dc, frameRect, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
		Graphics g = Graphics.FromImage(metafile);
		g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
		IntPtr hdc = g.GetHdc();
		DrawRichText(rtfTextBox, hdc, frameRect);
		g.ReleaseHdc(hdc);
		g.Dispose();
		NativeGdi.DeleteDC(dc);
		stream.Close();
		return metafile;
	}

	internal static Image CreateMetafile(PrintableRichTextBox rtfTextBox, float width, float height)
	{
		if (rtfTextBox == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		Stream stream = new MemoryStream();
		IntPtr dc = NativeGdi.CreateDC(LanvoDex.Actions.PdfNamedAction.b("", 8), null, null, IntPtr.Zero);
		rtfTextBox.RightMargin = (int)width - 5;
		RectangleF frameRect = new RectangleF(0, 0, width, height);
		Metafile metafile = new Metafile(stream, dc, frameRect, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
		Graphics g = Graphics.FromImage(metafile);
		g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
		IntPtr hdc = g.GetHdc();
		DrawRichText((System.Windows.Forms.RichTextBox)rtfTextBox, hdc, frameRect);
		g.ReleaseHdc(hdc);
		g.Dispose();
		NativeGdi.DeleteDC(dc);
		stream.Close();
		return metafile;
	}

	/// <summary>
	/// Converts the content of a specified Rich Text box to an image
	/// as a bitmap.
	/// </summary>
	/// <param name="rtfTextBox">A Rich Text box holding the content.</param>
	/// <param name="width">A width of the bounding box to draw into.</param>
	/// <param name="height">A height of the bounding box to draw into.</param>
	/// <returns>raster image.</returns>
	private static Image RenderBitmap(System.Windows.Forms.RichTextBox rtfTextBox, float width, float height)
	{
		if (rtfTextBox == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		RectangleF frameRect = new RectangleF(0, 0, width, height);
		Bitmap bitmap = new Bitmap((int)width, (int)height);
		Graphics g = Graphics.FromImage(bitmap);
		g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
		IntPtr hdc = g.GetHdc();
		DrawRichText(rtfTextBox, hdc, frameRect);
		g.ReleaseHdc(hdc);
		g.Dispose();
		return bitmap;
	}

	/// <summary>
	/// Draws the content of a specified Rich Text box to the specified device context.
	/// </summary>
	/// <param name="rtfTextBox">A Rich Text box holding the content.</param>
	/// <param name="hdcDest">Handle to the device context.</param>
	/// <param name="frameRect">Rectangle to draw into.</param>
	private static void DrawRichText(System.Windows.Forms.RichTextBox rtfTextBox, IntPtr hdcDest, RectangleF frameRect)
	{
		CharRange textRange;
		float hmmPerInchX, hmmPerInchY;
		RectangleF hmmRect;
		IntRectangle textRect;
		NativeWindowInfo renderInfo;
		IntPtr wParam, lParam;
		if (rtfTextBox == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		textRange.amur = 0;
		textRange.amus = rtfTextBox.TextLength;
		hmmPerInchX = NativeGdi.GetDeviceCaps(hdcDest, 88);                   // LOGPIXELSX
		hmmPerInchY = NativeGdi.GetDeviceCaps(hdcDest, 90);                   // LOGPIXELSY
		hmmRect = ToInches(frameRect, hmmPerInchX, hmmPerInchY);
		textRect.Left = InchesToTwips(hmmRect.Left);
		textRect.Top = InchesToTwips(hmmRect.Top);
		textRect.Right = InchesToTwips(hmmRect.Width);
		textRect.Bottom = InchesToTwips(hmmRect.Height);
		renderInfo = new NativeWindowInfo();
		renderInfo.amux = textRange;
		renderInfo.amut = hdcDest;
		renderInfo.OwnerHandle = hdcDest;
		renderInfo.ClientRect = textRect;
		renderInfo.WindowRect = textRect;
		wParam = new IntPtr(0);
		lParam = new IntPtr(0);
		NativeGdi.SendMessage(rtfTextBox.Handle, EmFormatRange, wParam, lParam);
		lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(renderInfo));
		Marshal.StructureToPtr(renderInfo, lParam, false);
		NativeGdi.SendMessage(rtfTextBox.Handle, EmFormatRange, wParam, lParam);
		Marshal.FreeCoTaskMem(lParam);
		IntRectangle rectMargins = new IntRectangle(textRect.Left, textRect.Top, textRect.Right, textRect.Bottom);
		lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(rectMargins));
		Marshal.StructureToPtr(rectMargins, lParam, false);
		NativeGdi.SendMessage(rtfTextBox.Handle, EmDisplayBand, IntPtr.Zero, lParam);
		Marshal.FreeCoTaskMem(lParam);
		wParam = new IntPtr(0);
		lParam = new IntPtr(0);
		NativeGdi.SendMessage(rtfTextBox.Handle, EmFormatRange, wParam, lParam);
	}

	/// <summary>
	/// Converts inches to Twips unit.
	/// </summary>
	/// <param name="value">Inches value.</param>
	/// <returns>Twips unit.</returns>
	private static int InchesToTwips(int value)
	{
		return (int)(value * 1440.0f);
	}

	/// <summary>
	/// Converts inches to Twips unit.
	/// </summary>
	/// <param name="value">Inches value.</param>
	/// <returns>Twips unit.</returns>
	private static int InchesToTwips(float value)
	{
		return (int)(value * 1440.0f);
	}

	/// <summary>
	/// Converts to inches.
	/// </summary>
	/// <param name="rect">Original rectangle.</param>
	/// <param name="hmmPerInchX">Horisontal Resolution.</param>
	/// <param name="hmmPerInchY">Vertical resolution.</param>
	/// <returns>Rectangle in inches.</returns>
	private static RectangleF ToInches(RectangleF rect, float hmmPerInchX, float hmmPerInchY)
	{
		float x = rect.X / hmmPerInchX;
		float y = rect.Y / hmmPerInchY;
		float width = rect.Width / hmmPerInchX;
		float height = rect.Height / hmmPerInchY;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Checks if RTF content is valid.
	/// </summary>
	/// <param name="rtfContent">Rich Text content.</param>
	/// <returns>True, if valid, otherwise - false.</returns>
	public static bool IsRtfDocument(string rtfContent)
	{
		int step = 1;
		rtfContent = rtfContent.Trim(new char[] {'\0', '\r', '\n', ' ', '\t'});
		if (!rtfContent.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", step)))
		{
			return false;
		}
		return rtfContent.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", step));
	}

	private static void SetContent(System.Windows.Forms.RichTextBox rtfTextBox, string content)
	{
		int step = 19;
		if (rtfTextBox == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", step));
		}
		if (content == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", step));
		}
		if (IsRtfDocument(content))
		{
			rtfTextBox.Rtf = content;
			return;
		}
		rtfTextBox.Text = content;
	}

	private static void OnContentsResized(object sender, System.Windows.Forms.ContentsResizedEventArgs e)
	{
		bool lockTaken = false;
		Type type = null;
		try
		{
			System.Threading.Monitor.Enter(type = syncType, ref lockTaken);
			contentBounds = e.NewRectangle;
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(type);
			}
		}
	}

	static RichTextImageRenderer()
	{
		syncType = typeof(RichTextImageRenderer);
	}
}
