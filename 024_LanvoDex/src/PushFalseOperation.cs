/// <summary>
/// Pushes boolean false, boxed as an object, onto the given stack each time it executes.
/// </summary>
internal class PushFalseOperation : OperationBase, IStackOperation
{
  public override void Execute(System.Collections.Generic.Stack<object> stack)
  {
    stack.Push((object) false);
  }
}
