/*
 * Walks trees of ContentNode objects, copying values between node properties and indexing nodes
 * into lookup tables shared by the class. RegisterDestination writes a value into each child's
 * Properties under rules chosen by the key's name. IndexDestinations sorts children into
 * FormFieldTable, ResourceTable and NamedActionTable, or hands them to ReadActionEntries.
 * LoadEmbeddedPage finds a reference two levels down, loads and decodes the referenced bytes,
 * parses them, and passes the root to FillPageRecord. FillPageRecord fills an ActionRecord and
 * stores it in fontTable under its Name.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal partial class PathDataParser
{
	private static void RegisterDestination(ContentNode node, string name, string value, SizeF size, bool overwrite)
	{
		// Only direct children are updated; the node itself and deeper descendants are left as
		// they are.
		foreach (DictionaryEntry item in node.Children)
		{
			ContentNode child = (ContentNode)item.Value;
			if (name == PdfNamedAction.b("", 2))
			{
				if (child.Properties.ContainsKey(PdfNamedAction.b("", 2)))
				{
					string existing = child.Properties[PdfNamedAction.b("", 2)].ToString();
					// The new value comes first, then a fixed separator, then the text already
					// stored under the checked key, and the result is stored under name.
					child.Properties[name] = string.Concat(value, PdfNamedAction.b("", 2), existing);
				}
				else
				{
					child.Properties[name] = value;
				}
			}
			else if (name == PdfNamedAction.b("", 2) || name == PdfNamedAction.b("", 2))
			{
				// This key is only written when the parent node has one of the listed names, and
				// an existing entry is never replaced.
				if (node.Name == PdfNamedAction.b("", 2) || node.Name == PdfNamedAction.b("", 2) || node.Name == PdfNamedAction.b("", 2) || node.Name == PdfNamedAction.b("", 2))
				{
					if (!child.Properties.ContainsKey(name))
					{
						child.Properties.Add(name, value);
					}
				}
			}
			else if (name != PdfNamedAction.b("", 2))
			{
				// A missing key is added; an existing one is replaced only when overwrite is true,
				// so without it the first value wins.
				if (!child.Properties.ContainsKey(name))
				{
					child.Properties.Add(name, value);
				}
				else if (overwrite)
				{
					child.Properties.Remove(name);
					child.Properties.Add(name, value);
				}
			}
			// These checks run after the branches above and store a copy of the value under a
			// second fixed key.
			if (name == PdfNamedAction.b("", 2))
			{
				child.Properties[PdfNamedAction.b("", 2)] = value;
			}
			if (name == PdfNamedAction.b("", 2))
			{
				child.Properties[PdfNamedAction.b("", 2)] = value;
			}
		}
	}

	private void IndexDestinations(ContentNode node)
	{
		// An exception ends the walk early; entries added to the tables before it stay in place.
		try
		{
			foreach (DictionaryEntry item in node.Children)
			{
				ContentNode child = (ContentNode)item.Value;
				if (child.Name == PdfNamedAction.b("", 17))
				{
					ReadActionEntries(child);
				}
				else if (child.Properties.ContainsKey(PdfNamedAction.b("", 17)) && child.Name == PdfNamedAction.b("", 17))
				{
					IDictionaryEnumerator enumerator = child.Children.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
							ContentNode grandChild = (ContentNode)dictionaryEntry.Value;
							if (grandChild.Name != PdfNamedAction.b("", 17))
							{
								continue;
							}
							string text = grandChild.Properties[PdfNamedAction.b("", 17)].ToString();
							if (text.StartsWith(PdfNamedAction.b("", 17)))
							{
								// Only the first character is removed.
								text = text.Remove(0, 1);
							}
							if (!grandChild.Properties.ContainsKey(PdfNamedAction.b("", 17)))
							{
								continue;
							}
							// The first mapping for a key wins; later children with the same key
							// are skipped.
							if (FormFieldTable.ContainsKey(child.Properties[PdfNamedAction.b("", 17)].ToString()))
							{
								continue;
							}
							FormFieldTable.Add(child.Properties[PdfNamedAction.b("", 17)].ToString(), text);
						}
					}
					finally
					{
						if (enumerator is IDisposable disposable)
						{
							disposable.Dispose();
						}
					}
				}
				else if (child.Properties.ContainsKey(PdfNamedAction.b("", 17)))
				{
					// Children carrying the key are split by name: one name goes to ResourceTable,
					// every other name to NamedActionTable, stored as the whole node.
					if (child.Name == PdfNamedAction.b("", 17))
					{
						ResourceTable.Add(child.Properties[PdfNamedAction.b("", 17)].ToString(), item.Value);
					}
					else
					{
						NamedActionTable.Add(child.Properties[PdfNamedAction.b("", 17)].ToString(), item.Value);
					}
				}
			}
		}
		catch (Exception)
		{
		}
	}

	private void LoadEmbeddedPage(ContentNode node)
	{
		ActionRecord record = new ActionRecord();
		if (node.Name == PdfNamedAction.b("", 14))
		{
			if (node.Properties.ContainsKey(PdfNamedAction.b("", 14)))
			{
				record.Name = node.Properties[PdfNamedAction.b("", 14)].ToString();
			}
			if (node.Properties.ContainsKey(PdfNamedAction.b("", 14)))
			{
				record.Source = node.Properties[PdfNamedAction.b("", 14)].ToString();
			}
		}
		// The reference is read from the first matching child and then that child's first matching
		// child; if either is missing or the property is absent, nothing is loaded.
		string text = string.Empty;
		ContentNode outer = FindChild(node, PdfNamedAction.b("", 14));
		if (outer != null)
		{
			ContentNode inner = FindChild(outer, PdfNamedAction.b("", 14));
			if (inner != null && inner.Properties.ContainsKey(PdfNamedAction.b("", 14)))
			{
				text = inner.Properties[PdfNamedAction.b("", 14)].ToString();
			}
		}
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// Only the last '#' splits the text: "page.xml#top" gives text2 "#top" and text
		// "page.xml", and text without '#' stays whole.
		int hashIndex = text.LastIndexOf('#');
		string text2 = hashIndex >= 0 ? text.Substring(hashIndex) : string.Empty;
		text = text.Substring(0, text.Length - text2.Length);
		ByteSource byteSource = documentContext.LoadSource(this, new ImageReference(text));
		Encoding encoding = byteSource.GetEncoding();
		// If the source reports no encoding, Encoding.Default is used for decoding.
		if (encoding == null)
		{
			encoding = Encoding.Default;
		}
		Encoding encoding2 = encoding;
		MemoryStream memoryStream = new MemoryStream(byteSource.GetBytes());
		try
		{
			StreamReader streamReader = new StreamReader(memoryStream, encoding2);
			try
			{
				string content = streamReader.ReadToEnd();
				ElementNode document = DestinationParser.Parse(content);
				// The record is only stored if FillPageRecord finds a name for it.
				FillPageRecord(document.Root, record);
			}
			finally
			{
				if (streamReader != null)
				{
					((IDisposable)streamReader).Dispose();
				}
			}
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
	}

	private ContentNode FindChild(ContentNode node, string name)
	{
		// Returns the first child whose Name matches, in enumeration order, or null if none does.
		IDictionaryEnumerator enumerator = node.Children.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				ContentNode child = (ContentNode)dictionaryEntry.Value;
				if (child.Name != name)
				{
					continue;
				}
				return child;
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		return null;
	}

	private void FillPageRecord(ContentNode node, ActionRecord record)
	{
		ContentNode current = null;
		// The entries must sit three named levels below the root; if any level is missing, the
		// method returns and fontTable is unchanged.
		ContentNode first = FindChild(node, PdfNamedAction.b("", 6));
		if (first != null)
		{
			ContentNode second = FindChild(first, PdfNamedAction.b("", 6));
			if (second != null)
			{
				current = FindChild(second, PdfNamedAction.b("", 6));
			}
		}
		if (current == null)
		{
			return;
		}
		IDictionaryEnumerator enumerator = current.Children.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				ContentNode child = (ContentNode)dictionaryEntry.Value;
				if (child.Name == PdfNamedAction.b("", 6))
				{
					if (child.Properties.ContainsKey(PdfNamedAction.b("", 6)))
					{
						record.Name = child.Properties[PdfNamedAction.b("", 6)].ToString();
					}
					if (child.Properties.ContainsKey(PdfNamedAction.b("", 6)))
					{
						record.Source = child.Properties[PdfNamedAction.b("", 6)].ToString();
					}
				}
				if (child.Name != PdfNamedAction.b("", 6) && child.Name != PdfNamedAction.b("", 6))
				{
					continue;
				}
				string key = "";
				string value = "";
				if (child.Properties.ContainsKey(PdfNamedAction.b("", 6)))
				{
					key = child.Properties[PdfNamedAction.b("", 6)].ToString();
				}
				if (child.Properties.ContainsKey(PdfNamedAction.b("", 6)))
				{
					value = child.Properties[PdfNamedAction.b("", 6)].ToString();
				}
				// For this child name, the key is replaced by a fixed key, whatever the property
				// held.
				if (child.Name == PdfNamedAction.b("", 6))
				{
					key = PdfNamedAction.b("", 6);
				}
				// Empty keys are dropped, and the first value for a key wins.
				if (!string.IsNullOrEmpty(key) && !record.Entries.ContainsKey(key))
				{
					record.Entries.Add(key, value);
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		// A record left without a Name is not stored.
		if (!string.IsNullOrEmpty(record.Name))
		{
			fontTable.Add(record.Name, record);
		}
	}
}
