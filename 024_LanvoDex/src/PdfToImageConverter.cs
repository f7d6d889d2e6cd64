using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using LanvoDex;
using LanvoDex.Graphics;

internal class PdfToImageConverter {
	private const int MaxInMemoryPages = 60;
	private int imageQuality;
	private PdfDocumentBase sourceDocument;

	internal int ImageQuality {
		set {
			imageQuality = value;
		}
	}

	public PdfToImageConverter() {
		imageQuality = 80;
	}

	/// <summary>
	/// Converts pages startPage through endPage inclusive into output.
	/// </summary>
	internal void ConvertPageRange(PdfDocumentBase document, Stream output, int startPage, int endPage) {
		CultureInfo cultureInfo = null;
		// The current culture is saved only when the invariant option is set, and restored below
		// whenever it was saved. Number formatting in the output then stays culture-neutral.
		if (document.ConvertOptions.UseInvariantCulture) {
			cultureInfo = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		}
		try {
			if (document.ConvertOptions.UsePsMode) {
				ConvertDirect(document, output, startPage, endPage);
			} else {
				sourceDocument = document;
				// Documents of up to MaxInMemoryPages pages have every selected page recorded into a
				// list before replay. Longer ones record and replay one page at a time, so recorded
				// pages never pile up in a list.
				if (document.Pages.Count <= MaxInMemoryPages) {
					ConvertPagesInMemory(document, output, startPage, endPage);
				} else {
					ConvertPagesIncrementally(document, output, startPage, endPage);
				}
			}
		} finally {
			if (cultureInfo != null) {
				Thread.CurrentThread.CurrentCulture = cultureInfo;
			}
		}
	}

	public void ConvertDocument(PdfDocumentBase document, Stream output) {
		// The range is zero-based and inclusive. An empty document gives endPage -1, so no page is
		// written.
		ConvertPageRange(document, output, 0, document.Pages.Count - 1);
	}

	private sprᵿ CreateWriter(sprᵼ information) {
		spr᷅ settings = new spr᷅();
		sprᵿ writer = new sprᵿ(information, settings);
		return writer;
	}

	private sprᵼ CreateDocumentInfo(PdfDocumentInformation information) {
		sprᵼ info = new sprᵼ();
		try {
			info.ᜀ(information.Author);
			info.ᜀ(information.CreationDate);
			info.ᜆ(information.Creator);
			info.ᜄ(information.Keywords);
			info.ᜉ(information.Subject);
			info.ᜈ(information.Title);
		} catch {
		}
		return info;
	}

	private void ConvertPagesIncrementally(PdfDocumentBase document, Stream output, int startPage, int endPage) {
#if LANVODEX_XPS_PAGE_TREE // the page-tree XPS mode (UsePsMode off) needs the 015-tree player result as a 024 page tree and a page-tree XPS serializer, held by no folder; the default mode (ConvertDirect) writes XPS
		int count = document.Pages.Count;
		sprᵼ info = CreateDocumentInfo(document.DocumentInformation);
		sprᵿ writer = CreateWriter(info);
		sprỉ fontCache = document.DocumentFontCache;
		fontCache.ᜅ();
		// This covers every page, not only the requested range. It must run after fontCache.ᜅ and
		// before the subsetting loop.
		for (int i = 0; i < count; i++) {
			document.ᜃ(i);
		}
		// Keys with no cached font data are skipped. Each other font is subset into memory and its
		// bytes are stored back under the same key.
		foreach (string item in fontCache.ᜇ().Values) {
			if (fontCache.ᜃ(item) == null) {
				continue;
			}
			ITextRun fontData = (ITextRun)fontCache.ᜃ(item);
			MemoryStream fontStream = new MemoryStream();
			try {
				StreamProcessor subsetWriter = StreamProcessor.Create(fontData, fontStream);
				subsetWriter.Process();
				fontCache.ᜀ(item, fontStream.ToArray(), true);
			} finally {
				if (fontStream != null) {
					fontStream.Dispose();
				}
			}
		}
		fontCache.ᜃ();
		PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
		int pageIndex = startPage;
		int num = startPage;
		while (num <= endPage) {
			MemoryStream memoryStream = new MemoryStream();
			document.ᜀ(memoryStream, num);
			// Rewinds the stream so Bounds3 reads the recorded page from its start.
			memoryStream.Position = 0L;
			// Converts pixels to points. At 96 DPI, an 816-pixel width becomes 612 points.
			float width = pdfUnitConvertor.ConvertFromPixels(document.Pages[pageIndex].RenderPage.ᜃ().Width, PdfGraphicsUnit.Point);
			float height = pdfUnitConvertor.ConvertFromPixels(document.Pages[pageIndex].RenderPage.ᜃ().Height, PdfGraphicsUnit.Point);
			SizeF size = new SizeF(width, height);
			Bounds3 bounds = new Bounds3(memoryStream);
			bounds.Owner = document.DocumentFontCache;
			PageTextState textState = new PageTextState();
			textState.IsSuppressed = true;
			EmfPagePlayer player = new EmfPagePlayer(bounds, textState);
			ShapeGroup2 shapes = player.TryLoad(size, false);
			player.Dispose();
			PageSizeItem context = new PageSizeItem(size.Width, size.Height);
			context.Add3(shapes);
			writer.ᜀ(context);
			pageIndex++;
			num++;
		}
		// Runs once, after every page has been added and before the result is copied to output.
		writer.ᜄ();
		writer.ᜁ().ᜀ(output);
		fontCache.Dispose();
		ResourceIndex.GetInstance().Dispose();
#else
		throw new NotSupportedException();
#endif
	}

