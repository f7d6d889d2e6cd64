/*
 * Represents one node in a layout tree and wraps a CellLayout. It holds the node's geometry (a box
 * and bounds), a run of formatting and pagination flags, and lazily created lists of child nodes
 * and rectangles. Root climbs the parent chain to find a LayoutContext, and the sibling properties
 * find this node's position in the parent's Children. Dispose releases the two lists. GetMinLeftX
 * scans the children for the smallest left edge among left-aligned tables and paragraphs.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class LayoutNode : IDisposable
	{
		internal const float LineHeightFactor = 1.2f;

		internal const float MinSpacing = 0.1f;

		private RectangleF box = RectangleF.Empty;

		private RectangleF? cachedBounds;

		private CellLayout content;

		private ElementCollection children;

		private string text;

		private bool isDirty;

		private float size;

		private Spire.Layouting.HorizontalAlignment alignment;

		private float margin;

		private bool isEnabled;

		private bool isSpaced;

		private int level;

		private Spire.Layouting.TabJustification tabAlignment;

		private float leadingSpace;

		private float trailingSpace;

		private float baselineOffset;

		private bool isMarked;

		private List<RectangleF> rectangles;

		/// <summary>
		/// Starts at int.MinValue rather than 0.
		/// </summary>
		private int runIndex = -2147483648;

		private LayoutState border = default(LayoutState);

		/// <summary>
		/// Width, maxHeight and maxWidth start at float.MinValue, so any real measurement compared
		/// against them is larger.
		/// </summary>
		private float width = -3.4028235E+38f;

		private float maxHeight = -3.4028235E+38f;

		private float maxWidth = -3.4028235E+38f;

		private float offset;

		private LayoutNode parent;

		private LayoutContext context;

		private float spacing;

		private float leftOffset;

		private bool isSelected;

		private Field currentField;

		private bool hasPendingBreak;

		private int index = -1;

		private float padding;

		private bool isFirstLine;

		private bool isLastLine;

		private bool isJustified;

		private bool keepWithNext;

		private bool keepTogether;

		private bool widowControl;

		private bool hasTabs;

		private bool hasBookmark;

		private bool isHidden;

		private RectangleF bounds;

		private int order;

		private bool isCollapsed;

		public LayoutNode(CellLayout A_0)
		{
			content = A_0;
		}

		/// <summary>
		/// Places the box's top-left corner at the given point with zero width and height.
		/// </summary>
		public LayoutNode(CellLayout A_0, PointF A_1)
		{
			content = A_0;
			box = new RectangleF(A_1, default(SizeF));
		}

		internal bool HasPendingBreak
		{
			get { return hasPendingBreak; }
			set { hasPendingBreak = value; }
		}

		internal Field CurrentField
		{
			get { return currentField; }
			set { currentField = value; }
		}

		internal int Index
		{
			get { return index; }
			set { index = value; }
		}

		internal RectangleF? CachedBounds
		{
			get { return cachedBounds; }
		}

		internal LayoutState Border
		{
			get { return border; }
		}

		internal float LeftOffset
		{
			get { return leftOffset; }
			set { leftOffset = value; }
		}

		internal float Width
		{
			get { return width; }
			set { width = value; }
		}

		internal float MaxWidth
		{
			get { return maxWidth; }
			set { maxWidth = value; }
		}

		internal bool IsSelected
		{
			get { return isSelected; }
			set { isSelected = value; }
		}

		internal float Spacing
		{
			get { return spacing; }
			set { spacing = value; }
		}

		internal float Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		internal float MaxHeight
		{
			get { return maxHeight; }
			set { maxHeight = value; }
		}

		internal float Padding
		{
			get { return padding; }
			set { padding = value; }
		}

		internal float LeadingSpace
		{
			get { return leadingSpace; }
			set { leadingSpace = value; }
		}

		internal float TrailingSpace
		{
			get { return trailingSpace; }
			set { trailingSpace = value; }
		}

		internal float BaselineOffset
		{
			get { return baselineOffset; }
			set { baselineOffset = value; }
		}

		internal bool IsFirstLine
		{
			get { return isFirstLine; }
			set { isFirstLine = value; }
		}

		internal bool IsLastLine
		{
			get { return isLastLine; }
			set { isLastLine = value; }
		}

		internal bool IsJustified
		{
			get { return isJustified; }
			set { isJustified = value; }
		}

		internal bool KeepWithNext
		{
			get { return keepWithNext; }
			set { keepWithNext = value; }
		}

		internal bool KeepTogether
		{
			get { return keepTogether; }
			set { keepTogether = value; }
		}

		internal bool WidowControl
		{
			get { return widowControl; }
			set { widowControl = value; }
		}

		internal bool HasTabs
		{
			get { return hasTabs; }
			set { hasTabs = value; }
		}

		internal bool HasBookmark
		{
			get { return hasBookmark; }
			set { hasBookmark = value; }
		}

		internal bool IsHidden
		{
			get { return isHidden; }
			set { isHidden = value; }
		}

		internal Spire.Layouting.TabJustification TabAlignment
		{
			get { return tabAlignment; }
			set { tabAlignment = value; }
		}

		public int Level
		{
			get { return level; }
			set { level = value; }
		}

		public bool IsEnabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public bool IsSpaced
		{
			get { return isSpaced; }
			set { isSpaced = value; }
		}

		internal bool IsMarked
		{
			get { return isMarked; }
			set { isMarked = value; }
		}

		public float Margin
		{
			get { return margin; }
			set { margin = value; }
		}

		public Spire.Layouting.HorizontalAlignment Alignment
		{
			get { return alignment; }
			set { alignment = value; }
		}

		/// <summary>
		/// Keeps only the magnitude, so setting -12 stores 12.
		/// </summary>
		public float Size
		{
			get { return size; }
			set { size = Math.Abs(value); }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		internal bool IsDirty
		{
			get { return isDirty; }
			set { isDirty = value; }
		}

		/// <summary>
		/// Created on first read, so callers always get a list, never null.
		/// </summary>
		internal List<RectangleF> Rectangles
		{
			get
			{
				if (rectangles == null)
				{
					rectangles = new List<RectangleF>();
				}
				return rectangles;
			}
		}

		public RectangleF Box
		{
			get { return box; }
			set { box = value; }
		}

		internal RectangleF Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		internal LayoutNode Parent
		{
			get { return parent; }
		}

		/// <summary>
		/// Returns this node's own context if it has one. Otherwise it asks the parent recursively
		/// and returns null at a node that has neither. The recursion goes as deep as the node sits
		/// in the tree.
		/// </summary>
		internal LayoutContext Root
		{
			get
			{
				if (context != null)
				{
					return context;
				}
				if (parent == null)
				{
					return null;
				}
				return parent.Root;
			}
		}

		internal CellLayout Content
		{
			get { return content; }
		}

		/// <summary>
		/// Created on first access with this node as the collection's owner. Reading it on a leaf
		/// therefore allocates an empty collection.
		/// </summary>
		public ElementCollection Children
		{
			get
			{
				if (children == null)
				{
					children = new ElementCollection(this);
				}
				return children;
			}
		}

		/// <summary>
		/// A position below 1 covers both a node missing from its parent (-1) and the first child
		/// (0), and both give null. With this node at index 3, the result is child 2.
		/// </summary>
		public LayoutNode PreviousSibling
		{
			get
			{
				if (Parent == null)
				{
					return null;
				}
				int position = Parent.Children.IndexOf(this);
				int count = Parent.Children.Count;
				if (position < 1)
				{
					return null;
				}
				if (position <= count - 1)
				{
					return Parent.Children[position - 1];
				}
				return null;
			}
		}

		/// <summary>
		/// Returns null for the last child. With 4 children and this node at index 2, position 2 ≤
		/// 2 gives child 3. At index 3 the test fails and the result is null.
		/// </summary>
		public LayoutNode NextSibling
		{
			get
			{
				if (Parent == null)
				{
					return null;
				}
				int position = Parent.Children.IndexOf(this);
				int count = Parent.Children.Count;
				if (position < 0)
				{
					return null;
				}
				if (position <= count - 2)
				{
					return Parent.Children[position + 1];
				}
				return null;
			}
		}

		internal int Order
		{
			get { return order; }
			set { order = value; }
		}

		internal bool IsCollapsed
		{
			get { return isCollapsed; }
			set { isCollapsed = value; }
		}

		/// <summary>
		/// Each list is cleared and dropped only when it holds items, so an empty list stays
		/// allocated. After disposal, Rectangles and Children recreate empty lists on their next
		/// read.
		/// </summary>
		public void Dispose()
		{
			if (rectangles != null && rectangles.Count > 0)
			{
				rectangles.Clear();
				rectangles = null;
			}
			if (children != null && children.Count > 0)
			{
				children.Clear();
				children = null;
			}
		}

		/// <summary>
		/// Returns float.MaxValue when there are no children or none qualify, so callers must treat
		/// that value as "no left edge found".
		/// </summary>
		private float GetMinLeftX()
		{
			float num = 3.40282347E+38f;
			// Reading Children here creates the collection if it did not exist yet.
			if (Children.Count == 0)
			{
				return num;
			}
			int num3 = Children.Count;
			for (int num2 = 0; num2 < num3; num2++)
			{
				LayoutNode node = Children[num2];
				object nodeContent = node.Content;
				// Only tables whose row alignment is Left and paragraphs whose horizontal
				// alignment is Left count. Any other content, or other alignments, is ignored.
				Table table = nodeContent as Table;
				if (table != null && table.TableFormat.HorizontalAlignment == RowAlignment.Left)
				{
					// With left-aligned children at X = 25 and X = 10, the running minimum goes
					// from float.MaxValue to 25 and then to 10.
					num = Math.Min(node.Box.X, num);
				}
				Paragraph paragraph = nodeContent as Paragraph;
				if (paragraph != null && paragraph.Format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
				{
					num = Math.Min(node.Box.X, num);
				}
			}
			return num;
		}
	}
