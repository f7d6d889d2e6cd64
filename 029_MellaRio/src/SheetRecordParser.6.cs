using System;
using System.IO;
using System.Text;

internal partial class SheetRecordParser
{
#if MELLARIO_SHEETSHAPE_UNUSED // the DXF reader into the cell format SheetShape (out, reached by nothing built); RecordParser4.DecodeRecord (RecordParser4.DecodeRecord) is its built twin over CellFormat7
    internal static int ParseRecord(byte[] data, int offset, SheetShape shape)
    {
        Workbook2 workbook = shape.Drawing;
        uint flags = BitConverter.ToUInt32(data, offset);
        offset += 4;
        ushort options = BitConverter.ToUInt16(data, offset);
        bool hasInlineText = (data[offset] & 1) != 0;
        offset += 2;
        if (flags == 0)
        {
            return offset;
        }

        if ((flags & 0x02000000) != 0)
        {
            if (hasInlineText)
            {
                int length = BitConverter.ToUInt16(data, offset);
                offset += 2;
                if (length > 0)
                {
                    shape.Text(ReadString(data, ref offset));
                }
            }
            else
            {
                int index = data[offset + 1];
                for (int k = 0; k < workbook.rfd().Count; k++)
                {
                    StringRecord6 record = (StringRecord6)workbook.rfd()[k];
                    if (record.Index != index)
                    {
                        continue;
                    }
                    if (record.Text != null && record.Text != "")
                    {
                        shape.Text(record.Text);
                    }
                    break;
                }
                shape.Level2(index);
                offset += 2;
            }
        }

        if ((flags & 0x04000000) != 0)
        {
            bool fForm = BitConverter.ToInt32(data, offset + 92) == 0;
            bool fEntry = BitConverter.ToInt32(data, offset + 96) == 0;
            bool fSummary = BitConverter.ToInt32(data, offset + 100) == 0;
            bool fAutocolor = (data[offset + 88] & 2) == 0;
            bool fLocked = (data[offset + 88] & 128) == 0;
            int nLineWidth = BitConverter.ToInt32(data, offset + 64);
            if (nLineWidth != -1)
            {
                shape.ChildShapes.vgo((int)(short)(nLineWidth / 20));
            }
            if (fAutocolor)
            {
                shape.ChildShapes.vgm((data[offset + 68] & 2) != 0);
            }
            if (fSummary)
            {
                shape.ChildShapes.vgm((int)BitConverter.ToUInt16(data, offset + 72));
            }
            if (fLocked)
            {
                shape.ChildShapes.vgn((data[offset + 68] & 128) != 0);
            }
            if (fForm)
            {
                short nStyle = BitConverter.ToInt16(data, offset + 74);
                switch (nStyle)
                {
                    case 1:
                        shape.ChildShapes.vgs(true);
                        break;
                    case 2:
                        shape.ChildShapes.vgh(true);
                        break;
                }
            }
            if (fEntry)
            {
                short nUnderline = BitConverter.ToInt16(data, offset + 76);
                switch (nUnderline)
                {
                    case 0:
                        shape.ChildShapes.vgh(UnderlineStyle.None);
                        break;
                    case 1:
                        shape.ChildShapes.vgh(UnderlineStyle.Single);
                        break;
                    case 2:
                        shape.ChildShapes.vgh(UnderlineStyle.Double);
                        break;
                    case 33:
                        shape.ChildShapes.vgh(UnderlineStyle.SingleAccounting);
                        break;
                    case 34:
                        shape.ChildShapes.vgh(UnderlineStyle.DoubleAccounting);
                        break;
                }
            }
            int nColorIndex = BitConverter.ToInt32(data, offset + 80);
            if (nColorIndex != -1)
            {
                shape.ChildShapes.vgh(workbook.rdp().peq(nColorIndex));
            }
            offset += 118;
        }

        if ((flags & 0x08000000) != 0)
        {
            if ((flags & 0x01) == 0)
            {
                shape.Location(ErrorConverter.vyi(data[offset] & 7, false));
            }
            if ((flags & 0x02) == 0)
            {
                shape.Location(ErrorConverter.vyi((data[offset] & 0x70) >> 4, true));
            }
            if ((flags & 0x04) == 0)
            {
                shape.HasShadow((data[offset] & 0x80) != 0);
            }
            if ((flags & 0x08) == 0)
            {
                shape.Rotation((int)data[offset + 1]);
            }
            if ((flags & 0x20) == 0)
            {
                int indent = data[offset + 2] & 0x0F;
                int level = data[offset + 4];
                if (level == 255)
                {
                    shape.Transparency(indent);
                }
                else
                {
                    shape.Transparency(level);
                }
            }
            if ((flags & 0x40) == 0)
            {
                shape.IsLinked((data[offset + 2] & 0x10) != 0);
            }
            if ((flags & 0x80000000) != 0)
            {
                int mode = (data[offset + 2] & 0xC0) >> 6;
                switch (mode)
                {
                    case 0:
                        shape.SetMode(BorderStyle6.None);
                        break;
                    case 1:
                        shape.SetMode(BorderStyle6.Thin);
                        break;
                    case 2:
                        shape.SetMode(BorderStyle6.Medium);
                        break;
                }
            }
            offset += 8;
        }

        if ((flags & 0x10000000) != 0)
        {
            if ((options & 4) != 0)
            {
                shape.TextBody.ypf = true;
            }
            ushort nXFormType = BitConverter.ToUInt16(data, offset);
            uint nXForm = BitConverter.ToUInt16(data, offset + 2);
            int nX;
            if ((flags & 0x400) == 0)
            {
                shape.TextBody[BorderEdge.Left].aybr((BitField)(nXFormType & 0x000F));
                nX = (int)nXForm & 0x7F;
                shape.TextBody[BorderEdge.Left].aybs(workbook.rdp().peq(nX));
            }
            if ((flags & 0x800) == 0)
            {
                shape.TextBody[BorderEdge.Right].aybr((BitField)((nXFormType & 0x00F0) >> 4));
                nX = ((int)nXForm & 0x3F80) >> 7;
                shape.TextBody[BorderEdge.Right].aybs(workbook.rdp().peq(nX));
            }
            bool hasDiagonalDown = (nXForm & 0x4000u) != 0;
            bool hasDiagonalUp = (nXForm & 0x8000u) != 0;
            nXForm = BitConverter.ToUInt32(data, offset + 4);
            if ((flags & 0x1000) == 0)
            {
                shape.TextBody[BorderEdge.Top].aybr((BitField)((nXFormType & 0x0F00) >> 8));
                nX = (int)nXForm & 0x7F;
                shape.TextBody[BorderEdge.Top].aybs(workbook.rdp().peq(nX));
            }
            if ((flags & 0x2000) == 0)
            {
                shape.TextBody[BorderEdge.Bottom].aybr((BitField)((nXFormType & 0xF000) >> 12));
                nX = ((int)nXForm & 0x3F80) >> 7;
                shape.TextBody[BorderEdge.Bottom].aybs(workbook.rdp().peq(nX));
            }
            if ((flags & 0x4000) == 0 && hasDiagonalDown)
            {
                shape.TextBody[BorderEdge.DiagonalDown].aybr((BitField)((nXForm & 0x1E00000u) >> 21));
                nX = ((int)nXForm & 0x1FC000) >> 14;
                shape.TextBody[BorderEdge.DiagonalDown].aybs(workbook.rdp().peq(nX));
            }
            if ((flags & 0x8000) == 0 && hasDiagonalUp)
            {
                shape.TextBody[BorderEdge.DiagonalUp].aybr((BitField)((nXForm & 0x1E00000u) >> 21));
                nX = ((int)nXForm & 0x1FC000) >> 14;
                shape.TextBody[BorderEdge.DiagonalUp].aybs(workbook.rdp().peq(nX));
            }
            offset += 8;
        }

        if ((flags & 0x20000000) != 0)
        {
            if ((flags & 0x10000) == 0)
            {
                shape.Placement((AlignmentCode)(data[offset + 1] >> 2));
            }
            int colorIndex;
            if ((flags & 0x20000) == 0)
            {
                colorIndex = data[offset + 2] & 0x7F;
                shape.BackgroundColor(workbook.rdp().peq(colorIndex));
            }
            if ((flags & 0x40000) == 0)
            {
                colorIndex = (BitConverter.ToUInt16(data, offset + 2) & 0x3F80) >> 7;
                shape.ForegroundColor(workbook.rdp().peq(colorIndex));
            }
            offset += 4;
        }

        if ((flags & 0x40000000) != 0)
        {
            if ((flags & 0x100) == 0)
            {
                shape.IsEditable((data[offset] & 1) != 0);
            }
            if ((flags & 0x200) == 0)
            {
                shape.IsEnabled((data[offset] & 2) != 0);
            }
            offset += 2;
        }
        return offset;
    }
#endif

