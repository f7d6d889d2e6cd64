/*
 * Holds the layout state of one element in a tree of elements: its bounds and cached layout
 * rectangle, margins, font metrics, text, alignment, assorted flags, and links to its parent, its
 * owning render surface and its child list. The child list and the cached rectangle list are
 * created only when first read. Root walks up through the parents to the nearest element that
 * carries a page layout. Dispose clears both lists when they hold items, and ComputeMinimumWidth
 * scans the children for the leftmost left-aligned table or paragraph.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Spire.Layouting;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutElement : IDisposable
{

	internal const float LineHeightFactor = 1.2f;

	internal const float LineSpacingStep = 0.1f;

	/// <summary>
	/// Nullable so that the absence of a clip rectangle can be told apart from an empty one; it is
	/// exposed only for reading through ClipBounds.
	/// </summary>
	private System.Nullable<System.Drawing.RectangleF> clipBounds;

	private IRenderSurface owner;

	private ElementList children;

	private string text;

	private bool isMeasured;

	private float indent;

	private Spire.Layouting.HorizontalAlignment alignment;

	private float spacing;

	private bool isWrapped;

	private bool isStart;

	private int level;

	private WelriTec.Documents.TabJustification tabAlignment;

	private float leftMargin;

	private float rightMargin;

	private float topMargin;

	private bool isDirty;

	private System.Collections.Generic.List<System.Drawing.RectangleF> cachedRects;

	private float baseline;

	private LayoutElement parent;

	private PageLayout2 layoutStyle;

	private float minWidth;

	private float maxWidth;

	private bool isFloating;

	private WelriTec.Fields.Field currentField;

	private bool renderedFlag;

	private float height;

	private bool isEmpty;

	private bool keepTogetherFlag;

	private bool lastLineFlag;

	private bool hiddenFlag;

	private bool breakFlag;

	private bool tableRowFlag;

	private bool pageBreakFlag;

	private bool spacerFlag;

	private bool endOfLineFlag;

	private System.Drawing.RectangleF boundsCache;

	private int index;

	private bool isCached;

	/// <summary>
	/// Starts empty; the point constructor replaces it with a zero-size rectangle at the given
	/// location.
	/// </summary>
	private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;

	private int currentIndex = System.Int32.MinValue;

	private FontMetrics cursor = default(FontMetrics);

	/// <summary>
	/// These metrics start at the smallest float rather than zero, so a reader sees that value
	/// until a setter has run.
	/// </summary>
	private float minHeight = System.Single.MinValue;

	private float descent = System.Single.MinValue;

	private float ascent = System.Single.MinValue;

	/// <summary>
	/// Holds -1 until Position is assigned.
	/// </summary>
	private int position = -1;

	internal bool IsRendered
	{
		get { return renderedFlag; }
		set { renderedFlag = value; }
	}

	internal WelriTec.Fields.Field CurrentField
	{
		get { return currentField; }
		set { currentField = value; }
	}

	internal int Position
	{
		get { return position; }
		set { position = value; }
	}

	internal System.Nullable<System.Drawing.RectangleF> ClipBounds
	{
		get { return clipBounds; }
	}

	internal FontMetrics Style
	{
		get { return cursor; }
	}

	internal float MaxWidth
	{
		get { return maxWidth; }
		set { maxWidth = value; }
	}

	internal float MinHeight
	{
		get { return minHeight; }
		set { minHeight = value; }
	}

	internal float Ascent
	{
		get { return ascent; }
		set { ascent = value; }
	}

	internal bool IsFloating
	{
		get { return isFloating; }
		set { isFloating = value; }
	}

	internal float MinWidth
	{
		get { return minWidth; }
		set { minWidth = value; }
	}

	internal float Baseline
	{
		get { return baseline; }
		set { baseline = value; }
	}

	internal float Descent
	{
		get { return descent; }
		set { descent = value; }
	}

	internal float Height
	{
		get { return height; }
		set { height = value; }
	}

	internal float LeftMargin
	{
		get { return leftMargin; }
		set { leftMargin = value; }
	}

	internal float RightMargin
	{
		get { return rightMargin; }
		set { rightMargin = value; }
	}

	internal float TopMargin
	{
		get { return topMargin; }
		set { topMargin = value; }
	}

	internal bool IsEmpty
	{
		get { return isEmpty; }
		set { isEmpty = value; }
	}

	internal bool IsKeepTogether
	{
		get { return keepTogetherFlag; }
		set { keepTogetherFlag = value; }
	}

	internal bool IsLastLine
	{
		get { return lastLineFlag; }
		set { lastLineFlag = value; }
	}

	internal bool IsHidden
	{
		get { return hiddenFlag; }
		set { hiddenFlag = value; }
	}

	internal bool IsBreak
	{
		get { return breakFlag; }
		set { breakFlag = value; }
	}

	internal bool IsTableRow
	{
		get { return tableRowFlag; }
		set { tableRowFlag = value; }
	}

	internal bool IsPageBreak
	{
		get { return pageBreakFlag; }
		set { pageBreakFlag = value; }
	}

	internal bool IsSpacer
	{
		get { return spacerFlag; }
		set { spacerFlag = value; }
	}

	internal bool IsEndOfLine
	{
		get { return endOfLineFlag; }
		set { endOfLineFlag = value; }
	}

	internal WelriTec.Documents.TabJustification TabAlignment
	{
		get { return tabAlignment; }
		set { tabAlignment = value; }
	}

	public int Level
	{
		get { return level; }
		set { level = value; }
	}

	public bool IsWrapped
	{
		get { return isWrapped; }
		set { isWrapped = value; }
	}

	public bool IsStart
	{
		get { return isStart; }
		set { isStart = value; }
	}

	internal bool IsMeasured
	{
		get { return isDirty; }
		set { isDirty = true; }
	}

	public float Width
	{
		get { return spacing; }
		set { spacing = value; }
	}

	public Spire.Layouting.HorizontalAlignment Alignment
	{
		get { return alignment; }
		set { alignment = value; }
	}

	public float Indent
	{
		get { return indent; }
		// Only the magnitude is kept: assigning -12.5 stores 12.5, so the indent is never
		// negative.
		set { indent = System.Math.Abs(System.Convert.ToSingle(value)); }
	}

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	internal bool IsPrinted
	{
		get { return isMeasured; }
		set { isMeasured = value; }
	}

	internal System.Collections.Generic.List<System.Drawing.RectangleF> CachedRects
	{
		get
		{
			// Created on first read, so the getter never returns null; after Dispose drops the
			// list, the next read makes a fresh empty one.
			if (cachedRects == null)
			{
				cachedRects = new System.Collections.Generic.List<System.Drawing.RectangleF>();
			}
			return cachedRects;
		}
	}

	public System.Drawing.RectangleF Bounds() { return bounds; }

	public void Bounds(System.Drawing.RectangleF value) { bounds = value; }

	internal System.Drawing.RectangleF LayoutRect() { return boundsCache; }

	internal void LayoutRect(System.Drawing.RectangleF value) { boundsCache = value; }

	internal LayoutElement Parent() { return parent; }

	/// <summary>
	/// Uses this element's own page layout if it has one, otherwise asks the parent, recursing
	/// upward. For example, with a child, its parent and a grandparent that holds a layout, the
	/// child returns the grandparent's layout. It returns null if no element in the chain has one.
	/// </summary>
	internal PageLayout2 Root
	{
		get
		{
			if (layoutStyle != null)
			{
				return layoutStyle;
			}
			if (parent != null)
			{
				return parent.Root;
			}
			return null;
		}
	}

	internal IRenderSurface Owner() { return owner; }

	public ElementList Children()
	{
		// Built on demand with this element as its owner. Any read, even a count check, allocates
		// the list.
		if (children == null)
		{
			children = new ElementList(this);
		}
		return children;
	}

	public LayoutElement NextSibling
	{
		get
		{
			if (Parent() == null)
			{
				return null;
			}
			int i = Parent().Children().IndexOf(this);
			int count = Parent().Children().Count;
			if (i < 1)
			{
				return null;
			}
			if (i <= count - 1)
			{
				return Parent().Children()[i - 1];
			}
			return null;
		}
	}

	public LayoutElement PreviousSibling
	{
		get
		{
			if (Parent() == null)
			{
				return null;
			}
			int i = Parent().Children().IndexOf(this);
			int count = Parent().Children().Count;
			if (i < 0)
			{
				return null;
			}
			if (i <= count - 2)
			{
				return Parent().Children()[i + 1];
			}
			return null;
		}
	}

	internal int Index
	{
		get { return index; }
		set { index = value; }
	}

	internal bool IsCached
	{
		get { return isCached; }
		set { isCached = value; }
	}

	public LayoutElement(IRenderSurface A_0)
	{
		owner = A_0;
	}

	/// <summary>
	/// Places the element at the given point with zero width and height. For example, (10, 20)
	/// gives the rectangle X=10, Y=20, W=0, H=0.
	/// </summary>
	public LayoutElement(IRenderSurface A_0, System.Drawing.PointF A_1)
	{
		owner = A_0;
		bounds = new System.Drawing.RectangleF(A_1, default(System.Drawing.SizeF));
	}

	/// <summary>
	/// Clears the lists, and only those that hold items: an empty list stays allocated. Children
	/// are removed from the list but are not disposed by this method.
	/// </summary>
	public void Dispose()
	{
		if (cachedRects != null && cachedRects.Count > 0)
		{
			cachedRects.Clear();
			cachedRects = null;
		}
		if (children != null && children.Count > 0)
		{
			children.Clear();
			children = null;
		}
	}

	/// <summary>
	/// Returns the smallest Bounds().X among children whose owner is a left-aligned table or a
	/// left-aligned paragraph. For example, left-aligned children at X=36 and X=72 plus a
	/// right-aligned one at X=10 give 36. With no children, or none that qualify, the result stays
	/// Single.MaxValue, so callers must treat that value as "none found".
	/// </summary>
	private float ComputeMinimumWidth()
	{
		float @float = System.Single.MaxValue;
		if (Children().Count == 0)
		{
			return @float;
		}
		// The count is read once, so the loop covers the children present when it starts.
		int count = Children().Count;
		for (int i = 0; i < count; i++)
		{
			LayoutElement element = Children()[i];
			// A table qualifies through its row alignment and a paragraph through its paragraph
			// format's horizontal alignment. Children with any other owner type are skipped.
			WelriTec.Table table = element.Owner() as WelriTec.Table;
			if (table != null && table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
			{
				@float = System.Math.Min(element.Bounds().X, @float);
			}
			WelriTec.Documents.Paragraph paragraph = element.Owner() as WelriTec.Documents.Paragraph;
			if (paragraph != null && paragraph.Format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
			{
				@float = System.Math.Min(element.Bounds().X, @float);
			}
		}
		return @float;
	}
}
