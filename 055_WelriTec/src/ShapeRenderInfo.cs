/*
 * Holds what is needed to draw one shape: the shape itself, a target size, a line width, bounds, a
 * point list, optional image bytes and boolean flags given by the caller. Constructors chain so
 * that each adds to the previous one: the shape supplies the default width, a positive width
 * argument replaces it, and the longest form adds the image and flags. Bounds, Size and Points
 * stay settable after construction; the other values are fixed once built.
 */
using System;
using System.Drawing;

using WelriTec.Fields.Shape;

internal class ShapeRenderInfo : IShapeBounds
{
    private float width = 0f;
    private byte[] imageBytes;
    private bool secondOption = false;
    private bool fourthOption = false;
    private bool extraOption = false;
    private bool thirdOption = false;
    private bool firstOption = false;
    private SizeF size = SizeF.Empty;
    private RectangleF bounds = RectangleF.Empty;
    private ShapeBase shape = null;
    private PointFList points;

    internal ShapeRenderInfo(ShapeBase A_0)
    {
        if (A_0 == null)
        {
            // A shape is required here because its Width supplies the default line width.
            throw new ArgumentNullException("shape");
        }
        this.shape = A_0;
        this.width = (float)A_0.Width;
    }
    internal ShapeRenderInfo(ShapeBase A_0, SizeF A_1) :this(A_0)
    {
        this.size = A_1;
    }
    internal ShapeRenderInfo(ShapeBase A_0, SizeF A_1, float A_2):this(A_0, A_1)
    {
        // Zero or negative widths are ignored, which keeps the shape's own width.
        if (A_2 > 0f)
        {
            this.width = A_2;
        }
    }
    /// <summary>
    /// There is no shape here, so Shape stays null and Width stays 0 unless a positive width is
    /// given.
    /// </summary>
    internal ShapeRenderInfo(SizeF A_0, float A_1)
    {
        this.size = A_0;
        if (A_1 > 0f)
        {
            this.width = A_1;
        }
    }
    internal ShapeRenderInfo(ShapeBase A_0, SizeF A_1, float A_2, byte[] A_3, bool A_4, bool A_5, bool A_6, bool A_7):this(A_0, A_1, A_2)
    {
        this.imageBytes = A_3;
        this.firstOption = A_4;
        this.secondOption = A_5;
        this.thirdOption = A_6;
        this.fourthOption = A_7;
    }
    internal ShapeRenderInfo Clone()
    {
        // MemberwiseClone is shallow, so the copy shares the same image byte array and shape
        // object with the original; Bounds, Size and the flags are independent copies.
        return (ShapeRenderInfo)this.MemberwiseClone();
    }
    internal float Width
    {
        get{return this.width;}
    }
    RectangleF IShapeBounds.GetBounds()
    {
        // Exposes Bounds through the interface; it is RectangleF.Empty until a caller sets it.
        return (this.Bounds);
    }
    public RectangleF Bounds
    {
        get{return this.bounds;}
        set{this.bounds = value;}
    }
    internal ShapeBase Shape
    {
        get{return this.shape;}
    }
    internal SizeF Size
    {
        get{return this.size;}
        set{this.size = value;}
    }
    internal bool ExtraOption
    {
        get{return this.extraOption;}
    }
    internal bool ThirdOption
    {
        get{return this.thirdOption;} 
    }
    internal bool FirstOption
    {
        get{return this.firstOption;} 
    }
    internal bool FourthOption
    {
        get{return this.fourthOption;} 
    }
    internal bool SecondOption
    {
        get{return this.secondOption;} 
    }
    internal byte[] ImageBytes
    {
        get{return this.imageBytes;} 
    }
    internal PointFList Points
    {
        get
        {
            return this.points;
        }
        set
        {
            this.points = value;
        }
    }
    internal bool IsReserved
    {
        get { return false; } 
    }
    internal bool IsReservedAlt
    {
        get { return false; } 
    }
}
