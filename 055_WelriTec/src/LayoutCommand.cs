/*
 * Groups page lines under an optional parent line and export page, and keeps one bounding
 * rectangle for the group. Include adds a line only if it is not already present, then grows the
 * bounds from the first line's location down to the new line's bottom, and hands off to Append.
 * Append links each line to the parent and to the owning page. When both the parent and the line
 * are paragraph lines, it also raises the parent's height. Offset moves the bounds, the anchor
 * point and every line together, and Refresh forces layout on each line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

class LayoutCommand : List<PageLine>
{
	PageLine parent;
	ExportPage owner;

	private RectangleF bounds = new RectangleF();
	private PointF cp = new PointF();

	public LayoutCommand() : this(null)
	{
	}

	public LayoutCommand(PageLine pLast) : this(pLast, null)
	{
	}

	public LayoutCommand(PageLine pLast, ExportPage pBlockRun)
	{
		parent = pLast;
		owner = pBlockRun;
	}

	public PageLine Last()
	{
		if (this.Count > 0)
			return this[this.Count-1];
		return null;
	}

	public PageLine First()
	{
		if (this.Count > 0)
			return this[0];
		return null;
	}
	public RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	public PageLine Parent
	{
		get
		{
			return parent;
		}
	}

	/// <summary>
	/// Uses the page given at construction if there is one, otherwise the parent's block run,
	/// otherwise null.
	/// </summary>
	public ExportPage Owner
	{
		get
		{
			if(owner != null)
				return owner;
			if(parent != null)
				return parent.BlockRun();
			return null;
		}
	}

	public void Append(PageLine toLine)
	{
		Add(toLine);
		toLine.SetPrevious(Parent);
		toLine.SetBlockRun(Owner);
		if(Parent != null && toLine != null)
		{
			// The parent takes the taller of the two heights, so a parent of height 12 with a
			// child of height 15 becomes 15.
			if(IsParagraphLine(Parent) && IsParagraphLine(toLine))
				Parent.SetHeight(Math.Max(Parent.Height(), toLine.Bounds().Height));
		}
	}

	private static bool IsParagraphLine(PageLine line)
	{
		object element = line.Element();
		if(element is WelriTec.Documents.Paragraph)
			return true;
		ChildRange range = element as ChildRange;
		return range != null && range.Container() is WelriTec.Documents.Paragraph;
	}

	public void Include(PageLine toLine)
	{
		// Returning here first keeps a duplicate line from changing the bounds.
		if(Contains(toLine))
			return;
		if(Count == 0)
		{
			// The first line fixes the anchor point that every later bounds calculation starts
			// from.
			cp = toLine.Bounds().Location;
			bounds = toLine.Bounds();
		}
		else
		{
			// The height comes from the newest line's bottom, not the tallest one. With the anchor
			// at (0,10) and width 100, a line of width 80 ending at 40 gives (0,10,100,30).
			bounds = new RectangleF(cp, new SizeF(Math.Max(bounds.Width,toLine.Bounds().Width),toLine.Bounds().Bottom - cp.Y));
		}
		Append(toLine);
	}

	public void Offset(double x, double y, bool outersection, bool KeepFixed)
	{
		bounds = new RectangleF(new PointF((float)(bounds.X+x),(float)(bounds.Y+y)),bounds.Size);
		cp = new PointF((float)(cp.X+x),(float)(cp.Y+y));
		int i = 0;
		int n = this.Count;
		while(i < n)
		{
			PageLine Line = this[i];
			Line.Offset(x,y,outersection,KeepFixed);
			++i;
		}
	}
	internal void Refresh()
	{
		int i = 0;
		int n = this.Count;
		while(i < n)
		{
			PageLine Line = this[i];
			Line.ForceLayout();
			++i;
		}
	}
}
