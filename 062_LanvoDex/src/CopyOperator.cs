/*
 * Implements a stack copy: it pops a count, then duplicates that many top entries so they appear
 * twice in their original order. The explicit interface method forwards to the override.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Render.Shading;
using LanvoDex.IO;
using LanvoDex.Primitives;
internal class CopyOperator : OperationBase, sprᾑ
{
  public override void Serialize(Stack<object> stack)
  {
    object countValue = stack.Pop();
    int count;
    if (countValue is int)
      count = (int) countValue;
    else
      count = (int) (double) countValue;
    if (stack.Count < count)
      throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
    object[] operands = new object[count];
    // Popping in reverse puts the deepest operand at index 0, so [a b c 2] becomes [a b c b c]; a
    // count of 0 pushes nothing.
    for (int index = count - 1; index >= 0; --index)
      operands[index] = stack.Pop();
    object[] copies = new object[count * 2];
    for (int index = 0; index < count; ++index)
    {
      copies[index] = operands[index];
      copies[count + index] = operands[index];
    }
    foreach (object item in copies)
      stack.Push(item);
  }

  void sprᾑ.Serialize(Stack<object> stack) => ((OperationBase) this).Serialize(stack);
}
