/// <summary>
/// A raw-byte record whose header type is set to msofbtClientData on construction.
/// </summary>
internal class ClientDataRecord : BinaryBlob
{
	internal ClientDataRecord(WelriTec.Document doc) : base(doc)
	{
		GetHeader().Type = WelriTec.Core.Escher.MSOFBT.msofbtClientData;
	}
}
