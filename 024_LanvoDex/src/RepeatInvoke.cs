/// <summary>
/// Invokes the dispatcher repeatedly, up to the configured count.
/// </summary>
internal class RepeatInvoke : LoopOperationBase
{
    #region Constructors

    public RepeatInvoke(ContentSource source)
        : base(source)
    {

    }

    #endregion

    #region LoopOperationBase Members

    public override void Execute()
    {
        for (int i = 0; i < Limits.GetMaxCount(); i++)
        {
            Dispatcher.Invoke();
        }
    }

    #endregion
}
