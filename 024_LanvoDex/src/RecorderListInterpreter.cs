/*
 * Stack instructions pop operands, convert or compare them and push the result; a loop statement
 * repeats its body a counted number of times.
 */
using System;
using System.Collections.Generic;

internal class ToNumberInstruction : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(EvaluateNumber(stack.Pop()));
    }
}

internal class NotEqualInstruction : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}

internal class LessOrEqualInstruction : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // The top value is the right operand, so pushing 1 then 2 gives 1 <= 2, which is true.
        double n2 = EvaluateNumber(stack.Pop());
        double n1 = EvaluateNumber(stack.Pop());
        stack.Push(n1 <= n2);
    }
}

internal class CountedLoopStatement : DecoderBase
{
    public CountedLoopStatement(DecodeContext context)
        : base(context)
    {
    }

    public override void Execute()
    {
        // GetCount is called on each pass, so a count changed by the body changes the number of
        // passes.
        for (int i = 0; i < CountSource.GetCount(); i++)
        {
            LoopBodyProcessor.Process();
        }
    }
}
