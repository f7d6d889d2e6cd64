/*
 * Stack operator that pops two operands and pushes their OR, bitwise when the first-pushed operand
 * is an int and logical otherwise.
 */
using System.Collections.Generic;

internal class OrOperation : 
  OperatorBase,
  IStackOperation
{
  public override void __n5feceb66ffc86f38d952786c(Stack<object> a)
  {
    object obj1 = a.Pop();
    object obj2 = a.Pop();
    if (obj2.GetType() == typeof (int))
    {
      int dst1 = (int) hvg(obj2);
      int dst2 = (int) hvg(obj1);
      a.Push((object) (dst1 | dst2));
    }
    else
    {
      bool a1 = (bool) obj2;
      bool a2 = (bool) obj1;
      a.Push((object) (a1 || a2));
    }
  }
}
