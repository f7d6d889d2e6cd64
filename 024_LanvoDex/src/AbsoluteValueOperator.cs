/// <summary>
/// Pops the top stack value, passes it through cer, and pushes its absolute value.
/// </summary>
class AbsoluteValueOperator : Operation2, IStackOperator
{
public override void __n5feceb66ffc86f38d952786c( System.Collections.Generic.Stack<object> stack )
  {
    stack.Push(System.Math.Abs(this.cer( stack.Pop())));
  }
}
