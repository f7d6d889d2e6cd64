/*
 * Pops two stack values as doubles and pushes whether the earlier-pushed one is at least the top
 * one.
 */
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex.Exporting.Xps.Schema;
using System.Windows;



namespace LanvoDex.Conversion
{
internal class GreaterThanOrEqualOperation : OperationBase,IStackOperation
{
public override void Execute(System.Collections.Generic.Stack<object> stack) {
double a = 
ToDouble(stack.Pop());
double b = 
ToDouble(stack.Pop());
// Pushing 5 then 3 gives a = 3, b = 5, so true is pushed.
stack.Push(b >= a);
}
}
}
