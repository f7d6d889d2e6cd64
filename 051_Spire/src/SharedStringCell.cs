using MellaRio.File;
using System;

internal partial class SharedStringCell : CellValue
{
	private bool m_disposed;
	private ExportWriter prp_sharedString;

	public SharedStringCell(ExportSessionBase biff_curBook, ushort biffType, ushort biffLength, byte[] biffData) : base(biff_curBook, biffType, biffLength, biffData)
	{
		int index = this.eq();
		this.prp_sharedString = this.Formats().cbq(index);
		this.prp_sharedString.Lock();
		this.prp_sharedString.__n5feceb66ffc86f38d952786c(new EventHandler(this.prp_sharedString_RefCoutZero));
	}

	protected override void Dispose(bool disposing)
	{
		if (!this.m_disposed)
		{
			try
			{
				if (disposing && this.prp_sharedString != null)
				{
					this.prp_sharedString.Unlock();
				}
				this.m_disposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}

	private void prp_sharedString_RefCoutZero(object sender, EventArgs args)
	{
		this.prp_sharedString = null;
	}

	protected override BiffCellType GetCellType()
	{
		return BiffCellType.String;
	}

	protected override string GetString2()
	{
		return this.prp_sharedString.Source().ass();
	}

	protected override void SetValueCore(string val)
	{
		ExportWriter sharedString = this.prp_sharedString;
		this.prp_sharedString = this.Formats().cbq(this.Formats().cbq(val));
		if (sharedString != null)
		{
			sharedString.Unlock();
		}
	}

	protected override object GetObject()
	{
		return this.GetString2();
	}

	protected override void SetValueCore(object val)
	{
		this.SetValueCore((string) val);
	}
}
