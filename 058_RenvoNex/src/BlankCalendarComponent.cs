/// <summary>
/// An empty converter whose factory method returns a new instance of its own type.
/// </summary>
class BlankCalendarComponent : MessageConverter
{
	public BlankCalendarComponent()
	{
	}

	public override MessageConverter __n5feceb66ffc86f38d952786c()
	{
		return new BlankCalendarComponent();
	}
}
