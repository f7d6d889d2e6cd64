/*
 * Pushes the TextSource given at construction onto the evaluation stack as one object.
 */
using System.Collections.Generic;


internal partial class SourceReference : StackOperation, IStackOperation
{
    public SourceReference(TextSource A_0)
    {
        sfi = A_0;
    }

    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        A_0.Push(sfi);
    }
}
