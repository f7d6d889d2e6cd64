/// <summary>
/// Pops the top three stack entries as else branch, then branch and condition, casts the condition
/// to bool and hands the same stack to the chosen branch's IBranchTarget method.
/// </summary>
internal class ConditionalBranch : InstructionBase, IStackInstruction
{
   public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
   {
      object elseBranch = stack.Pop();
      object thenBranch = stack.Pop();
      object condition = stack.Pop();
      bool isTrue = (bool)condition;
      if (isTrue)
      {
         ((IBranchTarget)thenBranch).__n3fdba35f04dc8c462986c992(stack);
      }
      else
      {
         ((IBranchTarget)elseBranch).__n3fdba35f04dc8c462986c992(stack);
      }
   }
}
