/*
 * Copies style entries from a parent to its children, sorts SvgElementNode children into the
 * FontTable, ImageTable and ResourceTable lookups, and builds FontInfo records for PageTable from
 * referenced content. Children are always read as DictionaryEntry values of ChildNodes, and each
 * loop disposes its enumerator in a finally block. LoadContent follows two named child levels to a
 * reference string, drops any '#' fragment, resolves the bytes through context, decodes them and
 * parses them with ContentParser. ReadPageInfo then descends three named levels of the parsed tree
 * to fill the FontInfo. FindNodeByName is the lookup that both of these use.
 */
using LanvoDex.Actions;

using System;
using System.Collections;
using System.Text;
using System.IO;

internal partial class AnnotationPainter
{
	/// <summary>
	/// Applies one key/value pair to every direct child of parent. One key is prepended to the
	/// child's existing entry. Two keys are inherited only under four parent names and never
	/// overwrite. Other keys, except one excluded name, are added when missing, or overwritten when
	/// replace is true.
	/// </summary>
	private static void MergeEntry(SvgElementNode parent, string key, string value, System.Drawing.SizeF size, bool replace)
	{
		IEnumerator enumerator = parent.ChildNodes.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				SvgElementNode child = (SvgElementNode)dictionaryEntry.Value;
				// When the child already has the entry, the result is value, then a fixed joining
				// string, then the old text. Without it, value alone is stored.
				if (key == PdfNamedAction.b("", 4))
				{
					if (child.Styles.ContainsKey(PdfNamedAction.b("", 4)))
					{
						string text = child.Styles[PdfNamedAction.b("", 4)].ToString();
						child.Styles[key] = value + PdfNamedAction.b("", 4) + text;
					}
					else
					{
						child.Styles[key] = value;
					}
				}
				else if (key == PdfNamedAction.b("", 4) || key == PdfNamedAction.b("", 4))
				{
					// Only children of these four parent names receive the key, and a value the
					// child already holds is kept.
					if ((parent.Name == PdfNamedAction.b("", 4) || parent.Name == PdfNamedAction.b("", 4) || parent.Name == PdfNamedAction.b("", 4) || parent.Name == PdfNamedAction.b("", 4)) && !child.Styles.ContainsKey(key))
					{
						child.Styles.Add(key, value);
					}
				}
				else if (key != PdfNamedAction.b("", 4) && (replace || !child.Styles.ContainsKey(key)))
				{
					// Removing the key first means Add is never called for a key that is already
					// present when replacing.
					if (replace && child.Styles.ContainsKey(key))
					{
						child.Styles.Remove(key);
					}
					child.Styles.Add(key, value);
				}
				// These two checks run after the branches above. They mirror value into a second
				// style entry, overwriting whatever that entry held.
				if (key == PdfNamedAction.b("", 4))
				{
					child.Styles[PdfNamedAction.b("", 4)] = value;
				}
				if (key == PdfNamedAction.b("", 4))
				{
					child.Styles[PdfNamedAction.b("", 4)] = value;
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Sorts the direct children of parent by name and style. One name goes to LoadEntries. A
	/// styled node of another name has its children scanned to map its style value to a child's
	/// text in FontTable. Remaining styled nodes go to ImageTable or ResourceTable, keyed by that
	/// style value. Any exception ends the walk silently, and entries added before it stay.
	/// </summary>
	private void IndexNodes(SvgElementNode parent)
	{
		try
		{
			IEnumerator enumerator = parent.ChildNodes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
					SvgElementNode node = (SvgElementNode)dictionaryEntry.Value;
					if (node.Name == PdfNamedAction.b("", 5))
					{
						LoadEntries(node);
					}
					else if (node.Styles.ContainsKey(PdfNamedAction.b("", 5)) && node.Name == PdfNamedAction.b("", 5))
					{
						IEnumerator enumerator2 = node.ChildNodes.GetEnumerator();
						try
						{
							while (enumerator2.MoveNext())
							{
								DictionaryEntry dictionaryEntry2 = (DictionaryEntry)enumerator2.Current;
								SvgElementNode child = (SvgElementNode)dictionaryEntry2.Value;
								if (child.Name == PdfNamedAction.b("", 5))
								{
									string text = child.Styles[PdfNamedAction.b("", 5)].ToString();
									// Exactly one character is removed when the text starts with
									// the tested prefix.
									if (text.StartsWith(PdfNamedAction.b("", 5)))
									{
										text = text.Remove(0, 1);
									}
									// The first child that maps a given node key wins. Later
									// children with the same key are ignored.
									if (child.Styles.ContainsKey(PdfNamedAction.b("", 5)) && !FontTable.ContainsKey(node.Styles[PdfNamedAction.b("", 5)].ToString()))
									{
										FontTable.Add(node.Styles[PdfNamedAction.b("", 5)].ToString(), text);
									}
								}
							}
						}
						finally
						{
							IDisposable disposable;
							if ((disposable = (enumerator2 as IDisposable)) != null)
							{
								disposable.Dispose();
							}
						}
					}
					else if (node.Styles.ContainsKey(PdfNamedAction.b("", 5)))
					{
						if (node.Name == PdfNamedAction.b("", 5))
						{
							ImageTable.Add(node.Styles[PdfNamedAction.b("", 5)].ToString(), dictionaryEntry.Value);
						}
						else
						{
							ResourceTable.Add(node.Styles[PdfNamedAction.b("", 5)].ToString(), dictionaryEntry.Value);
						}
					}
				}
			}
			finally
			{
				IDisposable disposable2;
				if ((disposable2 = (enumerator as IDisposable)) != null)
				{
					disposable2.Dispose();
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Builds one FontInfo from element and the content it references. It returns without recording
	/// anything when the two-level lookup yields no reference text.
	/// </summary>
	private void LoadContent(SvgElementNode element)
	{
		// Id and FontFamily taken from element here can be overwritten later by children read in
		// ReadPageInfo.
		FontInfo fontInfo = new FontInfo();
		if (element.Name == PdfNamedAction.b("", 16))
		{
			if (element.Styles.ContainsKey(PdfNamedAction.b("", 16)))
			{
				fontInfo.Id = element.Styles[PdfNamedAction.b("", 16)].ToString();
			}
			if (element.Styles.ContainsKey(PdfNamedAction.b("", 16)))
			{
				fontInfo.FontFamily = element.Styles[PdfNamedAction.b("", 16)].ToString();
			}
		}
		string text = string.Empty;
		SvgElementNode sourceNode = FindNodeByName(element, PdfNamedAction.b("", 16));
		if (sourceNode != null)
		{
			SvgElementNode referenceNode = FindNodeByName(sourceNode, PdfNamedAction.b("", 16));
			if (referenceNode != null && referenceNode.Styles.ContainsKey(PdfNamedAction.b("", 16)))
			{
				text = referenceNode.Styles[PdfNamedAction.b("", 16)].ToString();
			}
		}
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// The last '#' splits off the fragment, so "doc.xml#part" becomes "doc.xml" before it is
		// resolved.
		int fragmentIndex = text.LastIndexOf('#');
		if (fragmentIndex >= 0)
		{
			string text2 = text.Substring(fragmentIndex);
			text = text.Substring(0, text.Length - text2.Length);
		}
		ByteContent content = context.Resolve(this, new ObjectReference(text));
		Encoding encoding = content.GetEncoding();
		// Content that declares no encoding is decoded with Encoding.Default.
		if (encoding == null)
		{
			encoding = Encoding.Default;
		}
		using (MemoryStream stream = new MemoryStream(content.GetBytes()))
		{
			using (StreamReader streamReader = new StreamReader(stream, encoding))
			{
				string text3 = streamReader.ReadToEnd();
				PageLayer layer = ContentParser.Parse(text3);
				ReadPageInfo(layer.Root, fontInfo);
			}
		}
	}

	/// <summary>
	/// Returns the first direct child whose Name equals name, or null when there is none. Deeper
	/// descendants are not searched.
	/// </summary>
	private SvgElementNode FindNodeByName(SvgElementNode parent, string name)
	{
		SvgElementNode result = null;
		IEnumerator enumerator = parent.ChildNodes.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				SvgElementNode node = (SvgElementNode)dictionaryEntry.Value;
				if (node.Name == name)
				{
					result = node;
					break;
				}
			}
			return result;
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Needs the same three named levels under root, otherwise it returns without touching
	/// PageTable. Each child of the container may set Id and FontFamily, so a later child
	/// overwrites an earlier one. Children of two names add glyph entries.
	/// </summary>
	private void ReadPageInfo(SvgElementNode root, FontInfo fontInfo)
	{
		SvgElementNode container = null;
		SvgElementNode node = FindNodeByName(root, PdfNamedAction.b("", 19));
		if (node != null)
		{
			SvgElementNode node2 = FindNodeByName(node, PdfNamedAction.b("", 19));
			if (node2 != null)
			{
				container = FindNodeByName(node2, PdfNamedAction.b("", 19));
			}
		}
		if (container == null)
		{
			return;
		}
		IEnumerator enumerator = container.ChildNodes.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				SvgElementNode child = (SvgElementNode)dictionaryEntry.Value;
				if (child.Name == PdfNamedAction.b("", 19))
				{
					if (child.Styles.ContainsKey(PdfNamedAction.b("", 19)))
					{
						fontInfo.Id = child.Styles[PdfNamedAction.b("", 19)].ToString();
					}
					if (child.Styles.ContainsKey(PdfNamedAction.b("", 19)))
					{
						fontInfo.FontFamily = child.Styles[PdfNamedAction.b("", 19)].ToString();
					}
				}
				if (child.Name == PdfNamedAction.b("", 19) || child.Name == PdfNamedAction.b("", 19))
				{
					string text = "";
					string value = "";
					if (child.Styles.ContainsKey(PdfNamedAction.b("", 19)))
					{
						text = child.Styles[PdfNamedAction.b("", 19)].ToString();
					}
					if (child.Styles.ContainsKey(PdfNamedAction.b("", 19)))
					{
						value = child.Styles[PdfNamedAction.b("", 19)].ToString();
					}
					// For this name the key is replaced by a fixed string, so the value is stored
					// under that key whatever the child's own key was.
					if (child.Name == PdfNamedAction.b("", 19))
					{
						text = PdfNamedAction.b("", 19);
					}
					// Empty keys are skipped, and for duplicate keys the first value is kept.
					if (!string.IsNullOrEmpty(text) && !fontInfo.Glyphs.ContainsKey(text))
					{
						fontInfo.Glyphs.Add(text, value);
					}
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		// A FontInfo with no Id is dropped rather than stored.
		if (!string.IsNullOrEmpty(fontInfo.Id))
		{
			PageTable.Add(fontInfo.Id, fontInfo);
		}
	}
}
