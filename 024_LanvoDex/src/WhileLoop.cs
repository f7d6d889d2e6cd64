/// <summary>
/// Calls CipherUtil.alae repeatedly, re-reading ConfigSource.mob as the bound before every
/// iteration.
/// </summary>
internal class WhileLoop : Block
{
    public WhileLoop(ExecutionContext context) : base(context)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int i = 0; i < ConfigSource.mob(); i++)
        {
            CipherUtil.alae();
        }
    }
}
