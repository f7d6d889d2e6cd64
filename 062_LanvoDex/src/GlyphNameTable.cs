/*
 * Loads a glyph list from an embedded resource once, in the static constructor, and indexes every
 * line three ways: by glyph name, by first code point and by the full hex-code string. The lookup
 * methods use these static tables to translate between names, code points and an EncodingMap. A
 * code or hex key shared by several entries holds an ArrayList instead of a single entry, so
 * readers must check for IList.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using LanvoDex.Actions;

internal class GlyphNameTable : IDisposable
{
	private static readonly Hashtable glyphsByName;

	private static readonly Hashtable glyphsByCode;

	private static readonly Hashtable glyphsByHex;

	private static readonly GlyphNameTable instance;

	~GlyphNameTable()
	{
		Dispose();
	}

	/// <summary>
	/// The tables are static, so disposing or finalizing any instance empties them for every
	/// caller.
	/// </summary>
	public void Dispose()
	{
		glyphsByName.Clear();
		glyphsByCode.Clear();
		glyphsByHex.Clear();
	}

	static GlyphNameTable()
	{
		glyphsByName = new Hashtable();
		glyphsByCode = new Hashtable();
		glyphsByHex = new Hashtable();
		instance = new GlyphNameTable();
		string resourceName = PdfNamedAction.DecryptString("", 7);
		using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				while (!reader.EndOfStream)
				{
					string line = reader.ReadLine();
					GlyphListEntry entry = new GlyphListEntry(line);
					// Add throws on a repeated glyph name, which makes type initialization fail.
					glyphsByName.Add(entry.GlyphName(), entry);
					if (!glyphsByCode.ContainsKey(entry.FirstCode()))
					{
						glyphsByCode.Add(entry.FirstCode(), entry);
					}
					else
					{
						// On the first collision, the single stored entry is replaced by a list
						// holding it, and the new entry is then appended.
						object existing = glyphsByCode[entry.FirstCode()];
						if (existing is GlyphListEntry)
						{
							ArrayList list = new ArrayList();
							list.Add(existing);
							glyphsByCode[entry.FirstCode()] = list;
						}
						((IList)glyphsByCode[entry.FirstCode()]).Add(entry);
					}
					if (!glyphsByHex.ContainsKey(entry.HexCodes()))
					{
						glyphsByHex.Add(entry.HexCodes(), entry);
					}
					else
					{
						object existing = glyphsByHex[entry.HexCodes()];
						if (existing is GlyphListEntry)
						{
							ArrayList list = new ArrayList();
							list.Add(existing);
							glyphsByHex[entry.HexCodes()] = list;
						}
						((IList)glyphsByHex[entry.HexCodes()]).Add(entry);
					}
				}
			}
		}
	}

	public static GlyphNameTable Instance()
	{
		return instance;
	}

	public static int[] GetCodePointsByName(string name)
	{
		if (!glyphsByName.ContainsKey(name))
		{
			// An unknown name yields a one-element array holding 0, so callers reading [0] get 0
			// instead of an exception.
			return new int[1];
		}
		return ((GlyphListEntry)glyphsByName[name]).CodePoints();
	}

	public static int LookupCode(int code, EncodingMap encoding)
	{
		return GetCodePointsByName(encoding.GetName(code))[0];
	}

	public static int LookupChar(char value, EncodingMap encoding)
	{
		string[] names = GlyphNameTable.GetNamesByCode(value);
		if (names.Length == 0)
		{
			return 0;
		}
		// Returns the first non-negative code that the encoding gives for any of the character's
		// names. If every name fails, the last negative result is returned.
		int result = 0;
		int index = 0;
		while (index < names.Length)
		{
			if ((result = encoding.GetCode(names[index++])) >= 0)
			{
				break;
			}
		}
		return result;
	}

	public static string[] GetNamesByCode(int code)
	{
		if (!glyphsByCode.ContainsKey(code))
		{
			return new string[0];
		}
		object obj = glyphsByCode[code];
		if (!(obj is IList))
		{
			return new string[1]
			{
				((GlyphListEntry)obj).GlyphName()
			};
		}
		IList list = (IList)obj;
		string[] array = new string[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			array[i] = ((GlyphListEntry)list[i]).GlyphName();
		}
		return array;
	}

	public static string[] GetNamesByName(string hexCodes)
	{
		if (!glyphsByHex.ContainsKey(hexCodes))
		{
			return new string[0];
		}
		object obj = glyphsByHex[hexCodes];
		if (!(obj is IList))
		{
			return new string[1]
			{
				((GlyphListEntry)obj).GlyphName()
			};
		}
		IList list = (IList)obj;
		string[] array = new string[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			array[i] = ((GlyphListEntry)list[i]).GlyphName();
		}
		return array;
	}
}
