/*
 * Replaces the top two stack values with a boolean that is true when they differ.
 */
using System;
internal class NotEqualInstruction : StackOperation, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> A_0) {
        // Equals is called on the top value, so a null top value throws.
        A_0.Push(! A_0.Pop().Equals(A_0.Pop()));
    }
}
