/*
 * Lays out a document for PDF conversion and turns each laid-out page into the UTF-8 bytes of its
 * extracted text, returned in page order as a queue. The document's operation type is ToPdf only
 * while layout runs. Parameters are created lazily when none were given, and page setups from
 * every conversion accumulate until Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using WelriTec;

[ToolboxItem(false)]
internal class PdfExporter : Component
{
	private List<PageSetup> pageSetups;

	private ToPdfParameterList parameters;

	private List<PageSetup> PageSetups()
	{
		return pageSetups;
	}

	private ToPdfParameterList Parameters()
	{
		if (parameters == null)
		{
			parameters = new ToPdfParameterList();
			parameters.EmbeddedFontNameList.Add(BookmarkStart.b("", 11));
		}
		if (parameters.WordBookmarksTitle == null)
		{
			parameters.WordBookmarksTitle = string.Empty;
		}
		return parameters;
	}

	public PdfExporter()
	{
		pageSetups = new List<PageSetup>();
	}

	protected override void Dispose(bool A_0)
	{
		base.Dispose(A_0);
		if (pageSetups != null)
		{
			pageSetups.Clear();
			pageSetups = null;
		}
		parameters = null;
	}

	internal Queue<byte[]> ConvertToPdfPages(Document A_0, ToPdfParameterList A_1)
	{
		Queue<byte[]> result;
		parameters = A_1;
		parameters.EmbeddedFontNameList.Add(BookmarkStart.b("", 14));
		using (PageLayouter layouter = new PageLayouter())
		{
			A_0.OperationType = ConvertOperation.ToPdf;
			layouter.UsePsCoversion(Parameters().UsePSCoversion);
			layouter.PdfParameters(Parameters());
			layouter.IsFloating(true);
			layouter.LayoutDocument(A_0);
			A_0.OperationType = ConvertOperation.None;
			result = ConvertPages(layouter);
		}
		return result;
	}

	private void CollectPageSetups(PageLayouter A_0)
	{
		for (int num = 0;; num++)
		{
			if (num >= A_0.Pages().Count)
			{
				return;
			}
			PageItem page = A_0.Pages()[num];
			PageSetups().Add(page.lhl());
		}
	}

	private Queue<byte[]> ConvertPages(PageLayouter A_0)
	{
		CollectPageSetups(A_0);
		int count = A_0.Pages().Count;
		// Larger documents force garbage collection more often: every 3rd page above 90 pages,
		// every 5th above 60 and every 10th above 30. At 30 or fewer the interval equals the page
		// count, so it runs only at page 0. A 45-page document collects at pages 0, 10, 20, 30 and
		// 40.
		int num = (count > 90) ? 3 : ((count > 60) ? 5 : ((count > 30) ? 10 : count));
		Queue<byte[]> queue = new Queue<byte[]>();
		int num2 = 0;
		while (true)
		{
			if (num2 < count)
			{
				PageImage page;
				page = A_0.CollectPageElements(num2, 1)[num2];
				byte[] item = Encoding.UTF8.GetBytes(ExtractText(ref page, false));
				queue.Enqueue(item);
				if (num2 % num == 0)
				{
					GC.Collect();
				}
				num2++;
				continue;
			}
			// Render state is cleared only after every page has been converted.
			A_0.ClearRenderState();
			return queue;
		}
	}

	private string ExtractText(ref PageImage A_0, bool A_1)
	{
		TextExtractor2 extractor = new TextExtractor2();
		return extractor.__n5feceb66ffc86f38d952786c(ref A_0, A_1);
	}
}
