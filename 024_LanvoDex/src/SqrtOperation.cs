/*
 * Replaces the top operand, converted with cer, by its square root; negative input yields NaN.
 */
using System;
using System.Collections;
using System.Collections.Generic;
internal class SqrtOperation:Operation2, IStackOperator
{
 public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
 {
  stack.Push(Math.Sqrt(this.cer(stack.Pop())));
 }
}
