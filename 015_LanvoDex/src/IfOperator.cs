/// <summary>
/// Pops a branch target and then the boolean beneath it, and pushes the target's contents back onto
/// the stack only when the boolean is true; when it is false, both are simply dropped.
/// </summary>
internal class IfOperator : ActionOperandBase, IStackConsumer
{
	public override void Execute(System.Collections.Generic.Stack<object> stack)
	{
		object target = stack.Pop();
		object arg = stack.Pop();
		bool flag = (bool)arg;
		if (flag)
		{
			((BranchTarget)target).PushAll(stack);
		}
	}
}
