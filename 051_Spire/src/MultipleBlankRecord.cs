/*
 * Expands one multi-cell blank record into single-cell records, one per CreateRecord call. Each
 * call copies the leading 16-bit field, adds the offset to the second, takes the offset-th 16-bit
 * value after the 4-byte head, and advances the offset. IsComplete lets the caller stop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Spire.DataExport.Common;

internal class MultipleBlankRecord : ItemNode
{
	public MultipleBlankRecord(DataSourceSession recordProvider, ushort recordType, ushort recordDataLen, byte[] recordData)
		: base(recordProvider, recordType, recordDataLen, recordData)
	{
	} 

	public override bool IsComplete
	{
		get
		{
			// For example, with Size() of 10, this becomes true once the offset reaches 2, since 4
			// + 3 * 2 = 10.
			return 4 + (m_iOffset+1) * 2 >= Size();
		}
	}

	public override BiffCell CreateRecord()
	{
        const int MERR = 9;
        const int recordDataLen = 6;
        byte[] recordData = new byte[recordDataLen];
        BiffCell cell;
        
		try
		{
			CellBinaryUtils.WriteUInt16(recordData, 0, CellBinaryUtils.ReadUInt16(Data, 0));
			CellBinaryUtils.WriteUInt16(recordData, 2, (ushort)(CellBinaryUtils.ReadUInt16(Data, 2) + m_iOffset));
			CellBinaryUtils.WriteUInt16(recordData, 4, CellBinaryUtils.ReadUInt16(Data, 4 + m_iOffset * 2));
			m_iOffset += 1;

			cell = new FooterRecord(Owner, 0x201, recordDataLen, recordData);
		}
		catch (Exception ex)
		{
            // The original message is kept, but the caught exception is not attached as the inner
            // exception.
            throw new Exception(ex.Message + FormatsExport.b("z.d.\u0001_q7zןu=04\\\a", MERR));
		}

		return cell;
	}
}
