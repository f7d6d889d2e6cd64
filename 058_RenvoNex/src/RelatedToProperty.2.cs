/*
 * Holds a RELATED-TO property as a plain string; text constructors store it through the overridden
 * setter, and the getter returns it unchanged.
 */
using RenvoNex.Outlook;

internal class RelatedToProperty : CalendarProperty2, IValueProperty
{
	private string relatedTo;

	/// <summary>
	/// Leaves the value null until the setter is called.
	/// </summary>
	public RelatedToProperty()
		: base("RELATED-TO")
	{
	}

	public RelatedToProperty(string A_0)
		: base("RELATED-TO")
	{
		__n5feceb66ffc86f38d952786c(A_0);
	}

	public RelatedToProperty(OptionList A_0, string A_1)
		: base("RELATED-TO", A_0)
	{
		__n5feceb66ffc86f38d952786c(A_1);
	}

	protected internal override void __n5feceb66ffc86f38d952786c(string A_0)
	{
		relatedTo = A_0;
	}

	protected internal override string __n5feceb66ffc86f38d952786c()
	{
		return relatedTo;
	}
}
