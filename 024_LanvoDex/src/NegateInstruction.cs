/*
 * Replaces the top stack value with its negation as a double.
 */
using System.Collections.Generic;
class NegateInstruction : OperatorBase, IOperator {
public override void Execute(Stack<object> A_0) {
A_0.Push(-ToDouble(A_0.Pop()));
}
}
