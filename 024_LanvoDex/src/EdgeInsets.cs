/*
 * Holds four FixedPointValue insets (left, top, right, bottom) and compares them by value. The
 * constructors create default values, convert doubles through FixedPointValue.FromValue, or store
 * the given objects. InsetRectangle reads each side's Value() as a fraction of the rectangle's
 * width or height and moves that edge inward by it.
 */
using System;
using System.Drawing;

internal class EdgeInsets
{
    private FixedPointValue bottom;
    private FixedPointValue left;
    private FixedPointValue right;
    private FixedPointValue top;

    public EdgeInsets() {
        bottom = new FixedPointValue();
        left = new FixedPointValue();
        right = new FixedPointValue();
        top = new FixedPointValue();
    }

    /// <summary>
    /// Arguments come in left, top, right, bottom order even though the fields are assigned bottom
    /// first.
    /// </summary>
    public EdgeInsets(double left, double top, double right, double bottom) {
        this.bottom = FixedPointValue.FromValue(bottom);
        this.left = FixedPointValue.FromValue(left);
        this.right = FixedPointValue.FromValue(right);
        this.top = FixedPointValue.FromValue(top);
    }

    /// <summary>
    /// The given objects are stored as they are, so a side may be null; Equals and GetHashCode both
    /// allow for that.
    /// </summary>
    public EdgeInsets(FixedPointValue left, FixedPointValue top, FixedPointValue right, FixedPointValue bottom) {
        this.bottom = bottom;
        this.left = left;
        this.right = right;
        this.top = top;
    }

    public FixedPointValue GetBottom() {
        return bottom;
    }

    public void SetBottom(FixedPointValue value) {
        bottom = value;
    }

    public FixedPointValue GetTop() {

        return top;
    }

    public void SetTop(FixedPointValue value) {

        top = value;
    }

    public FixedPointValue GetLeft() {

        return left;
    }

    public void SetLeft(FixedPointValue value) {

        left = value;
    }

    public FixedPointValue GetRight() {
        return right;
    }

    public void SetRight(FixedPointValue value) {
        right = value;
    }

    /// <summary>
    /// Each side is compared with object.Equals, so two null sides count as equal and a null side
    /// never equals a non-null one.
    /// </summary>
    public bool EqualsInsets(EdgeInsets other) {
        if (object.ReferenceEquals(null, other)) {
            return false;
        }

        if (object.ReferenceEquals(this, other)) {
            return true;
        }

        return object.Equals(other.bottom, bottom)
            && object.Equals(other.left, left)
            && object.Equals(other.right, right)
            && object.Equals(other.top, top);
    }

    public override bool Equals(object obj) {
        if (object.ReferenceEquals(null, obj)) {
            return false;
        }

        if (object.ReferenceEquals(this, obj)) {
            return true;
        }

        // Requiring the exact type means an instance of a subclass never equals an EdgeInsets.
        if (obj.GetType() != typeof(EdgeInsets)) {
            return false;
        }

        return EqualsInsets((EdgeInsets) obj);
    }

    /// <summary>
    /// Folds the four side hashes by multiplying by 397 and XOR-ing, with a null side adding 0.
    /// </summary>
    public override int GetHashCode() {
        int hashCode = (bottom != null ? bottom.GetHashCode() : 0);
        hashCode = hashCode * 397 ^ (left != null ? left.GetHashCode() : 0);
        hashCode = hashCode * 397 ^ (right != null ? right.GetHashCode() : 0);
        hashCode = hashCode * 397 ^ (top != null ? top.GetHashCode() : 0);

        return hashCode;
    }

    /// <summary>
    /// The copy holds the same FixedPointValue objects as this instance, because each getter
    /// returns its field and each setter stores the value it is given.
    /// </summary>
    public EdgeInsets Clone() {
        EdgeInsets rect = new EdgeInsets();
        rect.SetTop(GetTop());

        rect.SetBottom(GetBottom());
        rect.SetLeft(GetLeft());

        rect.SetRight(GetRight());
        return rect;
    }

    /// <summary>
    /// Example: a rectangle at (0,0) of size 100x50 with left 0.1, right 0.2, top 0.1 and bottom
    /// 0.2 gives left 10, right 80, top 5 and bottom 40.
    /// </summary>
    public RectangleF InsetRectangle(RectangleF rectangle) {
        float width = rectangle.Width;
        float height = rectangle.Height;

        float x = (float) (rectangle.Left + width * GetLeft().Value());
        float right = (float) (rectangle.Right - width * GetRight().Value());

        float y = (float) (rectangle.Top + height * GetTop().Value());
        float bottom = (float) (rectangle.Bottom - height * GetBottom().Value());

        return RectangleF.FromLTRB(x, y, right, bottom);
    }
}
