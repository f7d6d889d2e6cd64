/*
 * Loads a two-way map between integer codes and names from an embedded resource once, in the
 * static constructor, and answers lookups in either direction. Each line after the first is parsed
 * into a CodeEntry, and its code, turned to text, is passed through CodeMapBase.rpk to form the
 * key. Unknown codes give an empty string and unknown names give 0.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using LanvoDex.Actions;

internal class ResourceCodeTable : CodeMapBase
{
	static ResourceCodeTable()
	{
		ResourceCodeTable.namesByCode = new Hashtable();
		ResourceCodeTable.codesByName = new Hashtable();
		using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(PdfNamedAction.b("", 2)))
		{
			using (StreamReader streamReader = new StreamReader(manifestResourceStream))
			{
				// The first line is read and discarded without being parsed.
				streamReader.ReadLine();
				while (!streamReader.EndOfStream)
				{
					string line = streamReader.ReadLine();
					CodeEntry entry = new CodeEntry(line);
					int code = entry.ajik();
					int key = CodeMapBase.rpk(code.ToString());
					string name = entry.ajij();
					// Hashtable.Add throws on a key it already holds, so a repeated key or name in
					// the resource makes the type fail to initialize.
					ResourceCodeTable.namesByCode.Add(key, name);
					ResourceCodeTable.codesByName.Add(name, key);
				}
			}
		}
	}
	public override string __n5feceb66ffc86f38d952786c(int code)
	{
		if (ResourceCodeTable.namesByCode.ContainsKey(code))
		{
			return (string)ResourceCodeTable.namesByCode[code];
		}
		return string.Empty;
	}
	public override int __n5feceb66ffc86f38d952786c(string name)
	{
		if (ResourceCodeTable.codesByName.ContainsKey(name))
		{
			return (int)ResourceCodeTable.codesByName[name];
		}
		return 0;
	}
	private static readonly Hashtable namesByCode;
	private static readonly Hashtable codesByName;
}
