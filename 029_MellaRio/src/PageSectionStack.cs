using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Draw object for a page
/// </summary>
internal class PageSectionStack
{
	#region Fields

	// container
	protected ArrayList Blocks;

	protected ShapeGroup Context;

	protected PageLayout Layout;
	protected SizeF Extent = new SizeF();
	protected RectangleF Area = new RectangleF();

	public double[] Dimensions = { 1.0, 1.0 };

	public ItemKind Alignment;

	public ItemKind VerticalAlignment;

	private Workbook2 converter;
	#endregion

	#region CTOR

	/// <summary>
	/// create the page draw object
	/// </summary>
	/// <param name="rc">the render context the blocks are drawn on</param>
	/// <param name="info">the render information of the sheet</param>
	/// <param name="worksheet">the page setup of the sheet</param>
	/// <param name="align">horizontal alignment of the blocks</param>
	/// <param name="valign">vertical alignment of the blocks</param>
	/// <param name="error">the owning workbook</param>
	public PageSectionStack(
		ShapeGroup rc,
		PageLayout info,
		PageSetup2 worksheet,
		ItemKind align,
		ItemKind valign
		, Workbook2 error)
	{
		Blocks = new ArrayList();
		InitializeBlocks();

		this.Context = rc;
		this.Layout = info;
		this.Alignment = align;
		this.VerticalAlignment = valign;

		this.converter = error;

		float pageLeft;
		if (worksheet.AlignWithMargins())
			pageLeft = (float)worksheet.LeftMargin() * 72;
		else
			pageLeft = 54;

		float pageTop = Math.Max((float)worksheet.HeaderMargin() * 72, 1f);
		float pageBottom = Math.Max((float)worksheet.FooterMargin() * 72, 1f);

		float pageRight;
		if (worksheet.AlignWithMargins())
			pageRight = (float)worksheet.RightMargin() * 72;
		else
			pageRight = 54;

		PointF pointStart = new PointF(pageLeft, pageTop);

		double totalWidth = 0;
		double totalHeight = 0;

		ColorConverter2.GetPaperSize(worksheet, out totalWidth, out totalHeight);//获取自定义页面尺寸大小
		SizeF size = new SizeF((float)(totalWidth * 72 - pageLeft - pageRight), (float)(totalHeight * 72 - pageTop - pageBottom));

		if (converter.ExportSettings() != null)
		{
			if (converter.ExportSettings().SheetFitToPage)
			{
				size = new SizeF(
					Layout.Bounds.Width + (float)Layout.LeftMarginCm * 72 / 2.54f + (float)Layout.RightMarginCm * 72 / 2.54f - pageLeft - pageRight,
					Layout.Bounds.Height + (float)Layout.TopMarginCm * 72 / 2.54f + (float)Layout.BottomMarginCm * 72 / 2.54f - pageTop - pageBottom);
			}
		}
		Area = new RectangleF(pointStart, size);

		if (worksheet.ScaleWithDocument())
		{
			if (worksheet.Zoom() != 100)
			{
				Dimensions = Layout.Values;
			}
			else if (worksheet.Orientation() == FlagKind.Landscape)
			{
				if (worksheet.FitToPagesWide != 0)
					Dimensions[0] = Layout.Values[0];
				if (worksheet.FitToPagesTall != 0)
					Dimensions[1] = Layout.Values[1];
			}
			else
			{
				if (worksheet.FitToPagesWide != 0)
					Dimensions[1] = Layout.Values[1];
				if (worksheet.FitToPagesTall != 0)
					Dimensions[0] = Layout.Values[0];
			}
		}
	}
	#endregion

	#region Functions

	/// <summary>
	/// Append a block to the page and grow the page extent by it.
	/// </summary>
	/// <param name="block"></param>
	public void AddBlock(LayoutGroup block)
	{
		Blocks.Add(block);
		Extent.Height += block.MaxTop;
		if (Extent.Width < block.TotalHeight)
		{
			Extent.Width = block.TotalHeight;
		}
	}

