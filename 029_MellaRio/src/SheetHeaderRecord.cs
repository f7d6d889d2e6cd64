/*
 * Builds an 8-byte record with tag 242 from a data format as four consecutive 2-byte fields.
 */
using System;

/// <summary>
/// Dataformat.
/// </summary>
internal class SheetHeaderRecord : PacketBase
{
    /// <summary>
    /// Ctor.
    /// </summary>
    internal SheetHeaderRecord(CellFormat6 dataformat)
    {
        Tag(242);
        Size(0x0008);
        data = new byte[Size()];

        // Each field takes only the first two bytes BitConverter returns for the value.
        Array.Copy(BitConverter.GetBytes(dataformat.Packed),
                                                     0, data, 0, 2);
        Array.Copy(BitConverter.GetBytes(dataformat.Options),
                                                     0, data, 2, 2);
        Array.Copy(BitConverter.GetBytes(dataformat.BuildFlags()),
                                            0, data, 4, 2);
        // A count above 65535 wraps when cast to ushort.
        Array.Copy(BitConverter.GetBytes((ushort)dataformat.Items.Count),
                                            0, data, 6, 2);
    }
}
