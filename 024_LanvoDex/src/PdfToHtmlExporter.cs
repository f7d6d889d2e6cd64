/// <summary>
/// Turns a PDF document into HTML in two ways. Save prepares and registers font data, builds export
/// options, then groups page contexts into batches of Parameter.SplitHtmlNumber pages and renders
/// each batch to its own file named after its page range. WriteHtmlFile and WriteHtmlPages instead
/// build a single HTML stream: a header, a body start, the SVG byte blocks from SvgConverter each
/// followed by a separator, then a footer. Parameter must be set before Save, because batching and
/// the options both read it.
/// </summary>
internal class PdfToHtmlExporter
{
	private const int DefaultLimit = 60;

	private LanvoDex.Implementation.Exporting.PdfToHtml.PdfToHtmlParameter parameter;

	internal LanvoDex.Implementation.Exporting.PdfToHtml.PdfToHtmlParameter Parameter
	{
		get
		{
			return parameter;
		}
		set
		{
			parameter = value;
		}
	}

	internal int CharacterLimit
	{
		set
		{
			characterLimit = value;
		}
	}

	private int characterLimit = 80;

	public PdfToHtmlExporter()
	{
	}

	/// <summary>
	/// Save always takes the XHTML-options path with isEnabled true, so images are converted and
	/// the recognition mode is Textbox.
	/// </summary>
	public void Save(LanvoDex.PdfDocumentBase document, string fileName)
	{
		ExportDocument(document, fileName, true, true);
	}

	/// <summary>
	/// FileMode.Create truncates any existing file. The stream is disposed in the finally block
	/// even if conversion output fails partway.
	/// </summary>
	internal void WriteHtmlFile(LanvoDex.PdfDocumentBase document, string fileName)
	{
		int stringKey = 15;
		byte[] someStr1 = System.Text.Encoding.UTF8.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		System.Collections.Generic.List<byte[]> byteList = SvgConverter.ConvertDocument(document, fileName, false);
		System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
		try
		{
			WriteHeader(fileStream, fileName);
			WriteBodyStart(fileStream);
			// The separator is written after every block, including the last one, so n pages
			// produce n separators.
			foreach (byte[] someStr2 in byteList)
			{
				fileStream.Write(someStr2, 0, someStr2.Length);
				fileStream.Write(someStr1, 0, someStr1.Length);
			}
			WriteFooter(fileStream);
		}
		finally
		{
			if (fileStream != null)
			{
				((System.IDisposable)fileStream).Dispose();
			}
		}
	}

	/// <summary>
	/// Writes to a stream the caller owns and does not close it. Only pages from startIndex to
	/// endIndex are converted, and the header title is empty because no file name is given.
	/// </summary>
	internal void WriteHtmlPages(LanvoDex.PdfDocumentBase document, System.IO.Stream stream, int startIndex, int endIndex)
	{
		int stringKey = 2;
		byte[] someStr1 = System.Text.Encoding.UTF8.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		System.Collections.Generic.List<byte[]> byteList = SvgConverter.ConvertPageRange(document, LanvoDex.Actions.PdfNamedAction.b("", stringKey), false, startIndex, endIndex);
		WriteHeader(stream, "");
		WriteBodyStart(stream);
		foreach (byte[] someStr2 in byteList)
		{
			stream.Write(someStr2, 0, someStr2.Length);
			stream.Write(someStr1, 0, someStr1.Length);
		}
		WriteFooter(stream);
	}

	private void ExportDocument(LanvoDex.PdfDocumentBase document, string fileName, bool useXhtml, bool isEnabled)
	{
		int pageCount = document.Pages.Count;
		HtmlExportOptionsBase builder;
		System.Collections.ArrayList pages = new System.Collections.ArrayList();
		// Fonts are loaded and registered before any page context is created, so pages can refer
		// to them.
		PrepareFonts(document, pageCount);
		PdfFontCache fc = document.DocumentFontCache;
		fc.EmitFontResources();
		if (useXhtml)
		{
			builder = new XhtmlExportOptions();
		}
		else
		{
			builder = new HtmlOptions();
		}
		builder.SetIsEnabled(isEnabled);
		builder.SetParameters(Parameter);
		if (builder.IsEnabled)
		{
			builder.SetConvertImages(true);
		}
		int serialNo = 0;
		int i = 0;
		// For example, with SplitHtmlNumber 10 and 25 pages, batches flush at 10 and 20 pages
		// (serials 1 and 2). The last 5 pages are written after the loop as serial 3.
		for (; i < pageCount; i++)
		{
			pages.Add(document.CreatePageContext(i));
			if (pages.Count % Parameter.SplitHtmlNumber == 0)
			{
				serialNo++;
				WriteSplitFile(pages, builder, fileName, pageCount, serialNo);
			}
		}
		// If pageCount is an exact multiple of the batch size, the list is already empty here, so
		// no extra file is written.
		if (pages.Count > 0)
		{
			serialNo++;
			WriteSplitFile(pages, builder, fileName, pageCount, serialNo);
		}
	}

