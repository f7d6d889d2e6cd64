/*
 * Converts between byte-encoded gradient styles and lists of colour stops. Each style table starts
 * with a six-byte header whose first UInt16 is the stop count, followed by eight-byte stop records
 * holding an RGB colour and a fixed-point position. BuildTrack decodes a table into a
 * DataPointCollection, optionally reversed or mirrored, and FindSegmentKind runs the decode the
 * other way, matching an existing collection against every BorderStyle5 table.
 */
using System;
using System.Drawing;

internal class TrackCodec
{
    /// <summary>
    /// Returns the first enum value, in Enum.GetValues order, whose stop count, positions and
    /// colours all equal those in points; if none matches, or the enum is empty, it returns
    /// BorderStyle5.Custom.
    /// </summary>
    internal static BorderStyle5 FindSegmentKind(Workbook2 workbook, DataPointCollection points)
    {
        BorderStyle5 value = default(BorderStyle5);
        byte[] buf = null;
        Int32 encCount = 0;
        Int32 encBitCount = 0;
        Boolean isFillZero = false;
        Int32 pos = 0;
        Int32 j = 0;
        Array enums = Enum.GetValues(typeof(BorderStyle5));

        foreach (BorderStyle5 v in enums)
        {
            value = v;
            buf = ColorCodes.GetStyleBytes(v);
            encCount = BitConverter.ToUInt16(buf, 0);
            encBitCount = BitConverter.ToUInt16(buf, 4);

            // A table is skipped only when its size field is not 8 and the count times that field
            // differs from the bytes after the header.
            if (encBitCount != 8 && encCount * encBitCount != buf.Length - 6)
                continue;

            if (encCount != points.Count)
                continue;

            isFillZero = true;
            pos = 6;

            j = 0;

            while (j < encCount)
            {
                ColorTint lfmt = points.GetAt(j);
                // FromArgb with three bytes sets alpha to 255, so the stop's colour from GetArgb
                // must also carry full alpha to compare equal.
                Color cr = Color.FromArgb(buf[pos], buf[pos + 1], buf[pos + 2]);
                Int32 cr0 = cr.ToArgb();
                pos += 4;
                // Position is a UInt16 fraction plus a whole byte, times 100: fraction 32768 with
                // whole 0 gives 50, whole 1 with fraction 0 gives 100.
                Double dr = (BitConverter.ToUInt16(buf, pos) / 65536f + buf[pos + 2]) * 100f;

                // Compares at Double.Epsilon, so only an exact match counts; the positions
                // compared here are scaled by 100 as in BuildTrack.
                if (Math.Abs(dr - lfmt.GetSeconds()) > Double.Epsilon)
                {
                    isFillZero = false;
                    break;
                }
                if (lfmt.Styles.GetArgb(workbook) != cr0)
                {
                    isFillZero = false;
                    break;
                }

                pos += 4;
                ++j;
            }
            if (isFillZero)
                break;
        }

        if (!isFillZero)
            return BorderStyle5.Custom;

        return value;
    }

    internal static DataPointCollection BuildTrack(GradientFill fill, BorderStyle5 style, Boolean reverse, Boolean mirror)
    {
        return BuildTrack(fill, ColorCodes.GetStyleBytes(style), reverse, mirror);
    }

