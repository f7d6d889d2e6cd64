/*
 * Describes a page by its size and rotation and joins export traversal as a container node. The
 * integer rotation is fixed at construction, while Size and the separate RotationAngle can change
 * later.
 */
using System.Drawing;
using LanvoDex;

internal class PageSizeItem : ContainerNode2
{
    private const int DefaultRotation = 0;
    private SizeF size = SizeF.Empty;
    private readonly int rotation;
    private PdfPageRotateAngle rotationAngle;

    /// <summary>
    /// Builds the size from width and height with rotation 0.
    /// </summary>
    public PageSizeItem(float width, float height)
        : this(new SizeF(width, height), 0)
    {
    }

    public PageSizeItem(SizeF size, int rotation)
    {
        this.size = size;
        this.rotation = rotation;
    }

    public SizeF Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }

    public float Width
    {
        get
        {
            return this.size.Width;
        }
    }

    public float Height
    {
        get
        {
            return this.size.Height;
        }
    }

    /// <summary>
    /// Converts Width through UnitConverter.PointsToPixelsRounded on each read, so it follows later
    /// changes to Size.
    /// </summary>
    public int IntWidth
    {
        get
        {
            return UnitConverter.PointsToPixelsRounded(this.Width);
        }
    }

    public int IntHeight
    {
        get
        {
            return UnitConverter.PointsToPixelsRounded(this.Height);
        }
    }

    public int Rotation
    {
        get
        {
            return this.rotation;
        }
    }

    public PdfPageRotateAngle RotationAngle
    {
        get
        {
            return this.rotationAngle;
        }
        set
        {
            this.rotationAngle = value;
        }
    }

    public override void Accept(ExportState visitor)
    {
        // Visit, then the base traversal, then Leave, so the visitor sees this node open around
        // its children.
        visitor.Visit(this);
        base.Accept(visitor);
        visitor.Leave(this);
    }
}
