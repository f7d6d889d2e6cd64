/*
 * Executing pushes the wrapped NamedOperation onto the stack as a value rather than running it.
 */
using System.Collections.Generic;

#pragma warning disable
internal partial class OperationReference : OperationBase, IOperation
{
    public OperationReference(NamedOperation A_0)
    {
        this.ᜀ = A_0;
    }

    public override void Execute(Stack<object> A_0)
    {
        A_0.Push(this.ᜀ);
    }

}
