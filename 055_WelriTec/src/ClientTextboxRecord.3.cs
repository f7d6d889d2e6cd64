/*
 * Escher client record that carries one 32-bit textbox flags value. The constructor stamps the
 * header with the client-textbox record type, ReadData and WriteData move exactly four bytes, and
 * Clone returns a shallow copy.
 */
using System.Runtime.CompilerServices;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Documents;

class ClientTextboxRecord : EscherClientRecord
{
	
	private int _textboxFlags;
	
	public ClientTextboxRecord(Document doc) : base(doc)
	{
		base.GetHeader().SetRecordType(MSOFBT.msofbtClientTextbox);
	}
	
	[SpecialName]
	internal int GetTextboxFlags() { return _textboxFlags; }
	[SpecialName]
	internal void SetTextboxFlags(int A_0) { _textboxFlags = A_0; }
	
	protected override void ReadData(Stream A_0)
	{
	    // Read and write must stay symmetric, with one Int32 each way, or later records in the
	    // stream will be misaligned.
	    _textboxFlags = StreamHelper.ReadInt32(A_0);
	}
	protected override void WriteData(Stream A_0)
	{
	    StreamHelper.WriteInt32(A_0, _textboxFlags);
	}
	
	internal override EscherClientRecord Clone()
	{
		ClientTextboxRecord boundary = (ClientTextboxRecord)MemberwiseClone();
		boundary.m_spas = this.m_spas;
        return boundary;
	}
}
