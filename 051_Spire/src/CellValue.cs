using Spire.DataExport.CollectionEditors;
using MellaRio.File;
using System;
using System.Text;

internal class CellValue : IndexedRecord
{
	private WorkbookSerializer prpr_book;

	public CellValue(ExportSessionBase biff_curBook, ushort biffType, ushort biffLength, byte[] biffData) : base(biff_curBook, biffType, biffLength, biffData)
	{
		if (biff_curBook is WorkbookSerializer)
		{
			this.prpr_book = biff_curBook as WorkbookSerializer;
		}
		else
		{
			this.prpr_book = null;
		}
	}

	protected virtual BiffCellType GetCellType()
	{
		return BiffCellType.Unknown;
	}

	protected virtual bool GetIsEmpty()
	{
		return false;
	}

	protected virtual string GetString2()
	{
		return string.Empty;
	}

	protected virtual void SetValueCore(string val)
	{
		int num = 11;
		throw new Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", num)), this.Label(), HyperlinksCollectionEditor.b("", num)));
	}

	protected virtual bool ExpectBoolean()
	{
		int num = 13;
		throw new Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", num)), this.Label(), HyperlinksCollectionEditor.b("", num)));
	}

	protected virtual void SetBoolean(bool val)
	{
		int num = 3;
		throw new Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", num)), this.Label(), HyperlinksCollectionEditor.b("", num)));
	}

	protected virtual double GetNumber()
	{
		int num = 9;
		throw new Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", num)), this.Label(), HyperlinksCollectionEditor.b("", num)));
	}

	protected virtual void SetValueCore(double val)
	{
		int num = 9;
		throw new Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", num)), this.Label(), HyperlinksCollectionEditor.b("", num)));
	}

	protected virtual DateTime GetDateTime()
	{
		int num = 15;
		throw new Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", num)), this.Label(), HyperlinksCollectionEditor.b("", num)));
	}

	protected virtual void SetValueCore(DateTime val)
	{
		int num = 5;
		throw new Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", num)), this.Label(), HyperlinksCollectionEditor.b("", num)));
	}

	protected virtual object GetObject()
	{
		return null;
	}

	protected virtual void SetValueCore(object val)
	{
		int num = 2;
		throw new Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", num)), this.Label(), HyperlinksCollectionEditor.b("", num)));
	}

	public WorkbookSerializer Parent()
	{
		return this.prpr_book;
	}

	public ushort Flags()
	{
		return BiffUtility.ano(this.Data(), 4);
	}

	public void SetFlags(ushort val)
	{
		BiffUtility.WriteUInt16(this.Data(), 4, val);
	}

	public ushort Style()
	{
		return this.Sheet().Owner().qu().mo().ath((int) this.Flags()).dh();
	}

	public BiffCellType CellType()
	{
		return this.GetCellType();
	}

	public bool IsEmpty()
	{
		return this.GetIsEmpty();
	}

	public bool IsString()
	{
		return (this.CellType() == BiffCellType.String);
	}

	public bool IsBoolean()
	{
		return (this.CellType() == BiffCellType.Boolean);
	}

	public bool IsNumeric()
	{
		return (this.CellType() == BiffCellType.Numeric);
	}

	public bool IsDateTime()
	{
		return (this.CellType() == BiffCellType.DateTime);
	}

	public bool IsTimeOnly()
	{
		if (this.CellType() != BiffCellType.DateTime)
		{
			return false;
		}
		DateTime time = this.DateValue();
		if (time.Hour != 0)
		{
			return false;
		}
		DateTime time2 = this.DateValue();
		if (time2.Minute != 0)
		{
			return false;
		}
		DateTime time3 = this.DateValue();
		if (time3.Second != 0)
		{
			return false;
		}
		DateTime time4 = this.DateValue();
		return time4.Millisecond == 0;
	}

	public bool IsDateOnly()
	{
		if (this.CellType() != BiffCellType.DateTime)
		{
			return false;
		}
		DateTime time = this.DateValue();
		if (time.Year != 0)
		{
			return false;
		}
		DateTime time2 = this.DateValue();
		if (time2.Month != 0)
		{
			return false;
		}
		DateTime time3 = this.DateValue();
		return time3.Day == 0;
	}

	public bool IsUnknown()
	{
		return (this.CellType() == BiffCellType.Unknown);
	}

	public string Text()
	{
		return this.GetString2();
	}

	public void SetText(string val)
	{
		this.SetValueCore(val);
	}

	public bool BoolValue()
	{
		return this.ExpectBoolean();
	}

	public void SetBoolValue(bool val)
	{
		this.SetBoolean(val);
	}

	public double NumberValue()
	{
		return this.GetNumber();
	}

	public void SetNumberValue(double val)
	{
		this.SetValueCore(val);
	}

	public DateTime DateValue()
	{
		return this.GetDateTime();
	}

	public void SetDateValue(DateTime val)
	{
		this.SetValueCore(val);
	}

	public object ObjectValue()
	{
		return this.GetObject();
	}

	public void SetObject(object val)
	{
		this.SetValueCore(val);
	}

	public object Value()
	{
		return this.GetObject();
	}

	public void SetObjectValue(object val)
	{
		this.SetValueCore(val);
	}

	public string Label()
	{
		return (BiffUtility.ColumnIndexToName((int) this.RowIndex()) + BiffUtility.IntToString((int) this.ColumnIndex()));
	}
}
