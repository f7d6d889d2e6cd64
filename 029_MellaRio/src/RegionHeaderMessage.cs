/// <summary>
/// Encodes a HyperlinkRecord2 as a tag-566 packet with a 16-byte payload: the region bounds and
/// flags, then one or two row/column pairs chosen by which targets the record has.
/// </summary>
internal class RegionHeaderMessage : PacketBase
{
  internal RegionHeaderMessage(HyperlinkRecord2 A_0)
  {
    this.Tag(566);
    this.data = new byte[16];
    this.Size(16);
    RangeBounds range = A_0.Range;
    // FirstX and LastX are stored in 16 bits and FirstY and LastY in one byte each, so a FirstY of
    // 300 is stored as 44; byte 7 stays zero.
    System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) range.FirstX), 0, (System.Array) this.data, 0, 2);
    System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) range.LastX), 0, (System.Array) this.data, 2, 2);
    this.data[4] = (byte) range.FirstY;
    this.data[5] = (byte) range.LastY;
    this.data[6] = A_0.Flags();
    if (A_0.HasTargetFrame())
    {
      System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) A_0.FirstRow), 0, (System.Array) this.data, 8, 2);
      System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) A_0.FirstColumn), 0, (System.Array) this.data, 10, 2);
      System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) A_0.SecondRow), 0, (System.Array) this.data, 12, 2);
      System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) A_0.SecondColumn), 0, (System.Array) this.data, 14, 2);
    }
    else
    {
      // Without a target frame only one pair goes at offsets 8 and 10, the first pair when
      // HasAddress is true and otherwise the second, and bytes 12 to 15 stay zero.
      if (A_0.HasAddress())
      {
        System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) A_0.FirstRow), 0, (System.Array) this.data, 8, 2);
        System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) A_0.FirstColumn), 0, (System.Array) this.data, 10, 2);
      }
      else
      {
        System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) A_0.SecondRow), 0, (System.Array) this.data, 8, 2);
        System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) A_0.SecondColumn), 0, (System.Array) this.data, 10, 2);
      }
    }
  }
}
