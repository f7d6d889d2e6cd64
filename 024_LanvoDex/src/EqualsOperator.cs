/*
 * Pops two operands and pushes the bool from calling the top operand's Equals on the one beneath
 * it; a null top operand or a stack with fewer than two items throws.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Render.Decode.Filter;
using LanvoDex.Native;

class EqualsOperator : OperationBase, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}
