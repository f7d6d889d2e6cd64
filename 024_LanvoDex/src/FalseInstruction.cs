/*
 * Pushes boolean false onto the stack and pops nothing.
 */
using System.Collections.Generic;
class FalseInstruction : OperatorBase, IOperator {
    public override void Execute(Stack<object> A_0) {
        A_0.Push(false);
    }
}
