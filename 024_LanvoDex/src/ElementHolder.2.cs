/// <summary>
/// Holds one ActionNode for its container, which can be read or replaced through Element.
/// </summary>
internal class ElementHolder : ControllerBase
{
	private ActionNode _element;

	#region Initializer

	public ElementHolder(Container container)
		: base(container)
	{
	}

	#endregion

	#region Public properties

	public ActionNode Element
	{
		get
		{
			return _element;
		}
		set
		{
			_element = value;
		}
	}

	#endregion
}
