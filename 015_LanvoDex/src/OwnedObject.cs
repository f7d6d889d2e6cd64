/// <summary>
/// Abstract base holding a settable IItemCollection2 owner, which stays null until assigned.
/// </summary>
internal abstract class OwnedObject
{
	private IItemCollection2 owner;

	public IItemCollection2 Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}
}
