/*
 * Pushes false onto the operand stack without popping anything.
 */
using System.Collections.Generic;

internal class PushFalseOperator : OperatorBase, IOperator {
   public override void Execute(Stack<object> stack) {
      stack.Push(false);
   }
}
