/*
 * Wraps one PDF page as a WPF canvas. The constructor reads the page box and rotation.
 * LoadPageContent parses the page content into an operation collection and gathers font resources
 * and font streams. RenderPage then draws those operations once into a cached Canvas2, and
 * PlaceInLayers scales and centres that image inside the shared layer list. Width and height swap
 * for 90 and 270 degree rotations. When an image is first added, PlaceInLayers drops the cached
 * images of two pages at fixed distances from it, so that RenderPage rebuilds them later.
 */
using LanvoDex;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Spire.PdfViewer.SL.SLSystem.Text;
using System.Windows.Controls;
using LanvoDex.Graphics;
using Spire.PdfViewer;
using Spire.PdfViewer.SL;

internal class PdfPageCanvas : Canvas
{
	private string lastError;
	private PdfPageBase page;
	internal OperationCollection contentData;
	internal ObjectStore resources;
	private PdfPageRotateAngle rotation;
	private float pageScale;
	private Rect pageBox;
	internal Canvas2 currentImage;
	private static Pen borderPen;
	private Rect canvasBounds;
	internal double pageHeight;
	internal double pageWidth;
	private bool isContentLoaded;
	private double containerWidth;
	private bool needsRefresh;
	private Spire.PdfViewer.SL.SLSystem.IO.Semaphore renderLock = new Spire.PdfViewer.SL.SLSystem.IO.Semaphore(1, 1);
	private double zoomFactor = 1.0;
	private Dictionary<string, Stream> fontStreams = new Dictionary<string, Stream>();

