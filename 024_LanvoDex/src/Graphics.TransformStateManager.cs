/*
 * Keeps a stack of shape transforms for nested graphic elements and turns the top one into the
 * values a point needs.
 */
using System.Collections;

internal class GraphicsStateStack
{
    public ShapeTransform Current
    {
        get
        {
            // An empty stack yields a new transform on each call, so nothing set on it is kept.
            if (this.states.Count == 0)
            {
                return new ShapeTransform();
            }
            return (ShapeTransform)this.states.Peek();
        }
    }

    /// <summary>
    /// Each pushed state is derived from the current top, so nested elements build on their
    /// parents.
    /// </summary>
    public void Push(GraphicElement A_0)
    {
        ShapeTransform transform = this.Current.CloneFor(A_0);
        this.states.Push(transform);
    }

    public void Pop()
    {
        // Popping an empty stack is ignored.
        if (this.states.Count > 0)
        {
            this.states.Pop();
        }
    }

    public Brush2 TransformPoint(float A_0, float A_1)
    {
        ShapeTransform current = this.Current;
        TransformMatrix2 transform = current.BuildTransform(A_0, A_1);
        TransformMatrix2 offset = current.ComputeOffset();
        return new Brush2(transform, offset);
    }

    private readonly Stack states = new Stack();
}