	private void ConvertPagesInMemory(PdfDocumentBase document, Stream output, int startPage, int endPage) {
#if LANVODEX_XPS_PAGE_TREE // the page-tree XPS mode (UsePsMode off) needs the 015-tree player result as a 024 page tree and a page-tree XPS serializer, held by no folder; the default mode (ConvertDirect) writes XPS
		int count = document.Pages.Count;
		sprᵼ info = CreateDocumentInfo(document.DocumentInformation);
		sprᵿ writer = CreateWriter(info);
		List<Stream> list = new List<Stream>();
		sprỉ fontCache = document.DocumentFontCache;
		fontCache.ᜅ();
		for (int i = 0; i < count; i++) {
			document.ᜃ(i);
		}
		foreach (string item in fontCache.ᜇ().Values) {
			if (fontCache.ᜃ(item) == null) {
				continue;
			}
			ITextRun fontData = (ITextRun)fontCache.ᜃ(item);
			MemoryStream fontStream = new MemoryStream();
			try {
				StreamProcessor subsetWriter = StreamProcessor.Create(fontData, fontStream);
				subsetWriter.Process();
				fontCache.ᜀ(item, fontStream.ToArray(), true);
			} finally {
				if (fontStream != null) {
					fontStream.Dispose();
				}
			}
		}
		fontCache.ᜃ();
		for (int j = startPage; j <= endPage; j++) {
			MemoryStream memoryStream = new MemoryStream();
			document.ᜀ(memoryStream, j);
			memoryStream.Position = 0L;
			list.Add(memoryStream);
		}
		PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
		int pageIndex = startPage;
		// num indexes the list from 0, while pageIndex indexes the document. With startPage 3,
		// list[0] holds page 3.
		int num = 0;
		while (num < list.Count) {
			float width = pdfUnitConvertor.ConvertFromPixels(document.Pages[pageIndex].RenderPage.ᜃ().Width, PdfGraphicsUnit.Point);
			float height = pdfUnitConvertor.ConvertFromPixels(document.Pages[pageIndex].RenderPage.ᜃ().Height, PdfGraphicsUnit.Point);
			SizeF size = new SizeF(width, height);
			Bounds3 bounds = new Bounds3(list[num]);
			bounds.Owner = document.DocumentFontCache;
			PageTextState textState = new PageTextState();
			textState.IsSuppressed = true;
			EmfPagePlayer player = new EmfPagePlayer(bounds, textState);
			ShapeGroup2 shapes = player.TryLoad(size, false);
			player.Dispose();
			PageSizeItem context = new PageSizeItem(size.Width, size.Height);
			context.Add3(shapes);
			writer.ᜀ(context);
			pageIndex++;
			num++;
		}
		writer.ᜄ();
		writer.ᜁ().ᜀ(output);
		list.Clear();
#else
		throw new NotSupportedException();
#endif
	}

	private void ConvertDirect(PdfDocumentBase document, Stream output, int startPage, int endPage) {
		int count = document.Pages.Count;
		sprᵼ info = CreateDocumentInfo(document.DocumentInformation);
		sprᵿ writer = CreateWriter(info);
		SubsetFonts(document, count);
		writer.ᜀ(true);
		for (int i = startPage; i <= endPage; i++) {
			writer.ᜀ(document.ᜂ(i));
		}
		writer.ᜄ();
		writer.ᜁ().ᜀ(output);
	}

	private void SubsetFonts(PdfDocumentBase document, int pageCount) {
		sprỉ fontCache = document.DocumentFontCache;
		fontCache.ᜅ();
		for (int i = 0; i < pageCount; i++) {
			document.ᜃ(i);
		}
		foreach (string item in fontCache.ᜇ().Values) {
			if (fontCache.ᜃ(item) == null) {
				continue;
			}
			ITextRun fontData = (ITextRun)fontCache.ᜃ(item);
			MemoryStream memoryStream = new MemoryStream();
			try {
				StreamProcessor subsetWriter = StreamProcessor.Create(fontData, memoryStream);
				subsetWriter.Process();
				fontCache.ᜀ(item, memoryStream.ToArray(), true);
			} finally {
				if (memoryStream != null) {
					memoryStream.Dispose();
				}
			}
		}
		fontCache.ᜃ();
	}
}
