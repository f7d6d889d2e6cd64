/// <summary>
/// Flushes BufferHelper once per count that Counters.GetCount reports, with the count re-read
/// before each pass.
/// </summary>
internal class BatchRunner : FieldNodeBase
{
    public BatchRunner(DecodeContext context) : base(context)
    {
    }

    public override void Execute()
    {
        // A count of zero or less skips flushing entirely.
        for (int childCount = 0; childCount < Counters.GetCount(); childCount++)
        {
	        BufferHelper.Flush();
        }
    }
}
