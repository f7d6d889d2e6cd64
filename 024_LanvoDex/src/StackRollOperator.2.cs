/*
 * Pops a count n, then duplicates the top n items: for example, stack a b c with count 2 becomes a
 * b c b c.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class StackRollOperator : OperatorBase, IOperator {
   public override void Execute(Stack<object> stack) {
      int errorKey = 2;
      object operand = stack.Pop();
      int count;
      if (operand is int) {
         count = (int)operand;
      } else {
         // A double count is truncated toward zero, and an operand of any other type throws
         // InvalidCastException.
         count = (int)(double)operand;
      }

      // Throws ArgumentException when fewer than n items remain, before anything else is popped.
      if (stack.Count < count) {
         throw new ArgumentException(PdfNamedAction.DecodeString("", errorKey));
      }

      object[] items = new object[count + 1];
      for (int index = count - 1; index >= 0; index--) {
         items[index] = stack.Pop();
      }

      items[count] = count;
      int size = (int)items[count];
      object[] copies = new object[size * 2];
      for (int index = 0; index < size; index++) {
         copies[index] = items[index];
         copies[size + index] = items[index];
      }

      foreach (object item in copies) {
         stack.Push(item);
      }
   }
}
