/*
 * Pops two values and pushes whether the top one Equals the one beneath it.
 */
using System.Collections.Generic;

class EqualsInstruction : OperatorBase, IStackOperation
{
    #region Methods

    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }

    #endregion
}
