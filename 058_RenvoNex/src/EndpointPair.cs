/// <summary>
/// Holds a left and a right CollectionItem together with FieldFlags, exposing them through getters
/// only, and passes its start and length to the CollectionItem base.
/// </summary>
internal class EndpointPair : CollectionItem
{
	private CollectionItem left;
	private CollectionItem right;
	private FieldFlags info;
	public EndpointPair(int start, int length, CollectionItem left, FieldFlags info, CollectionItem right)
		: base(start, length)
	{
		this.left = left;
		this.right = right;
		this.info = info;
	}

	public CollectionItem Left
	{
		get
		{
			return left;
		}
	}

	public CollectionItem Right
	{
		get
		{
			return right;
		}
	}

	public FieldFlags Info
	{
		get
		{
			return info;
		}
	}
}
