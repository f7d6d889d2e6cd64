/*
 * Reads package XML with an XmlTextReader and turns what it finds into workbook state.
 * ParseDocument scans the children of one root element and maps a matching entry's content type to
 * a Session value, falling back to Session.Xlsx. ReadEntries walks another root's children: one
 * element kind goes to ProcessRelationship, another becomes an external link through AddLink.
 * ProcessRelationship can add links to the shared list and set the description, the format, the
 * active path and flags on recordIndex.Context. Both readers call ReadRootElement first, which
 * sets up the reader and checks the root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetXmlParser2
{
	private RecordIndex recordIndex;
	/// <summary>
	/// AddLink appends to the Folders list taken from recordIndex.Context.adae at construction.
	/// </summary>
	private ArrayList links;

	internal SheetXmlParser2(RecordIndex index)
	{
		recordIndex = index;
		links = recordIndex.Context.adae.Folders;
	}

	/// <summary>
	/// The first child whose part name and content type both match decides the result; an empty
	/// root or no match gives Session.Xlsx.
	/// </summary>
	internal static Session ParseDocument(RecordTable6 table)
	{
		int key = 6;
		string path = RecordTableEnumerator.b("", key);
		XmlTextReader reader = PackageLoader.OpenXmlReader(table, path);
		ReadRootElement(reader);
		// An empty root has no children, so reading on would leave the root; the default is
		// returned at once.
		if (reader.IsEmptyElement)
			return Session.Xlsx;
		reader.Read();
		// Each Skip moves to the next sibling, so the loop ends at the root's end tag.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string partName = reader.GetAttribute(RecordTableEnumerator.b("", key));
				string contentType = reader.GetAttribute(RecordTableEnumerator.b("", key));
				// The part name is lower-cased for a case-insensitive match, and a missing content
				// type is excluded before the comparisons.
				if (partName.ToLower().Equals(RecordTableEnumerator.b("", key)) && contentType != null)
				{
					if (contentType == RecordTableEnumerator.b("", key))
						return Session.Xlsx;
					if (contentType == RecordTableEnumerator.b("", key))
						return Session.Xltx;
					if (contentType == RecordTableEnumerator.b("", key))
						return Session.Xlsm;
					if (contentType == RecordTableEnumerator.b("", key))
						return Session.Xltm;
				}
			}
			reader.Skip();
		}
		reader.ReadEndElement();
		reader.Close();
		return Session.Xlsx;
	}

	/// <summary>
	/// The caller supplies the reader and keeps ownership of it; this method never closes it.
	/// </summary>
	internal void ReadEntries(XmlTextReader reader)
	{
		int key = 14;
		ReadRootElement(reader);
		if (reader.IsEmptyElement)
			return;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string target = reader.GetAttribute(RecordTableEnumerator.b("", key));
				string type = reader.GetAttribute(RecordTableEnumerator.b("", key));
				// The attributes are read before Skip, because Skip moves the reader past this
				// element.
				reader.Skip();
				ProcessRelationship(target, type);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string target = reader.GetAttribute(RecordTableEnumerator.b("", key)).ToLower();
				string text = reader.GetAttribute(RecordTableEnumerator.b("", key));
				reader.Skip();
				// Two text values are filtered out; any other value is stored as an external link
				// with no id.
				if (text != RecordTableEnumerator.b("", key) && text != RecordTableEnumerator.b("", key))
					AddLink(true, null, text, target);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// A null or empty target or type throws CriteriaException with StatusCode.InvalidFormat before
	/// any state changes.
	/// </summary>
	private void ProcessRelationship(string target, string type)
	{
		int key = 0;
		if (target == null || type == null || target.Length == 0 || type.Length == 0)
			throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", key));

		// A known type is recorded as an internal link whose id is the target and whose text is
		// the type.
		if (IsKnownType(type))
			AddLink(false, target, type, null);

		// The else-if chain makes at most one SetDescription call per relationship.
		string lowerType = type.ToLower();
		if (lowerType == RecordTableEnumerator.b("", key))
			SetDescription(target, RecordTableEnumerator.b("", key));
		else if (lowerType == RecordTableEnumerator.b("", key))
			SetDescription(target, RecordTableEnumerator.b("", key));
		else if (lowerType == RecordTableEnumerator.b("", key))
			SetDescription(target, RecordTableEnumerator.b("", key));
		else if (lowerType == RecordTableEnumerator.b("", key))
			SetDescription(target, RecordTableEnumerator.b("", key));

		// One specific target with either of two types switches the context to Session.Xlsm and
		// sets IsModified; other targets can set ActivePath instead.
		if (target.ToLower().Equals(RecordTableEnumerator.b("", key)))
		{
			if (type.ToLower().Equals(RecordTableEnumerator.b("", key).ToLower())
				|| type.ToLower().Equals(RecordTableEnumerator.b("", key).ToLower()))
			{
				recordIndex.Context.adae.IsModified = true;
				recordIndex.Context.Format = Session.Xlsm;
			}
		}
		else if (type.ToLower().Equals(RecordTableEnumerator.b("", key)))
		{
			string path = target.Trim();
			// One leading slash is removed after trimming, so " /a/b.xml" becomes "a/b.xml".
			if (path[0] == '/')
				path = path.Substring(1);
			recordIndex.Context.adae.ActivePath = path;
		}

		// This check is independent of the target branch above and runs for every relationship.
		if (type.ToLower().Equals(RecordTableEnumerator.b("", key)))
			recordIndex.Context.adae.IsUpdating = true;
	}

	private void SetDescription(string target, string excludedSuffix)
	{
		// The first accepted target wins, and targets ending in excludedSuffix are never used.
		if (recordIndex.Description != null || target.EndsWith(excludedSuffix))
			return;
		recordIndex.Description = target;
		if (target[0] == '/')
			recordIndex.Description = target.Substring(1);
	}

	private void AddLink(bool isExternal, string id, string text, string target)
	{
		LinkInfo link = new LinkInfo();
		link.IsExternal = isExternal;
		link.Id = id;
		link.Target = target;
		link.Text = text;
		links.Add(link);
	}

	private bool IsKnownType(string type)
	{
		// On first use, a 26-entry dictionary is built and cached in LookupTables.LookupTable038;
		// later calls reuse it. The match uses the default case-sensitive string comparison.
		int key = 13;
		if (type == null)
			return false;
		if (LookupTables.LookupTable038 == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(26);
			table.Add(RecordTableEnumerator.b("", key), 0);
			table.Add(RecordTableEnumerator.b("", key), 1);
			table.Add(RecordTableEnumerator.b("", key), 2);
			table.Add(RecordTableEnumerator.b("", key), 3);
			table.Add(RecordTableEnumerator.b("", key), 4);
			table.Add(RecordTableEnumerator.b("", key), 5);
			table.Add(RecordTableEnumerator.b("", key), 6);
			table.Add(RecordTableEnumerator.b("", key), 7);
			table.Add(RecordTableEnumerator.b("", key), 8);
			table.Add(RecordTableEnumerator.b("", key), 9);
			table.Add(RecordTableEnumerator.b("", key), 10);
			table.Add(RecordTableEnumerator.b("", key), 11);
			table.Add(RecordTableEnumerator.b("", key), 12);
			table.Add(RecordTableEnumerator.b("", key), 13);
			table.Add(RecordTableEnumerator.b("", key), 14);
			table.Add(RecordTableEnumerator.b("", key), 15);
			table.Add(RecordTableEnumerator.b("", key), 16);
			table.Add(RecordTableEnumerator.b("", key), 17);
			table.Add(RecordTableEnumerator.b("", key), 18);
			table.Add(RecordTableEnumerator.b("", key), 19);
			table.Add(RecordTableEnumerator.b("", key), 20);
			table.Add(RecordTableEnumerator.b("", key), 21);
			table.Add(RecordTableEnumerator.b("", key), 22);
			table.Add(RecordTableEnumerator.b("", key), 23);
			table.Add(RecordTableEnumerator.b("", key), 24);
			table.Add(RecordTableEnumerator.b("", key), 25);
			LookupTables.LookupTable038 = table;
		}
		int index;
		// Every stored value lies between 0 and 25, so any key that is found passes the range
		// test.
		if (LookupTables.LookupTable038.TryGetValue(type, out index) && index >= 0 && index <= 25)
			return true;
		return false;
	}

	private static void ReadRootElement(XmlTextReader reader)
	{
		int key = 14;
		// Without a resolver, no external entities or DTDs are fetched, and only significant
		// whitespace nodes are returned.
		reader.XmlResolver = null;
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.MoveToContent();
		// MoveToContent skips the declaration and comments; any root other than the expected
		// element throws InvalidFormat, and otherwise the reader is left on the root's start tag.
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", key))
			throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", key));
	}
}