    private static string ReadString(byte[] data, ref int offset)
    {
        int nXString = BitConverter.ToUInt16(data, offset);
        string nXStringResult = null;

        if (data[offset + 2] != 0)
        {
            nXStringResult = Encoding.Unicode.GetString(data, offset + 3, nXString * 2);
            offset = offset + 3 + (nXString * 2);
        }
        else
        {
            nXStringResult = Encoding.ASCII.GetString(data, offset + 3, nXString);
            offset = offset + 3 + nXString;
        }
        return nXStringResult;
    }

#if SHEETRECORDPARSER_B // instance record readers of the B .xls sheet reader (its other files are out of the build); ParseRecord above is built for FormulaRecord2
    private byte[] ReadPayload2(BinaryStreamReader reader)
    {
        ReadPayload(reader);
        byte[] result = payload;
        while (true)
        {
            recordId = reader.ReadUInt16(headerBuffer);
            if (recordId != 2165)
            {
                break;
            }
            ReadPayload(reader);
            byte[] byt = new byte[result.Length + recordLength - 4 - 8];
            Array.Copy(result, 0, byt, 0, result.Length);
            Array.Copy(payload, 4 + 8, byt, result.Length, recordLength - 4 - 8);
            result = byt;
        }
        reader.SeekRelative(-2);
        return result;
    }

