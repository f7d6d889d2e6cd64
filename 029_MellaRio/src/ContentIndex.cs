/*
 * Keeps the part bookkeeping of a Workbook2: file paths (Files), part pairs (Children), names
 * already read (Names), links (Folders) and entries (Items), plus path and flag fields. ScanFiles
 * walks Files and, through RemoveFile, drops from Children any pair for a path that no pair's
 * entries and no sheet of Owner still refer to by file name. MergeCollection rewrites entry paths
 * against matching pairs, and ClearAll removes links and entries that carry one marker string. The
 * many short-named members only forward to these fields and methods.
 */
using System.Collections;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ContentIndex
{
	internal Workbook2 Owner;

	internal ArrayList Folders = new ArrayList();

	internal ArrayList Names = new ArrayList();

	internal bool IsModified;

	internal string ActivePath;

	internal bool IsHidden;

	internal bool IsLocked;

	internal string RootPath;

	internal ArrayList Files = new ArrayList();

	internal EmbeddedStreamReader ExportOptions;

	internal ArrayList Items = new ArrayList();

	/// <summary>
	/// FilePair entries: IsInChildren searches their Items, RemoveFile and MergeCollection match
	/// their Second, and MergeCollection takes the renamed file name from their Third.
	/// </summary>
	internal ArrayList Children = new ArrayList();

	internal ValueMap Context = new ValueMap();

	internal ReferenceUpdater Notifier;

	internal bool IsUpdating;

	// The names the package readers and writers give the notifier, the part pairs (FilePair) and the entries (FilePathInfo).
	internal ReferenceUpdater glu
	{
		get { return Notifier; }
	}

	// The notifier under the name the .xlsx part writers give it (Workbook2.ExternalData.Updater.ResultText).
	internal ReferenceUpdater Updater
	{
		get { return Notifier; }
	}

	internal ArrayList glw
	{
		get { return Children; }
	}

	internal ArrayList glv
	{
		get { return Items; }
		set { Items = value; }
	}

	// The source-package reader (its lgx is the archive the loaders open) and the names of the parts already read
	// (ContainsName: the writer copies only parts not in this list).
	internal EmbeddedStreamReader gll
	{
		get { return ExportOptions; }
	}

	internal ArrayList glt
	{
		get { return Names; }
	}

	// The names the callers of Workbook3's rendering (its ActiveSheet field) and the package readers give the package
	// paths and flags: the part path first read (ActivePath, cleared by ClearPath), the flags set round the theme part
	// (IsHidden: read from the source; IsLocked: changed since), that part's path (RootPath).
	internal string glo
	{
		get { return ActivePath; }
		set { ActivePath = value; }
	}

	internal bool glp
	{
		get { return IsHidden; }
		set { IsHidden = value; }
	}

	internal bool glq
	{
		get { return IsLocked; }
		set { IsLocked = value; }
	}

	internal string glr
	{
		get { return RootPath; }
		set { RootPath = value; }
	}

	internal string gja
	{
		get { return ActivePath; }
		set { ActivePath = value; }
	}

	internal bool gjb
	{
		get { return IsHidden; }
		set { IsHidden = value; }
	}

	internal bool gjc
	{
		get { return IsLocked; }
		set { IsLocked = value; }
	}

	internal string gjd
	{
		get { return RootPath; }
		set { RootPath = value; }
	}

	internal EmbeddedStreamReader gix
	{
		get { return ExportOptions; }
	}

	internal ArrayList gjf
	{
		get { return Names; }
	}

	internal ReferenceUpdater gjg
	{
		get { return Notifier; }
	}

	internal ArrayList gjh
	{
		get { return Items; }
		set { Items = value; }
	}

	internal ArrayList gji
	{
		get { return Children; }
	}

	// A part the readers have read leaves the pairs copied unread (RemoveFile); ContainsName, FindFolder, MergeCollection.
	internal void gmb(string A_0)
	{
		RemoveFile(A_0);
	}

	internal void gjn(string A_0)
	{
		RemoveFile(A_0);
	}

	internal bool gmc(string A_0)
	{
		return ContainsName(A_0);
	}

	internal bool gjo(string A_0)
	{
		return ContainsName(A_0);
	}

	internal LinkInfo gjp(string A_0)
	{
		return FindFolder(A_0);
	}

	internal void gjl(ICollection A_0)
	{
		MergeCollection(A_0);
	}

	/// <summary>
	/// Notifier is built here with this index, so the forwarding properties and Refresh have a
	/// notifier from construction on.
	/// </summary>
	internal ContentIndex(Workbook2 A_0)
	{
		Owner = A_0;
		Notifier = new ReferenceUpdater(this);
	}

	/// <summary>
	/// A path stays while a pair's entries or any sheet still use its file name; otherwise
	/// RemoveFile drops the first pair whose Second matches it. RemoveFile edits only Children, so
	/// walking Files by index stays valid.
	/// </summary>
	internal void ScanFiles()
	{
		for (int i = 0; i < Files.Count; i++)
		{
			string path = (string)Files[i];
			if (!IsInChildren(path))
			{
				if (IsUsedInSheets(path))
				{
					continue;
				}
				RemoveFile(path);
			}
		}
	}

	/// <summary>
	/// Matches on file name alone, so "a/img.png" is found through an entry "b/img.png"; returns
	/// false when Children is empty.
	/// </summary>
	private bool IsInChildren(string A_0)
	{
		A_0 = Path.GetFileName(A_0);
		for (int i = 0; i < Children.Count; i++)
		{
			FilePair pair = (FilePair)Children[i];
			for (int j = 0; j < pair.Items.Count; j++)
			{
				FilePathInfo info = (FilePathInfo)pair.Items[j];
				if (Path.GetFileName(info.Path) == A_0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A null collection, or a null list from trj, counts as no match. A_1 must already be a bare
	/// file name, as IsUsedInSheets passes it.
	/// </summary>
	private bool ContainsFile(ShapeCollection A_0, string A_1)
	{
		if (A_0 != null)
		{
			ArrayList arrayList = A_0.trj();
			if (arrayList != null)
			{
				for (int i = 0; i < arrayList.Count; i++)
				{
					FilePathInfo info = (FilePathInfo)arrayList[i];
					if (Path.GetFileName(info.Path) == A_1)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// For each sheet it looks in three places in turn: the collection from CurrentSorting, the
	/// collection of each child context, and the Extras of Pictures; the first file-name match ends
	/// the search.
	/// </summary>
	private bool IsUsedInSheets(string A_0)
	{
		A_0 = Path.GetFileName(A_0);
		WorkbookContext sheets = Owner.Sheets();
		for (int i = 0; i < sheets.Count; i++)
		{
			Worksheet2 sheet = sheets.rgm(i);
			if (ContainsFile(sheet.CurrentSorting(), A_0))
			{
				return true;
			}
			if (sheet.Children() != null)
			{
				for (int j = 0; j < sheet.Children().Count; j++)
				{
					SheetContext child = sheet.Children().ajws(j);
					if (ContainsFile(child.pud(), A_0))
					{
						return true;
					}
				}
			}
			if (sheet.Pictures != null)
			{
				foreach (FilePathInfo item in sheet.Pictures.Extras)
				{
					string a = Path.GetFileName(item.Path);
					if (a == A_0)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A full path matches a Second exactly, while a bare name such as "a.png" also matches
	/// "xl/a.png" by file name. Only the first match is removed, after the loop, so the list is not
	/// changed while being walked.
	/// </summary>
	internal void RemoveFile(string A_0)
	{
		FilePair found = null;
		for (int i = 0; i < Children.Count; i++)
		{
			FilePair pair = (FilePair)Children[i];
			if (pair.Second == A_0 || Path.GetFileName(pair.Second) == A_0)
			{
				found = pair;
				break;
			}
		}
		if (found != null)
		{
			Children.Remove(found);
		}
	}

	/// <summary>
	/// An entry is rewritten for each pair whose Second has the same file name and the same
	/// StripLastSegment path, using AppendToParentPath with the entry's current path and Third's
	/// file name. right and a are taken before the inner loop, so later pairs still compare against
	/// the old path. A null collection does nothing.
	/// </summary>
	internal void MergeCollection(ICollection A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		foreach (FilePathInfo item in A_0)
		{
			string right = Path.GetFileName(item.Path);
			string a = EnumTextConverter2.StripLastSegment(item.Path);
			foreach (FilePair pair in Children)
			{
				string left = Path.GetFileName(pair.Second);
				string text = EnumTextConverter2.StripLastSegment(pair.Second);
				if (!(left == right))
				{
					continue;
				}
				if (text == a)
				{
					string b = Path.GetFileName(pair.Third);
					item.Path = EnumTextConverter2.AppendToParentPath(item.Path, b);
				}
			}
		}
	}

	internal void ClearPath()
	{
		ActivePath = null;
	}

	internal bool ContainsName(string A_0)
	{
		int count = Names.Count;
		for (int i = 0; i < count; i++)
		{
			string text = (string)Names[i];
			if (text == A_0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The first match wins; null comes back when no link's Text equals A_0.
	/// </summary>
	internal LinkInfo FindFolder(string A_0)
	{
		for (int i = 0; i < Folders.Count; i++)
		{
			LinkInfo link = (LinkInfo)Folders[i];
			if (link.Text == A_0)
			{
				return link;
			}
		}
		return null;
	}

	internal void Refresh()
	{
		Notifier.Refresh();
	}

	/// <summary>
	/// Matches are gathered first and removed afterwards, since removing inside the indexed loops
	/// would skip the element after each removal. Links are tested on Text and entries on Share,
	/// each against a string from RecordTableEnumerator.b with a different key; IsUpdating is
	/// cleared at the end.
	/// </summary>
	internal void ClearAll()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < Folders.Count; i++)
		{
			LinkInfo link = (LinkInfo)Folders[i];
			if (link.Text != RecordTableEnumerator.b("", 0))
			{
				continue;
			}
			arrayList.Add(link);
		}
		foreach (object folder in arrayList)
		{
			Folders.Remove(folder);
		}
		arrayList.Clear();
		for (int j = 0; j < Items.Count; j++)
		{
			FilePathInfo item = (FilePathInfo)Items[j];
			if (item.Share == RecordTableEnumerator.b("", 0))
			{
				arrayList.Add(item);
			}
		}
		foreach (object item2 in arrayList)
		{
			Items.Remove(item2);
		}
		IsUpdating = false;
	}
}
