/*
 * Holds a group of shapes inside a paragraph as an owned collection of paragraph items, together
 * with plain layout state: size, anchors, offsets, wrapping, alignment, z-order and text
 * distances. The constructor creates the item collection and makes this group its owner, and
 * ShapeItems repeats that if the field is null. Items and NonEmptyItems expose the same collection
 * directly, and NonEmptyItems returns null for an empty group.
 */
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec;
using WelriTec.Documents;

class ShapeGroup2 : ParagraphBase, IDocumentObject
{
    #region fields and Initializer
    private ParagraphItemCollection items;
    private Document doc;
    private float width;
    private float height;
    private HorizontalOrigin horizontalAnchor;
    private VerticalOrigin verticalAnchor;
    private float left;
    private float top;
    private TextWrappingStyle wrapStyle;
    private TextWrappingType wrapType;
    private ShapeHorizontalAlignment horizontalAlign;
    private ShapeVerticalAlignment verticalAlign;
    private Borders borders;
    private int zOrder;
    private float distanceTop;
    private float distanceBottom;
    /// <summary>
    /// Left and right text distances start at 9.5, while top and bottom start at zero.
    /// </summary>
    private float distanceLeft = 9.5f;
    private float distanceRight = 9.5f;
    private bool isBehindText;
    private bool isLocked;
    /// <summary>
    /// Location and Extent hold integer position and size separately from the float Left, Top,
    /// Width and Height; both start empty.
    /// </summary>
    private Point t_position = Point.Empty;
    private Size t_size = Size.Empty;
    #endregion

    #region Properties
    internal float DistanceTop
    {
        get { return distanceTop; }
        set { distanceTop = value; }
    }

    internal float DistanceBottom
    {
        get { return distanceBottom; }
        set { distanceBottom = value; }
    }

    internal float DistanceLeft
    {
        get { return distanceLeft; }
        set { distanceLeft = value; }
    }

    internal float DistanceRight
    {
        get { return distanceRight; }
        set { distanceRight = value; }
    }

    internal Point Location
    {
        get { return t_position; }
        set { t_position = value; }
    }

    internal Size Extent
    {
        get { return t_size; }
        set { t_size = value; }
    }

    internal bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    public bool IsBehindText
    {
        get { return isBehindText; }
        set { isBehindText = value; }
    }

    /// <summary>
    /// The constructor already creates the collection, so this check only matters if the field is
    /// null; it then rebuilds it for the same document and owned by this group.
    /// </summary>
    public ParagraphItemCollection ShapeItems
    {
        get
        {
            if (items == null)
            {
                items = new ParagraphItemCollection(doc);
                items.SetOwner(this);
            }
            return items;
        }
    }

    public DocumentObjectCollection Items
    {
        get { return items; }
    }

    /// <summary>
    /// Reads items.Count without a null check, relying on the constructor having created the
    /// collection.
    /// </summary>
    internal IDocumentObjectCollection NonEmptyItems
    {
        get
        {
            if (items.Count == 0) return null;
            return items;
        }
    }

    public int ZOrder
    {
        get { return zOrder; }
        set { zOrder = value; }
    }

    public override DocumentObjectType ObjectKind { get { return DocumentObjectType.ShapeGroup; } }

    public float Width
    {
        get { return width; }
        set { width = value; }
    }

    public float Height
    {
        get { return height; }
        set { height = value; }
    }

    public HorizontalOrigin HorizontalAnchor
    {
        get { return horizontalAnchor; }
        set { horizontalAnchor = value; }
    }

    public VerticalOrigin VerticalAnchor
    {
        get { return verticalAnchor; }
        set { verticalAnchor = value; }
    }

    public float Left
    {
        get { return left; }
        set { left = value; }
    }

    public float Top
    {
        get { return top; }
        set { top = value; }
    }

    public TextWrappingStyle WrapStyle
    {
        get { return wrapStyle; }
        set { wrapStyle = value; }
    }

    public TextWrappingType WrapType
    {
        get { return wrapType; }
        set { wrapType = value; }
    }

    public ShapeHorizontalAlignment HorizontalAlign
    {
        get { return horizontalAlign; }
        set { horizontalAlign = value; }
    }

    public ShapeVerticalAlignment VerticalAlign
    {
        get { return verticalAlign; }
        set { verticalAlign = value; }
    }

    /// <summary>
    /// Write-only: callers can set the borders here, but this class has no getter for them.
    /// </summary>
    internal Borders BorderSet
    {
        set { borders = value; }
    }

    #endregion

    #region Constructor
    /// <summary>
    /// The base call casts to the concrete Document, so another IDocument implementation throws
    /// InvalidCastException there before the as-cast below runs.
    /// </summary>
    internal ShapeGroup2(WelriTec.Interface.IDocument document)
        : base((WelriTec.Document)document)
    {
        doc = document as WelriTec.Document;
        // The owner is set right after creation, so the collection is tied to this group before
        // any item is added.
        this.items = new ParagraphItemCollection(doc);
        this.items.SetOwner(this);
    }
    #endregion

}
