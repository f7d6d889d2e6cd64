/*
 * Replaces the top stack value with its numeric ceiling, as a double.
 */
using System.Collections.Generic;

internal class CeilingOperator : ArgumentConverterBase, IStackVisitor {public override void ProcessStack(Stack<object> sptr)
{ double num1 = ConvertNumeric(sptr.Pop());
sptr.Push(System.Math.Ceiling(num1));
}
}
