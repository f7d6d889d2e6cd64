/*
 * Holds one XML node's name, type, value, xml:space, language and scope, plus a NodeList of named
 * entries; Initialize resets it for reuse, FindOrAddEntry appends uniquely named entries, and the
 * other methods walk the list by position.
 */
using System;
using System.Xml;

internal class XmlNodeRecord
{
	internal XmlNodeType NodeType;

	internal string Value;

	internal XmlSpace Space;

	internal string Language;

	internal bool IsDefault;

	internal string Name;

	internal SymbolTable Scope;

	internal ValidationInfo Validation;

	internal bool IsValidated;

	private NodeList entries = new NodeList(10);

	/// <summary>
	/// Validation and IsValidated keep their previous values.
	/// </summary>
	public void Initialize(string name, XmlNodeType nodeType, string value)
	{
		Value = value;
		Name = name;
		NodeType = nodeType;
		Space = XmlSpace.None;
		Language = null;
		IsDefault = true;
		entries.vqp(0);
		Scope = null;
	}

	/// <summary>
	/// Returns null if the name is already present, compared ordinally with case ignored or not per
	/// ignoreCase; otherwise fills the entry from vqr, or a new one stored at index vqo() - 1,
	/// through vqw.
	/// </summary>
	public NodeEntry FindOrAddEntry(string name, string value, char quoteChar, bool ignoreCase)
	{
		int num = entries.vqo();
		for (int i = 0; i < num; i++)
		{
			NodeEntry entry = (NodeEntry)entries.vqo(i);
			if (string.Equals(entry.vqs, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
			{
				return null;
			}
		}
		NodeEntry result = (NodeEntry)entries.vqr();
		if (result == null)
		{
			result = new NodeEntry();
			entries.vqp(entries.vqo() - 1, result);
		}
		result.vqw(name, value, quoteChar);
		return result;
	}

	/// <summary>
	/// Removes only the first case-insensitive match, though FindOrAddEntry may keep names
	/// differing only in case.
	/// </summary>
	public void RemoveEntry(string name)
	{
		int num = entries.vqo();
		for (int i = 0; i < num; i++)
		{
			NodeEntry entry = (NodeEntry)entries.vqo(i);
			if (string.Equals(entry.vqs, name, StringComparison.OrdinalIgnoreCase))
			{
				entries.vqq(i);
				break;
			}
		}
	}

	public void CopyFrom(XmlNodeRecord other)
	{
		int num = other.entries.vqo();
		for (int i = 0; i < num; i++)
		{
			NodeEntry entry = (NodeEntry)other.entries.vqo(i);
			FindOrAddEntry(entry.vqs, entry.vqw(), entry.vqu, false).vqt = entry.vqt;
		}
	}

	public int Count()
	{
		return entries.vqo();
	}

	public int IndexOfEntry(string name)
	{
		int num = entries.vqo();
		for (int i = 0; i < num; i++)
		{
			NodeEntry entry = (NodeEntry)entries.vqo(i);
			if (string.Equals(entry.vqs, name, StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Out-of-range indexes, negatives included, give null.
	/// </summary>
	public NodeEntry GetEntry(int index)
	{
		if (index >= 0 && index < entries.vqo())
		{
			return (NodeEntry)entries.vqo(index);
		}
		return null;
	}
}
