/*
 * Pops the second branch, then the first, then a bool condition. It runs the first OperationTarget
 * if the condition is true, otherwise the second, against the same stack.
 */
using System.Collections.Generic;

internal class SelectOperation : OperationBase, IStackOperation {
    public override void Execute(Stack<object> stack) {
        object value2 = stack.Pop();
        object value1 = stack.Pop();
        object condition = stack.Pop();
        bool conditionb = (bool)condition;
        if (conditionb) {
            ((OperationTarget)value1).Execute(stack);
            return;
        }
        ((OperationTarget)value2).Execute(stack);
    }
}
