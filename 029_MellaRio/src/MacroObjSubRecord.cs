using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Summary description for MacroObjSubRecord.
/// </summary>
internal partial class MacroObjSubRecord : ObjSubRecord, ICloneable
{
	private Ptg[] anjw;

	#region Properties
	/// <summary>
	/// Gets or sets the PTGs.
	/// </summary>
	/// <value>The PTGs.</value>
	public Ptg[] FormulaTokens
	{
		get { return this.anjw; }
		set 
		{
			anjw = value;
		}
	}
	#endregion

	#region Methods

	#region Set

	public MacroObjSubRecord()
		: base(TObjSubRecordType.ftMacro)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="MacroObjSubRecord"/> class.
	/// </summary>
	[CLSCompliant(false)]
	public MacroObjSubRecord(ushort rawSize, Byte[] data)
		: base(TObjSubRecordType.ftMacro, rawSize, data)
	{ }

	#endregion

	#region Set data members

	/// <summary>
	/// Initializes the objects from stream.
	/// </summary>
	protected override void ParseBits(byte[] A_0)
	{
		int index = 0;
		int formulaLength = System.BitConverter.ToUInt16(A_0, index);
		index += 2;
		index += 4;//reserved
		DataProvider data = new ByteArrayDataProvider(A_0);
		this.anjw = FormulaUtil.baxs(data, index, formulaLength, out index, ExcelVersion.Version97to2003);
	}
	public override void WriteBody(DataProvider A_0, int A_1)
	{
		byte[] ptgs = FormulaUtil.baxs(this.anjw, ExcelVersion.Version97to2003);
		int cbFmla = ptgs.Length;
		A_0.WriteUInt16(A_1, (ushort)cbFmla);
		A_1 += 2;
		A_0.WriteInt32(A_1, 0);//reserved
		A_1 += 4;
		A_0.WriteBytes(A_1, ptgs);
	}

	/// <summary>
	/// Gets the full length of the record.
	/// </summary>
	/// <returns>Record length.</returns>
	public override int GetStoreSize(ExcelVersion A_0)
	{
		int num = DataValidationRecord.GetPtgsSize(anjw, A_0, true) +//PTG array
			4 + //SubRecord type
			2 + //cbFmla
			4;//reserved
		if (num % 2 != 0)
			// Padding byte
			num++;
		return num;
	}

	#endregion
	#region Clone

	public override object Clone()
	{
		MacroObjSubRecord res = (MacroObjSubRecord)base.Clone();
		res.anjw = ArrayCloner.ClonePtgArray(anjw);
		return res;
	}

	#endregion // Clone

	#endregion
}
