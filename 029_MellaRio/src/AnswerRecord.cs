/// <summary>
/// Builds an 8-byte record with tag 246 from a cell reference's flags, index and limit; bytes 6–7
/// hold the coordinate count only when coordinates exist, and otherwise stay zero.
/// </summary>
internal class AnswerRecord : PacketBase
{
	internal AnswerRecord(CellReference3 reference)
	{
		Tag(246);
		Size(8);
		data = new byte[Size()];
		System.Array.Copy(System.BitConverter.GetBytes(reference.Flags), 0, data, 0, 2);
		System.Array.Copy(System.BitConverter.GetBytes(reference.Index), 0, data, 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes(reference.Limit), 0, data, 4, 2);
		if (reference.GetCoordinates() != null)
		{
			System.Array.Copy(System.BitConverter.GetBytes((ushort)reference.EnsureCoordinates().Count), 0, data, 6, 2);
		}
	}
}
