/// <summary>
/// Pairs a SectionProperties handler with an on/off flag; each new holder starts enabled, and the
/// handler stays null until assigned.
/// </summary>
internal class HandlerHolder : BaseComponent
{
	private SectionProperties handler;

	internal SectionProperties Handler
	{
		get
		{
			return handler;
		}
		set
		{
			handler = value;
		}
	}

	internal bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	private bool enabled;
	public HandlerHolder()
	{
		enabled = true;
	}
}
