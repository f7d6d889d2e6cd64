/// <summary>
/// Pops three values: the top is the branch run when the condition is false, the next is the branch
/// run when true, and the third must be a bool condition; the chosen branch, cast to StackNode,
/// then runs on the same stack.
/// </summary>
internal class ConditionalStackOperation : FunctionBase, IFunctionOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        object falseProc = stack.Pop();
        object trueProc = stack.Pop();
        object conditionValue = stack.Pop();
        bool condition = (bool)conditionValue;
        if (!condition)
        {
            ((StackNode)falseProc).__n4fc82b26aecb47d2868c4efb(stack);
        }
        else
        {
            ((StackNode)trueProc).__n4fc82b26aecb47d2868c4efb(stack);
        }
    }

    public ConditionalStackOperation()
    {
    }
}
