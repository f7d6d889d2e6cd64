/*
 * Pops the divisor, then the dividend, converts both with cer and pushes their quotient.
 */
using System.Collections.Generic;

internal class DivideOperator : Operation2, IStackOperator {
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
        double divisor = cer(stack.Pop());
        double dividend = cer(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
