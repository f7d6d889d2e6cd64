/*
 * Holds the four integer bounds of an anchor (left, top, right and bottom) in the fields mtc, mtd,
 * mte and mtf. ReadBody fills them from a stream with MsoRecordBase.esf, and WriteRecordBody
 * writes them back with MsoRecordBase.esc in the same order.
 */
using MsoRecords = MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;

[System.CLSCompliant(false), MsoRecordAttribute(MsoRecords.msofbtAnchor)]
internal partial class AnchorRecord : MsoRecordBase
{
	#region Properties

	public int Left
	{
		get
		{
			return this.mtc;
		}
		set
		{
			this.mtc = value;
		}
	}

	public int Top
	{
		get
		{
			return this.mtd;
		}
		set
		{
			this.mtd = value;
		}
	}

	public int Right
	{
		get
		{
			return this.mte;
		}
		set
		{
			this.mte = value;
		}
	}

	public int Bottom
	{
		get
		{
			return this.mtf;
		}
		set
		{
			this.mtf = value;
		}
	}
	#endregion
	#region Initialization

	public AnchorRecord(MsoRecordBase parent)
		: base(parent)
	{
	}
	public AnchorRecord(MsoRecordBase parent, byte[] arrRecordData, int iOffset)
		: base(parent, arrRecordData, iOffset)
	{
	}
	#endregion
	#region Methods

	public override void WriteRecordBody(System.IO.Stream stream, int iBias, System.Collections.Generic.List<int> arrLength,
		System.Collections.Generic.List<System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> l2dFields)
	{
		// The body length is fixed at 16, the same value GetDataLength returns. The fields must
		// stay in the order ReadBody reads them, or a written record will not read back the same.
		this.m_iLength = 16;
		MsoRecordBase.esc(stream, this.mtc);
		MsoRecordBase.esc(stream, this.mtd);
		MsoRecordBase.esc(stream, this.mte);
		MsoRecordBase.esc(stream, this.mtf);
	}
	public override void ReadBody(System.IO.Stream stream)
	{
		this.mtc = MsoRecordBase.esf(stream);
		this.mtd = MsoRecordBase.esf(stream);
		this.mte = MsoRecordBase.esf(stream);
		this.mtf = MsoRecordBase.esf(stream);
	}
	public override int GetDataLength(MellaRio.ExcelVersion version)
	{
		return 16;
	}
	#endregion
}
