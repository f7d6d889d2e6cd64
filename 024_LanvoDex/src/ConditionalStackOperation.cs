/// <summary>
/// Runs one of two stacked branches, chosen by a stacked boolean condition, against the same stack.
/// </summary>
internal class ConditionalStackOperation : OperatorBase, IOperator
{
  public override void Execute (System.Collections.Generic.Stack<object> stack)
  {
    // Pops in reverse push order, so the condition was pushed first and the else branch last.
    object elseBranch = stack.Pop();
    object thenBranch = stack.Pop();
    object condition = stack.Pop();
    bool isTrue = (bool) condition;
    if (isTrue)
    {
      ((StackOperand) thenBranch).Invoke(stack);
      return;
    }
    ((StackOperand) elseBranch).Invoke(stack);
  }
}
