/// <summary>
/// Stack instructions that pop operands from a shared object stack: one converts the top value to a
/// double, one compares two values as doubles and pushes a bool, and one invokes one of two
/// callables chosen by a bool.
/// </summary>
internal class ConvertToRealInstruction : StackInstruction, IStackEvaluator
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(ToDouble(stack.Pop()));
    }
}
internal class ConditionalCallInstruction : StackInstruction, IStackEvaluator
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        object value2 = stack.Pop();
        object value1 = stack.Pop();
        // The stack must hold the condition at the bottom, then the true branch, with the false
        // branch on top.
        object condition = stack.Pop();

        bool conditionIsTrue = (bool)condition;
        if (conditionIsTrue)
        {
            // if(true), execute first expression
            ((IStackCallable)value1).Invoke(stack);
        }
        else
        {
            // else, execute second expression
            ((IStackCallable)value2).Invoke(stack);
        }
    }
}
internal class LessOrEqualInstruction : StackInstruction, IStackEvaluator
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        // The later-pushed value is popped first, so it becomes the right-hand side of the
        // comparison.
        double value2 = ToDouble(stack.Pop());
        double value1 = ToDouble(stack.Pop());
        stack.Push(value1 <= value2);
    }
}
