/*
 * Describes where an item sits along one axis, using a position value, a bounds rectangle and a
 * byte of alignment flags. The isAbsolute flag picks the axis for Position, Anchor and
 * ComputeBottom: width with bounds X and Width when true, height with bounds Y and Height
 * otherwise. The alignment tests check the flag byte against the side constants set in the static
 * constructor.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Placement
{
    internal bool isAbsolute;

    internal float width;

    internal float height;

    internal RectangleF bounds;

    internal byte flags;

    public static byte SideLeft;

    public static byte SideTop;

    public static byte SideRight;

    public static byte SideBottom;

    public static byte SideCenter;

    /// <summary>
    /// A_0 becomes the width that serves as the position, height is zeroed, and isAbsolute is
    /// forced to true.
    /// </summary>
    public Placement(float A_0, RectangleF A_1, byte A_2)
    {
        this.bounds = A_1;
        this.height = 0f;
        this.isAbsolute = true;
        this.width = A_0;

        this.flags = A_2;
    }

    public Placement(bool A_0, float A_1, float A_2, RectangleF A_3, byte A_4)
    {
        this.bounds = A_3;
        this.width = A_1;
        this.height = A_2;

        this.flags = A_4;
        this.isAbsolute = A_0;

    }

    /// <summary>
    /// Gives the distance from the far edge of bounds to the position. For example, a width of 100
    /// with bounds X 10 and Width 30 gives 100 - 10 - 30 = 60.
    /// </summary>
    public float ComputeBottom()
    {
        if (this.isAbsolute == true)
        {
            return this.width - this.bounds.X - this.bounds.Width;
        }
        else
        {
            return this.height - this.bounds.Y - this.bounds.Height;
        }
    }

    public int GetFlags()
    {
        return this.flags;
    }

    /// <summary>
    /// The low two bits of flags hold the side as 0 to 3, matching SideLeft through SideBottom.
    /// </summary>
    public bool IsLeftAligned()
    {
        return (this.flags & 3) == Placement.SideLeft;
    }

    public bool IsTopAligned()
    {
        return (this.flags & 3) == Placement.SideTop;
    }

    public bool IsRightAligned()
    {
        return (this.flags & 3) == Placement.SideRight;
    }

    public bool IsBottomAligned()
    {
        return (this.flags & 3) == Placement.SideBottom;
    }

    /// <summary>
    /// Bit 4 is tested apart from the side bits, so an item can be centred and also carry a side
    /// value.
    /// </summary>
    public bool IsCentered()
    {
        return (this.flags & 4) == Placement.SideCenter;
    }

    public float Position()
    {
        if (this.isAbsolute == true)
        {
            return this.width;
        }
        else
        {
            return this.height;
        }
    }

    public float Width()
    {
        return this.width;
    }

    public float Height()
    {
        return this.height;
    }

    public RectangleF Bounds()
    {
        return new RectangleF(this.bounds.X, this.bounds.Y, this.bounds.Width, this.bounds.Height);
    }

    public float Anchor()
    {
        if (this.isAbsolute == true)
        {
            return this.bounds.X;
        }
        else
        {
            return this.bounds.Y;
        }
    }


    static Placement()
    {
        Placement.SideLeft = 0;
        Placement.SideTop = 1;
        Placement.SideRight = 2;
        Placement.SideBottom = 3;
        Placement.SideCenter = 4;
    }


}