    private void ReadNameTable(PageMargins2 margins, BinaryStreamReader reader, byte[] expected)
    {
        ReadPayload(reader);
        int i = 4 + 8;

        if (i + 16 < recordLength)
        {
            bool skipBlock = true;
            if (expected != null)
            {
                for (int j = 0; j < 16; j++)
                {
                    if (payload[i + j] != expected[j])
                    {
                        skipBlock = false;
                        break;
                    }
                }
            }
            else
            {
                for (int j = 0; j < 16; j++)
                {
                    if (payload[i + j] != 0)
                    {
                        skipBlock = false;
                        break;
                    }
                }
            }
            if (skipBlock)
            {
                i += 16;
            }
        }

        margins.tww(payload[i]);
        i += 2;

        int nGHLen = BitConverter.ToUInt16(payload, i);
        int nGDLen = BitConverter.ToUInt16(payload, i + 2);
        int nGSLen = BitConverter.ToUInt16(payload, i + 4);
        int nGFLen = BitConverter.ToUInt16(payload, i + 6);
        i += 8;

        if (nGHLen != 0)
        {
            string groupHeadSm;
            nGHLen = BitConverter.ToUInt16(payload, i);
            i += 2;
            if (payload[i] != 0)
            {
                groupHeadSm = Encoding.Unicode.GetString(payload, i + 1, nGHLen * 2);
                i += 1 + nGHLen * 2;
            }
            else
            {
                groupHeadSm = Encoding.ASCII.GetString(payload, i + 1, nGHLen);
                i += 1 + nGHLen;
            }
            margins.two = new string[3];
            PageMargins2.tww(groupHeadSm, margins.two);
        }

        if (nGDLen != 0)
        {
            string groupRecordsSm;
            nGDLen = BitConverter.ToUInt16(payload, i);
            i += 2;
            if (payload[i] != 0)
            {
                groupRecordsSm = Encoding.Unicode.GetString(payload, i + 1, nGDLen * 2);
                i += 1 + nGDLen * 2;
            }
            else
            {
                groupRecordsSm = Encoding.ASCII.GetString(payload, i + 1, nGDLen);
                i += 1 + nGDLen;
            }
            margins.twp = new string[3];
            PageMargins2.tww(groupRecordsSm, margins.twp);
        }

        if (nGSLen != 0)
        {
            string groupTrailerSm;
            nGSLen = BitConverter.ToUInt16(payload, i);
            i += 2;
            if (payload[i] != 0)
            {
                groupTrailerSm = Encoding.Unicode.GetString(payload, i + 1, nGSLen * 2);
                i += 1 + nGSLen * 2;
            }
            else
            {
                groupTrailerSm = Encoding.ASCII.GetString(payload, i + 1, nGSLen);
                i += 1 + nGSLen;
            }
            margins.twr = new string[3];
            PageMargins2.tww(groupTrailerSm, margins.twr);
        }

        if (nGFLen != 0)
        {
            string groupFooterSm;
            nGFLen = BitConverter.ToUInt16(payload, i);
            i += 2;
            if (payload[i] != 0)
            {
                groupFooterSm = Encoding.Unicode.GetString(payload, i + 1, nGFLen * 2);
                i += 1 + nGFLen * 2;
            }
            else
            {
                groupFooterSm = Encoding.ASCII.GetString(payload, i + 1, nGFLen);
                i += 1 + nGFLen;
            }
            margins.twq = new string[3];
            PageMargins2.tww(groupFooterSm, margins.twq);
        }
    }

    private void ReadEntry(BinaryStreamReader reader)
    {
        string rgbColor;
        int leftOverBytesCount;
        string colorName;
        byte[] byt;
        int totalBytesCount;
        int i, j;
        ReadPayload(reader);

        totalBytesCount = BitConverter.ToInt32(payload, 2);
        i = payload[6];
        if (i + 7 > recordLength || totalBytesCount < 0)
        {
            return;
        }
        colorName = Encoding.ASCII.GetString(payload, 7, i);
        j = 7 + i;
        leftOverBytesCount = recordLength - j;
        if (totalBytesCount <= leftOverBytesCount)
        {
            rgbColor = Encoding.Unicode.GetString(payload, j, totalBytesCount);
        }
        else
        {
            MemoryStream stream = new MemoryStream();
            stream.Write(payload, j, leftOverBytesCount);
            while (stream.Length < totalBytesCount)
            {
                recordId = reader.ReadUInt16(headerBuffer);
                if (recordId != 1084 && recordId != 60)
                {
                    break;
                }
                ReadPayload(reader);
                int count = (int)Math.Min((long)recordLength, totalBytesCount - stream.Length);
                if (count > 0)
                {
                    stream.Write(payload, 0, count);
                }
            }
            byt = stream.ToArray();
            rgbColor = Encoding.Unicode.GetString(byt, 0, byt.Length);
        }
        Target.jvv().ypw(colorName, rgbColor);
    }
#endif
}
