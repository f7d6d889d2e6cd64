/*
 * Rotates the top n stack items by j positions. It pops j, then n, then pops the n items into an
 * array with the deepest item first, rotates the array and pushes it back.
 */
using System;
using System.Collections.Generic;

internal class RollOperator : StackOperationBase, IStackInstruction
{
  public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
  {
    object obj1 = A_0.Pop();
    object obj2 = A_0.Pop();
    int index = 17;
    int shift = obj1 is int ? (int) obj1 : (int) (double) obj1;
    int count = obj2 is int ? (int) obj2 : (int) (double) obj2;
    // The count must be non-negative and no larger than the number of items left. Both operands
    // may be int or double, and a double is truncated.
    if (count < 0 || A_0.Count < count)
      throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index));
    object[] objArray1 = new object[count + 2];
    for (int index1 = count - 1; index1 >= 0; --index1)
      objArray1[index1] = A_0.Pop();
    objArray1[count] = (object) count;
    objArray1[count + 1] = (object) shift;
    object obj3 = objArray1[objArray1.Length - 2];
    object obj4 = objArray1[objArray1.Length - 1];
    shift = obj4 is int ? (int) obj4 : (int) (double) obj4;
    count = obj3 is int ? (int) obj3 : (int) (double) obj3;
    object[] objArray2 = new object[count];
    for (int index2 = 0; index2 < count; ++index2)
      objArray2[index2] = objArray1[index2];
    // The C# remainder keeps the sign, so with a count of 3 a shift of 7 becomes 1 and a shift of
    // -7 becomes -1. A count of 0 forces a shift of 0, and nothing is pushed back.
    shift = count > 0 ? shift % count : 0;
    if (shift >= 0)
    {
      // Example: items a b c, with c on top, and a shift of 1 become [c,a,b], so b ends on top and
      // c at the bottom. A shift of -1 gives [b,c,a].
      for (; shift > 0; --shift)
      {
        object last = objArray2[count - 1];
        for (int index3 = count - 1; index3 >= 1; --index3)
          objArray2[index3] = objArray2[index3 - 1];
        objArray2[0] = last;
      }
    }
    else
    {
      for (int times = System.Math.Abs(shift); times > 0; --times)
      {
        object first = objArray2[0];
        for (int index4 = 0; index4 < count - 1; ++index4)
          objArray2[index4] = objArray2[index4 + 1];
        objArray2[count - 1] = first;
      }
    }
    foreach (object obj5 in objArray2)
      A_0.Push(obj5);
  }

  public RollOperator()
  {
  }
}
