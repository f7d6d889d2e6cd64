/*
 * Builds a 4-byte record body from a worksheet's flags and calculation mode, and writes the
 * adjusted flags back to the sheet. The constructor also sets the record code and length. ReadFrom
 * rebuilds only Data, on an existing packet. Bytes 0–1 hold the flags, byte 2 encodes the mode,
 * and byte 3 stays 0.
 */
using System;
using System.Text;

internal class ResponsePacket : PacketBase
    {
        internal long Position;
        internal ResponsePacket(Worksheet2 sheet)
            {
            SetRecordCode((short)4164);
            SetLength(4);
            Data = new byte[4];
            int flags = sheet.Flags;
            // Adds 24 unless the plot area has a layout set and that layout is manual. With 3
            // series, Flags 0 becomes 25.
            if (sheet.PlotArea.IsLayoutSet == false || sheet.PlotArea.IsManualLayout == false)
                flags |= 24;
            if (sheet.Series.Count > 1)
                flags |= 1;
            // BitConverter uses host byte order. On little-endian hosts, flags 25 gives bytes
            // 0x19, 0x00.
            Array.Copy(BitConverter.GetBytes((UInt16)flags), 0, Data, 0, 2);
            sheet.UpdateFlags((byte)flags);
            // Byte 2 stays 0 for any mode other than Zero or Interpolated.
            if (sheet.Style == CalcMode.Zero)
                Data[2] = 1;
            else if (sheet.Style == CalcMode.Interpolated)
                Data[2] = 2;
            }

        /// <summary>
        /// Repeats the constructor's body computation with the same side effect on the sheet.
        /// </summary>
        internal void ReadFrom(Worksheet2 sheet)
            {
            Data = new byte[4];
            int flags = sheet.Flags;
            if (sheet.PlotArea.IsLayoutSet == false || sheet.PlotArea.IsManualLayout == false)
                flags |= 24;
            if (sheet.Series.Count > 1)
                flags |= 1;
            Array.Copy(BitConverter.GetBytes((UInt16)flags), 0, Data, 0, 2);
            sheet.UpdateFlags((byte)flags);
            CalcMode mode;
            mode = sheet.Style;
            if (mode == CalcMode.Zero)
                Data[2] = 1;
            else if (mode == CalcMode.Interpolated)
                Data[2] = 2;
            }
    }
