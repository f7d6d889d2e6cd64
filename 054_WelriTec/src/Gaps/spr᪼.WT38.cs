// Constructors and state of the renderer spr᪼ its halves read and no half declares (WT38 S21), in the shape of its twins spr᪺ (__.cs constructors) and ParagraphLayouter (ParagraphLayouter.cs:236-265).
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents.Rendering;

internal partial class spr᪼
{
	// The measuring bitmap of the constructor without a Graphics.
	private Bitmap buffer;

	// The page canvas drawing goes to when byo is set.
	private et page;

	private SizeF pageSize;

	// The bookmarks the page holds, by level (twin ParagraphLayouter GetBookmarkLevels, spr᪺ BookmarkLevels).
	private List<BookmarkLevel> bookmarkLevels = new List<BookmarkLevel>();

	// True while a list label is drawn (twin ParagraphLayouter PendingFlush).
	private bool car;

	// The colour rule automatic colours are picked by (twins ParagraphLayouter Measurer, spr᪺ XtraSpaceResolver).
	private cq ᜦ = new cq();

	// Measuring without a page: a 1x1 bitmap's graphics in points.
	internal spr᪼()
	{
		buffer = new Bitmap(1, 1);
		graphics = Graphics.FromImage(buffer);
		buffer.SetResolution(96f, 96f);
		graphics.PageUnit = GraphicsUnit.Point;
	}

	internal spr᪼(Graphics g, GraphicsUnit unit)
	{
		if (g == null)
			throw new ArgumentException("graphics");
		graphics = g;
		graphics.PageUnit = unit;
	}

	internal spr᪼(Graphics g, GraphicsUnit unit, SizeF pageSize)
		: this(g, unit)
	{
		this.pageSize = pageSize;
	}

	internal spr᪼(et page, SizeF pageSize, Graphics g)
	{
		if (page == null)
			throw new ArgumentException("page");
		graphics = g;
		this.page = page;
		byo = true;
		this.pageSize = pageSize;
	}

	internal spr᪼(et page, SizeF pageSize)
		: this(page, pageSize, null)
	{
	}

	internal et ᜍ()
	{
		return page;
	}

	private SizeF ᜩ
	{
		get
		{
			return pageSize;
		}
	}

	internal List<BookmarkLevel> caz()
	{
		if (bookmarkLevels == null)
			bookmarkLevels = new List<BookmarkLevel>();
		return bookmarkLevels;
	}
}
