/// <summary>
/// Receives a named operation with its value and its old and new nodes.
/// </summary>
internal interface IOperationListener
{
    void OnOperation(LanvoDex.General.Paper.Dom.OperationType operation, string name, object value, TreeNode oldNode, TreeNode newNode);
}
