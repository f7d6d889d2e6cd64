/*
 * Packs chart options into a fixed 22-byte payload: variant kind, auto-scale flag, fill format, a
 * scale factor whose position depends on that format, then hole size and zoom.
 */
using System;

internal class VariantPacket : PacketBase
{
    internal VariantPacket(ChartOptions options)
    {
        Tag(4193);
        Size(22);
        data = new byte[22];

        FunctionId kind = options.Kind();
        // Any other kind leaves byte 0 at zero.
        if (kind == FunctionId.PieOfPie)
        {
            data[0] = 1;
        }
        else if (kind == FunctionId.BarOfPie)
        {
            data[0] = 2;
        }

        data[1] = (byte)(options.UseAutoScale() ? 1 : 0);

        // The Position and Percent formats store the factor as two bytes at offset 4 or 6. Value
        // stores it as an eight-byte double at offset 12. Custom writes no factor, and an unlisted
        // format leaves byte 2 at zero, which reads the same as Position.
        switch (options.FillFormat())
        {
            case ViewMode4.Position:
                data[2] = 0;
                Array.Copy(BitConverter.GetBytes((ushort)options.ScaleFactor()), 0, data, 4, 2);
                break;
            case ViewMode4.Value:
                data[2] = 1;
                Array.Copy(BitConverter.GetBytes((double)options.ScaleFactor()), 0, data, 12, 8);
                break;
            case ViewMode4.Percent:
                data[2] = 2;
                Array.Copy(BitConverter.GetBytes((ushort)options.ScaleFactor()), 0, data, 6, 2);
                break;
            case ViewMode4.Custom:
                data[2] = 3;
                break;
        }

        // Hole size and zoom are written for every format, at offsets 8 and 10.
        Array.Copy(BitConverter.GetBytes((ushort)options.HoleSizePercent()), 0, data, 8, 2);
        Array.Copy(BitConverter.GetBytes((ushort)options.ZoomPercent()), 0, data, 10, 2);
    }
}
