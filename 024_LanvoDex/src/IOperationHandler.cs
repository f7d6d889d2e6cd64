/// <summary>
/// Handles a DOM operation given its type, name, value, source node and target node.
/// </summary>
internal interface IOperationHandler
{
	void Handle(LanvoDex.General.Paper.Dom.OperationType type, string name, object value, DomNode source, DomNode target);
}
