/// <summary>
/// Calls Executor.aoax once per iteration, with Limits.mxa re-evaluated before each pass.
/// </summary>
class ForLoopStatement : DecoderBase
{
    public ForLoopStatement(Context context)
        : base(context)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int index = 0; index < Limits.mxa(); index++)
        {
            Executor.aoax();
        }
    }
}
