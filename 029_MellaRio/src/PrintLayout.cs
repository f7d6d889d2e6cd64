using System;
using System.Drawing;
using System.Collections;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Lays out stacked groups of text and image items inside the printable area of a page and renders
/// them with the shared render context.
/// </summary>
internal class PrintLayout
{
	protected ArrayList items;

	protected ShapeGroup renderContext;

	protected PlotLayout pageSetup;

	protected SizeF contentSize = default(SizeF);

	protected RectangleF contentBounds = default(RectangleF);

	/// <summary>
	/// Two scale factors, indexes 0 and 1, which stay at 1.0 unless the constructor's fit-to-page
	/// branch changes them.
	/// </summary>
	public double[] zoom = new double[]
	{
		1.0,
		1.0
	};

	public Alignment7 alignment;

	public Alignment7 placement;

	private Workbook3 workbook;

	/// <summary>
	/// Margin values are multiplied by 72 to get points, so 0.75 becomes 54. Without side margins
	/// both sides default to 54 points, and top and bottom are clamped to at least 1 point.
	/// </summary>
	public PrintLayout(ShapeGroup renderContext, PlotLayout pageSetup, PageMargins2 margins, Alignment7 alignment, Alignment7 placement, Workbook3 workbook)
	{
		this.items = new ArrayList();
		// The items list must exist before this call, which seeds the first group that AddCells
		// and AddImage append to.
		this.InitBlocks();
		this.renderContext = renderContext;
		this.pageSetup = pageSetup;
		this.alignment = alignment;
		this.placement = placement;
		this.workbook = workbook;
		float leftMargin;
		if (margins.HasSideMargins())
		{
			leftMargin = (float)margins.LeftMargin() * 72f;
		}
		else
		{
			leftMargin = 54f;
		}
		float topMargin = Math.Max((float)margins.TopMargin() * 72f, 1f);
		float bottomMargin = Math.Max((float)margins.BottomMargin() * 72f, 1f);
		float rightMargin;
		if (margins.HasSideMargins())
		{
			rightMargin = (float)margins.RightMargin() * 72f;
		}
		else
		{
			rightMargin = 54f;
		}
		PointF location = new PointF(leftMargin, topMargin);
		double paperWidth = 0.0;
		double paperHeight = 0.0;
		LayoutHelper.GetPaperSize(margins, out paperWidth, out paperHeight);
		// The printable size is the paper size in points minus the margins. For example, a paper
		// width of 8.5 gives 612, minus 54 and 54, which is 504.
		SizeF size = new SizeF((float)(paperWidth * 72.0 - (double)leftMargin - (double)rightMargin), (float)(paperHeight * 72.0 - (double)topMargin - (double)bottomMargin));
		if (workbook.ExportSettings() != null && workbook.ExportSettings().SheetFitToPage)
		{
			// The page setup margins are multiplied by 72/2.54, so they are converted from
			// centimetres to points before being added to the bounds.
			size = new SizeF((float)this.pageSetup.Bounds.Width + (float)this.pageSetup.Left * 72f / 2.54f + (float)this.pageSetup.Right * 72f / 2.54f - leftMargin - rightMargin, (float)this.pageSetup.Bounds.Height + (float)this.pageSetup.Top * 72f / 2.54f + (float)this.pageSetup.Bottom * 72f / 2.54f - topMargin - bottomMargin);
		}
		this.contentBounds = new RectangleF(location, size);
		// Without fit-to-page the zoom stays at 1.0 for both factors.
		if (!margins.IsFitToPage())
		{
			return;
		}
		if (margins.Zoom() != 100)
		{
			// This assigns the array reference, so zoom and Samples then share one array.
			this.zoom = this.pageSetup.Samples;
			return;
		}
		// In landscape the pages-tall and pages-wide settings copy opposite indexes compared with
		// portrait.
		if (margins.Orientation() != PageOrientation.Landscape)
		{
			if (margins.FitToPagesTall() != 0)
			{
				this.zoom[1] = (double)this.pageSetup.Samples[1];
			}
			if (margins.FitToPagesWide() != 0)
			{
				this.zoom[0] = (double)this.pageSetup.Samples[0];
			}
		}
		else
		{
			if (margins.FitToPagesTall() != 0)
			{
				this.zoom[0] = (double)this.pageSetup.Samples[0];
			}
			if (margins.FitToPagesWide() != 0)
			{
				this.zoom[1] = (double)this.pageSetup.Samples[1];
			}
		}
	}

