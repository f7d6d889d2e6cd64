/// <summary>
/// Receives a DOM operation with its type, a name, a value, and the target and related ContextNode
/// objects.
/// </summary>
internal interface IDomOperationListener
{
    void OnOperation(LanvoDex.General.Paper.Dom.OperationType operation, string name, object value, ContextNode target, ContextNode related);
}
