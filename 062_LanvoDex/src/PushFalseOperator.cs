/*
 * Pushes a boxed false onto the stack and pops nothing; the explicit interface method forwards to
 * the override.
 */
using System.Collections.Generic;
using LanvoDex.General.Render.Shading;
using LanvoDex.IO;
using LanvoDex.Primitives;
internal class PushFalseOperator : OperationBase, sprᾑ
{
  public override void Serialize(Stack<object> stack) => stack.Push((object) false);

  void sprᾑ.Serialize(Stack<object> stack) => ((OperationBase) this).Serialize(stack);
}
