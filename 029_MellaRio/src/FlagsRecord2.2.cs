/// <summary>
/// Tag 4158 record: byte 0 flags locked (1) and selected (2); byte 2 is fixed at 18.
/// </summary>
internal class FlagsRecord2 : PacketBase
{
	internal FlagsRecord2(ShapeFormat format)
	{
		Tag((short)4158);
		Size(4);
		data = new byte[4];
		if (format.IsLocked())
		{
			data[0] = 1;
		}
		if (format.IsSelected())
		{
			data[0] |= 2;
		}
		data[2] = 18;
	}
}
