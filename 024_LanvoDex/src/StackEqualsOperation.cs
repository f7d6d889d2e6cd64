using System.Collections.Generic;

/// <summary>
/// Stack instruction that pushes whether the two topmost values are equal.
/// </summary>
internal class StackEqualsOperation : StackInstruction, IStackOperation
{
  public override void Execute(Stack<object> stack)
  {
    stack.Push((object) stack.Pop().Equals(stack.Pop()));
  }
}
