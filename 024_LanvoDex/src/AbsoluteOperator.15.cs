/*
 * Pops one value from the stack, converts it to a double with gvx, and pushes its absolute value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class AbsoluteOperator : StackOperationBase, IStackOperation
{
    #region Functions

    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        double d = gvx(stack.Pop());

        stack.Push(Math.Abs(d));
    }


    #endregion

}
