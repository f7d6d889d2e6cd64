using Spire.DataExport.CollectionEditors;
using MellaRio.File;
using System;
using System.Text;

internal class IndexedRecord : DataRecord
{
	public IndexedRecord(ExportSessionBase biff_curBook, ushort biffType, ushort biffLength, byte[] biffData) : base(biff_curBook, biffType, biffLength, biffData)
	{
		int num = 3;
		if (biffLength < 4)
		{
			throw new Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", num)), biffType));
		}
	}

	public ushort RowIndex()
	{
		return BiffUtility.ano(this.Data(), 2);
	}

	public void SetRowIndex(ushort val)
	{
		BiffUtility.WriteUInt16(this.Data(), 2, val);
	}

	public ushort ColumnIndex()
	{
		return BiffUtility.ano(this.Data(), 0);
	}

	public void SetColumnIndex(ushort val)
	{
		BiffUtility.WriteUInt16(this.Data(), 0, val);
	}
}
