/*
 * Replaces the top stack value with e raised to it, boxed as an object.
 */
using System;
using System.Collections.Generic;

class ExpOperation : OpcodeBase, IOpcode
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push((object)Math.Exp(eqr(stack.Pop())));
    } // exp
} // ExpOperation
