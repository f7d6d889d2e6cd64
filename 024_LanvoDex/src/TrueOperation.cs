/*
 * Pushes the boolean true onto the operand stack without popping anything.
 */
using System.Collections;
using System.Collections.Generic;
internal class TrueOperation:Operation2, IStackOperator
{
 public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
 {
  stack.Push(true);
 }
}
