/*
 * Pops one number and pushes it truncated toward zero, so -2.7 becomes -2.
 */
using System;
using System.Collections.Generic;

internal class TruncateOperator : StackOperation, IOperation {
        public override void Execute(Stack<object> stack) {
            stack.Push(System.Math.Truncate(ToDouble(stack.Pop())));
        }
}
