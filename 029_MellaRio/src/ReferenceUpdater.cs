/*
 * Prunes link lists after pictures change. Refresh first walks every worksheet's picture cell map
 * and gathers each entry's file name behind a fixed marker, plus any target path resolved for it
 * through an XML table read from the export options. It then drops CellLinks entries whose Value
 * matches no resolved target, and folder links that refer to those stale names. Finally it drops
 * folder links of one kind that match none of the gathered names. CellLinks and Context.Folders
 * are changed in place.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Xml;

internal class ReferenceUpdater
{
	internal ContentIndex Context;

	internal string PrefixText;

	internal string SuffixText;

	internal string FirstText;

	internal string SecondText;

	internal string ThirdText;

	internal string FormulaText;

	internal string ResultText;

	internal ArrayList DefinedNames = new ArrayList();

	internal ArrayList CellLinks = new ArrayList();

	internal ArrayList PendingLinks = new ArrayList();

	internal ArrayList ResolvedLinks = new ArrayList();

	internal ReferenceUpdater(ContentIndex A_0)
	{
		Context = A_0;
	}

	/// <summary>
	/// CollectLinks must run first because both removal passes read its two lists; the stale pass
	/// and then the unmatched pass both remove from Context.Folders.
	/// </summary>
	internal void Refresh()
	{
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		CollectLinks(arrayList, arrayList2);
		RemoveStaleCellLinks(arrayList2);
		RemoveUnmatchedLinks(arrayList);
	}

	/// <summary>
	/// Sheets with no pictures and null entries are skipped; a name goes into A_0 even when
	/// ResolveTarget yields null, so A_1 can be shorter than A_0.
	/// </summary>
	private void CollectLinks(ArrayList A_0, ArrayList A_1)
	{
		WorkbookContext workbookContext = Context.Owner.adbc();
		int count = workbookContext.Count;
		for (int i = 0; i < count; i++)
		{
			Worksheet2 worksheet = workbookContext.rgm(i);
			if (worksheet.Pictures == null || worksheet.Pictures.CellMap.Count == 0)
			{
				continue;
			}
			IDictionaryEnumerator enumerator = worksheet.Pictures.CellMap.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ParsedEntry parsedEntry = (ParsedEntry)enumerator.Value;
				if (parsedEntry != null)
				{
					string text = PathUtil.GetFileName(parsedEntry.Key);
					A_0.Add(RecordTableEnumerator.b("\u00adB", 14) + text);
					string text2 = RecordTableEnumerator.b("\u00adB", 14) + text + RecordTableEnumerator.b("\u00adB", 14);
					string text3 = ResolveTarget(text2, RecordTableEnumerator.b("\u00adB", 14));
					if (text3 != null)
					{
						A_1.Add(text3);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns null when fdp gives -1, when the table is null or empty, or when FindEntry finds
	/// nothing for A_1; otherwise it returns the entry's Path.
	/// </summary>
	private string ResolveTarget(string A_0, string A_1)
	{
		string result = null;
		if (Context.ExportOptions.lgx.fdp(A_0, true) != -1)
		{
			XmlTextReader xmlTextReader = XmlElementSerializer.OpenXmlReader(Context.ExportOptions.lgx, A_0);
			Hashtable hashtable = XmlEntryReader.ReadTable(xmlTextReader);
			// The whole table is already in the Hashtable, so the reader can close before the
			// lookup.
			xmlTextReader.Close();
			if (hashtable != null && hashtable.Count > 0)
			{
				FilePathInfo filePathInfo = XmlEntryReader.FindEntry(hashtable, A_1);
				if (filePathInfo != null)
				{
					result = filePathInfo.Path;
					// Exactly three characters are cut, whatever the prefix length: a matching
					// path of ten characters becomes seven.
					if (result.StartsWith(RecordTableEnumerator.b("", 18)))
					{
						result = result.Substring(3);
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A cell link is stale when no resolved target has both the same file name and the same
	/// directory as its Value.
	/// </summary>
	private void RemoveStaleCellLinks(ArrayList A_0)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < CellLinks.Count; i++)
		{
			LookupEntry lookupEntry = (LookupEntry)CellLinks[i];
			bool flag = false;
			for (int j = 0; j < A_0.Count; j++)
			{
				string text = (string)A_0[j];
				if (PathUtil.GetFileName(text) == PathUtil.GetFileName(lookupEntry.Value) && PathUtil.GetDirectoryName(text) == PathUtil.GetDirectoryName(lookupEntry.Value))
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				arrayList.Add(lookupEntry);
			}
		}
		// Collects each stale file name and any target resolved for it; this list drives the
		// folder pruning below.
		ArrayList arrayList2 = new ArrayList();
		int count = arrayList.Count;
		for (int k = 0; k < count; k++)
		{
			LookupEntry staleEntry = (LookupEntry)arrayList[k];
			CellLinks.Remove(staleEntry);
			arrayList2.Add(PathUtil.GetFileName(staleEntry.Value));
			string text2 = RecordTableEnumerator.b("", 2) + PathUtil.GetFileName(staleEntry.Value) + RecordTableEnumerator.b("", 2);
			string text3 = ResolveTarget(text2, RecordTableEnumerator.b("", 2));
			if (text3 != null)
			{
				arrayList2.Add(text3);
			}
		}
		ArrayList arrayList3 = new ArrayList();
		int count2 = Context.Folders.Count;
		// Only non-external links whose Text is one of two markers, and whose Id contains a
		// collected name, are removed.
		for (int l = 0; l < count2; l++)
		{
			LinkInfo linkInfo = (LinkInfo)Context.Folders[l];
			if (linkInfo.IsExternal)
			{
				continue;
			}
			if ((linkInfo.Text == RecordTableEnumerator.b("\ucd49", 2) || linkInfo.Text == RecordTableEnumerator.b("", 2)) && ContainsAnyFileName(linkInfo.Id, arrayList2))
			{
				arrayList3.Add(linkInfo);
			}
		}
		// Removal happens after the scan so that indexing over Folders is not disturbed.
		int count3 = arrayList3.Count;
		for (int m = 0; m < count3; m++)
		{
			LinkInfo removedLink = (LinkInfo)arrayList3[m];
			Context.Folders.Remove(removedLink);
		}
	}

	/// <summary>
	/// This is a substring test, not equality: a name a.png also matches an Id ending in
	/// a.png.rels, and an empty name matches every Id.
	/// </summary>
	private bool ContainsAnyFileName(string A_0, ArrayList A_1)
	{
		for (int i = 0; i < A_1.Count; i++)
		{
			string value = PathUtil.GetFileName((string)A_1[i]);
			if (A_0.IndexOf(value) != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A non-external link with the one marker Text is kept only if some collected name shares both
	/// its file name and its directory; the rest are removed after the scan, so the counts taken
	/// first stay valid.
	/// </summary>
	private void RemoveUnmatchedLinks(ArrayList A_0)
	{
		ArrayList arrayList = new ArrayList();
		int count = Context.Folders.Count;
		int count2 = A_0.Count;
		for (int i = 0; i < count; i++)
		{
			LinkInfo linkInfo = (LinkInfo)Context.Folders[i];
			if (linkInfo.IsExternal || linkInfo.Text != RecordTableEnumerator.b("\u0096D", 14))
			{
				continue;
			}
			bool flag = false;
			for (int j = 0; j < count2; j++)
			{
				string text = (string)A_0[j];
				if (PathUtil.GetFileName(text) == PathUtil.GetFileName(linkInfo.Id) && PathUtil.GetDirectoryName(text) == PathUtil.GetDirectoryName(linkInfo.Id))
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				arrayList.Add(linkInfo);
			}
		}
		int count3 = arrayList.Count;
		for (int k = 0; k < count3; k++)
		{
			LinkInfo removedLink = (LinkInfo)arrayList[k];
			Context.Folders.Remove(removedLink);
		}
	}
}
