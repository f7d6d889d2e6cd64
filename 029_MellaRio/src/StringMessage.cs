/// <summary>
/// Tag-516 packet whose payload holds three 16-bit values followed by a string encoded by
/// SpreadsheetUtilities.EncodeAsSingleByteChars.
/// </summary>
internal class StringMessage : PacketBase
{
  internal StringMessage()
  {
    this.Tag(516);
  }

  internal void WriteStringMessage(ushort A_0, ushort A_1, ushort A_2, string A_3)
  {
    // An empty string gives a 9-byte payload whose length and flag bytes 6 to 8 stay zero.
    if (A_3 == "")
    {
      this.Size(9);
      this.data = new byte[this.Size()];
      System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_0), 0, (System.Array) this.data, 0, 2);
      System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_1), 0, (System.Array) this.data, 2, 2);
      System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_2), 0, (System.Array) this.data, 4, 2);
      return;
    }
    byte[] bytes = SpreadsheetUtilities.EncodeAsSingleByteChars(A_3);
    this.Size((short) (9 + bytes.Length));
    this.data = new byte[this.Size()];
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_0), 0, (System.Array) this.data, 0, 2);
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_1), 0, (System.Array) this.data, 2, 2);
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_2), 0, (System.Array) this.data, 4, 2);
    System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) A_3.Length), 0, (System.Array) this.data, 6, 2);
    // Byte 8 becomes 1 when the encoded byte count differs from the character count stored at
    // offset 6.
    if (A_3.Length != bytes.Length)
      this.data[8] = 1;
    System.Array.Copy((System.Array) bytes, 0, (System.Array) this.data, 9, bytes.Length);
  }

  /// <summary>
  /// After WriteStringMessage, this replaces the value written from A_1 at offset 2, and a later
  /// WriteStringMessage call reallocates the data and discards the change.
  /// </summary>
  internal void WriteCode(ushort A_0)
  {
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_0), 0, (System.Array) this.data, 2, 2);
  }
}
