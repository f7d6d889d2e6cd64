/// <summary>
/// Stack operators each pop their operands from a shared evaluation stack and push any result back.
/// Operands come off in reverse push order, so the condition pushed before both branch instructions
/// is popped last, and LessOrEqualOperation tests the lower value against the top one.
/// RepeatedPageLoop instead calls Context.Render once for each count of the current frame.
/// </summary>
internal class ToNumberOperation : StackOperationBase , IUndoStack {

    public override void Evaluate(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(getNumeric(stack.Pop()));
    }
}
internal class ConditionalBranch : StackOperationBase , IUndoStack {

    public override void Evaluate(System.Collections.Generic.Stack<object> stack)
    {
        object right = stack.Pop();
        object left = stack.Pop();
        bool bvalue = (bool)stack.Pop();

        if (bvalue)
        {
            ((Instruction)left).Restore(stack);
        }
        else
        {
            ((Instruction)right).Restore(stack);
        }
    }  
}
internal class NotEqualOperation : StackOperationBase , IUndoStack {

    public override void Evaluate(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}
internal class LessOrEqualOperation : StackOperationBase , IUndoStack {

    public override void Evaluate(System.Collections.Generic.Stack<object> stack)
    {
        double d2 = getNumeric(stack.Pop());
        double d1 = getNumeric(stack.Pop());
        stack.Push(d1 <= d2);
    }
}
internal class RepeatedPageLoop : DecoderBase2 {

    public RepeatedPageLoop(DecoderContext context): base(context) { }

    public override void Execute() {
        // GetCount is read again on each pass, so a change to the count while rendering changes
        // how many renders run.
        for (int i = 0; i < CurrentFrame.GetCount(); i++) { Context.Render(); }
    }
}
