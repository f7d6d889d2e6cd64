/*
 * Keeps a file name up to its first dot. Every store-reader query gets an empty answer: the entry
 * is not open, has no children and no named entry, and its revision is 0.
 */
using System.Runtime.CompilerServices;
using System.Collections;
using System;
internal partial class QualifiedTypeName : EntryDescriptor, IStoreReader
{
	private string baseName;
	internal QualifiedTypeName(NativeFileInfo fileInfo) : base(fileInfo)
	{
		if (fileInfo.FileName != null)
		{
			// For "report.tar.gz" the base name is "report". A name with no dot is kept whole, and
			// a null file name leaves baseName null.
			string[] array = fileInfo.FileName.Split(new char[]
			{
				'.'
			});
			if (array.Length > 0)
			{
				this.baseName = array[0];
			}
		}
	}
	public virtual IRecordHeader FindEntry(string name)
	{
		return null;
	}
	[SpecialName]
	public override bool IsOpen()
	{
		return false;
	}
	[SpecialName]
	public virtual bool HasChildren()
	{
		return false;
	}
	[SpecialName]
	public virtual IEnumerator GetChildren()
	{
		return null;
	}
	[SpecialName]
	public virtual int Revision()
	{
		return 0;
	}
	[SpecialName]
	public string BaseName()
	{
		return this.baseName;
	}
}
