/// <summary>
/// Fills a ColorTable's 256 Colors and Indices slots from the header color map. Offset 0 loads
/// grayscale colors and 1 the standard ones; for any Offset up to 1, each nonzero color is looked
/// up among image palette entries 1 to colorCount-1, recording the entry or zeroing both slots if
/// absent. A larger Offset is a stream position: the format byte's low seven bits choose a slot
/// list or (start, length) ranges of length+1 slots, numbered from code 1, skipping codes at or
/// above colorCount. Bit 0x80 adds (slot, 16-bit color) overrides, indexed by their first matching
/// entry from 0.
/// </summary>
internal class RecordParser
{
    private DataReader reader;
    private MetafileContext context;

    public RecordParser(MetafileContext context, DataReader reader)
    {
        this.reader = reader;
        this.context = context;
    }

    public void ParseRecords(ColorTable table)
    {
        int colorCount = this.context.GetImage().GetInfo().GetColorCount();
        if (this.context.GetHeader().GetColorMap().Offset <= 1L)
        {
            switch ((int) this.context.GetHeader().GetColorMap().Offset)
            {
                case 0:
                    for (int i = 0; i <= 0xff; i++)
                    {
                        table.Colors[i] = ColorPalette.GetInstance().GetGrayscale().GetColor((byte) i);
                    }
                    break;

                case 1:
                    for (int i = 0; i <= 0xff; i++)
                    {
                        table.Colors[i] = ColorPalette.GetInstance().GetStandard().GetColor((byte) i);
                    }
                    break;
            }
            for (int index = 0; index <= 0xff; index++)
            {
                if (table.Colors[index] == 0)
                {
                    continue;
                }
                bool found = false;
                for (ushort entry = 1; entry < colorCount; entry++)
                {
                    if (this.context.GetImage().GetPalette().GetEntries()[entry] == table.Colors[index])
                    {
                        table.Indices[index] = entry;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    table.Indices[index] = 0;
                    table.Colors[index] = 0;
                }
            }
            return;
        }

        this.reader.Seek(this.context.GetHeader().GetColorMap().Offset);
        byte format = this.reader.ReadByte();
        switch ((byte) (format & 0x7f))
        {
            case 0:
            {
                byte count = this.reader.ReadByte();
                for (int code = 1; code <= count; code++)
                {
                    byte index = this.reader.ReadByte();
                    if (code < colorCount)
                    {
                        table.Indices[index] = (ushort) code;
                        table.Colors[index] = this.context.GetImage().GetPalette().GetEntries()[code];
                    }
                }
                break;
            }

            case 1:
            {
                byte rangeCount = this.reader.ReadByte();
                ushort code = 1;
                for (int i = 0; i < rangeCount; i++)
                {
                    byte start = this.reader.ReadByte();
                    byte length = this.reader.ReadByte();
                    for (int n = 0; n < length + 1; n++)
                    {
                        int slot = start + n;
                        if (slot <= 0xff && code < colorCount)
                        {
                            table.Indices[slot] = code;
                            table.Colors[slot] = this.context.GetImage().GetPalette().GetEntries()[code];
                        }
                        code = (ushort) (code + 1);
                    }
                }
                break;
            }
        }

        if ((format & 0x80) == 0)
        {
            return;
        }
        byte extraCount = this.reader.ReadByte();
        for (int p = 0; p < extraCount; p++)
        {
            byte index = this.reader.ReadByte();
            ushort color = this.reader.ReadUInt16();
            table.Colors[index] = color;
            for (ushort entry = 0; entry < colorCount; entry++)
            {
                if (this.context.GetImage().GetPalette().GetEntries()[entry] == color)
                {
                    table.Indices[index] = entry;
                    break;
                }
            }
        }
    }
}
