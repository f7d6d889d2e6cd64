/*
 * Empty base class with only a parameterless constructor; element types derive from it.
 */
#region Using directives


#endregion

internal class ElementBase
{
	public ElementBase()
	{
	}
}
