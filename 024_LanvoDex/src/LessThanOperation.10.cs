/// <summary>
/// Pops two values as doubles and pushes whether the deeper one is less than the top.
/// </summary>
internal class LessThanOperation : OperationBase, IStackOperation {
  public override void Execute(System.Collections.Generic.Stack<object> stack) {
    double a = ToDouble(stack.Pop());
    double b = ToDouble(stack.Pop());
    // Pushing 2 then 5 yields true.
    stack.Push(b < a);
  }
}
