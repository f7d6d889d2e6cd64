/// <summary>
/// Adds nothing to BaseComponent; its parameterless constructor only runs the base constructor.
/// </summary>
internal class DefaultComponent : BaseComponent
{
	public DefaultComponent() : base()
	{
	}

}
