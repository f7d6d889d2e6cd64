/*
 * Compares the top two stack values as doubles and pushes a boxed bool.
 */
using System.Collections.Generic;

internal class LessThanOperation : OperationBase, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
          // The top of the stack is popped first, so it is the right operand.
          double right = this.gtg(A_0.Pop());
          double left = this.gtg(A_0.Pop());
          A_0.Push((object) (left < right));
    }
}
