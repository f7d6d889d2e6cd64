/// <summary>
/// Calls kaq.akut repeatedly; kam.mkd() is read again before each pass to bound the count.
/// </summary>
internal class RepeatActionOperation : ActionBase
{
    // Methods.
    public RepeatActionOperation(ActionContext context) : base(context)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int i = 0; i < kam.mkd(); i++)
        {
            kaq.akut();
        }
    }
}
