/*
 * Two stack operands: one parses a non-empty name once when built and pushes that parsed form on
 * each emit; the other pushes its wrapped operand object unchanged.
 */
using System;
using System.Collections.Generic;

internal partial class StringOperand : Operand, IStackable
{
    public StringOperand(string name)
    {
        if (name == null)
            throw new ArgumentNullException("name");
        // An empty name is rejected with the same exception type as a null one.
        if (name == string.Empty)
            throw new ArgumentNullException("name");
        this._named = OperandHelper.Parse(name);
    }

    public override void Emit(Stack<object> stack)
    {
        OperandHelper.Push(_named, stack);
    }
}

internal class OperandReference : Operand, IStackable
{
    private readonly StringOperand _named;

    public OperandReference(StringOperand named)
    {
        _named = named;
    }

    public override void Emit(Stack<object> stack)
    {
        stack.Push(_named);
    }
}
