namespace WelriTec
{
	/// <summary>
	/// What a document visitor tells the walk to do after visiting a node.
	/// </summary>
	public enum VisitorAction
	{
		Continue,
		SkipThisElement
	}
}
