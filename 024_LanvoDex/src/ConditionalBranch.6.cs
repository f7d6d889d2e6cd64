/*
 * Pops an else branch, a then branch and a boolean condition from the stack, in that order, then
 * passes the same stack to the chosen branch's element.
 */
using System.Collections.Generic;

internal class ConditionalBranch : StackOperation, IStackOperation
{
 public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
 {
  object elseBranch, thenBranch;
  bool condition;

  elseBranch = stack.Pop();
  thenBranch = stack.Pop();
  object item = stack.Pop();
  // A condition that is not a boxed bool makes this unboxing cast throw InvalidCastException.
  condition = (bool)item;
  if (condition)
  {
   ((StackElement)thenBranch).__n3fdba35f04dc8c462986c992(stack);
   return;
  }
  ((StackElement)elseBranch).__n3fdba35f04dc8c462986c992(stack);
  return;
 }
}