	private void WriteSplitFile(System.Collections.ArrayList pages, HtmlExportOptionsBase options, string fileName, int pageCount, int serialNo)
	{
		// If the name has no dot, the suffix is empty and the whole name is the prefix.
		int lastPointIndex = fileName.LastIndexOf('.');
		if (lastPointIndex < 0)
		{
			lastPointIndex = fileName.Length;
		}
		string fileNamePrev = fileName.Substring(0, lastPointIndex);
		string fileNameSuffix = fileName.Substring(lastPointIndex, fileName.Length - lastPointIndex);
		// Uses 1-based page numbers. For serial 3, batch size 10 and 25 pages, startPageIndex is
		// 21 and lastPage is capped at pageCount, 25.
		int startPageIndex = (serialNo - 1) * Parameter.SplitHtmlNumber + 1;
		int separatorKey = 0;
		int lastPage;
		if (!(serialNo * Parameter.SplitHtmlNumber >= pageCount))
		{
			lastPage = serialNo * Parameter.SplitHtmlNumber;
		}
		else
		{
			lastPage = pageCount;
		}
		int endPageIndex = lastPage;
		string file = fileNamePrev + LanvoDex.Actions.PdfNamedAction.b("", separatorKey) + startPageIndex + LanvoDex.Actions.PdfNamedAction.b("", separatorKey) + endPageIndex + fileNameSuffix;
		ConvertDocument(file, options, pages);
		// Clearing the list lets the modulo check in ExportDocument count each batch from zero.
		pages.Clear();
	}

	private static void PrepareFonts(LanvoDex.PdfDocumentBase document, int pageCount)
	{
		PdfFontCache fc = document.DocumentFontCache;
		fc.ResetFonts();
		int i = 0;
		for (; i < pageCount; i++)
		{
			document.ᜃ(i);
		}
		// Names with no font tag are skipped. Each remaining font is processed into a memory
		// stream and its bytes are registered under that name.
		foreach (string fontName in fc.GetNameMap().Values)
		{
			if (fc.GetFontTag(fontName) == null)
			{
				continue;
			}
			ITextRun place = (ITextRun)fc.GetFontTag(fontName);
			System.IO.MemoryStream fs = new System.IO.MemoryStream();
			try
			{
				StreamProcessor fontLoader = StreamProcessor.Create(place, fs);
				fontLoader.Process();
				fc.RegisterFontData(fontName, fs.ToArray(), true);
			}
			finally
			{
				if (fs != null)
				{
					((System.IDisposable)fs).Dispose();
				}
			}
		}
		fc.EmitFontResources();
	}

	public static void ConvertDocument(string fileName, HtmlExportOptionsBase options, System.Collections.ArrayList pageList)
	{
		if (options.IsEnabled)
		{
			options.SetConvertImages(true);
		}
		// The exporter's title is the file name without its extension. The using block disposes
		// the exporter once all pages are rendered.
		using (HtmlExporter pages = CreateHtmlExporter(options, fileName, System.IO.Path.GetFileNameWithoutExtension(fileName)))
		{
			PdfPageRenderer beton = new PdfPageRenderer();
			ConversionOptionsStore tfp = new ConversionOptionsStore();
			// Uses Flow recognition when options are disabled and Textbox when they are enabled.
			tfp.qrw((!options.IsEnabled) ? LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow : LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Textbox);
			tfp.qsd(true);
			tfp.qrw(true);
			beton.RenderPages(pageList, pages, tfp);
		}
	}

	public static HtmlExporter CreateHtmlExporter(HtmlExportOptionsBase options, string fileName, string title)
	{
		// Xhtml maps to TableRowElement and Html5 to Html5Exporter. Any other document type
		// throws, and the formatted message includes that type.
		switch (options.DocumentType)
		{
		case LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentType.Xhtml:
			return new TableRowElement(options, fileName, title);
		case LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentType.Html5:
			return new Html5Exporter(options, fileName, title);
		default:
			throw new System.Exception(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), options.DocumentType));
		}
	}

	private void WriteHeader(System.IO.Stream stream, string fileName)
	{
		int someStr1 = 3;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(LanvoDex.Actions.PdfNamedAction.b("", someStr1));
		sb.Append(LanvoDex.Actions.PdfNamedAction.b("", someStr1));
		sb.Append(LanvoDex.Actions.PdfNamedAction.b("", someStr1));
		sb.Append(LanvoDex.Actions.PdfNamedAction.b("", someStr1));
		// The file name without its extension is inserted between two fragments. The whole header
		// is encoded as UTF-8 once and written in a single call.
		sb.Append(LanvoDex.Actions.PdfNamedAction.b("", someStr1) + System.IO.Path.GetFileNameWithoutExtension(fileName) + LanvoDex.Actions.PdfNamedAction.b("", someStr1));
		sb.Append(LanvoDex.Actions.PdfNamedAction.b("", someStr1));
		byte[] block = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
		stream.Write(block, 0, block.Length);
	}

	private void WriteBodyStart(System.IO.Stream stream)
	{
		int someStr1 = 13;
		byte[] block = System.Text.Encoding.UTF8.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", someStr1));
		stream.Write(block, 0, block.Length);
	}

	private void WriteFooter(System.IO.Stream stream)
	{
		int someStr1 = 7;
		byte[] block = System.Text.Encoding.UTF8.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", someStr1));
		stream.Write(block, 0, block.Length);
	}
}
