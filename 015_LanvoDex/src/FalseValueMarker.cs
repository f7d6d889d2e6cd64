/*
 * Pushes boolean false onto an object stack; the explicit interface method forwards to the public
 * override.
 */
using System.Collections.Generic;

internal class FalseValueMarker : BaseOperation, IStackOperation
{
    public override void PushFalse(Stack<object> stack)
    {
        stack.Push(false);
    }

    void IStackOperation.PushFalse(Stack<object> stack)
    {
        ((BaseOperation)this).PushFalse(stack);
    }
}
