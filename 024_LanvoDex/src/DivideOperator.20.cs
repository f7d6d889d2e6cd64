/*
 * Pops divisor then dividend and pushes dividend / divisor, so pushing 8 then 2 leaves 4 on the
 * stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class DivideOperator : StackOperationBase, IStackOperation
{
    #region Functions

    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        double d3 = gvx(stack.Pop());
        double d4 = gvx(stack.Pop());

        stack.Push(d4 / d3);
    }


    #endregion

}
