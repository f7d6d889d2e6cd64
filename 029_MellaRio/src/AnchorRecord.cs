using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Security;

[MsoRecordTypeAttribute(MsoRecordType.msofbtAnchor)]
[CLSCompliant(false)]
internal partial class AnchorRecord : MsoRecordBase
{
	#region Проперти
	/// <summary>
	/// Gets or sets the left edge position of the picture.
	/// </summary>
	public int Left
	{
		get { return this.ankg; }
		set { this.ankg = value; }
	}

	/// <summary>
	/// Gets or sets the top edge position of the picture.
	/// </summary>
	public int Top
	{
		get { return this.ankh; }
		set { this.ankh = value; }
	}

	/// <summary>
	/// Gets or sets the right edge position of the picture.
	/// </summary>
	public int Right
	{
		get { return this.anki; }
		set { this.anki = value; }
	}

	/// <summary>
	/// Gets or sets the bottom edge position of the picture.
	/// </summary>
	public int Bottom
	{
		get { return this.ankj; }
		set { this.ankj = value; }
	}
	#endregion
	#region methods
	#region Set
	public AnchorRecord(MsoRecordBase parent)
		: base(parent)
	{

	}

	public AnchorRecord(MsoRecordBase parent, byte[] data, int offset)
		: base(parent, data, offset)
	{

	}
	#endregion
	#region  序列化and反序列化method
	public override void WriteContent(Stream A_0, int A_1, List<int> A_2, List<List<BiffRecordRaw>> A_3)
	{
		m_iLength = 16;
		MsoRecordBase.dth(A_0,ankg);
		MsoRecordBase.dth(A_0, ankh);
		MsoRecordBase.dth(A_0, anki);
		MsoRecordBase.dth(A_0, ankj);
	}

	public override void WriteContent(Stream A_0)
	{
		this.ankg = MsoRecordBase.dtk(A_0);
		this.ankh = MsoRecordBase.dtk(A_0);
		this.anki = MsoRecordBase.dtk(A_0);
		this.ankj = MsoRecordBase.dtk(A_0);
	}
	#endregion
	public override int GetStoreSize(ExcelVersion A_0)
	{
		return 16;
	}
	#endregion
}
