/// <summary>
/// Adds nothing to ComponentBase2 and only passes the given Host to its constructor.
/// </summary>
internal class NodeAdapter : ComponentBase2
{
    #region Construction
    public NodeAdapter(Host host): base(host)
    {
    }
    #endregion
}
