using System;
using System.Collections.Generic;
using System.Linq;

// Pops two operands from the stack and pushes whether they are equal.
internal class EqualityInstruction : OperationBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
        // Top value's Equals decides; a null top throws, and boxed 1 and 1.0 differ.
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}
