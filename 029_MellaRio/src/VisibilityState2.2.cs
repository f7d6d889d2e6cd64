/*
 * Holds visible and locked flags, both initially true. The Copy accessors read and write the same
 * visible field as GetVisible and SetVisible.
 */
using System.Runtime.CompilerServices;

internal class VisibilityState2
{
	private bool visible = true;

	private bool locked = true;

	[SpecialName]
	public bool GetVisible()
	{
		return visible;
	}

	[SpecialName]
	public void SetVisibleCopy(bool value)
	{
		visible = value;
	}

	[SpecialName]
	public bool GetVisibleCopy()
	{
		return visible;
	}

	[SpecialName]
	public void SetVisible(bool value)
	{
		visible = value;
	}

	[SpecialName]
	public bool GetLocked()
	{
		return locked;
	}

	[SpecialName]
	public void SetLocked(bool value)
	{
		locked = value;
	}
}
