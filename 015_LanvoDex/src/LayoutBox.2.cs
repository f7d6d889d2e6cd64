/*
 * Stacks text rows vertically inside a box. Each added row is placed at the running offset, and
 * then the offset grows by the row's measured height.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LayoutBox: Shape2
{
	public RectangleF Bounds
	{
		get
		{
			return new RectangleF((float)X,(float)Y,(float)Width,(float)Height);
		}
		set
		{
			X=value.X;
			Y=value.Y;
			Width=value.Width;
			Height=value.Height;
		}
	}
	internal bool IsHeaderCell;
	private readonly ArrayList rows= new ArrayList();
	private double offset;
	private double height;
	private double x;
	private double y;
	private double width;
	public void Add(ITextLayout row,IMetricProvider formSettings)
	{
		IRectangle4 size=formSettings.MeasureSize(row.RowHeightInPage);
		// Header cells always place rows at top 0; other cells add Y, the current offset and the
		// measured Left.
		row.SetTop(IsHeaderCell? 0d : y+ offset+size.Left);
		row.SetLeft(X);
		// The first row is never flagged. For example, with offset 20, height 30 and size.Bottom
		// 15, the total 35 exceeds 30, so the row is marked as overflowing.
		row.SetOverflow(rows.Count != 0 && size.Bottom+ offset > height);
		offset+= size.Height;
		rows.Add(row);
	}
	public void Advance(double delta)
	{
		// Advance does nothing while the box is empty; Extend below always moves the offset.
		if(rows.Count== 0)
			return ;
		offset+= delta;
	}
	public void Extend(double delta)
	{
		offset+= delta;
	}
	public void Remove(ITextLayout row)
	{
		// The offset is not reduced, so rows added later stay below the removed row's space.
		rows.Remove(row);
	}
	public double Height
	{
		get
		{ return height; }
		set
		{ height=value; }
	}
	public double X
	{
		get
		{return x; }
		set
		{x=value; }
	}
	public double Y
	{
		get
		{ return y; }
		set
		{ y=value; }
	}
	public double Offset
	{
		get
		{ return offset; }
	}
	public double Width
	{
		get
		{ return width; }
		set
		{ width=value; }
	}
}
