/*
 * Pops two values as doubles through hbc and pushes whether the earlier one is less or equal.
 */
using System.Collections.Generic;



internal class LessOrEqualOperation : StackInstruction, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // The right operand pops first because it was pushed last.
        double right = hbc(stack.Pop());
        double left = hbc(stack.Pop());
        stack.Push(left <= right);
    }
}