	internal double ContainerWidth()
	{
		return this.containerWidth;
	}
	internal void SetContainerWidth(double value)
	{
		this.containerWidth = value;
	}
	public bool NeedsRefresh()
	{
		return this.needsRefresh;
	}
	public void SetNeedsRefresh(bool value)
	{
		this.needsRefresh = value;
	}
	internal Canvas2 CurrentImage()
	{
		return this.currentImage;
	}
	internal void SetCurrentImage(Canvas2 value)
	{
		this.currentImage = value;
	}
	internal Dictionary<string, Stream> FontStreams()
	{
		return this.fontStreams;
	}
	public double PageHeight()
	{
		return this.pageHeight;
	}
	public double PageWidth()
	{
		return this.pageWidth;
	}
	public Rect CanvasBounds()
	{
		return this.canvasBounds;
	}
	public void SetCanvasBounds(Rect value)
	{
		this.canvasBounds = value;
	}
	internal OperationCollection Content()
	{
		return this.contentData;
	}
	internal ObjectStore Resources()
	{
		return this.resources;
	}
	public double CanvasWidth()
	{
		return this.canvasBounds.Width;
	}
	public void SetCanvasWidth(double value)
	{
		this.canvasBounds.Width = value;
	}
	public double CanvasHeight()
	{
		return this.canvasBounds.Height;
	}
	public void SetCanvasHeight(double value)
	{
		this.canvasBounds.Height = value;
	}
	internal PdfPageBase Page()
	{
		return this.page;
	}
	/// <summary>
	/// Fills the box lazily only when it equals Rect.Empty; because the constructor already reads
	/// it, a re-read happens only after the field has been reset to Empty.
	/// </summary>
	internal Rect PageBounds()
	{
		if (this.pageBox == Rect.Empty)
		{
			this.pageBox = this.ReadPageBox(this.Page());
		}
		return this.pageBox;
	}
	public PdfPageRotateAngle Rotation()
	{
		return this.rotation;
	}
	public void SetRotation(PdfPageRotateAngle value)
	{
		this.rotation = value;
	}
	public PdfPageCanvas(PdfPageBase pdfPage)
	{
		this.page = pdfPage;
		this.SetRotation(pdfPage.ᜉ());
		this.isContentLoaded = false;
		UnitConverter converter = new UnitConverter();
		// The converted sizes are truncated to integers here (for example 595.3 becomes 595);
		// LoadPageContent later overwrites them without truncation.
		Size size = new Size((double)((int)converter.ᜀ(this.page.Size.Width, PdfGraphicsUnit.Point)), (double)((int)converter.ᜀ(this.page.Size.Height, PdfGraphicsUnit.Point)));
		this.SetCanvasWidth(size.Width);
		this.SetCanvasHeight(size.Height);
		this.pageWidth = this.page.Size.Width;
		this.pageHeight = this.page.Size.Height;
		this.pageBox = this.ReadPageBox(this.Page());
	}
	public void RenderPage(double zoom, bool drawLabel, PageLayerList layers, int pageIndex, int currentIndex, PDFViewMode viewMode)
	{
		// Parsing and drawing run under the invariant culture so numbers use '.' as the decimal
		// separator; the old culture is restored after the try, which is always reached because
		// every exception is caught.
		CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			if (!this.isContentLoaded)
			{
				this.LoadPageContent(this.page, true);
			}
			// An existing image is reused unless its check fails; only then are the operations
			// replayed into a fresh Canvas2 sized to the page.
			if (this.currentImage == null || !this.CurrentImage().ᜁ())
			{
				this.currentImage = new Canvas2();
				this.currentImage.Name = "Page" + pageIndex;
				this.currentImage.ᜁ(this.pageWidth, this.pageHeight, true);
				new PageRenderer(this.contentData, this.resources, this.currentImage, this, true, null).ᜀ(viewMode);
				// The label is drawn only when the caller asks for it and the viewer's static flag
				// also allows it.
				if (drawLabel && PdfDocumentViewer.ShouldWriteWarning())
				{
					this.DrawPageBorder();
				}
				this.currentImage.ᜄ();
				this.currentImage.ᜑ();
				this.CurrentImage().ᜀ(true);
			}
			this.PlaceInLayers(layers, currentIndex);
			this.zoomFactor = zoom;
		}
		catch (Exception ex)
		{
			// Failures are swallowed and only the stack trace is kept, so the page may be left
			// without an image.
			this.lastError = ex.StackTrace;
		}
		Thread.CurrentThread.CurrentCulture = currentCulture;
	}
	public void DrawPageBorder()
	{
		// For 90 and 270 degree rotations the vertical extent is the page width, so the origin is
		// shifted by that amount instead.
		double num = this.PageHeight();
		PdfPageRotateAngle pdfPageRotateAngle = this.Rotation();
		switch (pdfPageRotateAngle)
		{
		case PdfPageRotateAngle.RotateAngle90:
		case PdfPageRotateAngle.RotateAngle270:
			num = this.pageWidth;
			break;
		}
		this.currentImage.ᜃ(0.0, -num);
		this.currentImage.ᜀ("PageNumber", new FontFace("PageNumber", 10.0), new SolidColorBrush(Colors.Red), new Rect(0.0, 0.0, 0.0, 0.0), TextDefaults.ᜄ());
	}
	private void PlaceInLayers(PageLayerList layers, int pageIndex)
	{
		// Centres the page horizontally: a container 1000 wide and a canvas 600 wide give a left
		// margin of 200; the margin is negative when the canvas is wider.
		double offsetX = (this.ContainerWidth() - this.CanvasWidth()) / 2.0;
		double height = this.pageHeight;
		double width = this.pageWidth;
		// Maps page units onto the canvas size; for example a canvas 816 wide for a page 612 wide
		// gives a scale of about 1.333.
		double scaleX = this.CanvasWidth() / width;
		double scaleY = this.CanvasHeight() / height;
		ScaleTransform transform = new ScaleTransform();
		transform.ScaleX = scaleX;
		transform.ScaleY = scaleY;
		this.currentImage.RenderTransform = transform;
		this.currentImage.Margin = new Thickness(offsetX, this.CanvasBounds().Y, 0.0, 0.0);
		// The image is added only once, so the eviction below runs only on the first placement.
		if (layers.Children.Contains(this.currentImage))
		{
			return;
		}
		layers.Children.Add(this.currentImage);
		try
		{
			// With currentIndex 3, the index becomes 4, next becomes 12 (or -1 past the list end)
			// and previous becomes 2; the cached images at those indices are removed from Children
			// and their references cleared.
			pageIndex++;
			int next = (pageIndex + 8 > layers.ᜆ().Count - 1) ? -1 : pageIndex + 8;
			int previous = (pageIndex - 2 < 0) ? -1 : pageIndex - 2;
			if (next > 0 && layers.ᜆ()[next].CurrentImage() != null)
			{
				layers.Children.Remove(layers.ᜆ()[next].CurrentImage());
				layers.ᜆ()[next].CurrentImage().ᜆ();
				layers.ᜆ()[next].SetCurrentImage(new Canvas2());
				layers.ᜆ()[next].SetCurrentImage(null);
			}
			if (previous > 0 && layers.ᜆ()[previous].CurrentImage() != null)
			{
				layers.Children.Remove(layers.ᜆ()[previous].CurrentImage());
				layers.ᜆ()[previous].CurrentImage().ᜆ();
				layers.ᜆ()[previous].SetCurrentImage(new Canvas2());
				layers.ᜆ()[previous].SetCurrentImage(null);
			}
			// A collection is forced after eviction; any exception from the eviction is ignored.
			GC.Collect();
		}
		catch (Exception)
		{
		}
	}
	internal void LoadPageContent(PdfPageBase pdfPage, bool loadContent)
	{
		try
		{
			// Content is parsed only once; a non-null contentData skips the whole block.
			if (loadContent && this.contentData == null)
			{
				this.resources = PageFontCollector.get_Instance().CollectPageFonts(pdfPage);
				try
				{
					// Only loaded text-renderer resources are examined, and only the first stream
					// per base font name is kept, so duplicates are ignored; an exception ends the
					// loop quietly, but content parsing still runs.
					foreach (KeyValuePair<string, object> item in this.resources.Items())
					{
						PdfTextRenderer font = item.Value as PdfTextRenderer;
						if (font == null || !font.IsLoaded())
						{
							continue;
						}
						object descriptor = font.ᜅ().ᜈ("Filter");
						if (descriptor == null)
						{
							descriptor = font.ᜅ().ᜈ("SubType");
						}
						if (descriptor == null)
						{
							continue;
						}
						PdfReference fontFile = ((descriptor as PdfReference).ᜅ() as PdfDictionary).ᜈ("DecodeParms") as PdfReference;
						// Starts as an empty stream, so a font whose references fail both checks
						// still gets an empty entry.
						Stream fontStream = new MemoryStream();
						if (PdfReference.ᜀ(fontFile, null))
						{
							fontStream = (fontFile.ᜅ() as PdfStream).ᜆ();
						}
						else
						{
							PdfReference alternateFile = ((descriptor as PdfReference).ᜅ() as PdfDictionary).ᜈ("DecodeParms") as PdfReference;
							if (PdfReference.ᜀ(alternateFile, null))
							{
								fontStream = (alternateFile.ᜅ() as PdfStream).ᜆ();
							}
						}
						if (fontStream != null && !this.fontStreams.ContainsKey(font.FontViewer.BaseFont))
						{
							this.fontStreams.Add(font.FontViewer.BaseFont, fontStream);
						}
					}
				}
				catch (Exception)
				{
				}
				using (MemoryStream contentStream = new MemoryStream())
				{
					// The page layers are written into memory, and the resulting bytes are parsed
					// into the operation collection used by PageRenderer.
					pdfPage.PageLayers.ᜀ(contentStream);
					contentStream.Position = 0L;
					this.contentData = new ContentStreamParser(contentStream.ToArray()).Parse();
				}
				this.isContentLoaded = true;
			}
			if (this.pageBox == Rect.Empty)
			{
				this.pageBox = this.ReadPageBox(pdfPage);
			}
			UnitConverter converter = new UnitConverter();
			Size size = new Size((double)converter.ᜀ((float)this.pageBox.Width, PdfGraphicsUnit.Point), (double)converter.ᜀ((float)this.pageBox.Height, PdfGraphicsUnit.Point));
			// When a refresh is pending, the rotation set through SetRotation wins over the page's
			// own rotation.
			PdfPageRotateAngle pdfPageRotateAngle = this.needsRefresh ? this.Rotation() : this.Page().ᜉ();
			switch (pdfPageRotateAngle)
			{
			case PdfPageRotateAngle.RotateAngle0:
			case PdfPageRotateAngle.RotateAngle180:
				this.SetCanvasWidth(size.Width);
				this.SetCanvasHeight(size.Height);
				this.pageWidth = this.pageBox.Width;
				this.pageHeight = this.pageBox.Height;
				break;
			case PdfPageRotateAngle.RotateAngle90:
			case PdfPageRotateAngle.RotateAngle270:
				// Rotated pages swap axes: a 612 by 792 box at 90 degrees gives a canvas width
				// converted from 792 and a pageWidth of 792.
				this.SetCanvasWidth(size.Height);
				this.SetCanvasHeight(size.Width);
				this.pageWidth = this.pageBox.Height;
				this.pageHeight = this.pageBox.Width;
				break;
			}
		}
		catch (Exception ex)
		{
			this.lastError = ex.StackTrace;
		}
	}
	private Rect ReadPageBox(PdfPageBase pdfPage)
	{
		// The array is read as x1, y1, x2, y2, and the size is the difference of the corners: [0,
		// 0, 612, 792] becomes Rect(0, 0, 612, 792).
		PdfArray box = pdfPage.ᜎ().ᜀ(pdfPage.ᜆ(), "1", "0") as PdfArray;
		float num = (box.ᜂ(0) as PdfNumber).ᜂ();
		float num2 = (box.ᜂ(1) as PdfNumber).ᜂ();
		float width = (box.ᜂ(2) as PdfNumber).ᜂ() - num;
		float height = (box.ᜂ(3) as PdfNumber).ᜂ() - num2;
		return new Rect((double)num, (double)num2, (double)width, (double)height);
	}
	static PdfPageCanvas()
	{
		PdfPageCanvas.borderPen = new Pen(new SolidColorBrush(Colors.Black), 1.0);
	}
}