    internal static DataPointCollection BuildTrack(GradientFill fill, byte[] data, Boolean reverse, Boolean mirror)
    {
        Int32 encCount = BitConverter.ToUInt16(data, 0);
        Int32 encBitCount = BitConverter.ToUInt16(data, 4);

        if (encBitCount != 8 && encCount * encBitCount != data.Length - 6)
            return null;

        Int32 index = 6;
        DataPointCollection lfmt = new DataPointCollection(fill);

        for (Int32 i = 0; i < encCount; i++)
        {
            ColorTint wsop = new ColorTint(lfmt);
            // Packs the three bytes as 0xRRGGBB.
            wsop.Styles.SetColor(FormulaErrorKind.Rgb, (data[index] << 16) + (data[index + 1] << 8) + data[index + 2]);
            index += 4;
            wsop.SetSeconds((BitConverter.ToUInt16(data, index) / 65536f + data[index + 2]) * 100f);
            index += 4;

            // Reversing flips each position to 100 minus itself and prepends the stop, so stops at
            // 0, 30, 100 come out as 0, 70, 100.
            if (reverse)
            {
                wsop.SetSeconds(100 - wsop.GetSeconds());
                lfmt.InsertAt(0, wsop);
            }
            else
            {
                lfmt.Append(wsop);
            }
        }

        if (!mirror)
            return lfmt;

        // Halves the decoded stops in place and adds a copy at 100 minus each half, inserted at
        // index encCount so GetAt(i) still reads an original; stops 0, 40, 100 become 0, 20, 50,
        // 80, 100, with 50 left unpaired.
        for (Int32 i = 0; i < encCount; i++)
        {
            ColorTint wsop = lfmt.GetAt(i);
            wsop.SetSeconds(wsop.GetSeconds() / 2);

            if (100 - wsop.GetSeconds() == wsop.GetSeconds())
                continue;

            ColorTint lfmu = new ColorTint(lfmt);
            lfmu.SetSeconds(100 - wsop.GetSeconds());
            lfmu.Styles.CopyFrom(wsop.Styles);
            lfmt.InsertAt(encCount, lfmu);
        }

        return lfmt;
    }

    /// <summary>
    /// Maps Preset0 through Preset23 to their byte tables; any other value yields null, which
    /// callers must check before decoding.
    /// </summary>
    internal static byte[] GetFormatBytes(ChannelKind value)
    {
        switch (value)
        {
            case ChannelKind.Preset0:
                return ColorCodes.GetPreset0Bytes();
            case ChannelKind.Preset1:
                return ColorCodes.GetPreset1Bytes();
            case ChannelKind.Preset2:
                return ColorCodes.GetPreset2Bytes();
            case ChannelKind.Preset3:
                return ColorCodes.GetPreset3Bytes();
            case ChannelKind.Preset4:
                return ColorCodes.GetPreset4Bytes();
            case ChannelKind.Preset5:
                return ColorCodes.GetPreset5Bytes();
            case ChannelKind.Preset6:
                return ColorCodes.GetPreset6Bytes();
            case ChannelKind.Preset7:
                return ColorCodes.GetPreset7Bytes();
            case ChannelKind.Preset8:
                return ColorCodes.GetPreset8Bytes();
            case ChannelKind.Preset9:
                return ColorCodes.GetPreset9Bytes();
            case ChannelKind.Preset10:
                return ColorCodes.GetPreset10Bytes();
            case ChannelKind.Preset11:
                return ColorCodes.GetPreset11Bytes();
            case ChannelKind.Preset12:
                return ColorCodes.GetPreset12Bytes();
            case ChannelKind.Preset13:
                return ColorCodes.GetPreset13Bytes();
            case ChannelKind.Preset14:
                return ColorCodes.GetPreset14Bytes();
            case ChannelKind.Preset15:
                return ColorCodes.GetPreset15Bytes();
            case ChannelKind.Preset16:
                return ColorCodes.GetPreset16Bytes();
            case ChannelKind.Preset17:
                return ColorCodes.GetPreset17Bytes();
            case ChannelKind.Preset18:
                return ColorCodes.GetPreset18Bytes();
            case ChannelKind.Preset19:
                return ColorCodes.GetPreset19Bytes();
            case ChannelKind.Preset20:
                return ColorCodes.GetPreset20Bytes();
            case ChannelKind.Preset21:
                return ColorCodes.GetPreset21Bytes();
            case ChannelKind.Preset22:
                return ColorCodes.GetPreset22Bytes();
            case ChannelKind.Preset23:
                return ColorCodes.GetPreset23Bytes();
            default:
                return null;
        }
    }
}
