/// <summary>
/// An archive entry with no children, entries or enumerator, revision 0 and never excluded; it
/// keeps the file name's text before the first dot, so "report.tar.gz" gives "report", and a null
/// name leaves it null.
/// </summary>
internal class DottedNameNode : ArchiveEntry, IExtendedStore
{
	private string prefix;

	internal DottedNameNode(NativeFileInfo fileInfo)
		: base(fileInfo)
	{
		if (fileInfo.FileName != null)
		{
			string title = fileInfo.FileName;
			char[] separators = new char[1] { '.' };
			string[] array = title.Split(separators);
			if (array.Length > 0)
			{
				prefix = array[0];
			}
		}
	}

	public virtual EntryBase GetEntry(string name)
	{
		return null;
	}

	protected internal override bool IsExcluded()
	{
		return false;
	}

	public virtual bool HasChildren()
	{
		return false;
	}

	public virtual System.Collections.IEnumerator GetEnumerator()
	{
		return null;
	}

	public virtual int Revision
	{
		get { return 0; }
	}

	public string GetPrefix()
	{
		return prefix;
	}
}
