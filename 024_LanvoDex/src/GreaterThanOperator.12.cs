/*
 * Pops two values, converts each with hbo, and pushes whether the deeper value exceeds the top
 * one.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Class represents "gt" operator.
/// </summary>
internal class GreaterThanOperator : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> args)
    {
        double d1, d2;
        d1 = hbo(args.Pop());
        d2 = hbo(args.Pop());
        args.Push(d2 > d1);
    }
}
