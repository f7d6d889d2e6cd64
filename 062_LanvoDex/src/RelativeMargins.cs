/*
 * Stores four margins as qe values, which Deflate uses as fractions of a rectangle's size. Fields
 * are named differently from their properties: figure is Bottom, width is Left, corner is Right
 * and length is Top. Equality and hashing cover all four sides, and Clone sets them on a new
 * instance through the properties.
 */
using System.Drawing;

internal class RelativeMargins
{
    public RelativeMargins()
    {
       figure = new qe();
       width = new qe();
       corner = new qe();
       length = new qe();
    }

    /// <summary>
    /// Arguments run Left, Top, Right, Bottom, and each is converted with qe.ᜀ.
    /// </summary>
    public RelativeMargins(double A, double A_1, double A_2, double A_3)
    {
        figure = qe.ᜀ(A_3);
        width = qe.ᜀ(A);
        corner = qe.ᜀ(A_2);
        length = qe.ᜀ(A_1);
    }

    /// <summary>
    /// Same argument order as the numeric constructor: Left, Top, Right, Bottom.
    /// </summary>
    public RelativeMargins(qe A_0, qe A_1, qe A_2, qe A_3)
    {
        figure = A_3;
        width = A_0;
        corner = A_2;
        length = A_1;
    }

    public qe Bottom
    {
        get { return figure; }
        set { figure = value; }
    }

    public qe Top
    {
        get { return length; }
        set { length = value; }
    }

    public qe Left
    {
        get { return width; }
        set { width = value; }
    }

    public qe Right
    {
        get { return corner; }
        set { corner = value; }
    }

    public bool Equals(RelativeMargins other)
    {
        if (!ReferenceEquals(null, other))
        {
            // Compares each side with the static object.Equals, so two null sides count as equal.
            // For the same instance the Bottom comparison is skipped.
            return Equals(other.corner, corner)
                   && Equals(other.width, width)
                   && (ReferenceEquals(other, this) || Equals(other.figure, figure))
                   && Equals(other.length, length);
        }
        return false;
    }

    public override bool Equals(object A)
    {
        if (!ReferenceEquals(null, A))
        {
            if (ReferenceEquals(this, A))
            {
                return true;
            }
            // Requires the exact runtime type, so an instance of a derived type compares unequal
            // unless it is this same object.
            if (!(A.GetType() != typeof(RelativeMargins)))
            {
                return Equals((RelativeMargins)A);
            }
            return false;
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Null sides hash as 0, and the sides are folded in the order Bottom, Left, Right, Top
        // with the multiplier 397.
        return ((((((((figure != null) ? (figure.GetHashCode()) : 0) * 397) ^ ((width != null) ? (width.GetHashCode()) : 0)) * 397) ^ ((corner != null) ? (corner.GetHashCode()) : 0)) * 397) ^ ((length != null) ? (length.GetHashCode()) : 0));
    }

    qe figure;

    qe width;

    qe corner;

    qe length;

    public RelativeMargins Clone()
    {
        var copy = new RelativeMargins();
        copy.Top = Top;
        copy.Bottom = Bottom;
        copy.Left = Left;
        copy.Right = Right;
        return copy;
    }

    public RectangleF Deflate(RectangleF bounds)
    {
        var width = bounds.Width;
        var height = bounds.Height;
        // With bounds 0,0,200,100 and sides giving Left 0.1, Right 0.2, Top 0.1 and Bottom 0.3,
        // the result runs from 20 to 160 across and from 10 to 70 down, a 140 by 60 rectangle.
        // Fractions summing above 1 on an axis give a negative size.
        var num = (float)(bounds.Left + width * Left.ᜀ());
        var num2 = (float)(bounds.Right - width * Right.ᜀ());
        var num3 = (float)(bounds.Top + height * Top.ᜀ());
        var num4 = (float)(bounds.Bottom - height * Bottom.ᜀ());
        return RectangleF.FromLTRB(num, num3, num2, num4);
    }
}
