/*
 * Replaces the top stack value with its rounded value; midpoints round to even, so 2.5 becomes 2.
 */
using System;
using System.Collections.Generic;

class RoundOperation : OpcodeBase, IOpcode
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push((object)Math.Round(eqr(stack.Pop())));
    } // round
} // RoundOperation
