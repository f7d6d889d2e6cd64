/*
 * Keeps an ordered list of names in which each name's position is its index. One constructor fills
 * the list from a reader, the other starts it with one entry, and Write hands the list to the
 * writer.
 */
using System.Collections.Specialized;
using System.IO;
using WelriTec;

internal class NameTable
{
	private const string UnknownName = "Unknown";

	private readonly StringCollection names;

	internal NameTable(sprᷣ source, BinaryReader reader)
	{
		names = new StringCollection();
		sprῡ.ᜀ(reader, source.ᝃ.fry, names);
	}

	internal NameTable()
	{
		int key = 3;
                names = new StringCollection();
		names.Add(BookmarkStart.b("", key));
	}

	internal int Write(BinaryWriter writer)
	{
		return sprῡ.ᜀ(writer, names);
	}

	/// <summary>
	/// Name with this index.
	/// </summary>
	internal string GetName(int index)
	{
		// An index outside 0 to Count - 1 returns a fallback string instead of throwing.
		if (index < 0)
		{
                        return BookmarkStart.b("", 8);
                }
                if (index >= names.Count)
                {
                        return BookmarkStart.b("", 8);
                }
                return names[index];
        }

    internal int GetOrAddIndex(string name)
	{
                // IndexOf finds the first equal entry, comparing case-sensitively, so a name
                // already present keeps its index.
                int num = names.IndexOf(name);
                if (num < 0)
                {
			num = Add(name);
		}
		return num;
	}

	internal int Add(string name)
	{
		names.Add(name);
		return names.Count - 1;
	}
}