	public void AddBlock(ItemLayoutGroup group)
	{
		this.items.Add(group);
		// Height accumulates each group's minimumX, and width keeps the widest group.
		this.contentSize.Height += group.minimumX;
		if (this.contentSize.Width < group.totalWidth)
		{
			this.contentSize.Width = group.totalWidth;
		}
	}

	public void InitBlocks()
	{
		this.items.Add(new ItemLayoutGroup());
	}

	private SizeF MeasureContent()
	{
		SizeF sizeF = SizeF.Empty;
		// Recomputes the size from every group, and an empty list yields SizeF.Empty.
		foreach (ItemLayoutGroup current in this.items)
		{
			if (sizeF.Width < current.totalWidth)
			{
				sizeF.Width = current.totalWidth;
			}
			sizeF.Height += current.minimumX;
		}
		return sizeF;
	}

	public void AddCells(SplitSegment segment)
	{
		ItemLayoutGroup group = (ItemLayoutGroup)this.items[this.items.Count - 1];
		// When the check passes, the segment is reordered into parts, and each part is given a
		// font before being added.
		if (!ListMeasure.anep(segment.Text))
		{
			group.AddItem(new TextBlockElement(segment));
			this.contentSize = this.MeasureContent();
			return;
		}
		RowCollector collector = new RowCollector();
		ArrayList parts = collector.ReorderSegments(segment);
		foreach (SplitSegment part in parts)
		{
			part.Owner.FontName(RecordTableEnumerator.b("\"df(mx", 7));
			group.AddItem(new TextBlockElement(part));
		}
		this.contentSize = this.MeasureContent();
	}

	public void AddImage(MemoryStream stream, SizeF size)
	{
		ItemLayoutGroup group = (ItemLayoutGroup)this.items[this.items.Count - 1];
		group.AddItem(new StreamImage(stream, size));
		this.contentSize = this.MeasureContent();
	}

	public void ArrangeContent()
	{
		float x = 0f;
		float y = 0f;
		Alignment7 verticalPlacement = this.placement;
		if (verticalPlacement == Alignment7.Bottom)
		{
			// Any placement other than Bottom or Top leaves y at 0.
			y = this.contentBounds.Bottom - this.contentSize.Height;
		}
		else if (verticalPlacement == Alignment7.Top)
		{
			y = this.contentBounds.Top - 6f;
		}
		foreach (ItemLayoutGroup group in this.items)
		{
			Alignment7 horizontalAlignment = this.alignment;
			if (horizontalAlignment == Alignment7.Center)
			{
				// For example, with a bounds width of 504 and a group width of 100, x is Left plus
				// 202.
				x = this.contentBounds.Left + (this.contentBounds.Width / 2f - group.totalWidth / 2f);
			}
			else if (horizontalAlignment == Alignment7.Left)
			{
				// Left and right alignment keep a 2-point inset. Any other alignment reuses the
				// previous x, which starts at 0.
				x = this.contentBounds.Left + 2f;
			}
			else if (horizontalAlignment == Alignment7.Right)
			{
				x = this.contentBounds.Right - group.totalWidth - 2f;
			}
			group.RenderItems(ref this.renderContext, new PointF(x, y));
			// Groups stack downward, each one offset by the previous group's minimumX.
			y += group.minimumX;
		}
	}
}
