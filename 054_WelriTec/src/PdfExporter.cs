/*
 * Converts a document to PDF. Each page is rendered to an in-memory metafile, and that metafile is
 * turned into drawing elements sized to the page. The elements are added to an info object, which
 * writes the finished PDF to the output stream. The public conversion methods all end in
 * ExportToStream, which configures a layouter and then calls ExportPages. Page setups are gathered
 * into a list before rendering and read back by page index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Documents;

[ToolboxItem(false)]
internal class PdfExporter : Component
{
	private const ImageType DefaultImageType = ImageType.Metafile;

	private List<PageSetup> pageSetups = new List<PageSetup>();

	private int imageQuality = 80;

	private ToPdfParameterList parameterList;

	private List<PageSetup> PageSetups
	{
		get
		{
			return pageSetups;
		}
	}

	/// <summary>
	/// Created with default values on first use, unless ExportWithParameters has already stored a
	/// list; ExportWithFonts builds a fresh list holding only the given font names.
	/// </summary>
	private ToPdfParameterList ParameterList
	{
		get
		{
			if (parameterList == null)
			{
				parameterList = new ToPdfParameterList();
			}
			return parameterList;
		}
	}

	internal int ImageQuality
	{
		set
		{
			imageQuality = value;
		}
	}

	public PdfExporter()
	{
	}

	public void ExportToStream(Document document, Stream stream)
	{
		// The document stays in lfg mode while the layouter takes the parameters and the document,
		// and switches to Save before any page is rendered; the layouter is disposed when export
		// ends, even on an exception.
		using (DocumentLayouter layouter = new DocumentLayouter())
		{
			document.OperationType = DocumentOperationMode.lfg;
			layouter.eia(ParameterList);
			layouter.eij = true;
			layouter.ein = document;
			document.OperationType = DocumentOperationMode.Save;
			ExportPages(layouter, stream);
		}
	}

	public void ExportWithParameters(Document document, Stream stream, ToPdfParameterList toPdfParameterList)
	{
		// The supplied list replaces the stored one and stays in effect for later exports by this
		// instance.
		parameterList = toPdfParameterList;
		ExportToStream(document, stream);
	}

	public void ExportWithFonts(Document document, Stream stream, List<string> embeddedFongNameList)
	{
		ToPdfParameterList toPdfParameterList = new ToPdfParameterList();
		toPdfParameterList.EmbeddedFontNameList = embeddedFongNameList;
		ExportWithParameters(document, stream, toPdfParameterList);
	}

	public void ConvertFile(string wordPath, string generatedPdfPath)
	{
		// FileFormat.Auto leaves the input format to detection; the output file is created or
		// overwritten and others may read it while it is produced.
		Document document = new Document(wordPath, FileFormat.Auto);
		using (FileStream fileStream = new FileStream(generatedPdfPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
		{
			ExportToStream(document, fileStream);
		}
	}

	public void ConvertStream(Stream wordStream, Stream pdfStream)
	{
		Document document = new Document(wordStream, FileFormat.Auto);
		ExportToStream(document, pdfStream);
	}

	private InfoObject CreateInfoObject(DocumentInfo documentInfo)
	{
		ObjectContext objectContext = new ObjectContext();
		return new InfoObject(documentInfo, objectContext);
	}

	/// <summary>
	/// Adds one page setup per layout, in layout order, so PageSetups[i] is read for page i during
	/// ExportPages.
	/// </summary>
	private void CollectPageSetups(DocumentLayouter layouter)
	{
		for (int i = 0; i < layouter.eib().Count; i++)
		{
			DocumentLayout layout = layouter.eib()[i];
			PageSetups.Add(layout.PageSetup);
		}
	}

	private DocumentInfo CreateDocumentInfo(BuiltinDocumentProperties properties)
	{
		DocumentInfo documentInfo = new DocumentInfo();
		documentInfo.__n4523540f1504cd17100c4835(properties.Author);
		documentInfo.__ne629fa6598d732768f7c726b(properties.CreateDate);
		documentInfo.__n6f4b6612125fb3a0daecd279(properties.Company);
		documentInfo.__n8527a891e224136950ff32ca(properties.Keywords);
		documentInfo.__n785f3ec7eb32f30b90cd0fcf(properties.Subject);
		documentInfo.__nb17ef6d19c7a5b1ee83b907c(properties.Title);
		return documentInfo;
	}

	private void ExportPages(DocumentLayouter layouter, Stream stream)
	{
		CollectPageSetups(layouter);
		int pageCount = layouter.eib().Count;
		int collectInterval;
		// Larger documents collect garbage more often. For example, 100 pages gives an interval of
		// 3, 70 gives 5 and 40 gives 10. At 30 or fewer pages the interval is the page count
		// itself, so collection runs only after page 0, and an empty document never reaches the
		// modulo.
		if (pageCount > 90)
		{
			collectInterval = 3;
		}
		else if (pageCount > 60)
		{
			collectInterval = 5;
		}
		else if (pageCount > 30)
		{
			collectInterval = 10;
		}
		else
		{
			collectInterval = pageCount;
		}
		DocumentInfo documentInfo = CreateDocumentInfo(layouter.ejf().BuiltinDocumentProperties);
		InfoObject infoObject = CreateInfoObject(documentInfo);
		for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// Each page is rendered alone, starting at pageIndex with a count of 1, as a
				// metafile in points into its own memory stream, then read back for conversion.
				layouter.RenderPageImages(pageIndex, 1, ImageType.Metafile, memoryStream, false, false, GraphicsUnit.Point);
				MetafileReader metafileReader = new MetafileReader(memoryStream);
				RenderOptions renderOptions = new RenderOptions();
				renderOptions.__nef2d127de37b942baad06145(layouter.eje().lgs()[pageIndex].lgx);
				PageDrawer pageDrawer = new PageDrawer(metafileReader, renderOptions);
				ElementGroup elementGroup = ((IPageLayout)pageDrawer).__n4e07408562bedb8b60ce05c1(PageSetups[pageIndex].PageSize, true);
				PageImage pageImage = new PageImage(PageSetups[pageIndex].PageSize.Width, PageSetups[pageIndex].PageSize.Height);
				((ElementContainer)pageImage).__n454f63ac30c8322997ef025e((IVisitable)elementGroup);
				infoObject.__n9400f1b21cb527d7fa3d3eab((IVisitable)pageImage);
				// Once the page is drawn, its lgw object is disposed and cleared, so its resources
				// are released before the next page.
				layouter.eje().lgs()[pageIndex].lgw.Dispose();
				layouter.eje().lgs()[pageIndex].lgw = null;
			}
			if (pageIndex % collectInterval == 0)
			{
				GC.Collect();
			}
		}
		// Runs after every page has been added; the caller's stream receives the PDF output and is
		// not closed here.
		layouter.ResetState2();
		((ShapeVisitor)infoObject).__n535fa30d7e25dd8a49f15367();
		((PdfStreamObject)infoObject.__n6f4b6612125fb3a0daecd279()).__nd4735e3a265e16eee03f5971(stream);
	}

	/// <summary>
	/// Draws three lines of red text onto a page-sized metafile. It then takes that metafile
	/// through the same element conversion as rendered pages and appends the result to the info
	/// object.
	/// </summary>
	private void AddWatermarkPage(int pageIndex, InfoObject infoObject)
	{
		PageSetup pageSetup = PageSetups[pageIndex];
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (Image image = CreateMetafile(pageSetup, memoryStream))
			{
				using (Graphics graphics = Graphics.FromImage(image))
				{
					graphics.PageUnit = GraphicsUnit.Point;
					graphics.DrawString(BookmarkStart.b("", 15), new Font(BookmarkStart.b("", 15), 20f, FontStyle.Bold), Brushes.Red, new PointF(10f, 10f));
					graphics.DrawString(BookmarkStart.b("", 15), new Font(BookmarkStart.b("", 15), 16f), Brushes.Red, new PointF(10f, 30f));
					graphics.DrawString(BookmarkStart.b("", 15), new Font(BookmarkStart.b("", 15), 16f), Brushes.Red, new PointF(10f, 42f));
				}
				MetafileReader metafileReader = new MetafileReader(memoryStream);
				RenderOptions renderOptions = new RenderOptions();
				PageDrawer pageDrawer = new PageDrawer(metafileReader, renderOptions);
				ElementGroup elementGroup = ((IPageLayout)pageDrawer).__n4e07408562bedb8b60ce05c1(pageSetup.PageSize, true);
				PageImage pageImage = new PageImage(pageSetup.PageSize.Width, pageSetup.PageSize.Height);
				((ElementContainer)pageImage).__n454f63ac30c8322997ef025e((IVisitable)elementGroup);
				infoObject.__n9400f1b21cb527d7fa3d3eab((IVisitable)pageImage);
			}
		}
	}

	/// <summary>
	/// Records an EMF+ dual metafile into the given stream, measured in points over the page size
	/// truncated to whole units, with a 96-dpi bitmap as the reference device.
	/// </summary>
	private Image CreateMetafile(PageSetup pageSetup, MemoryStream stream)
	{
		int width = (int)pageSetup.PageSize.Width;
		int height = (int)pageSetup.PageSize.Height;
		using (Bitmap bitmap = new Bitmap((int)pageSetup.PageSize.Width, (int)pageSetup.PageSize.Height, PixelFormat.Format32bppPArgb))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				return new Metafile(stream, graphics.GetHdc(), new RectangleF(0f, 0f, width, height), MetafileFrameUnit.Point, EmfType.EmfPlusDual);
			}
		}
	}
}
