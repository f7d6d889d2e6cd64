/*
 * Keeps a collection of archive entries and the relationships between them. Rebuild scans entries
 * with one particular extension, parses their elements through ActionSource and records each
 * relationship on the reader of the entry it belongs to, or on a shared default reader.
 * ResolvePath and ResolveOrThrow follow a relationship id from an entry to its target entry, while
 * ResolveEntry creates a new entry and registers a relationship to it. ExpandPath,
 * MakeRelativePath and GetDirectory do the slash-separated path arithmetic these rely on.
 */
using System;
using System.Text;
using System.IO;

using LanvoDex.Actions;

internal abstract class PackageBase
{
	private const string RootPath = "/";
	private const string ParentDirectory = "../";
	protected ArchiveWriter ParentContext;

	private ActionEntryCollection entries;

	public ActionEntryCollection Entries
	{
		get { return entries; }
		set { entries = value; }
	}

	/// <summary>
	/// Holds relationships for callers that pass a null source entry, and for relationship entries
	/// whose stripped name matches the decoded default name in Rebuild.
	/// </summary>
	private readonly ZipArchiveReader defaultDestination;

	public ZipArchiveReader DefaultDestination
	{
		get { return defaultDestination; }
	}

	protected PackageBase()
	{
		entries = new ActionEntryCollection();
		defaultDestination = new ZipArchiveReader(PdfNamedAction.DecodeString("", 7));
	}

	internal void Rebuild()
	{
		foreach (ActionEntry entry in entries)
		{
			if (entry.Extension == PdfNamedAction.DecodeString("šœžŸ", 19))
			{
				// Removing the two decoded substrings from the path gives the name of the entry
				// that owns these relationships.
				string name = entry.ArchivePath.Replace(PdfNamedAction.DecodeString("șžô", 19), "").Replace(PdfNamedAction.DecodeString("š›œ", 19), "");
				if (name == PdfNamedAction.DecodeString("", 19))
				{
					LoadRelationships(entry, defaultDestination);
				}
				else
				{
					// RequireEntry throws if no entry has that owner name, so an orphaned
					// relationship entry stops the rebuild.
					LoadRelationships(entry, this.RequireEntry(name).Reader);
				}
			}
		}
	}

	private static void LoadRelationships(ActionEntry entry, ZipArchiveReader reader)
	{
		ActionSource source = new ActionSource(entry.ContentStream);
		while (source.TryReadElement(PdfNamedAction.DecodeString("šœËģ", 7)))
		{
			string elementName = source.GetLocalName();
			// Elements with any other local name are skipped whole, together with their children.
			if (elementName == null || elementName != PdfNamedAction.DecodeString("", 7))
			{
				source.SkipElement();
				continue;
			}

			string id = null;
			string type = null;
			string target = null;
			bool external = false;

			while (source.MoveToNextAttribute())
			{
				string attributeName = source.GetLocalName();
				if (attributeName == null)
				{
					continue;
				}
				if (attributeName == PdfNamedAction.DecodeString("šœž", 7))
				{
					id = source.GetValue();
				}
				else if (attributeName == PdfNamedAction.DecodeString("šœÿø", 7))
				{
					type = source.GetValue();
				}
				else if (attributeName == PdfNamedAction.DecodeString("", 7))
				{
					target = source.GetValue();
				}
				else if (attributeName == PdfNamedAction.DecodeString("ȹțƞ", 7))
				{
					// Only an exact match with the decoded value sets the flag; any other value,
					// or no such attribute, leaves it false.
					external = source.GetValue() == PdfNamedAction.DecodeString("ȷșĝ", 7);
				}
			}
			// Runs for every accepted element, so attributes that were not found are passed on as
			// null.
			reader.AddRelationship(id, type, target, external);
		}
	}

	public ActionEntry FindEntry(string name)
	{
		return entries.Find(name);
	}

