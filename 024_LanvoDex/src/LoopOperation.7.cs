/// <summary>
/// Calls NativeMethods.alex repeatedly, checking Limits.mot again as the bound before each
/// iteration.
/// </summary>
internal class LoopOperation : DecoderBase
{
    public LoopOperation(DecodeContext A_0)
        : base(A_0)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int i = 0; i < Limits.mot(); i++)
        {
            NativeMethods.alex();
        }
    }
}
