/*
 * Holds the layout state of one content node: rectangles, spacing, alignment, tab settings and
 * many flags, and links it into a tree through a parent reference and a lazily created child list.
 * The layout context is found by walking up the parent chain to the first node that has one.
 * Sibling lookups find this node's index in the parent's child list and read the neighbour from
 * that list. Dispose empties and drops both lists, and the lazy getters rebuild them on the next
 * access. A private helper scans the children for left-aligned tables or paragraphs and returns
 * their smallest X.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Spire.Layouting;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ContentLayouter : IDisposable
    {
        internal const float LineSpacingScale = 1.2f;
        internal const float LineSpacingOffset = 0.1f;
        /// <summary>
        /// Stays RectangleF.Empty unless the constructor that takes a point is used or the Location
        /// setter assigns it.
        /// </summary>
        private RectangleF location = RectangleF.Empty;
        private RectangleF? clipRect = null;
        /// <summary>
        /// Set only by the constructors and exposed read-only through Owner; GetLeftmostChildX
        /// reads it from each child as an object and tests it against Table and Paragraph.
        /// </summary>
        private CellLayout owner;
        private PageList children;
        private string text = null;
        private bool isSplit = false;
        private float width = 0;
        private Spire.Layouting.HorizontalAlignment alignment;
        private float indent = 0;
        private bool isVisible = false;
        private bool isEmpty = false;
        private int tabIndex;
        private WelriTec.Documents.TabJustification tabAlignment;
        private float spaceBefore = 0;
        private float spaceAfter = 0;
        private float rightMargin = 0;
        private bool isLocked = false;
        /// <summary>
        /// Created on first read of LineRects, so callers never see null even after Dispose has
        /// dropped the list.
        /// </summary>
        private List<RectangleF> lineRects = null;
        private float topOffset;
        private ContentLayouter parent;
        private LayoutContext context = null;
        private int cachedIndex = int.MinValue;
        private LineInfo cursor = null;
        /// <summary>
        /// These three start at float.MinValue rather than zero, so a zero set later can be told
        /// apart from the initial value.
        /// </summary>
        private float preferredWidth = float.MinValue;
        private float preferredHeight = float.MinValue;
        private float minimumOffset = float.MinValue;
        private float baseline = 0;
        private float minHeight = 0;
        private bool isHidden = false;
        private Field fieldRef = null;
        private bool isFieldBegin = false;
        private float maxWidth = 0;
        private int orderIndex = -1;
        private bool isSelected = false;
        private bool isHighlighted = false;
        private bool isCollapsed = false;
        private bool isSpaced = false;
        private bool isNumbered = false;
        private bool isFirstRow = false;
        private bool isLastRow = false;
        private bool isPlaceholder = false;
        private bool isMarked;
        private RectangleF bounds = RectangleF.Empty;
        private int sequenceNumber = 0;
        private bool isAnchored = false;

        internal bool IsFieldBegin
        {
            get { return isFieldBegin; }
            set { isFieldBegin = value; }
        }

        internal Field FieldRef
        {
            get { return fieldRef; }
            set { fieldRef = value; }
        }

        internal int OrderIndex
        {
            get { return orderIndex; }
            set { orderIndex = value; }
        }

        internal RectangleF? ClipRect
        {
            get { return clipRect; }
        }

        internal LineInfo Cursor
        {
            get { return cursor; }
        }

        internal float MinHeight
        {
            get { return minHeight; }
            set { minHeight = value; }
        }

        internal float PreferredWidth
        {
            get { return preferredWidth; }
            set { preferredWidth = value; }
        }

        internal float MinimumOffset
        {
            get { return minimumOffset; }
            set { minimumOffset = value; }
        }

        internal bool IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }

        internal float Baseline
        {
            get { return baseline; }
            set { baseline = value; }
        }

        internal float TopOffset
        {
            get { return topOffset; }
            set { topOffset = value; }
        }

        internal float PreferredHeight
        {
            get { return preferredHeight; }
            set { preferredHeight = value; }
        }

        internal float MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        internal float SpaceBefore
        {
            get { return spaceBefore; }
            set { spaceBefore = value; }
        }

        internal float SpaceAfter
        {
            get { return spaceAfter; }
            set { spaceAfter = value; }
        }

        internal float RightMargin
        {
            get { return rightMargin; }
            set { rightMargin = value; }
        }

        internal bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        internal bool IsHighlighted
        {
            get { return isHighlighted; }
            set { isHighlighted = value; }
        }

        internal bool IsCollapsed
        {
            get { return isCollapsed; }
            set { isCollapsed = value; }
        }

        internal bool IsSpaced
        {
            get { return isSpaced; }
            set { isSpaced = value; }
        }

        internal bool IsNumbered
        {
            get { return isNumbered; }
            set { isNumbered = value; }
        }

        internal bool IsFirstRow
        {
            get { return isFirstRow; }
            set { isFirstRow = value; }
        }

        internal bool IsLastRow
        {
            get { return isLastRow; }
            set { isLastRow = value; }
        }

        internal bool IsPlaceholder
        {
            get { return isPlaceholder; }
            set { isPlaceholder = value; }
        }

        internal bool IsMarked
        {
            get { return isMarked; }
            set { isMarked = value; }
        }

        internal WelriTec.Documents.TabJustification TabAlignment
        {
            get { return tabAlignment; }
            set { tabAlignment = value; }
        }

        public int TabIndex
        {
            get { return tabIndex; }
            set { tabIndex = value; }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { isEmpty = value; }
        }

        internal bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        public float Indent
        {
            get { return indent; }
            set { indent = value; }
        }

        public Spire.Layouting.HorizontalAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        public float Width
        {
            get { return width; }
            // The stored width is never negative: a value of -12.5 is kept as 12.5.
            set { width = Math.Abs(Convert.ToSingle(value)); }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        internal bool IsSplit
        {
            get { return isSplit; }
            set { isSplit = value; }
        }

        internal List<RectangleF> LineRects
        {
            get
            {
                // Creates the list on demand; after Dispose sets the field to null, the next read
                // gives a fresh empty list.
                if (lineRects == null)
                {
                    lineRects = new List<RectangleF>();
                }
                return lineRects;
            }
        }

        public RectangleF Location
        {
            get { return location; }
            set { location = value; }
        }

        internal RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        internal ContentLayouter Parent
        {
            get { return parent; }
        }

        internal LayoutContext Root
        {
            get
            {
                // A context on this node takes precedence over any ancestor's.
                if (context != null)
                {
                    return context;
                }
                // Recurses up the tree, so the nearest ancestor with a context wins; the result is
                // null when no node in the chain has one.
                if (parent != null)
                {
                    return parent.Root;
                }
                return null;
            }
        }

        internal CellLayout Owner
        {
            get { return owner; }
        }

        public PageList Children
        {
            get
            {
                // The new list is given this node, so the list is tied to the node that owns it.
                if (children == null)
                {
                    children = new PageList(this);
                }
                return children;
            }
        }

        public ContentLayouter PreviousSibling
        {
            get
            {
                if (Parent == null)
                {
                    return null;
                }
                // IndexOf is -1 when this node is not in its parent's list, and the index < 1 test
                // below catches that case.
                int index = Parent.Children.IndexOf(this);
                int count = Parent.Children.Count;
                // Covers both the first child (index 0) and a node that is not found (index -1);
                // neither has a previous sibling.
                if (index < 1)
                {
                    return null;
                }
                // With 3 children and index 2, this passes 1 to ᜀ and returns what it gives back.
                if (index <= count - 1)
                {
                    return Parent.Children.ᜀ(index - 1);
                }
                return null;
            }
        }

        public ContentLayouter NextSibling
        {
            get
            {
                if (Parent == null)
                {
                    return null;
                }
                int index = Parent.Children.IndexOf(this);
                int count = Parent.Children.Count;
                // Only the not-found case is rejected here; the first child still has a next
                // sibling.
                if (index < 0)
                {
                    return null;
                }
                // count - 2 is the last index that still has a successor: with 3 children, index 1
                // passes 2 to ᜀ, while index 2 falls through to null.
                if (index <= count - 2)
                {
                    return Parent.Children.ᜀ(index + 1);
                }
                return null;
            }
        }

        internal int SequenceNumber
        {
            get { return sequenceNumber; }
            set { sequenceNumber = value; }
        }

        internal bool IsAnchored
        {
            get { return isAnchored; }
            set { isAnchored = value; }
        }

        public ContentLayouter(CellLayout A_0)
        {
             // Location stays RectangleF.Empty, and there is no parent or context until other code
             // supplies them.
             owner = A_0;
        }

        public ContentLayouter(CellLayout A_0, PointF A_1)
        {
             owner = A_0;
             // Places the node at the given point with zero width and height; the size is filled
             // in later through Location.
             location = new RectangleF(A_1, new SizeF());
        }

        /// <summary>
        /// Releases the cached line rectangles and child nodes. It only clears the lists and does
        /// not dispose the child layouters themselves.
        /// </summary>
        public void Dispose()
        {
            if (lineRects != null)
            {
                // An empty list is left in place and keeps its reference; only a list with items
                // is cleared and set to null.
                if (lineRects.Count > 0)
                {
                    lineRects.Clear();
                    lineRects = null;
                }
            }
            if (children != null)
            {
                // Clearing the children detaches them from this node's list, so sibling lookups
                // made from those children afterwards return null.
                if (children.Count > 0)
                {
                    children.Clear();
                    children = null;
                }
            }
        }

        /// <summary>
        /// Returns the smallest Location.X among children whose owner is a left-aligned Table or a
        /// left-aligned Paragraph. The result is float.MaxValue when there are no children or none
        /// qualify, so callers must treat that value as "no match". For example, a left table child
        /// at X 10, a centred paragraph at X 5 and a left paragraph at X 8 give 8.
        /// </summary>
        private float GetLeftmostChildX()
        {
            float b = float.MaxValue;
            if (Children.Count == 0)
            {
                return b;
            }
            // The count is read once before the loop, so the loop assumes the child list does not
            // change while it runs.
            int count = Children.Count;
            for (int f = 0; f < count; f++)
            {
                ContentLayouter s = Children.ᜀ(f);
                // The owner is held as object so that it can be tested against both Table and
                // Paragraph; a child whose owner is neither is skipped.
                object content = s.Owner;
                Table table = content as Table;
                if (table != null)
                {
                    // Tables use RowAlignment and paragraphs use the document HorizontalAlignment,
                    // so each kind of child needs its own left check.
                    if (table.TableFormat.HorizontalAlignment == RowAlignment.Left)
                    {
                        RectangleF rec = s.Location;
                        float x = rec.X;
                        b = Math.Min(x, b);
                    }
                }
                Paragraph paragraph = content as Paragraph;
                if (paragraph != null)
                {
                    if (paragraph.Format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
                    {
                        RectangleF rec = s.Location;
                        float x = rec.X;
                        b = Math.Min(x, b);
                    }
                }
            }
            return b;
        }
    }
