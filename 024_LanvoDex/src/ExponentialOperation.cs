/*
 * Pops the top stack value, passes it through gyc, and pushes e raised to the result.
 */
using System;
using System.Collections.Generic;

internal class ExponentialOperation : OperationBase, IStackOperation
{
public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
{
// On an empty stack, Pop throws before anything is pushed.
stack.Push(System.Math.Exp(gyc(stack.Pop())));
}
}
