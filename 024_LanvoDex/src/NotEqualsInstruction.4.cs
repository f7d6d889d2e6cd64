/*
 * Pops two stack values and pushes true when they differ.
 */
using System.Collections.Generic;

internal class NotEqualsInstruction : StackOperation, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        // Uses the top value's Equals, so a null top throws.
        A_0.Push(!A_0.Pop().Equals(A_0.Pop()));
    }
}
