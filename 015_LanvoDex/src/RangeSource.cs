/// <summary>
/// A node in a singly linked list that pairs an ActionItem key with an sprἪ target. next stays null
/// until SetNext links another node.
/// </summary>
internal class RangeSource
{
	private ActionItem key;

	private sprἪ target;

	private RangeSource next;

	public ActionItem GetKey()
	{
		return key;
	}

	public sprἪ GetTarget()
	{
		return target;
	}

	internal RangeSource GetNext()
	{
		return next;
	}

	public RangeSource(ActionItem key, sprἪ target)
	{
		this.key = key;
		this.target = target;
	}

	internal void SetNext(RangeSource value)
	{
		next = value;
	}
}
