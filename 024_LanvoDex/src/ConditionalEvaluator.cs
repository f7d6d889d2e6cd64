/*
 * Pops the else branch, then the then branch, then a bool condition, and runs only the chosen
 * branch's Process on the same stack.
 */
using System.Collections.Generic;

/// <inheritdoc />
internal class ConditionalEvaluator : Operation2, IStackOperator
{
	public override void Execute(Stack<object> stack)
	{
		var param1 = stack.Pop();
		var param2 = stack.Pop();
		var param3 = stack.Pop();
		var isExecCondition = (bool)param3;
		if (isExecCondition)
		{
			((EvaluationNode)param2).Process(stack);
		}
		else
		{
			((EvaluationNode)param1).Process(stack);
		}
	}
}
