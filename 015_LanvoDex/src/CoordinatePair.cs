/*
 * Pairs a current and a previous transform matrix. Combine returns a Clone() of Current multiplied
 * with Previous in append order, so Current's transformation is applied first and Previous's after
 * it.
 */
using System.Drawing.Drawing2D;

internal class CoordinatePair
{
    private TransformMatrix previous;
    private TransformMatrix current;

    public CoordinatePair(TransformMatrix current, TransformMatrix previous)
    {
        this.current = current;
        this.previous = previous;
    }

    public TransformMatrix Current
    {
        get { return current; }
        set { current = value; }
    }

    public TransformMatrix Previous
    {
        get { return previous; }
        set { previous = value; }
    }

    public TransformMatrix Combine()
    {
        TransformMatrix result = current.Clone();
        result.Multiply(previous, MatrixOrder.Append);
        return result;
    }
}
