/*
 * Pops the divisor and then the dividend, and pushes their C# remainder.
 */
using System.Collections.Generic;

internal class ModuloOperator : StackOperation, IOperation {
        public override void Execute(Stack<object> stack) {
            double x = ToDouble(stack.Pop());
            double y = ToDouble(stack.Pop());
            stack.Push(y % x);
        }
}
