using System;
using System.Drawing;
using System.Collections;

#region Renderer Info

/// <summary>
/// the render information for a specified sheet
/// </summary>
internal class PageLayout
{
	public int Flags;

	public CellRange5 Options;

	/// <summary>
	/// zoom factors for a specified worksheet, width first, then height
	/// </summary>
	internal double[] Values;

	internal int RowStart;

	internal int RowEnd;

	internal int ColumnStart;

	internal int ColumnEnd;

	internal double Width;

	internal double Height;

	internal double Scale;

	internal double Zoom;

	internal double Ratio;

	internal double Offset;

	internal ArrayList Pages;

	internal int FirstPage;

	internal int LastPage;

	internal int PageCount;

	internal int PageIndex;

	internal ArrayList Breaks;

	/// <summary>
	/// bounds of the work area
	/// </summary>
	internal RectangleF Bounds;

	/// <summary>
	/// left margin in centimeters
	/// </summary>
	internal double LeftMarginCm;

	/// <summary>
	/// top margin in centimeters
	/// </summary>
	internal double TopMarginCm;

	/// <summary>
	/// right margin in centimeters
	/// </summary>
	internal double RightMarginCm;

	/// <summary>
	/// bottom margin in centimeters
	/// </summary>
	internal double BottomMarginCm;
}

#endregion
