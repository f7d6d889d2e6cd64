/*
 * Pushes boolean true onto the stack and pops no existing values.
 */
using System.Collections.Generic;

internal class TrueOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> A_0)
    {
        A_0.Push(true);
    }
}
