/// <summary>
/// Each call to Create builds a new DefaultLayoutNode rather than returning a shared instance.
/// </summary>
internal class DefaultLayoutNode : sprẔ {
	public override sprḊ Create()
	{
		return new DefaultLayoutNode();
	}
}
