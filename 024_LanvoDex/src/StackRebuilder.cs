/*
 * Copies the entry lying count places below the popped count onto the top, keeping the entries
 * above it in their original order.
 */
using System.Collections.Generic;

internal class StackRebuilder : InstructionBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object top = stack.Pop();
        // The count may be an int or a boxed double, which is truncated toward zero, so 2.9 reads
        // as 2.
        int count = top is int ? (int)top : (int)(double)top;

        // With the count popped, count + 1 entries must remain to reach the one copied.
        if (stack.Count < count + 1)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        object[] popped = new object[count + 2];
        // Filling downward puts the deepest popped entry at index 0.
        for (int index = count; index >= 0; index--)
        {
            popped[index] = stack.Pop();
        }
        popped[count + 1] = count;

        int length = (int)popped[popped.Length - 1];
        object[] rebuilt = new object[length + 2];
        for (int index = 0; index <= length; index++)
        {
            rebuilt[index] = popped[index];
        }
        // Example: with a, b, c under count 2, this pushes a, b, c, a.
        rebuilt[length + 1] = popped[0];

        for (int index = 0; index < rebuilt.Length; index++)
        {
            stack.Push(rebuilt[index]);
        }
    }
}
