/*
 * Pops the top value, converts it through ᜀ, and pushes its base-10 logarithm onto the stack.
 */
using System;
using System.Collections.Generic;

internal class Log10Operator : StackOperation, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push((object)System.Math.Log10(ᜀ(stack.Pop())));
    }
    public Log10Operator() {
    }
}
