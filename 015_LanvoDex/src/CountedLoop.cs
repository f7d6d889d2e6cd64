/// <summary>
/// Calls Context.aktt once per pass while the counter stays below CurrentNode.mkj(), re-read each
/// pass.
/// </summary>
class CountedLoop : ReaderBase
{
    public CountedLoop(DecodeContext context)
        : base(context)
    {
    }

    public override void PerformOperation()
    {
        for (int x = 0; x < CurrentNode.mkj(); x++)
        {
            Context.aktt();
        }
    }
}
