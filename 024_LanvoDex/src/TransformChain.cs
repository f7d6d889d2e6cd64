/*
 * Pairs two TransformMatrix3 values, either replaceable. Combine starts from the result of first's
 * ᜎ call and applies second to it with MatrixOrder.Append.
 */
using System.Drawing.Drawing2D;

internal class TransformChain {
    private TransformMatrix3 second;

    private TransformMatrix3 first;

    public TransformChain(TransformMatrix3 first, TransformMatrix3 second) {
        this.first = first;
        this.second = second;
    }

    public TransformMatrix3 First {
        get { return first; }
        set { first = value; }
    }

    public TransformMatrix3 Second {
        get { return second; }
        set { second = value; }
    }

    public TransformMatrix3 Combine() {
        TransformMatrix3 result = first.ᜎ();
        result.ᜀ(second, MatrixOrder.Append);
        return result;
    }
}
