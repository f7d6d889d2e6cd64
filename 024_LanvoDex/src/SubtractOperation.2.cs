/*
 * Pops two stack values, turns each into a double via eta, and pushes their difference.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class SubtractOperation : InstructionBase, IInstruction {
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> A_0) {
        // The top item is the right operand: pushing 5 then 3 leaves 2.
        double b = eta(A_0.Pop());
        double a = eta(A_0.Pop());
        A_0.Push(a - b);
    }
}
