/// <summary>
/// Calls LoopSteps.UnParseValue once per count from ConfigProvider.GetParameterCount(), which is
/// re-read before each pass.
/// </summary>
internal class CountedLoopInstruction : ImageFrame
{
    public CountedLoopInstruction(DecodeContext context)
        : base(context)
    {
    }

    public override void ParseInstruction()
    {
        for (int index = 0; index < ConfigProvider.GetParameterCount(); ++index)
            LoopSteps.UnParseValue();
    }
}
