/// <summary>
/// Builds a 4-byte packet with tag 259 that carries the frame's ExternIndex as an Int16 in bytes
/// 2–3.
/// </summary>
internal class ConnectRequest : PacketBase
{
	/// <summary>
	/// 构造函数。
	/// </summary>
	internal ConnectRequest(FormulaCell4 chartFrame)
	{
		this.Tag(259);
		this.Size(4);
		this.data = new byte[this.Size()];
		System.Array.Copy(System.BitConverter.GetBytes((System.Int16)chartFrame.ExternIndex), 0, this.data, 2, 2);
	}
}
