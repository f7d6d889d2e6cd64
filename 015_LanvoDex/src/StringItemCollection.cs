/*
 * String collection built on CollectionBase. Add stores a value and GetItem casts the entry back
 * to string.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class StringItemCollection : CollectionBase
{
	public void Add(string value)
	{
		List.Add(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetItem(int index)
	{
		return (string)List[index];
	}
}
