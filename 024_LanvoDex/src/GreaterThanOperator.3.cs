/*
 * Pops right, then left, converts both through hgv, and pushes the boolean result of left > right.
 */
using System.Collections.Generic;

  
  internal class GreaterThanOperator : InstructionBase, IStackOperation{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> operands) {
      double right = hgv (operands.Pop ());
      double left = hgv(operands.Pop());

        operands.Push (left > right);
    }
  }
