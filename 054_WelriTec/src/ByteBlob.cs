// Written from its callers (CellFormat3 Data/GetByteBlob, SubdocumentWriters footnote symbol): the sprmCSymbol operand, MS-DOC 2.6.1 CSymbolOperand (ftc, xchar).
using System;

internal class ByteBlob
{
	private byte[] data = new byte[4];

	internal void SetData(byte[] value)
	{
		data = new byte[4];
		Array.Copy(value, data, Math.Min(value.Length, 4));
	}

	internal byte[] GetData()
	{
		return data;
	}

	// ftc: the font index into SttbfFfn.
	internal short mfn()
	{
		return BitConverter.ToInt16(data, 0);
	}

	// xchar: the character code.
	internal char mfp()
	{
		return (char)BitConverter.ToUInt16(data, 2);
	}
}
