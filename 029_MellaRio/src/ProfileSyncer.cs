/*
 * Prunes stale entries once paths have been collected. Synchronize has CollectPaths fill two path
 * lists. The second list drives removal of NamedItems whose Subject matches no path, together with
 * the worksheet and external-link descriptors in Context.giy that mention the removed file names
 * or their record ids. The first list then drives removal of any remaining worksheet descriptors
 * whose scopeName matches no path. Each removal pass gathers its matches first and deletes them
 * afterwards, so no list changes while it is being walked.
 */
using System.Collections;
using System.Xml;

internal partial class ProfileSyncer
{
	/// <summary>
	/// Shared with the caller: both removal passes edit its giy list in place.
	/// </summary>
	internal OptionalPart Context;
	internal string SourcePath;
	internal string CurrentName;
	internal string ParentName;
	internal string Prefix;
	internal string Suffix;
	internal ArrayList Entries = new ArrayList();
	internal ArrayList NamedItems = new ArrayList();
	internal ArrayList Buffers = new ArrayList();
	internal ArrayList Labels = new ArrayList();
	internal string Category;
	internal string Description;

	internal ProfileSyncer(OptionalPart context)
	{
		Context = context;
	}

	internal void Synchronize()
	{
		ArrayList list = new ArrayList();
		ArrayList list2 = new ArrayList();
		CollectPaths(list, list2);
		RemoveUnusedItems(list2);
		RemoveUnlinkedRelations(list);
	}

	/// <summary>
	/// Returns null when the named part is absent (fbb gives -1), the record table is empty, or no
	/// record matches key. Otherwise it returns the record path with a leading "rId" cut off, so
	/// "rId7" becomes "7".
	/// </summary>
	private string FindRecordId(string name, string key)
	{
		if (Context.gix.lee.fbb(name, true) == -1)
		{
			return null;
		}
		XmlTextReader xmlReader = XmlHelper.OpenXmlReader(Context.gix.lee, name);
		Hashtable hashtable = RecordXmlReader.ReadRecordTable(xmlReader);
		xmlReader.Close();
		if (hashtable == null || hashtable.Count <= 0)
		{
			return null;
		}
		FileLocation location = RecordXmlReader.FindRecordByName(hashtable, key);
		if (location == null)
		{
			return null;
		}
		string result = location.path;
		if (result.StartsWith("rId"))
		{
			result = result.Substring(3);
		}
		return result;
	}

	private void RemoveUnusedItems(ArrayList paths)
	{
		ArrayList list = new ArrayList();
		for (int num = 0; num < NamedItems.Count; num++)
		{
			SheetProperties item = (SheetProperties)NamedItems[num];
			bool found = false;
			for (int j = 0; j < paths.Count; j++)
			{
				string text = (string)paths[j];
				// A path matches only when both file name and directory agree, so the same file
				// name in another folder still leaves the item unused.
				if (PathUtil.GetFileName(text) == PathUtil.GetFileName(item.Subject) && PathUtil.GetDirectoryName(text) == PathUtil.GetDirectoryName(item.Subject))
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				list.Add(item);
			}
		}
		ArrayList names = new ArrayList();
		for (int k = 0; k < list.Count; k++)
		{
			SheetProperties removed = (SheetProperties)list[k];
			NamedItems.Remove(removed);
			names.Add(PathUtil.GetFileName(removed.Subject));
			// Looks up the record for the bracketed file name, e.g. "[book2.xlsx]", and adds its
			// id, so scope names holding that id are matched too.
			string text2 = "[" + PathUtil.GetFileName(removed.Subject) + "]";
			string text3 = FindRecordId(text2, "");
			if (text3 != null)
			{
				names.Add(text3);
			}
		}
		ArrayList list2 = new ArrayList();
		int count = Context.giy.Count;
		for (int i = 0; i < count; i++)
		{
			NameDescriptor descriptor = (NameDescriptor)Context.giy[i];
			// Flagged descriptors are kept whatever they refer to.
			if (descriptor.isFlagged)
			{
				continue;
			}
			if (descriptor.refersTo != "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet" && descriptor.refersTo != "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink")
			{
				continue;
			}
			if (ContainsAnyFileName(descriptor.scopeName, names))
			{
				list2.Add(descriptor);
			}
		}
		for (int m = 0; m < list2.Count; m++)
		{
			NameDescriptor stale = (NameDescriptor)list2[m];
			Context.giy.Remove(stale);
		}
	}

	/// <summary>
	/// Returns true when text contains the file-name part of any entry as a plain substring; an id
	/// such as "7" matches any text containing a 7.
	/// </summary>
	private bool ContainsAnyFileName(string text, ArrayList names)
	{
		for (int i = 0; i < names.Count; i++)
		{
			string fileName = PathUtil.GetFileName((string)names[i]);
			if (text.IndexOf(fileName) != -1)
			{
				return true;
			}
		}
		return false;
	}

	private void RemoveUnlinkedRelations(ArrayList paths)
	{
		ArrayList list = new ArrayList();
		int count = Context.giy.Count;
		for (int i = 0; i < count; i++)
		{
			NameDescriptor descriptor = (NameDescriptor)Context.giy[i];
			if (descriptor.isFlagged)
			{
				continue;
			}
			// Only worksheet relations are checked here; external links are dropped only by the
			// item pass.
			if (descriptor.refersTo != "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet")
			{
				continue;
			}
			bool found = false;
			for (int j = 0; j < paths.Count; j++)
			{
				string text = (string)paths[j];
				if (PathUtil.GetFileName(text) == PathUtil.GetFileName(descriptor.scopeName) && PathUtil.GetDirectoryName(text) == PathUtil.GetDirectoryName(descriptor.scopeName))
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				list.Add(descriptor);
			}
		}
		// Deletion waits until the scan ends because count was cached and removing mid-loop would
		// shift the indexes.
		for (int k = 0; k < list.Count; k++)
		{
			NameDescriptor stale = (NameDescriptor)list[k];
			Context.giy.Remove(stale);
		}
	}
}
