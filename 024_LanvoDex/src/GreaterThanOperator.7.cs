/*
 * Pops two values and pushes whether the one pushed first is greater.
 */
using System.Collections.Generic;

internal class GreaterThanOperator : OperatorBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0) {
        double a = gzi(A_0.Pop());
        double b = gzi(A_0.Pop());
        // Pushing 5 then 3 gives a=3, b=5, so true.
        A_0.Push(b > a);
    }
}
