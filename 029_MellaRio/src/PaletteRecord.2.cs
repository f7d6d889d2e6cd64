/*
 * Reads and writes the workbook color palette record: a 16-bit color count followed by four bytes
 * per color, in the order red, green, blue, alpha. ParseStructure fills the count and array from
 * the data. InfillInternalData writes them back and leaves m_iLength at the size that GetStoreSize
 * reports. Setting Colors keeps the count in step with the array.
 */
using System;

[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Palette)]
[System.CLSCompliant(false)]
internal class PaletteRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    [FieldLayoutAttribute(0, 2)]
    private ushort m_colorCount = 0x38;
    private PaletteColor[] m_colors;

    public PaletteRecord()
    {
    }
    public PaletteRecord(System.IO.Stream iStream, out int iBytesRead)
        : base(iStream, out iBytesRead)
    {
    }
    public PaletteRecord(int iLength)
        : base(iLength)
    {
    }

    public ushort ColorCount
    {
        get
        {
            unchecked
            {
                return m_colorCount;
            }
        }
    }

    public PaletteColor[] Colors
    {
        get
        {
            unchecked
            {
                return m_colors;
            }
        }
        set
        {
            unchecked
            {
                m_colors = value;
                // A null array sets the count to 0. The narrowing cast keeps the count within 16
                // bits.
                m_colorCount = (ushort)(value == null ? 0 : value.Length);
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetMinimumSize()
    {
        unchecked
        {
            // The smallest valid record holds only the two-byte count.
            return 2;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        unchecked
        {
            return 0xe2;
        }
    }

    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider data, int iOffset, int iDataSize, MellaRio.ExcelVersion version)
    {
        {
            m_colorCount = data.ReadUInt16(iOffset);
            // A count of 2 allocates two colors and reads bytes iOffset+2 through iOffset+9 after
            // the count.
            m_colors = new PaletteColor[m_colorCount];
            iOffset += 2;
            for (int i = 0; i < m_colorCount; i++)
            {
                m_colors[i].Red = data.ReadByte(iOffset);
                m_colors[i].Green = data.ReadByte(iOffset + 1);
                m_colors[i].Blue = data.ReadByte(iOffset + 2);
                m_colors[i].Alpha = data.ReadByte(iOffset + 3);

                unchecked
                {
                    iOffset = iOffset + 4;
                }
            }
        }
    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider data, int iOffset, MellaRio.ExcelVersion version)
    {
        {
            data.WriteUInt16(iOffset, m_colorCount);
            // m_iLength counts the bytes written from the record start. After the loop it equals 2
            // + 4 × count, for example 226 for 56 colors, matching GetStoreSize.
            m_iLength = 2;
            for (int i = 0; i < m_colorCount; ++i)
            {
                data.WriteByte(iOffset + m_iLength, m_colors[i].Red);
                m_iLength++;
                data.WriteByte(iOffset + m_iLength, m_colors[i].Green);
                m_iLength++;
                data.WriteByte(iOffset + m_iLength, m_colors[i].Blue);
                m_iLength++;
                data.WriteByte(iOffset + m_iLength, m_colors[i].Alpha);
                m_iLength++;
            }
        }
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        unchecked
        {
            // Two bytes of count plus four bytes for each color.
            return 2 + m_colorCount * 0x4;
        }
    }

    internal struct PaletteColor
    {
        public byte Red;
        public byte Green;
        public byte Blue;
        public byte Alpha;
        public override string ToString()
        {
            unchecked
            {
                // FromArgb takes alpha first, so the stored red, green, blue, alpha order is
                // rearranged here. The text comes from System.Drawing.Color.ToString.
                return System.Drawing.Color.FromArgb(Alpha, Red, Green, Blue).ToString();
            }
        }
    }
}
