/*
 * Pops one number and pushes its negation as a double.
 */
using System.Collections.Generic;

internal class NegateOperator : OperatorBase, IOperator {
   public override void Execute(Stack<object> stack) {
      stack.Push(-this.ToDouble(stack.Pop()));
   }
}
