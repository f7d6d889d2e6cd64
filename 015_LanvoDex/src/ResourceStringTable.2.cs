/*
 * Builds a lookup table from a base64-encoded embedded resource and loads it once on first use.
 * The decoded text is read line by line after two header lines until a terminating prefix. Each
 * line is stored whole under a key cut from between two markers. Lookup returns that stored line,
 * or null for an unknown key.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class ResourceStringTable : IStringLookup
{
	private static Hashtable Table
	{
		get
		{
			// Fast path with no lock once the volatile field has been published.
			if (table != null)
			{
				return table;
			}
			lock (syncRoot)
			{
				// Checked again inside the lock so that only the first waiting thread loads the
				// table.
				if (table == null)
				{
					table = LoadTable();
				}
			}
			return table;
		}
	}

	public string Lookup(string A_0)
	{
		return (string)Table[A_0];
	}

	string IStringLookup.ᜀ(string A_0)
	{
		return this.Lookup(A_0);
	}

	private static Hashtable LoadTable()
	{
		int l = 8;
		using (Stream stream = ResourceLoader.ᜂ(PdfNamedAction.b("ꁐ", l)))
		{
			string text = string.Empty;
			using (StreamReader streamReader = new StreamReader(stream))
			{
				// The decoded bytes are read as UTF-16 little-endian text.
				text = DecodeBase64(streamReader.ReadToEnd());
			}
			using (TextReader textReader = new StringReader(text))
			{
				Hashtable hashtable = new Hashtable(190);
				SkipHeader(textReader);
				string line;
				while ((line = textReader.ReadLine()) != null)
				{
					if (line.StartsWith(PdfNamedAction.b("ꁒ", l)))
					{
						break;
					}
					string key = ExtractKey(line);
					// Add throws on a duplicate key, so every key in the resource must be unique.
					hashtable.Add(key, line);
				}
				return hashtable;
			}
		}
	}

	public static string DecodeBase64(string A_0)
	{
		byte[] array = Convert.FromBase64String(A_0);
		string @string = Encoding.Unicode.GetString(array);
		return @string;
	}

	private static string ExtractKey(string A_0)
	{
		int c = 18;
		int num = A_0.IndexOf(PdfNamedAction.b("ꁓ", c));
		int num2 = A_0.IndexOf(PdfNamedAction.b("ꁔ", c));
		// Takes the text strictly between the first occurrences of the two markers, which must
		// both be present with the first before the second.
		return A_0.Substring(num + 1, num2 - num - 1);
	}

	private static void SkipHeader(TextReader A_0)
	{
		A_0.ReadLine();
		A_0.ReadLine();
	}

	public ResourceStringTable()
	{
	}

	static ResourceStringTable()
	{
		syncRoot = new object();
	}

	private static readonly object syncRoot;

	private static volatile Hashtable table;
}
