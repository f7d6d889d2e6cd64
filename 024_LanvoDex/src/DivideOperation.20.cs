/*
 * Pops the divisor first, then the dividend, so the earlier pushed value is divided by the top
 * one.
 */
using System.Collections.Generic;

internal class DivideOperation : StackOperationBase, IStackOperation {
  public override void __n5feceb66ffc86f38d952786c(Stack<object> que) {
    var subOperand2 = evz(que.Pop());
    var subOperand1 = evz(que.Pop());
    que.Push(subOperand1 / subOperand2);
  }
}
