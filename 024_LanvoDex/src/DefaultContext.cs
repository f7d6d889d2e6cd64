/// <summary>
/// Holds no state and does nothing beyond being constructed.
/// </summary>
internal class DefaultContext
{
    public DefaultContext()
    {

    }
}
