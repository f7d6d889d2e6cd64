/*
 * Describes where an item sits relative to a bounding rectangle along one axis, with a flag byte
 * whose low two bits select an alignment and whose bit of value 4 marks expansion. IsHorizontal
 * picks which position and which bounds edge GetPosition, GetLeft and GetRemainingSpace use.
 */
using System.Drawing;

internal class Placement
{
    internal bool IsHorizontal;

    internal float HorizontalPosition;

    internal float VerticalPosition;

    internal RectangleF Bounds;

    internal byte Flags;

    public static byte AlignStart;

    public static byte AlignEnd;

    public static byte AlignCenter;

    public static byte AlignJustify;

    public static byte ExpandFlag;

    /// <summary>
    /// This form is always horizontal, with the vertical position set to 0.
    /// </summary>
    public Placement(float position, RectangleF bounds, byte flags)
    {
        Bounds = default(RectangleF);
        Bounds = bounds;
        VerticalPosition = 0f;
        IsHorizontal = true;
        HorizontalPosition = position;
        Flags = flags;
    }

    public Placement(bool horizontal, float horizontalPosition, float verticalPosition, RectangleF bounds, byte flags)
    {
        Bounds = default(RectangleF);
        Bounds = bounds;
        HorizontalPosition = horizontalPosition;
        VerticalPosition = verticalPosition;
        Flags = flags;
        IsHorizontal = horizontal;
    }

    /// <summary>
    /// Measures from the far edge of the bounds: horizontal, position 100 with X 10 and width 60
    /// gives 30; a negative result means the position lies before that edge.
    /// </summary>
    public float GetRemainingSpace()
    {
        if (IsHorizontal)
        {
            return HorizontalPosition - Bounds.X - Bounds.Width;
        }
        return VerticalPosition - Bounds.Y - Bounds.Height;
    }

    public int GetFlags()
    {
        return Flags;
    }

    /// <summary>
    /// The alignment checks mask with 3, so Flags of 6 reads as center aligned (6 &amp; 3 = 2) and
    /// also has the expand bit (6 &amp; 4 = 4).
    /// </summary>
    public bool IsStartAligned()
    {
        return (Flags & 3) == AlignStart;
    }

    public bool IsEndAligned()
    {
        return (Flags & 3) == AlignEnd;
    }

    public bool IsCenterAligned()
    {
        return (Flags & 3) == AlignCenter;
    }

    public bool IsJustified()
    {
        return (Flags & 3) == AlignJustify;
    }

    public bool HasExpandFlag()
    {
        return (Flags & 4) == ExpandFlag;
    }

    public float GetPosition()
    {
        if (!IsHorizontal)
        {
            return VerticalPosition;
        }
        return HorizontalPosition;
    }

    public float GetHorizontalPosition()
    {
        return HorizontalPosition;
    }

    public float GetVerticalPosition()
    {
        return VerticalPosition;
    }

    public RectangleF GetBounds()
    {
        return new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
    }

    public float GetLeft()
    {
        if (IsHorizontal)
        {
            return Bounds.X;
        }
        return Bounds.Y;
    }

    /// <summary>
    /// The values the flag checks compare against are set here; they are public static fields, not
    /// constants.
    /// </summary>
    static Placement()
    {
        AlignStart = 0;
        AlignEnd = 1;
        AlignCenter = 2;
        AlignJustify = 3;
        ExpandFlag = 4;
    }
}