	/// <summary>
	/// Add a text segment to the last block. Segments that need splitting are
	/// split into runs first.
	/// </summary>
	/// <param name="segment"></param>
	public void AddCell(Segment2 segment)
	{
		LayoutGroup tmp_pg = (LayoutGroup)Blocks[Blocks.Count - 1];

		if (!ListMeasure.anep(segment.Text))
		{
			tmp_pg.AddChild(new TextRunRenderer(segment));
			Extent = AdjustWorksheetPage();
			return;
		}

		int key = 9;
		RecordGrouper grouper = new RecordGrouper();
		ArrayList runs = grouper.wti(segment);
		foreach (Segment2 run in runs)
		{
			run.Token.FontName(RecordTableEnumerator.b("", key));
			tmp_pg.AddChild(new TextRunRenderer(run));
		}
		Extent = AdjustWorksheetPage();
	}

	/// <summary>
	/// Add an image to the last block and recalculate the size
	/// </summary>
	/// <param name="image"></param>
	/// <param name="size"></param>
	public void AddImage(MemoryStream image, SizeF size)
	{
		LayoutGroup tmp_pg = (LayoutGroup)Blocks[Blocks.Count - 1];
		tmp_pg.AddChild(new ImageElement(image, size));
		Extent = AdjustWorksheetPage();
	}

	/// <summary>
	/// Draw all blocks one below the other, aligned inside the page area.
	/// </summary>
	public void DrawBlocks()
	{
		float x = 0;
		float y = 0;

		ItemKind valign = VerticalAlignment;
		if (valign == ItemKind.Bottom)
		{
			y = Area.Bottom - Extent.Height;
		}
		else if (valign == ItemKind.Top)
		{
			y = Area.Top - 6;
		}

		foreach (LayoutGroup block in Blocks)
		{
			ItemKind align = Alignment;
			if (align == ItemKind.Center)
			{
				x = Area.Left + (Area.Width / 2 - block.TotalHeight / 2);
			}
			else
			{
				switch (align)
				{
					case ItemKind.Right:
						x = Area.Right - block.TotalHeight - 2;
						break;
					case ItemKind.Left:
						x = Area.Left + 2;
						break;
				}
			}

			block.Render(ref Context, new PointF(x, y));
			y += block.MaxTop;
		}
	}

	/// <summary>
	/// Replace the font of a segment by one that can show its text.
	/// </summary>
	/// <param name="segment"></param>
	private void ResolveFont(Segment2 segment)
	{
		if (XlsWorkbookLoader.IsMatchingFont(segment.Token.FontName(), segment.Token.ToFontStyle(), segment.Text))
		{
			return;
		}

		FontInfo2 defaultFont = converter.PageLayout.amjl();
		FontInfo2 font = new FontInfo2(converter.Sheets(), null);
		font.CopyFrom(segment.Token);

		if (XlsWorkbookLoader.IsMatchingFont(defaultFont.FontName(), segment.Token.ToFontStyle(), segment.Text))
		{
			font.FontName(defaultFont.FontName());
		}
		else if (XlsWorkbookLoader.IsMatchingFont(converter.SaveOptions().fallbackFontName, segment.Token.ToFontStyle(), segment.Text))
		{
			font.FontName(converter.SaveOptions().fallbackFontName);
		}
		else
		{
			font.FontName(DefaultLabels.PrimaryLabel);
		}

		segment.Token = font;
	}

	#region calculate real page size
	/// <summary>
	/// this function calculate real size of all pages now
	/// </summary>
	private SizeF AdjustWorksheetPage()
	{
		SizeF ret = SizeF.Empty;
		foreach (LayoutGroup page in Blocks)
		{
			if (ret.Width < page.TotalHeight)
			{
				ret.Width = page.TotalHeight;
			}
			ret.Height += page.MaxTop;
		}
		return ret;
	}
	#endregion
	#endregion

	#region 成员函数扩充
	public void InitializeBlocks()
	{
		Blocks.Add(new LayoutGroup());
	}
	#endregion
}
