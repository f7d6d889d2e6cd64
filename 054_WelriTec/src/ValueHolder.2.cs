/*
 * Holds one string value; both the value constructor and SetValue pass it to StringHelper.gnl
 * before storing it.
 */
using WelriTec.Collections;

internal class ValueHolder
{
	private string value;

	internal ValueHolder()
	{
	}

	internal ValueHolder(string value)
	{
		StringHelper.gnl(value, WelriTec.Collections.ColumnCollection.b("", 3));
		this.value = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Value()
	{
		return value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetValue(string value)
	{
		// If gnl throws, the field keeps its previous value.
		StringHelper.gnl(value, WelriTec.Collections.ColumnCollection.b("", 14));
		this.value = value;
	}
}
