/*
 * Holds one SGML node's state (name, node type, content, whitespace mode, default namespace and
 * parent) together with a list of ElementEntry records keyed by name. FindOrAdd adds an entry only
 * when its name is not yet present, reusing an object the list supplies or creating a new one.
 * CopyFrom copies another stack's entries through FindOrAdd. RemoveByName and IndexOfName always
 * match names case-insensitively, while FindOrAdd lets the caller choose.
 */
using System;
using System.Xml;
using WelriTec.Converters.Sgml;

internal class SgmlElementStack
{
	internal XmlNodeType NodeType;

	internal string Content;

	internal XmlSpace SpaceMode;

	internal string DefaultNamespace;

	internal bool IsTopLevel;

	internal string ElementName;

	internal sprᩫ Parent;

	internal State CurrentState;

	internal bool IsClosed;

	private ElementList2 entries = new ElementList2(10);

	public void Reset(string name, XmlNodeType nodeType, string content)
	{
		Content = content;
		ElementName = name;
		NodeType = nodeType;
		SpaceMode = XmlSpace.None;
		DefaultNamespace = null;
		IsTopLevel = true;
		entries.ᜀ(0);
		Parent = null;
	}

	public ElementEntry FindOrAdd(string name, string namespaceUri, char terminator, bool ignoreCase)
	{
		int count = entries.ᜀ();
		for (int i = 0; i < count; i++)
		{
			ElementEntry existing = (ElementEntry)entries.ᜂ(i);
			if (string.Equals(existing.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
			{
				// A duplicate name yields null rather than the existing entry, so callers must
				// check the result.
				return null;
			}
		}
		ElementEntry entry = (ElementEntry)entries.ᜃ();
		if (entry == null)
		{
			entry = new ElementEntry();
			// A freshly created entry is stored at the last index, count minus one.
			entries.ᜀ(entries.ᜀ() - 1, entry);
		}
		entry.Initialize(name, namespaceUri, terminator);
		return entry;
	}

	public void RemoveByName(string name)
	{
		int count = entries.ᜀ();
		for (int i = 0; i < count; i++)
		{
			ElementEntry entry = (ElementEntry)entries.ᜂ(i);
			if (string.Equals(entry.Name, name, StringComparison.OrdinalIgnoreCase))
			{
				// Only the first case-insensitive match is removed.
				entries.ᜁ(i);
				return;
			}
		}
	}

	public void CopyFrom(SgmlElementStack source)
	{
		int count = source.entries.ᜀ();
		for (int i = 0; i < count; i++)
		{
			ElementEntry entry = (ElementEntry)source.entries.ᜂ(i);
			// FullName supplies the explicit namespace string, or the holder's value when there is
			// none, and the copy then shares the same holder.
			ElementEntry copy = FindOrAdd(entry.Name, entry.FullName, entry.Terminator, false);
			copy.Namespace = entry.Namespace;
		}
	}

	public int Count
	{
		get
		{
			return entries.ᜀ();
		}
	}

	public int IndexOfName(string name)
	{
		int count = entries.ᜀ();
		for (int i = 0; i < count; i++)
		{
			ElementEntry entry = (ElementEntry)entries.ᜂ(i);
			if (string.Equals(entry.Name, name, StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
		}
		return -1;
	}

	public ElementEntry ElementAt(int index)
	{
		// An out-of-range index returns null instead of throwing.
		if (index < 0 || index >= entries.ᜀ())
		{
			return null;
		}
		return (ElementEntry)entries.ᜂ(index);
	}

	public SgmlElementStack()
	{
	}
}
