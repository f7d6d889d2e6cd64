/// <summary>
/// Subclass of MessageConverter whose CreateNew factory returns a new BlankCalendarComponent.
/// </summary>
class BlankCalendarComponent : MessageConverter
{
	public BlankCalendarComponent()
	{
	}

	public override MessageConverter CreateNew()
	{
		return new BlankCalendarComponent();
	}
}
