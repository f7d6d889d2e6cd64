/// <summary>
/// Holds a 16-bit flag word, with bits 0–3 as four booleans and the upper 12 bits kept in
/// remainingBits. Read skips the next two bytes and Write puts two zero bytes in their place.
/// Example: 0x0013 gives enabled and flag2 true and remainingBits 1.
/// </summary>
internal class sprỦ : spr័
{
	private bool enabled;
	private bool flag2;
	private bool flag3;
	private bool flag4;
	private ushort remainingBits;
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEnabled()
	{
		return enabled;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnabled(bool A_0)
	{
		enabled = A_0;
	}
	protected override void Read(System.IO.BinaryReader A_0)
	{
		ushort num = A_0.ReadUInt16();
		enabled = (num & 1) == 1;
		flag2 = (num & 2) == 2;
		flag3 = (num & 4) == 4;
		flag4 = (num & 8) == 8;
		remainingBits = (ushort)(num >> 4);
		A_0.ReadBytes(2);
	}
	protected override void Write(System.IO.BinaryWriter A_0)
	{
		ushort value = (ushort)((remainingBits << 4) | (enabled ? 1 : 0) | (flag2 ? 2 : 0) | (flag3 ? 4 : 0) | (flag4 ? 8 : 0));
		A_0.Write(value);
		A_0.Write((ushort)0);
	}
}
