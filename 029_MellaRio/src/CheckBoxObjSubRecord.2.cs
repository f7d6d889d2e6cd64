using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Check box sub-record of an object.
/// </summary>
[CLSCompliant(false)]
internal partial class CheckBoxObjSubRecord : ObjSubRecord
{
	#region properties
	/// <summary>
	/// Gets or sets the type of the check.
	/// </summary>
	/// <value>The type of the check.</value>
	public CheckState CheckState
	{
		get { return (CheckState)this.anjy; }
        set { this.anjy = (byte)value; }
	}
	#endregion

	#region Methods
	#region Set
	public CheckBoxObjSubRecord()
		: base(TObjSubRecordType.ftCbls)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CheckBoxObjSubRecord"/> class.
	/// </summary>
	/// <param name="subType">Type of the sub.</param>
	/// <param name="rawSize">Size of the raw.</param>
	/// <param name="data">The data.</param>
	[CLSCompliant(false)]
	public CheckBoxObjSubRecord(TObjSubRecordType subType, ushort rawSize, Byte[] data)
		: base(subType, rawSize, data)
	{ }

	#endregion

	#region Set data members

	/// <summary>
	/// Initializes the objects from stream.
	/// </summary>
	protected override void ParseBody(byte[] A_0)
	{
	    if (A_0 == null)
	        throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		this.anjy = A_0[0];
	}

	/// <summary>
	/// Serializes start of record in the specified writer.
	/// </summary>
	/// <param name="A_0"><see cref="DataProvider"/> instance to serialize to.</param>
	public override void WriteBody2(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1)
	{
		A_0.WriteInt16(A_1, (short)SubRecordType);
		A_1 += 2;
		short recordSize = (short)(__n5feceb66ffc86f38d952786c(MellaRio.ExcelVersion.Version97to2003) - 4);
		A_0.WriteInt16(A_1, recordSize);
		A_1 += 2;
		A_0.WriteByte(A_1, this.anjy);
		A_1++;
		A_0.WriteInt32(A_1, 0);
		A_1 += 4;
		A_0.WriteInt32(A_1, 0);
		A_1 += 4;

		A_0.WriteByte(A_1, 0x00);
		A_1++;
		A_0.WriteByte(A_1, 0x03);
		A_1++;
		A_0.WriteByte(A_1, 0x00);
		A_1++;
	}
	#endregion

	/// <summary>
	/// Gets the full length of the record.
	/// </summary>
	/// <returns>Record length.</returns>
	public override int GetBodySize(ExcelVersion A_0)
	{
		return 16;//fixed record size
	}
	#endregion
}
