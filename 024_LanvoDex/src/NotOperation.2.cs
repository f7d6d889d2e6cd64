/*
 * Pops one operand and pushes ~value for an exact int or !value for a bool; any other type fails
 * the bool cast.
 */
using System.Collections.Generic;

internal class NotOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        object operand = stack.Pop();
        if (operand.GetType() == typeof(int))
        {
            int value = (int)ᜀ(operand);
            stack.Push(~value);
            return;
        }
        bool flag = (bool)operand;
        stack.Push(!flag);
    }
    public NotOperation()
    {
    }
}
