/*
 * Pops two operands, converts each with gvj, and pushes a bool telling whether the deeper operand
 * exceeds the top one.
 */
using System.Collections.Generic;

internal class GreaterThanOperator : StackOperationBase, IStackInstruction
{
  public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
  {
    double num1 = this.gvj(A_0.Pop());
    double num2 = this.gvj(A_0.Pop());
    A_0.Push((object) (num2 > num1));
  }

  public GreaterThanOperator()
  {
  }
}
