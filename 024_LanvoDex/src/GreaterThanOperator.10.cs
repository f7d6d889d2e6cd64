/*
 * Pops two operands, converts each with the inherited hbk, and pushes true when the deeper one is
 * larger than the one that was on top.
 */
using System.Collections.Generic;

internal class GreaterThanOperator : StackInstruction, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> tempstack)
    {
        double num2 = hbk(tempstack.Pop());
        double num3 = hbk(tempstack.Pop());
        tempstack.Push(num3 > num2);
    }
}
