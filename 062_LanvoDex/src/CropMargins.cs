internal partial class CropMargins
{
    /// <summary>
    /// Returns true only when all four margins are exactly 0, so even a tiny nonzero value such as
    /// 1e-12 counts as a margin.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsZero()
    {
        if (left != 0)
        {
            return false;
        }

        if (right != 0)
        {
            return false;
        }

        if (top != 0)
        {
            return false;
        }

        return bottom == 0;
    }

    /// <summary>
    /// True when any margin is above 0. A set with mixed signs is both positive and negative.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsPositive()
    {
        return left > 0 || right > 0 || top > 0 || bottom > 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsNegative()
    {
        return left < 0 || right < 0 || top < 0 || bottom < 0;
    }

    /// <summary>
    /// Treats each margin as a fraction of the area's size, measured inward from its own edge;
    /// negative values move that edge outward. Example: area X 10 and width 200, with left 0.1 and
    /// right 0.2, gives a left edge of 10 + 20 = 30 and a right edge of 10 + 200 × 0.8 = 170.
    /// </summary>
    public System.Drawing.RectangleF ApplyTo(System.Drawing.RectangleF area)
    {
        var newLeft = area.Left + (area.Width * left);
        var newRight = area.Left + (area.Width * (1 - right));
        var newTop = area.Top + (area.Height * top);
        var newBottom = area.Top + (area.Height * (1 - bottom));

        return System.Drawing.RectangleF.FromLTRB((float)newLeft, (float)newTop, (float)newRight, (float)newBottom);
    }

    /// <summary>
    /// This integer version clamps each margin at 0, so it can only shrink the area. It then
    /// converts each edge through MathUtil.RoundToInt.
    /// </summary>
    public System.Drawing.Rectangle ApplyTo(System.Drawing.Rectangle area)
    {
        var newLeft = area.Left + (area.Width * System.Math.Max(0d, left));
        var newRight = area.Left + (area.Width * (1 - System.Math.Max(0d, right)));
        var newTop = area.Top + (area.Height * System.Math.Max(0d, top));
        var newBottom = area.Top + (area.Height * (1 - System.Math.Max(0d, bottom)));

        return System.Drawing.Rectangle.FromLTRB(
            MathUtil.RoundToInt(newLeft),
            MathUtil.RoundToInt(newTop),
            MathUtil.RoundToInt(newRight),
            MathUtil.RoundToInt(newBottom));
    }

    /// <summary>
    /// Uses only the negative margins, mapping an area enlarged by them back to the original region
    /// inside it. Example: left −0.25 and right 0 give horizontalScale 1 / 1.25 = 0.8 and a left
    /// edge at 0.25 × 0.8 = 0.2 of the width, which is where the original starts in a 1.25× wide
    /// area.
    /// </summary>
    public System.Drawing.RectangleF ApplyInverse(System.Drawing.RectangleF area)
    {
        var horizontalScale = 1 / (1 - System.Math.Min(0, left + right));
        var verticalScale = 1 / (1 - System.Math.Min(0, top + bottom));

        var leftExtent = -System.Math.Min(0, left);
        var rightExtent = -System.Math.Min(0, right);
        var topExtent = -System.Math.Min(0, top);
        var bottomExtent = -System.Math.Min(0, bottom);

        var newLeft = area.Left + (area.Width * leftExtent * horizontalScale);
        var newRight = area.Left + (area.Width * (1 - (rightExtent * horizontalScale)));
        var newTop = area.Top + (area.Height * topExtent * verticalScale);
        var newBottom = area.Top + (area.Height * (1 - (bottomExtent * verticalScale)));

        return System.Drawing.RectangleF.FromLTRB((float)newLeft, (float)newTop, (float)newRight, (float)newBottom);
    }

    /// <summary>
    /// The crop region comes from the decoded image's pixel size with negative margins ignored, and
    /// that image is disposed when the using block exits.
    /// </summary>
    public sprḿ CropImage(byte[] data)
    {
        using (var image = new sprḿ(data))
        {
            var region = ApplyTo(new System.Drawing.Rectangle(0, 0, image.Width, image.Height));

            return image.Crop(region);
        }
    }

    /// <summary>
    /// Each side uses a different shift amount, so margin sets that differ only by swapped values
    /// usually hash differently.
    /// </summary>
    public override int GetHashCode()
    {
        return (
            (HashMath.HashDouble(left) >> 1) ^
            (HashMath.HashDouble(right) << 3) ^
            (HashMath.HashDouble(top) << 1) ^
            (HashMath.HashDouble(bottom) >> 3));
    }

    /// <summary>
    /// A null set counts as having zero margins.
    /// </summary>
    public static bool IsNullOrZero(
        CropMargins margins)
    {
        if (margins != null)
        {
            return margins.IsZero();
        }

        return true;
    }

    /// <summary>
    /// Margins enter the hash only when at least one of them is positive. Null, all-zero or
    /// all-negative margins leave the data hash alone, so those cases hash alike.
    /// </summary>
    public static int ComputeHash(
        byte[] data,
        CropMargins margins)
    {
        var id = GuidFactory.FromBytes(data);
        var dataHash = id.GetHashCode();
        int marginsHash;

        if (margins == null)
        {
            marginsHash = 0;
        }
        else if (margins.IsPositive())
        {
            marginsHash = margins.GetHashCode();
        }
        else
        {
            marginsHash = 0;
        }

        return dataHash ^ marginsHash;
    }

    /// <summary>
    /// A null colorRange leaves the two-argument hash unchanged; otherwise the range is mixed in by
    /// multiplying by 397 and XORing.
    /// </summary>
    public static int ComputeHash(
        byte[] data,
        CropMargins margins,
        ColorRange colorRange)
    {
        var hash = ComputeHash(data, margins);

        if (colorRange != null)
        {
            hash = (hash * 397) ^ colorRange.GetHashCode();
        }

        return hash;
    }

    /// <summary>
    /// Nothing is range-checked, so any double is stored as given, including values whose sum
    /// exceeds 1.
    /// </summary>
    public CropMargins(
        double left,
        double right,
        double top,
        double bottom)
    {
        this.left = left;
        this.right = right;
        this.top = top;
        this.bottom = bottom;
    }

    /// <summary>
    /// All four fields are readonly, so a CropMargins never changes after construction.
    /// </summary>
    private readonly double bottom;
    private readonly double left;
    private readonly double right;
    private readonly double top;
}
