/*
 * Loads an embedded text resource once, at type initialization, turning each line into an
 * IndexEntry and filing it in three hashtables keyed by the values of entry.ᜁ(), entry.ᜀ() and
 * entry.ᜅ(). The first table holds exactly one entry per key. The other two hold a single entry,
 * or an ArrayList once a key repeats. The static lookups read these tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LanvoDex.Actions;

internal class CharacterNameTable : IDisposable
{
	/// <summary>
	/// Keys must be unique: a duplicate makes Hashtable.Add throw, which fails the static
	/// constructor.
	/// </summary>
	private static readonly Hashtable entriesByName;

	/// <summary>
	/// Each value is one IndexEntry, or an ArrayList after a second entry shares the key, so every
	/// reader must handle both shapes.
	/// </summary>
	private static readonly Hashtable entriesByCode;

	private static readonly Hashtable entriesByKey;

	private static readonly CharacterNameTable instance;

	~CharacterNameTable()
	{
		Dispose();
	}

	/// <summary>
	/// Clears tables shared by every caller; afterwards every lookup returns its not-found result.
	/// </summary>
	public void Dispose()
	{
		entriesByName.Clear();
		entriesByCode.Clear();
		entriesByKey.Clear();
	}

	static CharacterNameTable()
	{
		entriesByName = new Hashtable();
		entriesByCode = new Hashtable();
		entriesByKey = new Hashtable();
		instance = new CharacterNameTable();
		using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(PdfNamedAction.b(@"σͶЍҼَնࠌेาྜྷᄪጹᐾ᙮᝻₽ⅿⵖ", 19)))
		using (StreamReader streamReader = new StreamReader(stream))
		{
			while (!streamReader.EndOfStream)
			{
				string text = streamReader.ReadLine();
				IndexEntry entry = new IndexEntry(text);
				entriesByName.Add(entry.ᜁ(), entry);
				if (entriesByCode.ContainsKey(entry.ᜀ()))
				{
					object obj = entriesByCode[entry.ᜀ()];
					// The first repeat promotes the stored entry into a list, keeping file order.
					if (obj is IndexEntry)
					{
						ArrayList list = new ArrayList();
						list.Add(obj);
						entriesByCode[entry.ᜀ()] = list;
					}
					((IList)entriesByCode[entry.ᜀ()]).Add(entry);
				}
				else
				{
					entriesByCode.Add(entry.ᜀ(), entry);
				}
				if (entriesByKey.ContainsKey(entry.ᜅ()))
				{
					object value = entriesByKey[entry.ᜅ()];
					if (value is IndexEntry)
					{
						ArrayList arrayList = new ArrayList();
						arrayList.Add(value);
						entriesByKey[entry.ᜅ()] = arrayList;
					}
					((IList)entriesByKey[entry.ᜅ()]).Add(entry);
				}
				else
				{
					entriesByKey.Add(entry.ᜅ(), entry);
				}
			}
		}
	}

	public static CharacterNameTable Instance()
	{
		return instance;
	}

	public static int[] GetEntryIndices(string A_0)
	{
		if (entriesByName.ContainsKey(A_0))
		{
			return ((IndexEntry)entriesByName[A_0]).ᜃ();
		}
		// A one-element fallback (holding 0) lets callers such as GetFirstIndex read index 0
		// without a check.
		return new int[1];
	}

	public static int GetFirstIndex(int A_0, CodeMap A_1)
	{
		return GetEntryIndices(A_1.ᜀ(A_0))[0];
	}

	public static int ResolveCharIndex(char A_0, CodeMap A_1)
	{
		int num = 0;
		string[] array = LookupNamesByCode(A_0);
		int num2 = 0;
		if (array.Length == 0)
		{
			return 0;
		}
		// Tries names in table order and stops at the first non-negative A_1.ᜀ result; for results
		// -1 then 5 it returns 5, and if all are negative the last one is returned.
		while (num2 < array.Length && (num = A_1.ᜀ(array[num2++])) < 0)
		{
		}
		return num;
	}

	public static string[] LookupNamesByCode(int A_0)
	{
		if (entriesByCode.ContainsKey(A_0))
		{
			object obj = entriesByCode[A_0];
			if (!(obj is IList))
			{
				return new string[1] { ((IndexEntry)obj).ᜁ() };
			}
			IList list = (IList)obj;
			string[] array = new string[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				array[i] = ((IndexEntry)list[i]).ᜁ();
			}
			return array;
		}
		return new string[0];
	}

	/// <summary>
	/// Despite its name, this reads the table keyed by entry.ᜅ().
	/// </summary>
	public static string[] LookupNamesByName(string A_0)
	{
		if (entriesByKey.ContainsKey(A_0))
		{
			object obj = entriesByKey[A_0];
			if (!(obj is IList))
			{
				return new string[1] { ((IndexEntry)obj).ᜁ() };
			}
			IList list = (IList)obj;
			string[] array = new string[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				array[i] = ((IndexEntry)list[i]).ᜁ();
			}
			return array;
		}
		return new string[0];
	}
}