	public ActionEntry RequireEntry(string name)
	{
		ActionEntry value = this.FindEntry(name);
		if (value == null)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("_^]\\bzX^[Y\\]\\WbWŔȑşğŧ!.6*\"!\"#$%&#-'%!qȵțȱďħďŖŋï", 2), name));
		}
		return value;
	}

	/// <summary>
	/// Returns null when the reader has no relationship with this id. A relationship whose target
	/// does not resolve to a known entry throws from RequireEntry instead.
	/// </summary>
	public ActionEntry ResolvePath(ActionEntry source, string relationshipId)
	{
		ZipArchiveReader reader = null;
		string basePath = null;

		if (source != null)
		{
			reader = source.Reader;
			basePath = source.ArchivePath;
		}
		else
		{
			reader = defaultDestination;
			basePath = PdfNamedAction.DecodeString("š›œ", 16);
		}
		PackageRelationship relationship = reader.FindRelationship(relationshipId);
		if (relationship != null)
		{
			return this.RequireEntry(ExpandPath(basePath, relationship.Target));
		}
		return null;
	}

	public ActionEntry ResolveOrThrow(ActionEntry source, string relationshipId)
	{
		ActionEntry definition = this.ResolvePath(source, relationshipId);
		if (definition == null)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("_^]\\bzX^[Y\\]\\WbWŔȑşğŧ!.&'!!-.1", 13), relationshipId));
		}
		return definition;
	}

	public ActionEntry ResolveValue(ActionEntry source, string path, string contentType, string relationshipType)
	{
		string relationshipId;
		return ResolveEntry(source, path, contentType, relationshipType, out relationshipId);
	}

	/// <summary>
	/// The new entry is added to the collection before the relationship is registered. The
	/// relationship stores the expanded full archive path, not the relative path the caller passed.
	/// </summary>
	public ActionEntry ResolveEntry(ActionEntry source, string path, string contentType, string relationshipType, out string relationshipId)
	{
		ActionEntry result = null;
		if (source != null)
		{
			path = ExpandPath(source.ArchivePath, path);
		}
		result = new ActionEntry(path, contentType);
		this.entries.Add(result);

		ZipArchiveReader reader;
		if (source != null)
		{
			reader = source.Reader;
		}
		else
		{
			reader = this.defaultDestination;
		}
		relationshipId = reader.AddRelationship(relationshipType, result.ArchivePath, false);

		return result;
	}

	public virtual void Load(Stream stream)
	{
	}

	/// <summary>
	/// Targets without the decoded prefix are returned unchanged.
	/// </summary>
	public static string MakeRelativePath(string basePath, string target)
	{
		if (!target.StartsWith(PdfNamedAction.DecodeString("¹º»", 10)))
		{
			return target;
		}

		int lastSeparator = 0;
		int length = Math.Min(basePath.Length, target.Length);
		for (int i = 0; i < length; i++)
		{
			if (basePath[i] == '/')
			{
				lastSeparator = i;
			}
			if (basePath[i] != target[i])
			{
				break;
			}
		}

		// Example: if the paths first differ at index 2 and the last '/' before that is at index
		// 1, start is 2. Each '/' in basePath from index 2 on adds one step string, then target
		// from index 2 is appended.
		int start = lastSeparator + 1;
		StringBuilder builder = new StringBuilder();
		for (int i = start; i < basePath.Length; i++)
		{
			if (basePath[i] == '/')
			{
				builder.Append(PdfNamedAction.DecodeString("”‘’", 10));
			}
		}
		builder.Append(target, start, target.Length - start);
		return builder.ToString();
	}

	/// <summary>
	/// Each occurrence of the decoded token moves one level up. GetDirectory on the text built so
	/// far drops its last segment, so text placed before a token is discarded along with it.
	/// </summary>
	public static string ExpandPath(string basePath, string relativePath)
	{
		if (relativePath.StartsWith(PdfNamedAction.DecodeString("", 7)))
		{
			return relativePath;
		}
		if (StringHelper.AreEqual(relativePath, PdfNamedAction.DecodeString("", 7)))
		{
			return "";
		}

		string text = GetDirectory(basePath);
		int start = 0;
		while (true)
		{
			int index = relativePath.IndexOf(PdfNamedAction.DecodeString("ĥĦħ", 7), start);
			if (index < start)
			{
				break;
			}
			if (index > start)
			{
				text += relativePath.Substring(start, index - start);
			}
			// Example: two tokens at the start with base directory "a/b/" give "a/" and then "".
			text = GetDirectory(text);
			start = index + PdfNamedAction.DecodeString("ĥĦħ", 7).Length;
		}
		text += relativePath.Substring(start, relativePath.Length - start);
		return text;
	}

	/// <summary>
	/// Returns everything up to and including the last '/' that is not the final character. For
	/// example, "a/b/c.xml" gives "a/b/" and "a/b/" gives "a/". A path with no such '/' gives "".
	/// </summary>
	private static string GetDirectory(string path)
	{
		if (!StringHelper.HasText(path))
		{
			return path;
		}
		if (path == PdfNamedAction.DecodeString("ƄŊŃ", 13))
		{
			return path;
		}

		int last = path.Length - 1;
		for (int i = last; i >= 0; i--)
		{
			if (path[i] == '/' && i < last)
			{
				return path.Substring(0, i + 1);
			}
		}
		return "";
	}
}
