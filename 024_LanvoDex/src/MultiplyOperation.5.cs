/*
 * Replaces the top two stack values, each converted through ᜀ to double, with their product.
 */
using System.Collections.Generic;

internal class MultiplyOperation : StackOperation, IStackOperation
{
    /// <summary>
    /// Executes the multiplication operation.
    /// </summary>
    public override void Execute(Stack<object> A_0)
    {
        // Stack.Pop throws when fewer than two values remain.
        double a = ᜀ(A_0.Pop());
        double b = ᜀ(A_0.Pop());
        A_0.Push(b * a);
    }
}
