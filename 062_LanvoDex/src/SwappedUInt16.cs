/*
 * Stores a 16-bit value with its two bytes exchanged; for example, 0x1234 is kept as 0x3412.
 */
using System.Drawing.Printing;
using System.Windows.Forms;

internal struct SwappedUInt16
{
	private ushort swapped;

	public static SwappedUInt16 FromUInt16(ushort value)
	{
		return new SwappedUInt16
		{
			swapped = (ushort)((ushort)((ushort)(value & 0xFF) << 8) | (ushort)(value >> 8))
		};
	}

	/// <summary>
	/// Returns the stored value as it is, without swapping it back.
	/// </summary>
	public static ushort ToUInt16(SwappedUInt16 value)
	{
		return value.swapped;
	}
}
