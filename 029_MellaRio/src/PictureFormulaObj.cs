using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// Summary description for PictureFormulaObj.
/// </summary>
[CLSCompliant(false)]
internal partial class PictureFormulaObj : ObjSubRecord, ICloneable
{
	#region Properties
	/// <summary>
	/// Gets or sets the picture link.
	/// </summary>
	public string PictureLink
	{
		get { return anju; }
        set { anju = value; }
	}
	#endregion

	#region Methods

	#region Set

	/// <summary>
	/// Initializes a new instance of the <see cref="PictureFormulaObj"/> class.
	/// </summary>
	public PictureFormulaObj()
		: base(TObjSubRecordType.ftPictFmla)
	{
		anjs = new byte[anjq.Length];
		System.Buffer.BlockCopy(anjq, 0, anjs, 0, anjs.Length);
		anjt = new byte[anjr.Length];
		System.Buffer.BlockCopy(anjr, 0, anjt, 0, anjt.Length);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PictureFormulaObj"/> class.
	/// </summary>
	/// <param name="subType">Type of the sub.</param>
	[CLSCompliant(false)]
	public PictureFormulaObj(TObjSubRecordType subType, ushort rawSize, Byte[] data)
		: base(subType, rawSize, data)
	{ }

	#endregion

	#region Set data members

	/// <summary>
	/// Initializes the objects from stream.
	/// </summary>
	protected override void ParseBits(byte[] A_0)
	{
		anjs = new byte[14];
		System.Buffer.BlockCopy(A_0, 0, anjs, 0, 14);
		int currentIndex = 14;
		anju = GetString16BitUpdateOffset(A_0, ref currentIndex);
		int count = A_0.Length - currentIndex;
		anjt = new byte[count];
		System.Buffer.BlockCopy(A_0, currentIndex, anjt, 0, count);
	}

	/// <summary>
	/// Serializes start of record in the specified writer.
	/// </summary>
	/// <param name="A_0"><see cref="DataProvider"/> instance to serialize to.</param>
	public override void WriteBody(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1)
	{
		A_0.WriteInt16(A_1, (short)SubRecordType);
		A_1 += 2;
		int recordSize = __n5feceb66ffc86f38d952786c(MellaRio.ExcelVersion.Version97to2003) - 4;
		A_0.WriteInt16(A_1, (short)recordSize);
		A_1 += 2;
		int length = anjs.Length;
		A_0.WriteBytes(A_1, anjs, 0, length);
		A_1 += length;
		A_1 += A_0.WriteString16Bit(A_1, this.anju, false);
		length = anjt.Length;
		A_0.WriteBytes(A_1, anjt, 0, length);
		A_1 += length;
	}

	/// <summary>
	/// Clones this instance.
	/// </summary>
	/// <returns>Cloned instance.</returns>
	public override object Clone()
	{
		PictureFormulaObj res = (PictureFormulaObj)base.Clone();
		res.anjs = ArrayCloner.qxt(anjs);
		res.anjt = ArrayCloner.qxt(anjt);
		return res;
	}

	/// <summary>
	/// Gets the full length of the record.
	/// </summary>
	/// <returns>Record length.</returns>
	public override int GetStoreSize(ExcelVersion A_0)
	{
		return 4 +  //SubRecord type
			anjt.Length +  //Picture data
			anjs.Length +  //PIOGrbit
			3 +            //FmlaType and FmlaLength
			this.anju.Length; //链接文件路径名，Length
	}

	#endregion

	static PictureFormulaObj()
	{
		anjq = new byte[]
	{0x1e,0x00,0x05,0x00,0x0c,0x97,0x41,0x07,0x02,0x08,0x08,0xe8,0x07,0x03};
		anjr = new byte[]
	{0x00,0x00,0x00,0x00,0x44,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};
	}
	#endregion
}
