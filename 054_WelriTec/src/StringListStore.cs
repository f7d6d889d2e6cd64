/*
 * Keeps a name, an alias and two string lists used as lookup tables, where each lookup returns a
 * string's index and appends the string when it is absent. The reader constructor and the write
 * method handle the four fields in one fixed order, so the two must change together.
 */
using System.Collections.Specialized;
using System.IO;
using System.Runtime.CompilerServices;

internal class StringListStore
{
	private readonly string name;

	private readonly string alias;

	private readonly StringCollection names = new StringCollection();

	private readonly StringCollection paths = new StringCollection();

	internal StringListStore(string name)
	{
		this.name = name;
	}

	internal StringListStore(BinaryReader reader)
	{
		name = FixedTextCodec.ᜀ(reader, true, false);
		alias = FixedTextCodec.ᜀ(reader, true, false);
		sprΰ.ᜀ(reader, Names());
		sprΰ.ᜀ(reader, Paths());
	}

	internal void ᜀ(BinaryWriter writer)
	{
		// Goes through Name() and Alias(), so a value that DataUtilities.HasText rejects is
		// written as an empty string with length 0.
		FixedTextCodec.ᜀ(Name(), Name().Length, writer, true, false);
		FixedTextCodec.ᜀ(Alias(), Alias().Length, writer, true, false);
		sprΰ.ᜀ(writer, Names(), true);
		sprΰ.ᜀ(writer, Paths(), true);
	}

	/// <summary>
	/// Returns the index of the first exact match, or appends the value and returns its new index
	/// at the end of the list.
	/// </summary>
	internal int IndexOfName(string value)
	{
		int index = Names().IndexOf(value);
		if (index < 0)
		{
			index = Names().Add(value);
		}
		return index;
	}

	internal int IndexOfPath(string value)
	{
		int index = Paths().IndexOf(value);
		if (index < 0)
		{
			index = Paths().Add(value);
		}
		return index;
	}

	[SpecialName]
	internal string Name()
	{
		if (DataUtilities.HasText(name))
		{
			return name;
		}
		return "";
	}

	[SpecialName]
	internal string Alias()
	{
		if (DataUtilities.HasText(alias))
		{
			return alias;
		}
		return "";
	}

	[SpecialName]
	internal StringCollection Names()
	{
		return names;
	}

	[SpecialName]
	internal StringCollection Paths()
	{
		return paths;
	}
}
