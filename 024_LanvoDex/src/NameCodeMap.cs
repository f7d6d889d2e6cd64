/*
 * Builds a two-way lookup between integer codes and names once, from an embedded text resource,
 * and answers lookups in either direction.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using LanvoDex.Actions;

internal class NameCodeMap : ActionContainerBase
{
	private static readonly Hashtable namesByCode;

	private static readonly Hashtable codesByName;

	static NameCodeMap()
	{
		namesByCode = new Hashtable();
		codesByName = new Hashtable();
		string manifestResourceName = PdfNamedAction.b("bf*&ibnk*qflw\\**`l~~fb|obfpd`bf)edk", 14);
		using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestResourceName);
		StreamReader streamReader = new StreamReader(stream);
		// The first line is read and discarded before any entries are parsed.
		if (!streamReader.EndOfStream)
		{
			streamReader.ReadLine();
		}
		while (!streamReader.EndOfStream)
		{
			string text = streamReader.ReadLine();
			MapEntry entry = new MapEntry(text);
			int num = entry.anfh();
			int key = ActionContainerBase.swe(num.ToString());
			string text2 = entry.anfg();
			// Hashtable.Add throws on a repeated code or name, and that makes the type initializer
			// fail.
			namesByCode.Add(key, text2);
			codesByName.Add(text2, key);
		}
	}

	public override string __n5feceb66ffc86f38d952786c(int code)
	{
		if (!namesByCode.ContainsKey(code))
		{
			// An unknown code yields an empty string rather than null.
			return string.Empty;
		}
		return (string)namesByCode[code];
	}

	public override int __n5feceb66ffc86f38d952786c(string name)
	{
		if (codesByName.ContainsKey(name))
		{
			return (int)codesByName[name];
		}
		// An unknown name yields 0.
		return 0;
	}
}
