/*
 * Pops two values off the operand stack and pushes a boolean telling whether the first one popped
 * equals the second.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class EqualsOperator :StackOperation,IStackOperation
{

    public override void Execute(Stack<object> stack)
    {
        // Equals is called on the value that was on top, and the value below it is passed as the
        // argument.
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}
