/*
 * Describes one box in a layout tree. Each box is tied to the document node it was built for and
 * holds its frame and bounds rectangles, per-line rectangles, spacing and indents, and a set of
 * flags. Boxes reach their container through a back reference. FindPage walks up that chain to the
 * nearest box with an entry, and the sibling properties look this box up in its container's child
 * list. Child and line lists are created on first access and dropped again by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FrameLayout : IDisposable
{
	internal const float DefaultLineHeightFactor = 1.2f;

	internal const float VertPadding = 0.1f;

	/// <summary>
	/// Exposed read-only through ClipRegion and null until assigned.
	/// </summary>
	private RectangleF? clipRegion;

	private DocumentNode currentNode;

	private LayoutBoxList children;

	private string text;

	private bool isFirstLine;

	private float lineSpacing;

	private Spire.Layouting.HorizontalAlignment alignment;

	private float leftIndent;

	private bool keepTogether;

	private bool keepWithNext;

	private int level;

	private WelriTec.Documents.TabJustification tabAlignment;

	private float spaceBefore;

	private float spaceAfter;

	private float firstLineIndent;

	private bool isMeasured;

	/// <summary>
	/// Created by LineRectangles on first read; Dispose sets it back to null only when it held
	/// items.
	/// </summary>
	private List<RectangleF> lineRectangles;

	private float baseline;

	private FrameLayout container;

	/// <summary>
	/// Takes priority in FindPage over any entry held higher up the container chain.
	/// </summary>
	private ContainerEntry layoutInfo;

	private float ascent;

	private float height;

	private bool isLastOnLine;

	private Field field;

	private bool isHidden;

	private float offset;

	private bool isBreakBefore;

	private bool isFloating;

	private bool isCollapsed;

	private bool isNewLine;

	private bool isRightToLeft;

	private bool isJustified;

	private bool isSelected;

	private bool isContinued;

	private bool isKeepLines;

	/// <summary>
	/// Exposed as Bounds and kept separately from the rectangle exposed as Frame; no shown code
	/// copies one into the other.
	/// </summary>
	private RectangleF bounds2;

	private int index;

	private bool isDirty;

	/// <summary>
	/// Stays empty under the single-argument constructor; the other constructor sets its location
	/// with a zero size.
	/// </summary>
	private RectangleF bounds = RectangleF.Empty;

	private int startIndex = int.MinValue;

	/// <summary>
	/// Exposed read-only as Padding, so it starts as the default Spacing.
	/// </summary>
	private Spacing currentMetrics = default(Spacing);

	/// <summary>
	/// Starts at float.MinValue rather than zero until set through Extent; MaxRight and MaxLeft
	/// below start the same way.
	/// </summary>
	private float extent = float.MinValue;

	private float maxRight = float.MinValue;

	private float maxLeft = float.MinValue;

	/// <summary>
	/// Holds -1 until set through PositionIndex.
	/// </summary>
	private int positionIndex = -1;

	internal bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	internal Field Field
	{
		get
		{
			return field;
		}
		set
		{
			field = value;
		}
	}

	internal int PositionIndex
	{
		get
		{
			return positionIndex;
		}
		set
		{
			positionIndex = value;
		}
	}

	internal RectangleF? ClipRegion
	{
		get
		{
			return clipRegion;
		}
	}

	internal Spacing Padding
	{
		get
		{
			return currentMetrics;
		}
	}

	internal float Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	internal float Extent
	{
		get
		{
			return extent;
		}
		set
		{
			extent = value;
		}
	}

	internal float MaxLeft
	{
		get
		{
			return maxLeft;
		}
		set
		{
			maxLeft = value;
		}
	}

	internal bool IsLastOnLine
	{
		get
		{
			return isLastOnLine;
		}
		set
		{
			isLastOnLine = value;
		}
	}

	internal float Ascent
	{
		get
		{
			return ascent;
		}
		set
		{
			ascent = value;
		}
	}

	internal float Baseline
	{
		get
		{
			return baseline;
		}
		set
		{
			baseline = value;
		}
	}

	internal float MaxRight
	{
		get
		{
			return maxRight;
		}
		set
		{
			maxRight = value;
		}
	}

	internal float OffsetValue
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	internal float SpaceBefore
	{
		get
		{
			return spaceBefore;
		}
		set
		{
			spaceBefore = value;
		}
	}

	internal float SpaceAfter
	{
		get
		{
			return spaceAfter;
		}
		set
		{
			spaceAfter = value;
		}
	}

	internal float FirstLineIndent
	{
		get
		{
			return firstLineIndent;
		}
		set
		{
			firstLineIndent = value;
		}
	}

	internal bool IsBreakBefore
	{
		get
		{
			return isBreakBefore;
		}
		set
		{
			isBreakBefore = value;
		}
	}

	internal bool IsFloating
	{
		get
		{
			return isFloating;
		}
		set
		{
			isFloating = value;
		}
	}

	internal bool IsCollapsed
	{
		get
		{
			return isCollapsed;
		}
		set
		{
			isCollapsed = value;
		}
	}

	internal bool IsNewLine
	{
		get
		{
			return isNewLine;
		}
		set
		{
			isNewLine = value;
		}
	}

	internal bool IsRightToLeft
	{
		get
		{
			return isRightToLeft;
		}
		set
		{
			isRightToLeft = value;
		}
	}

	internal bool IsJustified
	{
		get
		{
			return isJustified;
		}
		set
		{
			isJustified = value;
		}
	}

	internal bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
		}
	}

	internal bool IsContinued
	{
		get
		{
			return isContinued;
		}
		set
		{
			isContinued = value;
		}
	}

	internal bool IsKeepLines
	{
		get
		{
			return isKeepLines;
		}
		set
		{
			isKeepLines = value;
		}
	}

	internal WelriTec.Documents.TabJustification TabAlignment
	{
		get
		{
			return tabAlignment;
		}
		set
		{
			tabAlignment = value;
		}
	}

	public int Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}

	public bool KeepTogether
	{
		get
		{
			return keepTogether;
		}
		set
		{
			keepTogether = value;
		}
	}

	public bool KeepWithNext
	{
		get
		{
			return keepWithNext;
		}
		set
		{
			keepWithNext = value;
		}
	}

	/// <summary>
	/// Gets whether the box has been measured. Once set, the flag stays set.
	/// </summary>
	internal bool IsMeasured
	{
		get
		{
			return isMeasured;
		}
		set
		{
			// The assigned value is ignored, so writing false also stores true.
			isMeasured = true;
		}
	}

	public float LeftIndent
	{
		get
		{
			return leftIndent;
		}
		set
		{
			leftIndent = value;
		}
	}

	public Spire.Layouting.HorizontalAlignment Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}

	/// <summary>
	/// Gets or sets the line spacing. The stored value is always positive.
	/// </summary>
	public float LineSpacing
	{
		get
		{
			return lineSpacing;
		}
		set
		{
			// Negative input is mirrored, so assigning -1.5 stores 1.5.
			lineSpacing = Math.Abs(value);
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	internal bool IsFirstLine
	{
		get
		{
			return isFirstLine;
		}
		set
		{
			isFirstLine = value;
		}
	}

	internal List<RectangleF> LineRectangles
	{
		get
		{
			// Allocating on demand means boxes without lines carry no list, and reading after
			// Dispose yields a fresh empty list.
			if (lineRectangles == null)
			{
				lineRectangles = new List<RectangleF>();
			}
			return lineRectangles;
		}
	}

	public RectangleF Frame
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			return bounds2;
		}
		set
		{
			bounds2 = value;
		}
	}

	internal FrameLayout Container
	{
		get
		{
			return container;
		}
	}

	/// <summary>
	/// Gets the entry of this box, or of the nearest container that has one.
	/// </summary>
	internal ContainerEntry FindPage
	{
		get
		{
			// Lookup order: a paragraph box with no entry inside a page box with one returns the
			// page box's entry; a root with none returns null.
			if (layoutInfo != null)
			{
				return layoutInfo;
			}
			if (container != null)
			{
				return container.FindPage;
			}
			return null;
		}
	}

	internal DocumentNode Parent
	{
		get
		{
			return currentNode;
		}
	}

	public LayoutBoxList Children
	{
		get
		{
			if (children == null)
			{
				// Passing this box makes it the owner of the new list; after Dispose a later read
				// builds a new empty one.
				children = new LayoutBoxList(this);
			}
			return children;
		}
	}

	public FrameLayout PreviousSibling
	{
		get
		{
			if (Container == null)
			{
				return null;
			}
			int position = Container.Children.IndexOf(this);
			int count = Container.Children.Count;
			// Position 0 means this box comes first, so it has no predecessor.
			if (position < 1)
			{
				return null;
			}
			// With three children and this box at position 2, the check 2 <= 2 passes and the
			// child at position 1 is returned.
			if (position <= count - 1)
			{
				return Container.Children[position - 1];
			}
			return null;
		}
	}

	public FrameLayout NextSibling
	{
		get
		{
			if (Container == null)
			{
				return null;
			}
			int position = Container.Children.IndexOf(this);
			int count = Container.Children.Count;
			// A negative position is treated as not being in the container's list.
			if (position < 0)
			{
				return null;
			}
			// The last child fails this test: with three children, position 2 is greater than 1,
			// so it gets null.
			if (position <= count - 2)
			{
				return Container.Children[position + 1];
			}
			return null;
		}
	}

	internal int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	internal bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	public FrameLayout(DocumentNode node)
	{
		currentNode = node;
	}

	public FrameLayout(DocumentNode node, PointF location)
	{
		currentNode = node;
		bounds = new RectangleF(location, default(SizeF));
	}

	/// <summary>
	/// Releases the line rectangles and the child boxes.
	/// </summary>
	public void Dispose()
	{
		// Only collections that hold items are cleared and released; an empty list stays
		// allocated.
		if (lineRectangles != null && lineRectangles.Count > 0)
		{
			lineRectangles.Clear();
			lineRectangles = null;
		}
		if (children != null && children.Count > 0)
		{
			children.Clear();
			children = null;
		}
	}

	/// <summary>
	/// Gets the smallest left position of the left-aligned tables and paragraphs among the children.
	/// </summary>
	private float ComputeMinX()
	{
		// The starting maximum is also the result when there are no children or none qualifies, so
		// callers must treat float.MaxValue as meaning none.
		float minX = float.MaxValue;
		if (Children.Count == 0)
		{
			return minX;
		}
		int count = Children.Count;
		for (int i = 0; i < count; i++)
		{
			FrameLayout child = Children[i];
			// Each child is judged by the type and alignment of the node it was built for, not by
			// anything stored on the box itself.
			object node = child.Parent;
			// For children at X 72 (left-aligned table), 40 (centred paragraph) and 90
			// (left-aligned paragraph), the 40 is skipped and the result is 72.
			if (node is Table && (node as Table).TableFormat.HorizontalAlignment == RowAlignment.Left)
			{
				minX = Math.Min(child.Frame.X, minX);
			}
			if (node is Paragraph && (node as Paragraph).Format.HorizontalAlignment == HorizontalAlignment.Left)
			{
				minX = Math.Min(child.Frame.X, minX);
			}
		}
		return minX;
	}
}
