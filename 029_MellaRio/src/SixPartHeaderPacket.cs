using System;

/// <summary>
/// Writes six 8-byte doubles back to back into a 48-byte payload, in the fixed order read from the
/// page setup.
/// </summary>
internal class SixPartHeaderPacket : BiffRecord
{
	internal SixPartHeaderPacket(PageSetup2 A_0)
	{
		recordId = 476;
		data = new byte[48];
		Array.Copy(BitConverter.GetBytes(A_0.LeftMargin()), 0, data, 0, 8);
		Array.Copy(BitConverter.GetBytes(A_0.RightMargin()), 0, data, 8, 8);
		Array.Copy(BitConverter.GetBytes(A_0.TopMargin()), 0, data, 16, 8);
		Array.Copy(BitConverter.GetBytes(A_0.BottomMargin()), 0, data, 24, 8);
		Array.Copy(BitConverter.GetBytes(A_0.HeaderMargin()), 0, data, 32, 8);
		Array.Copy(BitConverter.GetBytes(A_0.FooterMargin()), 0, data, 40, 8);
	}
}
