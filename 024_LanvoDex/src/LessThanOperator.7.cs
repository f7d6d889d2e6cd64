/*
 * Pops two numbers and pushes true when the lower one is less than the top one.
 */
using System.Collections.Generic;

internal class LessThanOperator : OperatorBase, IOperator {
   public override void Execute(Stack<object> stack) {
      double second = this.ToDouble(stack.Pop());
      double first = this.ToDouble(stack.Pop());
      stack.Push(first < second);
   }
}
