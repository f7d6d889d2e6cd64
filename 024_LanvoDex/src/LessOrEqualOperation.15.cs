/*
 * Pops the right operand, then the left, converts both to double and pushes left <= right.
 */
using System.Collections;
using System.Collections.Generic;

internal class LessOrEqualOperation : OperationBase, IStackOperation {
    public override void Execute(Stack<object> stack) {
        double y = ToDouble(stack.Pop());
        double x = ToDouble(stack.Pop());
        stack.Push(x <= y);
    }
}
