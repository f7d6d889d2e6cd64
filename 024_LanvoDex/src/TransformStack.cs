/*
 * Keeps a stack of transform states, where each Push derives a new state by applying an operation
 * to the current one, so states build on each other and Pop returns to the previous one. When the
 * stack is empty, CurrentState returns a new TransformState and Pop does nothing. TransformPoint
 * pairs the current state's point transform for (x, y) with its full matrix.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Text;


internal class TransformStack
{
    public TransformState CurrentState()
    {
        if (this.states.Count == 0)
        {
            return new TransformState();
        }
        return (TransformState)this.states.Peek();
    }

    public void Push(TransformOperation operation)
    {
        TransformState value = this.CurrentState().Apply(operation);
        this.states.Push(value);
    }

    public void Pop()
    {
        if (this.states.Count > 0)
        {
            this.states.Pop();
        }
    }

    public TransformPair TransformPoint(float x, float y)
    {
        TransformState transformState = this.CurrentState();
        TransformMatrix location = transformState.GetPointTransform(x, y);
        TransformMatrix location2 = transformState.GetMatrix();
        return new TransformPair(location, location2);
    }

    /// <summary>
    /// The stack is non-generic, so CurrentState casts each entry back to TransformState.
    /// </summary>
    private readonly Stack states = new Stack();
}
