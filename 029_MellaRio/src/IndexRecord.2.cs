/// <summary>
/// Two-byte record holding the index, cast to ushort, in BitConverter byte order.
/// </summary>
internal class IndexRecord : PacketBase
{
	internal IndexRecord(int index)
	{
		Tag((short)4134);
		Size(2);
		data = new byte[2];
		System.Array.Copy(System.BitConverter.GetBytes((ushort)index), data, 2);
	}
}
