/*
 * Replaces the top two stack values with their exclusive-or, bitwise when the lower one is an int
 * and logical otherwise.
 */
using System.Collections.Generic;

internal class XorOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
        // The right operand sits on top, so it is popped before the left.
        object second = stack.Pop();
        object first = stack.Pop();
        if (first.GetType() == typeof(int)) {
            int left = (int)hja(first);
            int right = (int)hja(second);
            stack.Push(left ^ right);
            return;
        }
        bool leftFlag = (bool)first;
        bool rightFlag = (bool)second;
        stack.Push(leftFlag ^ rightFlag);
    }
}
