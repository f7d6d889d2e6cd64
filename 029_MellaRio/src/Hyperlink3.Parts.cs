// The names under which the files of the ExternalReference2 rendering (an alias of Hyperlink3) call the linked-book members.
using System.Collections;

internal partial class Hyperlink3
{
	// The external names (CellRecord3) of the link.
	internal ArrayList Parts()
	{
		return this.Entries();
	}

	internal void Parts(ArrayList value)
	{
		this.Entries(value);
	}

	// The sheet names of the linked book.
	internal string[] SheetNames()
	{
		return this.SubAddresses();
	}

	internal void SheetNames(string[] value)
	{
		this.SubAddresses(value);
	}

	internal void AddSheetName(string name)
	{
		this.AddSubAddress(name);
	}

	internal int IndexOfSheetName(string name)
	{
		return this.IndexOfSubAddress(name);
	}

	// The cached cell blocks, one per sheet.
	internal ArrayList Blocks()
	{
		return this.Details();
	}

	internal void Blocks(ArrayList value)
	{
		this.Details(value);
	}

	internal SortedRecordList2 GetOrCreateBlock(int index)
	{
		return this.GetOrCreateDetail(index);
	}

	internal SortedRecordList2 GetBlock(int index)
	{
		return this.GetDetail(index);
	}

	internal SortedRecordList2 GetBlockByName(string name)
	{
		return this.FindDetail(name);
	}

	internal SortedRecordList2 FindBlock(string name)
	{
		return this.FindOrCreateDetail(name);
	}

	internal bool IsLocal
	{
		get { return this.IsFileLink(); }
		set { this.IsFileLink(value); }
	}

	internal bool IsRemote
	{
		get { return this.IsUrlLink(); }
	}

	internal bool IsUnset
	{
		get { return this.IsEmpty(); }
	}

	internal string WorkbookName
	{
		get { return this.BaseAddress(); }
	}

	internal string SheetName
	{
		get { return this.FilePath(); }
	}

	internal void SetSubAddress(string name, string path)
	{
		this.SetAddressWithPrefix(name, path);
	}

	internal void JoinAddress(string name, string path)
	{
		this.JoinParts(name, path);
	}

	internal void ParseAddress(out string name, out string path)
	{
		this.ParsePathParts(out name, out path);
	}

	// The path with its directory steps encoded (those callers name the kind of path EncodingKind).
	internal static string EscapeName(string name, ValidationType encoding)
	{
		return EncodeAddress(name, encoding);
	}

	internal void SetReference(string name, string[] sheetNames, ValidationType encoding)
	{
		this.SetAddressAndSubAddresses(name, sheetNames, encoding);
	}
}
