internal class ConvertInstruction : StackOperation, IStackOperator
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(ToDouble(stack.Pop()));
    }
}
