/*
 * A KindedItem with a PolicyKind criterion and an enabled flag. Every constructor ends up passing
 * the default BinaryState to the base. Enabled is true unless the two-argument constructor is
 * given false.
 */
using System.Runtime.CompilerServices;

internal sealed class ContactFilter : KindedItem
{
	private PolicyKind criteria;

	private bool enabled = true;

	[SpecialName]
	public PolicyKind Criteria() => criteria;

	[SpecialName]
	public void Criteria(PolicyKind value)
	{
		criteria = value;
	}

	[SpecialName]
	public bool Enabled() => enabled;

	[SpecialName]
	public void Enabled(bool value)
	{
		enabled = value;
	}

	public ContactFilter()
		: base(default(BinaryState))
	{
	}

	public ContactFilter(PolicyKind criteria, bool enabled)
		: this()
	{
		Criteria(criteria);
		Enabled(enabled);
	}

	public ContactFilter(PolicyKind criteria)
		: this(criteria, enabled: true)
	{
	}

	[SpecialName]
	public static ContactFilter Default() => new ContactFilter(default(PolicyKind), enabled: true);
}
