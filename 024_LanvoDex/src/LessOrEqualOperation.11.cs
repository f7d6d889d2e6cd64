/// <summary>
/// Pops two entries, applies hak to each, and pushes true when the deeper entry is at most the top
/// one.
/// </summary>
internal class LessOrEqualOperation : InstructionBase, IStackInstruction
{
   public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
   {
      if (this.hak(stack.Pop()) >= this.hak(stack.Pop()))
      {
         stack.Push((object)true);
      }
      else
      {
         stack.Push((object)false);
      }
   }
}
