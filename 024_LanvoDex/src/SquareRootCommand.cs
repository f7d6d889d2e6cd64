/*
 * Replaces the stack's top value with its square root.
 */
using System;
using System.Collections.Generic;

internal class SquareRootCommand: StackOperation ,IStackOperation
    {
            public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
            {
                // Negative inputs push NaN, and an empty stack makes Pop throw
                // InvalidOperationException.
                stack.Push(System.Math.Sqrt(hbo(stack.Pop())));
            }
    }
