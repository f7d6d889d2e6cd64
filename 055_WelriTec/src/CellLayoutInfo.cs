/*
 * Holds the layout state of one table cell: row-position flags (first, last, header, repeated),
 * merge, split, hidden and fixed-size flags, top and bottom padding, offset, size, vertical
 * alignment and an index. Nearly every accessor is a plain read or write of its field. The
 * exception is Size(), which turns a negative stored size positive when it is read. One
 * constructor only passes a child layout direction to LayoutInfo. The other sets the fixed-size
 * flag and the size.
 */
using System;
using System.Drawing;
using System.Security;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class CellLayoutInfo : LayoutInfo
{
	private VerticalAlignment verticalAlignment;
	/// <summary>
	/// Set only by the (bool, float) constructor here and read through Size(), which may rewrite
	/// its sign.
	/// </summary>
	private double size;
	private double offset;
	private bool isMerged;
	private bool isLastRow;
	private bool isFirstRow;
	private bool isFixedSize;
	private bool isSplit;
	private bool isHeader;
	private float topPadding;
	private float bottomPadding;
	private bool isRepeated;
	private bool isHidden;
	/// <summary>
	/// Starts at -1, so Index() returns -1 until SetIndex is called.
	/// </summary>
	private int index = -1;
	[System.Runtime.CompilerServices.SpecialName]
	public int Index()
	{
		return this.index;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIndex(int A_0)
	{
		this.index = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsHeader()
	{
		return this.isHeader;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsHeader(bool A_0)
	{
		this.isHeader = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSplit()
	{
		return this.isSplit;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsSplit(bool A_0)
	{
		this.isSplit = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsFixedSize()
	{
		return this.isFixedSize;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsFixedSize(bool A_0)
	{
		this.isFixedSize = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsFirstRow()
	{
		return this.isFirstRow;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsFirstRow(bool A_0)
	{
		this.isFirstRow = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLastRow()
	{
		return this.isLastRow;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsLastRow(bool A_0)
	{
		this.isLastRow = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsMerged()
	{
		return this.isMerged;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsMerged(bool A_0)
	{
		this.isMerged = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public float TopPadding()
	{
		return this.topPadding;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetTopPadding(float A_0)
	{
		this.topPadding = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public float BottomPadding()
	{
		return this.bottomPadding;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetBottomPadding(float A_0)
	{
		this.bottomPadding = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double Offset()
	{
		return this.offset;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffset(double A_0)
	{
		this.offset = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double Size()
	{
		// A negative size is negated and written back, so later reads skip this branch; for
		// example a stored -12.5 returns 12.5 and the field then holds 12.5.
		if (this.size < 0.0)
		{
			this.size = -this.size;
		}
		return this.size;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public VerticalAlignment CellVerticalAlignment()
	{
		return this.verticalAlignment;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetCellVerticalAlignment(VerticalAlignment A_0)
	{
		this.verticalAlignment = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsRepeated()
	{
		return this.isRepeated;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsRepeated(bool A_0)
	{
		this.isRepeated = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsHidden()
	{
		return this.isHidden;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsHidden(bool A_0)
	{
		this.isHidden = A_0;
	}
	/// <summary>
	/// Only forwards the direction to the base; every field keeps its initializer or default: index
	/// -1, flags false, size 0.
	/// </summary>
	public CellLayoutInfo(ChildrenLayoutDirection A_0) : base(A_0)
	{
	}
	/// <summary>
	/// The float size is widened to double and stored as given, and a negative value is corrected
	/// later by Size(); the base class's parameterless constructor runs implicitly.
	/// </summary>
	public CellLayoutInfo(bool A_0, float A_1)
	{
		this.isFixedSize = A_0;
		this.size = A_1;
	}
}
