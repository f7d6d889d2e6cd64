/*
 * Pops the top stack value, passes it through ToNumber and pushes its Math.Ceiling back onto the
 * same stack.
 */
using System;
using System.Collections.Generic;


internal class CeilingFunction : FunctionBase, IFunction
{
    public override void Execute(Stack<object> values)
    {
        values.Push(Math.Ceiling(ToNumber(values.Pop())));
    }

    void IFunction.Execute(Stack<object> values)
    {
        this.Execute(values);
    }

}
