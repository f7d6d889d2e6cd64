/*
 * Replaces the top two stack values with the arctangent of their quotient, in degrees.
 */
using System;
using System.Collections.Generic;
internal class ArcTangentOperation :StackOperation,IStackOperation
{
/// <summary>
/// The top value is the divisor, and 57.29577951308232 (180/π) converts radians to degrees.
/// </summary>
public override void Execute(Stack<object> A_0){double num;double num2;num=eql(
A_0.Pop());num2=eql(A_0.Pop());A_0.Push(Math.Atan(num2/num)*
57.29577951308232);}
}
