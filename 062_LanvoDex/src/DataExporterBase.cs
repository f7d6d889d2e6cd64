/*
 * Keeps a flat collection of embedded entries together with a root relation store, and finds,
 * resolves and adds entries by relation label. ExpandEntries must run after Entries is filled: it
 * parses relation elements from qualifying entries' XML into the root store or into the Store of
 * another entry. Resolve looks a label up in a source entry's store, or in the root store when the
 * source is null, and joins the relation's Suffix to the source path through CombinePaths.
 * AddEntry joins paths the same way and then registers a name for the new entry in that same
 * store.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal abstract class DataExporterBase
{
	private const string PathSeparator = "/";

	private const string ParentDirectory = "../";

	protected ZipWriter BaseContainer;

	private EntryCollection entries;

	private readonly RelationCollection relations;

	public EntryCollection Entries
	{
		get
		{
			return entries;
		}
		set
		{
			entries = value;
		}
	}

	public RelationCollection Root
	{
		get
		{
			return relations;
		}
	}

	/// <summary>
	/// Only entries whose Extension matches the decrypted string are parsed. The path left after
	/// the Replace calls picks the target store, and GetEntry throws if no entry has that path.
	/// </summary>
	internal void ExpandEntries()
	{
		foreach (EmbeddedFile2 item in entries)
		{
			if (item.Extension == PdfNamedAction.DecryptString("짉톋", 10))
			{
				string p = item.FilePath.Replace(PdfNamedAction.DecryptString("짉톋", 10), "").Replace(PdfNamedAction.DecryptString("짉톋", 10), "");
				if (p == PdfNamedAction.DecryptString("짉톋", 10))
				{
					ReadRelations(item, relations);
				}
				else
				{
					ReadRelations(item, GetEntry(p).Store);
				}
			}
		}
	}

	/// <summary>
	/// Each matching element becomes one store.Add call. Attributes that are absent stay null or
	/// false, so Add can receive null values. Elements with any other local name are skipped whole.
	/// </summary>
	private static void ReadRelations(EmbeddedFile2 entry, RelationCollection store)
	{
		XmlEntryReader reader = new XmlEntryReader(entry.Content);
		while (reader.ReadToElement(PdfNamedAction.DecryptString("짉톋", 10)))
		{
			string elementName = reader.GetLocalName();
			if (elementName == null || elementName != PdfNamedAction.DecryptString("짉톋", 10))
			{
				reader.Skip();
				continue;
			}
			string name = null;
			string result = null;
			string defaultValue = null;
			bool readOnly = false;
			while (reader.MoveToNextAttribute())
			{
				string attributeName = reader.GetLocalName();
				if (attributeName == null)
				{
					continue;
				}
				if (attributeName == PdfNamedAction.DecryptString("짉톋", 10))
				{
					name = reader.GetValue();
				}
				else if (attributeName == PdfNamedAction.DecryptString("짉톋", 10))
				{
					result = reader.GetValue();
				}
				else if (attributeName == PdfNamedAction.DecryptString("짉톋", 10))
				{
					defaultValue = reader.GetValue();
				}
				else if (attributeName == PdfNamedAction.DecryptString("짉톋", 10))
				{
					readOnly = reader.GetValue() == PdfNamedAction.DecryptString("짉톋", 10);
				}
			}
			store.Add(name, result, defaultValue, readOnly);
		}
	}

	public EmbeddedFile2 FindEntry(string path)
	{
		return entries.Find(path);
	}

	public EmbeddedFile2 GetEntry(string path)
	{
		EmbeddedFile2 entry = FindEntry(path);
		if (entry == null)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.DecryptString("짉톋", 4), path));
		}
		return entry;
	}

	/// <summary>
	/// Returns null when the label is unknown, but throws through GetEntry when a relation exists
	/// and its combined path has no entry.
	/// </summary>
	public EmbeddedFile2 Resolve(EmbeddedFile2 source, string label)
	{
		RelationCollection store;
		string basePath;
		if (source != null)
		{
			store = source.Store;
			basePath = source.FilePath;
		}
		else
		{
			store = relations;
			basePath = PdfNamedAction.DecryptString("짉톋", 6);
		}
		Relation relation = store.FindByLabel(label);
		if (relation == null)
		{
			return null;
		}
		return GetEntry(CombinePaths(basePath, relation.Suffix));
	}

	public EmbeddedFile2 ResolveRequired(EmbeddedFile2 source, string label)
	{
		EmbeddedFile2 entry = Resolve(source, label);
		if (entry == null)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.DecryptString("짉톋", 11), label));
		}
		return entry;
	}

	public EmbeddedFile2 AddEntry(EmbeddedFile2 source, string path, string title, string label)
	{
		string name;
		return AddEntry(source, path, title, label, out name);
	}

	/// <summary>
	/// For a null source the path is used as given and the name is registered in the root store;
	/// otherwise the path is resolved against the source's own path.
	/// </summary>
	public EmbeddedFile2 AddEntry(EmbeddedFile2 source, string path, string title, string label, out string name)
	{
		RelationCollection store;
		if (source != null)
		{
			path = CombinePaths(source.FilePath, path);
			store = source.Store;
		}
		else
		{
			store = relations;
		}
		EmbeddedFile2 entry = new EmbeddedFile2(path, title);
		entries.Add(entry);
		name = store.GetOrAddName(label, entry.FilePath, false);
		return entry;
	}

	public virtual void Load(Stream stream)
	{
	}

	/// <summary>
	/// Paths that fail the prefix check come back unchanged. Otherwise num is the last '/' seen in
	/// basePath before the first mismatch. The prefix string is appended once for each later '/' in
	/// basePath, then the rest of path. Example, once the check passes: basePath "a/b/c" and path
	/// "a/d" give num 1 and one later '/', so the result is the prefix followed by "d".
	/// </summary>
	public static string GetRelativePath(string basePath, string path)
	{
		if (!path.StartsWith(PdfNamedAction.DecryptString("짉톋", 12)))
		{
			return path;
		}
		int num = 0;
		int num2 = Math.Min(basePath.Length, path.Length);
		for (int num3 = 0; num3 < num2; num3++)
		{
			if (basePath[num3] == '/')
			{
				num = num3;
			}
			if (basePath[num3] != path[num3])
			{
				break;
			}
		}
		int num5 = num + 1;
		StringBuilder stringBuilder = new StringBuilder();
		for (int num6 = num5; num6 < basePath.Length; num6++)
		{
			if (basePath[num6] != '/')
			{
				continue;
			}
			stringBuilder.Append(PdfNamedAction.DecryptString("짉톋", 12));
		}
		stringBuilder.Append(path, num5, path.Length - num5);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Starts from basePath's directory. Each occurrence of the marker appends the text before it
	/// and then climbs one directory level. The check num &lt; start catches IndexOf returning -1.
	/// </summary>
	public static string CombinePaths(string basePath, string path)
	{
		if (path.StartsWith(PdfNamedAction.DecryptString("짉톋", 6)))
		{
			return path;
		}
		if (Utilities.IsSameText(path, PdfNamedAction.DecryptString("짉톋", 6)))
		{
			return "";
		}
		string text = GetDirectory(basePath);
		int start = 0;
		while (true)
		{
			int num = path.IndexOf(PdfNamedAction.DecryptString("짉톋", 6), start);
			if (num < start)
			{
				text += path.Substring(start, path.Length - start);
				return text;
			}
			if (num > start)
			{
				text += path.Substring(start, num - start);
			}
			text = GetDirectory(text);
			start = num + PdfNamedAction.DecryptString("짉톋", 6).Length;
		}
	}

	/// <summary>
	/// Returns everything up to the last '/' that is not the final character, so both "a/b/" and
	/// "a/b.xml" give "a/", and a path with no such slash gives "".
	/// </summary>
	private static string GetDirectory(string path)
	{
		if (!Utilities.IsNotNullOrEmpty(path))
		{
			return path;
		}
		if (path == PdfNamedAction.DecryptString("짉톋", 14))
		{
			return path;
		}
		int num = path.Length - 1;
		int num2 = num;
		while (num2 >= 0)
		{
			if (path[num2] == '/' && num2 < num)
			{
				return path.Substring(0, num2 + 1);
			}
			num2--;
		}
		return "";
	}

	protected DataExporterBase()
	{
		entries = new EntryCollection();
		relations = new RelationCollection(PdfNamedAction.DecryptString("짉톋", 0));
	}
}
