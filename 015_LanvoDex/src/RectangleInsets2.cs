/*
 * Holds four scaled insets (left, top, right and bottom) that shrink a rectangle by fractions of
 * its width and height. Also provides value equality, hashing and a clone built through the
 * setters.
 */
using System.Drawing;

internal class RectangleInsets2 {
    private ScaledValue bottom = new ScaledValue();
    private ScaledValue left = new ScaledValue();
    private ScaledValue right = new ScaledValue();
    private ScaledValue top = new ScaledValue();

    public RectangleInsets2() {
    }

    /// <summary>
    /// Plain numbers are wrapped through ScaledValue.FromValue, and the parameters come in the
    /// order left, top, right, bottom.
    /// </summary>
    public RectangleInsets2(double left, double top, double right, double bottom) {
        this.bottom = ScaledValue.FromValue(bottom);
        this.left = ScaledValue.FromValue(left);
        this.right = ScaledValue.FromValue(right);
        this.top = ScaledValue.FromValue(top);
    }

    public RectangleInsets2(ScaledValue left, ScaledValue top, ScaledValue right, ScaledValue bottom) {
        this.bottom = bottom;
        this.left = left;
        this.right = right;
        this.top = top;
    }

    public ScaledValue Bottom() {
        return bottom;
    }

    public void Bottom(ScaledValue value) {
        bottom = value;
    }

    public ScaledValue Top() {
        return top;
    }

    public void Top(ScaledValue value) {
        top = value;
    }

    public ScaledValue Left() {
        return left;
    }

    public void Left(ScaledValue value) {
        left = value;
    }

    public ScaledValue Right() {
        return right;
    }

    public void Right(ScaledValue value) {
        right = value;
    }

    /// <summary>
    /// Compares bottom, left, right and top with object.Equals, so two null sides count as equal; a
    /// null other is never equal.
    /// </summary>
    public bool IsEqualTo(RectangleInsets2 other) {
        bool result;

        if (ReferenceEquals(other, null)) {
            result = false;
        } else if (ReferenceEquals(this, other)) {
            result = true;
        } else if (!Equals(other.bottom, bottom)) {
            result = false;
        } else if (!Equals(other.left, left)) {
            result = false;
        } else if (!Equals(other.right, right)) {
            result = false;
        } else {
            result = Equals(other.top, top);
        }

        return result;
    }

    /// <summary>
    /// The argument's runtime type must be exactly RectangleInsets2 before the side-by-side
    /// comparison runs.
    /// </summary>
    public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) {
            return false;
        }

        if (ReferenceEquals(this, obj)) {
            return true;
        }

        return obj.GetType() == typeof(RectangleInsets2) && IsEqualTo((RectangleInsets2) obj);
    }

    /// <summary>
    /// Starts at 1 and folds in left, right and top with the multiplier 397, with a null side
    /// contributing 0.
    /// </summary>
    public override int GetHashCode() {
        var num = 1;
        num = (num * 397) ^ (left != null ? left.GetHashCode() : 0);
        num = (num * 397) ^ (right != null ? right.GetHashCode() : 0);
        return (num * 397) ^ (top != null ? top.GetHashCode() : 0);
    }

    public RectangleInsets2 Clone() {
        var clone = new RectangleInsets2();
        clone.Top(Top());
        clone.Bottom(Bottom());
        clone.Left(Left());
        clone.Right(Right());
        return clone;
    }

    /// <summary>
    /// Each inset is a fraction of the matching dimension. For example, bounds 0,0,200,100 with
    /// left 0.1, right 0.2, top 0.1 and bottom 0 give edges 20, 10, 160 and 100, so the result is
    /// 140 wide and 90 high.
    /// </summary>
    public RectangleF Inset(RectangleF bounds) {
        var width = bounds.Width;
        var height = bounds.Height;
        var x = (float) (bounds.Left + width * Left().Value());
        var num = (float) (bounds.Right - width * Right().Value());
        var y = (float) (bounds.Top + height * Top().Value());
        var num2 = (float) (bounds.Bottom - height * Bottom().Value());
        return RectangleF.FromLTRB(x, y, num, num2);
    }
}
