/*
 * Pops two values and pushes whether Equals finds them equal.
 */
using System.Collections.Generic;
class EqualityOperation : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}
