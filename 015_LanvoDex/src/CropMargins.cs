/*
 * Holds four crop margins as fractions of a rectangle's width and height, applies them to float
 * and integer rectangles, reverses negative margins to find an inner area, and crops image bytes.
 * CropImage uses the integer variant, which clamps negatives, so only positive margins cut an
 * image; ComputeKeyHash likewise ignores margins unless one is positive.
 */
using System;
using System.Drawing;

internal class CropMargins
{
    readonly double bottomMargin;
    readonly double leftMargin;
    readonly double rightMargin;
    readonly double topMargin;

    public CropMargins(double left, double right, double top, double bottom)
    {
        leftMargin = left;
        rightMargin = right;
        topMargin = top;
        bottomMargin = bottom;
    }

    public bool IsZero
    {
        get
        {
            return leftMargin == 0.0 && rightMargin == 0.0 && topMargin == 0.0 && bottomMargin == 0.0;
        }
    }

    public bool IsPositive
    {
        get
        {
            return leftMargin > 0.0 || rightMargin > 0.0 || topMargin > 0.0 || bottomMargin > 0.0;
        }
    }

    public bool IsNegative
    {
        get
        {
            return leftMargin < 0.0 || rightMargin < 0.0 || topMargin < 0.0 || bottomMargin < 0.0;
        }
    }

    //  Pre: None
    //  Post: The padding is applied to the required RectangleF and a new one is returned.
    public RectangleF Apply(System.Drawing.RectangleF rectangle)
    {
        // Margins scale with size: a 200x100 rectangle at the origin with margins left 0.1, right
        // 0.2, top 0.1, bottom 0.1 gives left 20, right 160, top 10, bottom 90. Negative values
        // push edges outward.
        double left = rectangle.Left + (rectangle.Width * leftMargin);

        double right = rectangle.Left + (rectangle.Width * (1.0 - rightMargin));

        double top = rectangle.Top + (rectangle.Height * topMargin);

        double bottom = rectangle.Top + (rectangle.Height * (1.0 - bottomMargin));

        return System.Drawing.RectangleF.FromLTRB((float)left, (float)top, (float)right, (float)bottom);
    }

    //  Pre: None
    //  Post: The padding, with negative values treated as zero, is applied to the specified
    //        rectangle, and a new one is returned.
    public Rectangle Apply(System.Drawing.Rectangle rectangle)
    {
        // Negative margins are clamped to zero here, and each edge is rounded on its own with
        // MathHelper.RoundToInt.
        double left = rectangle.Left + (rectangle.Width * Math.Max(0, leftMargin));
        double right = rectangle.Left + (rectangle.Width * (1.0 - Math.Max(0, rightMargin)));

        double top = rectangle.Top + (rectangle.Height * Math.Max(0, topMargin));

        double bottom = rectangle.Top + (rectangle.Height * (1.0 - Math.Max(0, bottomMargin)));

        return System.Drawing.Rectangle.FromLTRB(MathHelper.RoundToInt(left), MathHelper.RoundToInt(top), MathHelper.RoundToInt(right), MathHelper.RoundToInt(bottom));
    }

    //  Pre: None
    //  Post: The inverse of the padding is applied and a new one is returned
    public RectangleF ExpandRectangle(RectangleF rectangle)
    {
        // Only negative margins matter: the given rectangle is taken as the enlarged area and the
        // result is the inner part. With width 120 and left and right both -0.1, the sum -0.2
        // gives a factor of 1/1.2, so the left edge lands at 10 and the right at 110.
        double mediaWidth = 1.0 / (1.0 - Math.Min(0, leftMargin + rightMargin));

        double mediaHeight = 1.0 / (1.0 - Math.Min(0, topMargin + bottomMargin));

        double left = -Math.Min(0, leftMargin);
        double right = -Math.Min(0, rightMargin);

        double top = -Math.Min(0, topMargin);
        double bottom = -Math.Min(0, bottomMargin);

        double l = rectangle.Left + (rectangle.Width * left * mediaWidth);

        double r = rectangle.Left + (rectangle.Width * (1.0 - (right * mediaWidth)));

        double t = rectangle.Top + (rectangle.Height * top * mediaHeight);

        double b = rectangle.Top + (rectangle.Height * (1.0 - (bottom * mediaHeight)));

        return RectangleF.FromLTRB((float)l, (float)t, (float)r, (float)b);
    }

    // Pre: None
    // Post: Padding is applied to the image held in the given bytes, and the cropped
    //        image is returned.
    public ImageWrapper CropImage(byte[] data)
    {
        // The wrapper made from the bytes is disposed on return, so the caller receives only what
        // Crop returns.
        using (ImageWrapper sourceImage = new ImageWrapper(data))
        {
            Rectangle cropRect = Apply(new Rectangle(0, 0, sourceImage.Width, sourceImage.Height));

            return sourceImage.Crop(cropRect);
        }
    }

    public override int GetHashCode()
    {
        // Shifts bind tighter than XOR, so each margin's hash is shifted on its own before the
        // four are combined.
        return HashMath.HashDouble(leftMargin) >> 1 ^ HashMath.HashDouble(rightMargin) << 3 ^ HashMath.HashDouble(topMargin) << 1 ^ HashMath.HashDouble(bottomMargin) >> 3;
    }

    public static int ComputeKeyHash(byte[] data, CropMargins margins)
    {
        Guid clsid = GuidFactory.FromBytes(data);

        int hashCode1 = clsid.GetHashCode();
        int hashCode2;

        // Margins that are null, zero or only negative add nothing, so such keys hash the same as
        // the image bytes alone.
        if (margins != null && margins.IsPositive)
        {
            hashCode2 = margins.GetHashCode();
        }
        else
        {
            hashCode2 = 0;
        }

        return hashCode1 ^ hashCode2;
    }

    public static int ComputeKeyHash(byte[] data, CropMargins margins, CacheKey key)
    {
        int hashCode = ComputeKeyHash(data, margins);

        // A null key leaves the hash unchanged; otherwise 397 spreads the first hash before the
        // key's hash is mixed in.
        if (key != null)
            hashCode = hashCode * 397 ^ key.GetHashCode();
        return hashCode;
    }

    public static bool IsNullOrZero(CropMargins margins)
    {
        return margins == null || margins.IsZero;
    }
}
