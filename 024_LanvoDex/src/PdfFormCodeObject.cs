using System.Collections.Generic;

/// <summary>
/// Converts the top value of the stack to a real number.
/// </summary>
internal class ConvertOperation : StackOperation, IStackOperator
{
    /// <summary>
    /// Replaces the top value of the stack by its numeric value.
    /// </summary>
    /// <param name="stack">Stack.</param>
    public override void Invoke(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(this.GetPropertiesByValue(stack.Pop()));
    }
}

/// <summary>
/// Executes one of two branches depending on a condition.
/// </summary>
internal class SelectOperation : StackOperation, IStackOperator
{
    /// <summary>
    /// Pops the else branch, the then branch and the condition, and executes the selected branch.
    /// </summary>
    /// <param name="stack">Stack.</param>
    public override void Invoke(System.Collections.Generic.Stack<object> stack)
    {
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        object condition = stack.Pop();

        bool isTrue = (bool)condition;
        if (isTrue)
        {
            ((BranchOperation)thenBranch).Execute(stack);
        }
        else
        {
            ((BranchOperation)elseBranch).Execute(stack);
        }
    }
}

/// <summary>
/// Compares the two top values of the stack for inequality.
/// </summary>
internal class NotEqualsOperation : StackOperation, IStackOperator
{
    /// <summary>
    /// Pushes true if the two top values are not equal.
    /// </summary>
    /// <param name="stack">Stack.</param>
    public override void Invoke(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}

/// <summary>
/// Checks whether the lower value is less than or equal to the top value.
/// </summary>
internal class LessOrEqualOperation : StackOperation, IStackOperator
{
    /// <summary>
    /// Pushes true if the second value is less than or equal to the top value.
    /// </summary>
    /// <param name="stack">Stack.</param>
    public override void Invoke(System.Collections.Generic.Stack<object> stack)
    {
        double right = GetPropertiesByValue(stack.Pop());
        double left = GetPropertiesByValue(stack.Pop());
        stack.Push(left <= right);
    }
}
