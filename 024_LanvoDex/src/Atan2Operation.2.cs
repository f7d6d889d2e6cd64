/*
 * Pops a denominator, then a numerator, from the operand stack and pushes the arctangent of their
 * ratio, scaled to degrees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
internal class Atan2Operation:Operation2, IStackOperator
{
 public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
 {
  double denominator=this.cer(stack.Pop());
  double numerator=this.cer(stack.Pop());
  double angle=Math.Atan(numerator/denominator)*57.29577951308232;
  stack.Push(angle);
 }
}
