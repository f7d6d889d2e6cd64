/*
 * Picks the record code from its contents: 1761 when both Primary and Secondary are set, otherwise
 * 1760. IsMarked and GetLength use the header code: 33 for any code other than 1760, 17 for 1760.
 * Read only checks that the stream matches the default signature.
 */
using System;
using System.IO;

internal class MarkedRecord:SignedRecord
{
	public static RecordSignature CreateDefault()
	{
		RecordSignature signature = new RecordSignature();
		signature.ResetTailShort(0);
		signature.AddShort(1760);
		signature.AddShort(1761);
		signature.ResetInt(61470);
		return signature;
	}

	public override RecordSignature Create()
	{
		return MarkedRecord.CreateDefault();
	}

	protected override bool IsMarked()
	{
		return Header().Code() == 1761;
	}

	protected override int GetLength()
	{
		if (Header().Code() != 1760)
		return 33;
		else
		return 17;
	}

	protected override short GetCode()
	{
		if (Secondary() != null && Primary() != null)
			return 1761;
		return 1760;
	}

	protected override void Read(BinaryReader A_0)
	{
		int code = 9;
		if (!RecordSignature.ReadAndMatch(CreateDefault(), A_0))
	    {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", code));
	    }
	}

}
