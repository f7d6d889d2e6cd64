/*
 * Pops the divisor first, then the dividend, and pushes their double quotient.
 */
using System.Collections.Generic;

internal class DivideOperator : ArgumentConverterBase, IStackVisitor {public override void __n5feceb66ffc86f38d952786c(Stack<object> sptr)
{ double num2 = ConvertNumeric(sptr.Pop());
double num1 = ConvertNumeric(sptr.Pop());
sptr.Push(num1 / num2);
}
}
