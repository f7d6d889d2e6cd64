// Written from its caller (015 StringTable.Tokenize, the Type 4 PostScript calculator, at the idiv place between div and mod, which names it IntegerToken, a name the build gives PdfNumber): idiv of the PDF Reference (3.9.4), the integer quotient of int1 by int2, truncated.
using System.Collections.Generic;

internal class IntegerDivideOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object> stack)
    {
        int divisor = (int)ConvertNumeric(stack.Pop());
        int dividend = (int)ConvertNumeric(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
