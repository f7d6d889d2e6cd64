using System.Collections.Generic;

internal class ToNumberOpcode : OpcodeBase, IOpcode
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(ToDouble(stack.Pop()));
    }
}
