internal class LabelPacket : BiffRecord
{
	internal LabelPacket(string A_0)
	{
		recordId = 562;
		// Same layout as the name record: 4 bytes plus two per character.
		data = new byte[4 + A_0.Length * 2];
		int A_ = 0;
		BinaryCodec.WriteString(data, ref A_, A_0);
	}
}
