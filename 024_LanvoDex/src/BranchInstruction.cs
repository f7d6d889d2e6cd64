/// <summary>
/// Pops an else block, an if block and a boolean condition in that order, then runs only the chosen
/// block on the same stack.
/// </summary>
internal class BranchInstruction : StackOperation, IStackOperator
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        object elseBlock = stack.Pop();
        object ifBlock = stack.Pop();
        object condition = stack.Pop();
        bool flag = (bool)condition;
        if (flag)
        {
            ((CodeBlock)ifBlock).Run(stack);
            return;
        }
        ((CodeBlock)elseBlock).Run(stack);
    }
}
