/*
 * Pops two values and pushes whether the deeper one is less than the top.
 */
using System.Collections.Generic;
class LessThanInstruction : OperatorBase, IOperator {
public override void Execute(Stack<object> A_0) {
// The top is the right operand, so pushing 1 and then 2 yields true.
double B = ToDouble(A_0.Pop());
double num = ToDouble(A_0.Pop());
A_0.Push(num < B);
}
}
