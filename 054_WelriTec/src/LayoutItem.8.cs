/*
 * Holds the layout state of one document element, which is its box, clip box, margins and many
 * layout flags, and links it into a tree of child and parent layout items. The owning element is
 * fixed at construction, and most other state is exposed through plain get/set properties for the
 * layout code to fill in. Child and segment lists are created lazily on first access and released
 * again by Dispose. Tree navigation finds siblings through the parent's child collection, and
 * finds the root by walking up parents until one holds a container.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutItem : IDisposable
{
    #region Constants
    internal const float LineHeightFactor = 1.2f;
    internal const float MinimumGap = 0.1f;
    #endregion

    #region Fields
    /// <summary>
    /// Nullable so that "no cached value" is distinct from any real rectangle; CachedBounds exposes
    /// it read-only.
    /// </summary>
    private RectangleF? cachedBounds = null;
    private DocumentElement2 currentElement;
    private ElementCollection children;
    private string label = null;
    private bool isSelected = false;

    private float thickness = 0;
    private ElementKind format;
    private float scale = 0;
    private bool isCollapsed = false;
    private bool isRepeated = false;
    private int level;
    private ItemKind margin;
    private float leftEdge;
    private float topEdge;
    private float rightEdge;
    private bool isRendered = false;
    /// <summary>
    /// Stays null until the Segments getter first runs, and is set back to null by Dispose when it
    /// held entries.
    /// </summary>
    private List<RectangleF> segments = null;
    private float spacing;
    private LayoutItem parent;
    private DocumentLayout container;
    private float offset;
    private float extent;
    private bool isLocked = false;
    private Field currentField;
    private bool isVisible = false;
    private float extraSpace = 0;
    private bool isSplit = false;
    private bool isFloating = false;
    private bool isPositioned = false;
    private bool isKeptTogether = false;
    private bool isBreaking = false;
    private bool isWrapped = false;
    private bool isInline = false;
    private bool isEmpty = false;
    private bool isHeader = false;
    private RectangleF clipBox = RectangleF.Empty;
    private int columnIndex;
    private bool isDirty = false;

    private RectangleF bounds = RectangleF.Empty;
    private int currentIndex = int.MinValue;
    private LineMetrics anchor = default(LineMetrics);
    /// <summary>
    /// The minimum values start at float.MinValue, so any real coordinate or height compares
    /// greater until one is assigned.
    /// </summary>
    private float minimumX = float.MinValue;
    private float minimumY = float.MinValue;
    private float minimumHeight = float.MinValue;
    private int sequenceIndex = -1;
    #endregion

    #region Constructors
    public LayoutItem(DocumentElement2 owner)
    {
        this.currentElement = owner;
    }

    /// <summary>
    /// The item starts at the given point with a zero size, so Box.Width and Box.Height are 0 until
    /// Box is set again.
    /// </summary>
    public LayoutItem(DocumentElement2 owner, PointF location)
    {
        this.currentElement = owner;
        this.bounds = new RectangleF(location, SizeF.Empty);
    }
    #endregion

    #region Propertise
    internal bool IsVisible
    {
        get { return this.isVisible; }
        set { this.isVisible = value; }
    }

    internal Field CurrentField { get { return currentField; } set { currentField = value; } }

    internal int SequenceIndex { get { return sequenceIndex; } set { sequenceIndex = value; } }

    internal RectangleF? CachedBounds
    {
        get { return cachedBounds; }
    }

    internal LineMetrics Anchor
    {
        get { return this.anchor; }
    }

    internal float Extent
    {
        get { return this.extent; }
        set { this.extent = value; }
    }

    internal float MinimumX
    {
        get { return minimumX; }
        set { minimumX = value; }
    }

    internal float MinimumHeight
    {
        get { return minimumHeight; }
        set { minimumHeight = value; }
    }

    internal bool IsLocked
    {
        get
        {
            return this.isLocked;
        }

        set
        {
            this.isLocked = value;
        }
    }

    internal float Offset
    {
        get
        {
            return this.offset;
        }

        set
        {
            this.offset = value;
        }
    }

    internal float Spacing
    {
        get
        {
            return this.spacing;
        }

        set
        {
            this.spacing = value;
        }
    }

    internal float MinimumY
    {
        get
        {
            return this.minimumY;
        }

        set
        {
            this.minimumY = value;
        }
    }

    internal float ExtraSpace
    {
        get { return extraSpace; }
        set
        {
            extraSpace = value;
        }
    }

    internal float LeftEdge
    {
        get { return this.leftEdge; }
        set { this.leftEdge = value; }
    }

    internal float TopEdge
    {
        get { return this.topEdge; }
        set { this.topEdge = value; }
    }

    internal float RightEdge
    {
        get { return this.rightEdge; }
        set { this.rightEdge = value; }
    }

    internal bool IsSplit
    {
        get
        {
            return this.isSplit;
        }

        set
        {
            this.isSplit = value;
        }
    }

    internal bool IsFloating
    {
        get
        {
            return this.isFloating;
        }

        set
        {
            this.isFloating = value;
        }
    }

    internal bool IsPositioned
    {
        get
        {
            return this.isPositioned;
        }

        set
        {
            this.isPositioned = value;
        }
    }

    internal bool IsKeptTogether
    {
        get { return isKeptTogether; }
        set { isKeptTogether = value; }
    }

    internal bool IsBreaking
    {
        get { return isBreaking; }
        set { isBreaking = value; }
    }

    internal bool IsWrapped
    {
        get { return isWrapped; }
        set { isWrapped = value; }
    }

    internal bool IsInline
    {
        get { return isInline; }
        set { isInline = value; }
    }

    internal bool IsEmpty
    {
        get { return isEmpty; }
        set { isEmpty = value; }
    }

    internal bool IsHeader
    {
        get { return this.isHeader; }
        set { this.isHeader = value; }
    }

    internal ItemKind Margin
    {
        get { return this.margin; }
        set { this.margin = value; }
    }

    public int Level
    {
        get { return this.level; }
        set { this.level = value; }
    }

    public bool IsCollapsed
    {
        get { return this.isCollapsed; }
        set { this.isCollapsed = value; }
    }

    public bool IsRepeated
    {
        get { return this.isRepeated; }
        set { this.isRepeated = value; }
    }

    internal bool IsRendered
    {
        get { return isRendered; }
        set { isRendered = true; }
    }

    public float Scale
    {
        get { return this.scale; }
        set { this.scale = value; }
    }

    public ElementKind Format
    {
        get { return this.format; }
        set { this.format = value; }
    }

    public float Thickness
    {
        get { return this.thickness; }
        // Only the magnitude is kept, so assigning -2.5 stores 2.5; Convert.ToSingle on a float
        // returns the same value.
        set { this.thickness = Math.Abs(Convert.ToSingle(value)); }
    }

    public string Label
    {
        get { return this.label; }
        set { this.label = value; }
    }

    internal bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    internal List<RectangleF> Segments
    {
        get
        {
            // Created on demand, so callers can add to Segments without a null check.
            if (segments == null)
                segments = new List<RectangleF>();
            return segments;
        }
    }

    public RectangleF Box
    {
        get { return bounds; }
        set { bounds = value; }
    }

    internal RectangleF ClipBox
    {
        get { return clipBox; }
        set { clipBox = value; }
    }

    internal LayoutItem Parent
    {
        get { return this.parent; }
    }

    /// <summary>
    /// Walks up the parent chain and returns the first container found. If the top item has no
    /// container, the result is null. Each level adds one recursive call.
    /// </summary>
    internal DocumentLayout Root
    {
        get
        {
            if (container != null)
                return container;
            if (parent == null)
                return null;
            return parent.Root;
        }
    }

    internal DocumentElement2 Owner
    {
        get { return this.currentElement; }
    }

    public ElementCollection Children
    {
        get
        {
            // Created on demand with this item as its owner; even reading Children.Count allocates
            // the collection.
            if (children == null)
                children = new ElementCollection(this);
            return children;
        }
    }

    public LayoutItem PreviousSibling
    {
        get
        {
            if (Parent != null)
            {
                // IndexOf runs on every call, so the cost grows with the number of siblings.
                int index = Parent.Children.IndexOf(this);
                int count = Parent.Children.Count;
                // Index 0 (first child) and -1 (not found in the parent) both fall through to
                // null.
                if (index >= 1 && index <= count - 1)
                {
                    return Parent.Children.ivk(index - 1);
                }
            }

            return null;
        }
    }

    public LayoutItem NextSibling
    {
        get
        {
            if (Parent != null)
            {
                int index = Parent.Children.IndexOf(this);
                int count = Parent.Children.Count;
                // The last child (index count - 1) and an item not found (-1) both return null.
                if (index >= 0 && index < count - 1)
                {
                    return Parent.Children.ivk(index + 1);
                }
            }

            return null;
        }
    }

    internal int ColumnIndex
    {
        get { return this.columnIndex; }
        set { this.columnIndex = value; }
    }

    internal bool IsDirty
    {
        get { return this.isDirty; }
        set { this.isDirty = value; }
    }
    #endregion

    #region Methods
    public void Dispose()
    {
        // A collection is cleared and dropped only when it has entries, so an empty one keeps its
        // reference. Any later access through Segments or Children creates a fresh list.
        if (segments != null && segments.Count > 0)
        {
            segments.Clear();
            segments = null;
        }

        if (children != null && children.Count > 0)
        {
            children.Clear();
            children = null;
        }
    }

    /// <summary>
    /// Returns the smallest Box.X among direct children owned by a left-aligned Table or Paragraph.
    /// For example, children at X 10 (left paragraph), 5 (centred paragraph) and 8 (left table)
    /// give 8.
    /// </summary>
    private float MinimumLeft()
    {
        float minimum = float.MaxValue;
        // With no children the result is float.MaxValue, which is the same value returned when no
        // child qualifies, so callers cannot tell the two cases apart.
        if (Children.Count == 0)
            return minimum;

        int count = Children.Count;
        for (int i = 0; i < count; i++)
        {
            LayoutItem item = Children.ivk(i);
            object owner = item.Owner;

            Table table = owner as Table;
            // For a Table, the test uses the table format's row alignment. Items owned by any
            // other element type, or aligned other than left, do not affect the minimum.
            if (table != null && table.TableFormat.HorizontalAlignment == RowAlignment.Left)
            {
                minimum = Math.Min(item.Box.X, minimum);
            }

            Paragraph paragraph = owner as Paragraph;
            // For a Paragraph, the test uses the paragraph format's horizontal alignment instead.
            // Each check is independent and only ever lowers the running minimum.
            if (paragraph != null && paragraph.Format.HorizontalAlignment == HorizontalAlignment.Left)
            {
                minimum = Math.Min(item.Box.X, minimum);
            }
        }

        return minimum;
    }
    #endregion
}
