/// <summary>
/// Packet tagged 2138 whose data is filled by SetPosition: if neither value is -1, a 16-byte body
/// stores both as 16-bit values at offsets 10 and 14; otherwise a 12-byte body stores the other
/// value at offset 10.
/// </summary>
internal class SetPositionCommand : PacketBase
{
	internal SetPositionCommand()
	{
		Tag(2138);
	}
	internal void SetPosition(int first, int second)
	{
		int value;
		if (first != -1 && second != -1)
		{
			Size(16);
			this.data = new byte[]{90, 8, 0, 0, 9, 0, 2, 0, 1, 0, 0, 0, 1, 0, 0, 0};
			System.Array.Copy(System.BitConverter.GetBytes((ushort)first), 0, this.data, 10, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)second), 0, this.data, 14, 2);
		}
		else
		{
			if (first == -1)
			{
				value = second;
			}
			else
			{
				value = first;
			}
			Size(12);
			this.data = new byte[]{90, 8, 0, 0, 9, 0, 1, 0, 1, 0, 5, 0};
			System.Array.Copy(System.BitConverter.GetBytes((ushort)value), 0, this.data, 10, 2);
		}
	}
}
