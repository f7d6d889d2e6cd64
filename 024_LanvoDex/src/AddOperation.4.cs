/// <summary>
/// Pops the right operand and then the left, passes each through evz, and pushes their sum.
/// </summary>
internal class AddOperation : StackOperationBase, IStackOperation {
  public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object>     stack) {
    double right = evz(stack.Pop());
    double left = evz(stack.Pop());
    stack.Push(left+right);
  }
}
