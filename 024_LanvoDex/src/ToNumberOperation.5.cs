/// <summary>
/// Replaces the top stack entry with the value hak returns for it.
/// </summary>
internal class ToNumberOperation : InstructionBase, IStackInstruction
{
   public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
   {
      stack.Push((object)this.hak(stack.Pop()));
   }
}
