/// <summary>
/// Tag-4163 reply with A_1 as 16 bits at offset 0 and byte 2 set to 1 when A_0 is true or 2 when it
/// is false.
/// </summary>
internal class ReplyMessage : PacketBase
{
  internal ReplyMessage(bool A_0, int A_1)
  {
    this.Tag(4163);
    this.Size(4);
    this.data = new byte[4];
    if (!A_0)
      this.data[2] = 2;
    else
      this.data[2] |= 1;
    System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) A_1), 0, (System.Array) this.data, 0, 2);
  }
}
