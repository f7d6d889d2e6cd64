/// <summary>
/// Calls BitmapCodec.Reset once per unit of BitmapFactory.GetCount, which is re-read before each
/// pass.
/// </summary>
internal class LoopOperation : BitmapHandle
{
    public LoopOperation(CacheContext context)
        : base(context)
    {
    }

    public override void Execute()
    {
        for (int i = 0; i < BitmapFactory.GetCount(); i++)
        {
            BitmapCodec.Reset();
        }
    }
}
