/// <summary>
/// Represents a filter that accepts every node.
/// </summary>
internal class AcceptAllFilter : ShapeFilterBase, ISelector<DomNode>
{
    #region Public methods

    /// <summary>
    /// Returns a value that indicates whether the specified node is accepted.
    /// </summary>
    /// <param name="node">The node to check.</param>
    /// <returns>Always true.</returns>
    public override bool Accepts(DomNode node)
    {
        return true;
    }

    #endregion
}
