/*
 * Holds four integer margins, set to defaults by the parameterless constructor, and offers
 * field-by-field value equality plus Inset, which shrinks a rectangle by each margin.
 */
using System.Drawing;

internal class PageMargins {
    private int bottom = 45720;

    private int left = 91440;

    private int right = 91440;

    private int top = 45720;

    public PageMargins() {
    }

    /// <summary>
    /// Parameters come in left, top, right, bottom order, the same order RectangleF.FromLTRB uses
    /// in Inset.
    /// </summary>
    public PageMargins(int left, int top, int right, int bottom) {
        this.bottom = bottom;
        this.left = left;
        this.right = right;
        this.top = top;
    }

    public int Top {
        get { return top; }
        set { top = value; }
    }

    public int Bottom {
        get { return bottom; }
        set { bottom = value; }
    }

    public int Left {
        get { return left; }
        set { left = value; }
    }

    public int Right {
        get { return right; }
        set { right = value; }
    }

    /// <summary>
    /// Left and top move inward by adding and right and bottom by subtracting, so a 0,0,100,100
    /// rectangle with margins of 10 becomes 10,10 to 90,90; margins larger than the rectangle give
    /// a negative width or height.
    /// </summary>
    public RectangleF Inset(RectangleF rect) {
        return RectangleF.FromLTRB(rect.Left + Left,
                                   rect.Top + Top,
                                   rect.Right - Right,
                                   rect.Bottom - Bottom);
    }

    public bool Equals(PageMargins other) {
        if (ReferenceEquals(null, other)) {
            return false;
        }
        if (ReferenceEquals(this, other)) {
            return true;
        }
        if (other.bottom != bottom) {
            return false;
        }
        if (other.left != left) {
            return false;
        }
        if (other.right != right) {
            return false;
        }
        if (other.top != top) {
            return false;
        }
        return true;
    }

    public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) {
            return false;
        }
        if (ReferenceEquals(this, obj)) {
            return true;
        }
        // Requires the exact type, so an instance of a derived type never equals a PageMargins.
        if (obj.GetType() != typeof(PageMargins)) {
            return false;
        }
        return Equals((PageMargins)obj);
    }

    /// <summary>
    /// All four fields are settable, so changing any margin changes the hash.
    /// </summary>
    public override int GetHashCode() {
        int hash = bottom;
        hash = (hash*397) ^ left;
        hash = (hash*397) ^ right;
        return (hash*397) ^ top;
    }
}
