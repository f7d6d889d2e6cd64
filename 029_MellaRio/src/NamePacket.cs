internal class NamePacket : BiffRecord
{
	internal NamePacket(string A_0)
	{
		recordId = 632;
		// Sized as 4 bytes plus two per character, written from offset 0.
		data = new byte[4 + A_0.Length * 2];
		int A_ = 0;
		BinaryCodec.WriteString(data, ref A_, A_0);
	}
}
