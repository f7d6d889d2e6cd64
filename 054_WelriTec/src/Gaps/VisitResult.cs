/// <summary>
/// What a document visitor tells the walk to do after visiting a node.
/// </summary>
internal enum VisitResult
{
	Continue,
	SkipThisNode
}
