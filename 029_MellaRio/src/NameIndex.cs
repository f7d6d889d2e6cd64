/*
 * Maps each name in a fixed array to a consecutive integer, starting at a chosen offset (zero by
 * default), and maps those integers back to names.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
internal class NameIndex
{
	private int firstIndex;
	internal string[] names;
	private Hashtable indexByName;
	public NameIndex(params string[] names) : this(0, names)
	{
	}
	public NameIndex(int firstIndex, params string[] names)
	{
		this.firstIndex = firstIndex;
		this.names = names;
		this.indexByName = new Hashtable(names.Length);
		for (int i = 0; i < names.Length; i++)
		{
			// Hashtable.Add throws on a repeated name, so names must be distinct; with offset 5,
			// names[0] gets index 5.
			this.indexByName.Add(names[i], i + firstIndex);
		}
	}
	[SpecialName]
	public int IndexOf(string name)
	{
		return (int)this.indexByName[name];
	}
	[SpecialName]
	public string NameAt(int index)
	{
		return this.names[index - this.firstIndex];
	}
	[SpecialName]
	public int FirstIndex()
	{
		return this.firstIndex;
	}
	[SpecialName]
	public int LastIndex()
	{
		return this.firstIndex + this.names.Length - 1;
	}
	public bool Contains(string name)
	{
		return this.indexByName.Contains(name);
	}
}
