/// <summary>
/// Calls BufferUtil.Advance as many times as Limits.GetRepeatCount returns, asking for that count
/// again before each step, so zero or a negative count advances nothing.
/// </summary>
internal class RepeatLoopInstruction : DecoderBase
{
    public RepeatLoopInstruction(DocumentContext context)
        : base(context)
    {
    }

    public override void Execute()
    {
        int a = 0;
        while (true)
        {
            if (a < Limits.GetRepeatCount())
            {
                BufferUtil.Advance();
                a++;
                continue;
            }

            break;
        }
    }
}
