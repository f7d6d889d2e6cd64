/*
 * Expression operands that each push one value onto a shared object stack in ProcessStack. A
 * literal decides in its constructor whether to push a bool or an invariant-culture double. The
 * cosine operator pops one operand and pushes one result in its place, and the true operator
 * pushes a constant.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal partial class LiteralOperand : ArgumentConverterBase, IStackVisitor
{
    public LiteralOperand(string text)
    {
        if (text == "" || text == "")
        {
            isBoolean = true;
            booleanValue = IsBooleanLiteral(text);
            return;
        }
        // double.Parse is given the invariant culture, so "1.5" reads as 1.5 under any thread
        // culture; malformed text throws FormatException.
        numericValue = ParseDouble(text);
    }

    public override void ProcessStack(Stack<object> stack)
    {
        if (isBoolean)
        {
            stack.Push(booleanValue);
        }
        else
        {
            stack.Push(numericValue);
        }
    }

    public int ParseInt(string text)
    {
        // Unlike ParseDouble, this uses the current culture.
        return int.Parse(text);
    }

    public double ParseDouble(string text)
    {
        return double.Parse(text, CultureInfo.InvariantCulture);
    }

    public bool IsBooleanLiteral(string text)
    {
        if (text == "")
            return true;
        if (text == "")
            return false;
        throw new InvalidCastException("");
    }
}

internal class CosineOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object> stack)
    {
        // ConvertNumeric turns the popped value into a number before the division, so stack depth
        // is unchanged after this step.
        stack.Push(Math.Cos(ConvertNumeric(stack.Pop()) / 57.29577951308232));
    }
}

internal class TrueOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object> stack)
    {
        stack.Push(true);
    }
}
