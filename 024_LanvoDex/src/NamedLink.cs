/*
 * Pairs a name string with an spr3042 target through get/set methods; both stay null until set.
 */
using System.Runtime.CompilerServices;

internal class NamedLink
{
	private string name;

	private spr3042 target;

	[SpecialName]
	public string GetName()
	{
		return this.name;
	}
	[SpecialName]
	public void SetName(string value)
	{
		this.name = value;
	}
	[SpecialName]
	public spr3042 GetTarget()
	{
		return this.target;
	}
	[SpecialName]
	public void SetTarget(spr3042 value)
	{
		this.target = value;
	}
}
