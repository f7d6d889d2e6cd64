/*
 * Replaces the top stack value with whatever ConvertOperand returns for it.
 */
using System.Collections.Generic;


internal class UnaryConversionOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(ConvertOperand(stack.Pop()));
    }
}
