/*
 * Reads an embedded manifest resource once, in the static constructor, and makes one
 * ResourceRecord from each line. Records are indexed in three static hashtables: by name (ᜁ), by
 * code (ᜀ) and by label (ᜅ). A code or label entry holds a single record until a second record
 * shares its key, and then it becomes an ArrayList of those records in file order. The lookups
 * accept both forms. Because the tables are static, Dispose or the finalizer on any instance
 * empties them for every caller.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using LanvoDex.Actions;

internal class ResourceRegistry : IDisposable
{
	private static readonly Hashtable recordsByName;

	private static readonly Hashtable recordsByCode;

	private static readonly Hashtable recordsByLabel;

	private static readonly ResourceRegistry instance;

	~ResourceRegistry()
	{
		Dispose();
	}

	public void Dispose()
	{
		recordsByName.Clear();
		recordsByCode.Clear();
		recordsByLabel.Clear();
	}

	static ResourceRegistry()
	{
		recordsByName = new Hashtable();
		recordsByCode = new Hashtable();
		recordsByLabel = new Hashtable();
		instance = new ResourceRegistry();
		string name = PdfNamedAction.b("", 9);
		using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				while (!reader.EndOfStream)
				{
					string line = reader.ReadLine();
					ResourceRecord record = new ResourceRecord(line);
					// Names must be unique, because Hashtable.Add throws on a duplicate key and
					// the type initializer would then fail.
					recordsByName.Add(record.ᜁ(), record);

					if (!recordsByCode.ContainsKey(record.ᜀ()))
					{
						recordsByCode.Add(record.ᜀ(), record);
					}
					else
					{
						object existing = recordsByCode[record.ᜀ()];
						// The first duplicate turns the single record into a list that holds it.
						// Later duplicates find a list and are only appended.
						if (existing is ResourceRecord)
						{
							ArrayList list = new ArrayList();
							list.Add(existing);
							recordsByCode[record.ᜀ()] = list;
						}
						((IList)recordsByCode[record.ᜀ()]).Add(record);
					}

					if (!recordsByLabel.ContainsKey(record.ᜅ()))
					{
						recordsByLabel.Add(record.ᜅ(), record);
					}
					else
					{
						object existing = recordsByLabel[record.ᜅ()];
						if (existing is ResourceRecord)
						{
							ArrayList list = new ArrayList();
							list.Add(existing);
							recordsByLabel[record.ᜅ()] = list;
						}
						((IList)recordsByLabel[record.ᜅ()]).Add(record);
					}
				}
			}
		}
	}

	public static ResourceRegistry GetInstance()
	{
		return instance;
	}

	public static int[] GetIndicesByName(string name)
	{
		// An unknown name gives a one-element array holding 0, never an empty array, so
		// GetFirstIndex can always read [0].
		if (recordsByName.ContainsKey(name))
		{
			return ((ResourceRecord)recordsByName[name]).ᜃ();
		}
		return new int[1];
	}

	public static int GetFirstIndex(int code, sprᴅ provider)
	{
		return GetIndicesByName(provider.ᜀ(code))[0];
	}

	/// <summary>
	/// Tries each name for the character's code in file order and returns the first provider result
	/// that is 0 or more. For example, with names [a, b] giving -1 and then 5, the result is 5. If
	/// every name gives a negative result, the last one is returned. If the code has no names, the
	/// result is 0.
	/// </summary>
	public static int FindFirstMatch(char character, sprᴅ provider)
	{
		string[] names = GetNamesByCode((int)character);
		if (names.Length == 0)
		{
			return 0;
		}
		int result = 0;
		int index = 0;
		while (index < names.Length)
		{
			if ((result = provider.ᜀ(names[index++])) >= 0)
			{
				return result;
			}
		}
		return result;
	}

	public static string[] GetNamesByCode(int code)
	{
		// An unknown code gives an empty array.
		if (!recordsByCode.ContainsKey(code))
		{
			return new string[0];
		}
		object entry = recordsByCode[code];
		if (!(entry is IList))
		{
			return new string[1]
			{
				((ResourceRecord)entry).ᜁ()
			};
		}
		IList list = (IList)entry;
		string[] names = new string[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			names[i] = ((ResourceRecord)list[i]).ᜁ();
		}
		return names;
	}

	public static string[] GetNamesByLabel(string label)
	{
		// Works like GetNamesByCode, but the lookup key is the record's label.
		if (!recordsByLabel.ContainsKey(label))
		{
			return new string[0];
		}
		object entry = recordsByLabel[label];
		if (!(entry is IList))
		{
			return new string[1]
			{
				((ResourceRecord)entry).ᜁ()
			};
		}
		IList list = (IList)entry;
		string[] names = new string[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			names[i] = ((ResourceRecord)list[i]).ᜁ();
		}
		return names;
	}
}
