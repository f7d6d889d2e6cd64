/// <summary>
/// Pops the else branch, then the then branch, then a boolean condition, and runs only the chosen
/// branch as a StackRunnable on the same stack.
/// </summary>
class ConditionalJump : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		object elseProc = stack.Pop();
		object thenProc = stack.Pop();
		object condition = stack.Pop();
		bool isTrue = (bool)condition;
		if (isTrue)
		{
			((StackRunnable)thenProc).__n2c624232cdd221771294dfbb(stack);
		}
		else
		{
			((StackRunnable)elseProc).__n2c624232cdd221771294dfbb(stack);
		}
	}
}
