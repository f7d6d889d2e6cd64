/// <summary>
/// Pops the divisor first because the second operand is on top, then pushes dividend divided by
/// divisor.
/// </summary>
internal class DivideOperation2 : StackOperationBase, IStackOperation {
  public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object>     stack) {
    double divisor = evz(stack.Pop());
    double dividend = evz(stack.Pop());
    stack.Push(dividend/divisor);
  }
}
