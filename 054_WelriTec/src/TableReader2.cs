/*
 * Reads and rebuilds the compound document's sector allocation table in 512-byte sectors.
 * ReadBlocks finds the table's sectors through a chain built from header fields and passes each
 * 32-bit entry to zov, while WriteTable writes the buffer from zox at the current stream position,
 * appends marker entries, stores the computed sector count in FirstDirectorySector and writes the
 * chain through CompoundFileIO.
 */
using System.IO;
using System.Text;

/// <summary>
/// 复合文档的扇区分配表
/// </summary>
internal class TableReader2 : MiniSectorChain
{
    /// <summary>
    /// 存储文件头信息
    /// </summary>
    readonly CompoundFileHeader ahbr;
    /// <summary>
    /// 包含文件数据的数据流
    /// </summary>
    readonly Stream ahbs;

    internal TableReader2(Stream A_0, CompoundFileHeader A_1)
    {
        ahbs = A_0;
        ahbr = A_1;
    }

    /// <summary>
    /// 解析BAT链表
    /// </summary>
    internal void ReadBlocks()
    {
        // Rejects a header whose FirstDirectorySector count, at 512 bytes per sector, already
        // exceeds the stream length before any sector is read.
        if ((long)ahbr.FirstDirectorySector * 512 > ahbs.Length)
        {
            throw new InvalidDataException("Sector count exceeds stream length.");
        }
        var a = CompoundFileIO.ReadStreamChain(ahbs, ahbr.FirstDirectorySector, ahbr.FirstDifatSector, ahbr.DifatSectorCount);
        var b = new byte[512];
        var c = new BinaryReader(new MemoryStream(b), Encoding.Unicode);
        for (uint d = 0;
            (long)d < ahbr.FirstDirectorySector;
            d++)
        {
            int i;
            ahbs.Position = PositionHelper.abmf(a.zou(d), true);
            if (ahbs.Read(b, 0, 512) != 512)
            {
                throw new InvalidDataException("Sector lies outside the stream.");
            }
            // The reader wraps the same buffer, so rewinding it lets each freshly read sector be
            // parsed without a new reader; 512 bytes yield 128 four-byte entries.
            c.BaseStream.Position = 0;
            for (i = 0;
                i < 128;
                i++)
            {
                zov(c.ReadUInt32());
            }
        }
    }

    /// <summary>
    /// 输出BAT链表的内容(调试用)
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    internal void DumpTable()
    {
        uint d;
        using (var a = new StreamWriter(WelriTec.BookmarkStart.b("", 1)))
        {
            for (d = 0;
                (long)d < zow();
                d++)
            {
                a.WriteLine(string.Format(WelriTec.BookmarkStart.b("", 1), d, zou(d), zou(d)));
            }
        }
    }

    /// <summary>
    /// 重新组合BAT链表并写入数据流
    /// </summary>
    internal void WriteTable()
    {
        uint g;
        BinaryWriter h;
        int i;
        var ms = zox();
        h = new BinaryWriter(ahbs, Encoding.Unicode);
        g = PositionHelper.abmf(ahbs.Position, true);
        i = zow();
        int k;
        int l = (int)SupportUtils.DivideExact(i, 128);
        // Recomputed with l added because the table's own sectors also need entries in the table.
        l = (int)SupportUtils.DivideExact(i + l, 128);
        ahbs.Write(ms.GetBuffer(), 0, (int)ms.Length);
        for (k = 0;
            k < l;
            k++)
        {
            // 0xFFFFFFFD is the compound file format's marker for a sector that holds the
            // allocation table itself.
            h.Write(0xFFFFFFFDu);
        }
        int j = (int)SupportUtils.DivideExact(i + l, 128);
        // The header holds only 109 table sector locations; beyond that each DIFAT sector holds
        // 127 more, and those DIFAT sectors are marked with 0xFFFFFFFC entries.
        if (j > 109)
        {
            int i0 = (int)SupportUtils.DivideExact(j - 109, 127);
            for (k = 0; k < i0; k++)
            {
                h.Write(0xFFFFFFFDu);
            }
            for (k = 0; k < i0; k++)
            {
                h.Write(0xFFFFFFFCu);
            }
            j = (int)SupportUtils.DivideExact(i + l + i0, 128);
        }
        ahbr.FirstDirectorySector = j;
        PositionHelper.abmf(h);
        CompoundFileIO.WriteStreamChain(ahbs, g, j, ahbr);
    }
}
