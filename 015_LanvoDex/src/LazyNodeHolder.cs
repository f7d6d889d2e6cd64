/// <summary>
/// Holds raw bytes and builds a content node through CreateNode on the first GetNode call, then
/// returns that cached node.
/// </summary>
internal abstract class LazyNodeHolder
{
	private readonly byte[] data;

	private ContentNode node;

	public byte[] GetData()
	{
		return data;
	}

	public ContentNode GetNode()
	{
		if (node == null)
		{
			node = CreateNode();
		}
		return node;
	}

	protected LazyNodeHolder(byte[] A_0)
	{
		data = A_0;
	}

	protected abstract ContentNode CreateNode();
}
