/*
 * A byte-payload record whose header type is set to msofbtClientData on construction.
 */
using WelriTec;
using WelriTec.Core.Escher;

internal class ClientDataPayload : BinaryPayload
{
	internal ClientDataPayload(Document document) : base(document)
	{
		dwd().owo(MSOFBT.msofbtClientData);
	}
}
