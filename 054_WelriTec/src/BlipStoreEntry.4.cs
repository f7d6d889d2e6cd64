/*
 * Holds the fixed header of a blip store entry record and the picture it refers to, which is
 * either embedded right after the header or kept at an offset in a separate delay stream. Reading
 * parses the header, then reads embedded picture records until the record's declared length is
 * used up, while LoadFromDelayStream later seeks to DelayOffset for non-embedded pictures. Writing
 * emits the header, writes any embedded picture, then rewrites the header in place so BlipSize
 * matches what was written. SaveToDelayStream records the delay stream position and picture size
 * in the fields that a later header write stores.
 */
using System;
using System.IO;

using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;


internal class BlipStoreEntry : sprᯎ
{
    /// <summary>
    /// Matches the header layout read and written below: 1+1+16+2+4+4+4+1+1+1+1 = 36 bytes.
    /// </summary>
    internal const int RecordDataSize = 0x24; // The size of this record type data (36 bytes).

    #region Fields

    internal int WinBlipType;
    internal int MacBlipType;
    internal byte[] Uid;
    internal int Tag;
    internal int BlipSize;
    internal int RefCount;
    internal uint DelayOffset;// An offset to the image in the Delay Stream.
    internal int Usage;
    internal int NameLength;
    internal int Unused2;
    internal int Unused3;

    private ie blip;  //实际的图形数据

    private bool embedded;

    #endregion

    #region 构造函数
    internal BlipStoreEntry()
        : base(EscherRecordType.Bse, 2)
    {
    }
    #endregion

    #region 访问方法
    // 加载延迟流中的图片数据
    internal void LoadFromDelayStream(BinaryReader A_0)
    {
        // An entry with a zero Windows type loads nothing, and blip keeps its previous value.
        if (this.WinBlipType == 0)
            return;

        // A zero reference count or an all-ones offset also skips loading.
        if (RefCount == 0 || DelayOffset == uint.MaxValue)
            return;

        // DelayOffset is used as an absolute position in the delay stream.
        A_0.BaseStream.Position = DelayOffset;
        // The `as` cast leaves blip null if the record read is not an ie.
        this.blip = abq.ᜀ(A_0) as ie;
    }

    /// <summary>
    /// 写入要存储在数据流中的图片数据
    /// </summary>
    /// <param name="A_0">数据流</param>
    internal void SaveToDelayStream(BinaryWriter A_0)
    {
        // Captured before writing so the offset points at the picture's first byte.
        this.DelayOffset = (uint)A_0.BaseStream.Position;

        // BlipSize takes the value returned by the picture's write call.
        this.BlipSize = this.blip.ᜃ(A_0);
    }
    /// <summary>
    /// 图片数据是否是内嵌保存的
    /// </summary>
    internal bool IsEmbedded
    {
        get { return this.embedded; }
        set { this.embedded = value; }
    }

    /// <summary>
    /// 图片数据
    /// </summary>

    internal ie Blip
    {
        get { return this.blip; }
        set { this.blip = value; }
    }

    #endregion

    #region SprmAtom

    /// <summary>
    /// 加载内嵌图片的数据
    /// </summary>
    /// <param name="A_0"></param>
    protected override void ᜀ(BinaryReader A_0)
    {
        // End of this record is the current position plus the length held by ᜐ(); the header read
        // next counts toward it.
        int cbName = (int)(A_0.BaseStream.Position + this.ᜐ().ᜄ);
        this.ReadHeader(A_0);
        // Each pass overwrites blip, so only the last record read is kept; with no bytes left
        // after the header, embedded is not set here.
        while ((A_0.BaseStream.Position < cbName))
        {
            this.embedded = true;
            this.blip = (ie)abq.ᜀ(A_0);
        }

    }

    /// <summary>
    /// 把图片数据保存为内嵌图片
    /// </summary>
    /// <param name="A_0"></param>
    protected override void ᜀ(BinaryWriter A_0)
    {
        int recStart = (int)A_0.BaseStream.Position;
        this.WriteHeader(A_0);
        if (this.embedded == true)
        {
            // The header was already written with the old BlipSize, so the stream is rewound after
            // writing the picture and the header is rewritten, then the position is restored to
            // the end.
            this.BlipSize = this.blip.ᜃ(A_0);
            int endPos = (int)A_0.BaseStream.Position;
            A_0.BaseStream.Position = recStart;
            this.WriteHeader(A_0);
            A_0.BaseStream.Position = endPos;
        }
    }
    #endregion

    #region MemberFunciton
    // 加载图片的基础信息（不含具体数据图片）
    private void ReadHeader(BinaryReader A_0)
    {
        WinBlipType = A_0.ReadByte();
        MacBlipType = A_0.ReadByte();
        Uid = A_0.ReadBytes(16);
        Tag = A_0.ReadInt16();
        BlipSize = A_0.ReadInt32();
        RefCount = A_0.ReadInt32();
        DelayOffset = A_0.ReadUInt32();
        Usage = A_0.ReadByte();
        NameLength = A_0.ReadByte();
        Unused2 = A_0.ReadByte();
        Unused3 = A_0.ReadByte();

        // Entries that carry a name are rejected.
        if (this.NameLength > 0)
            throw new InvalidOperationException(BookmarkStart.b("漠慉灭汣慣杮慣杮敵搠汬瑭牥慨慀湗釥慩挠湯瑵汩", 17));
    }

    private void WriteHeader(BinaryWriter A_0)
    {
        A_0.Write((byte)this.WinBlipType);
        A_0.Write((byte)this.MacBlipType);
        A_0.Write(this.Uid);
        A_0.Write((Int16)this.Tag);
        A_0.Write(this.BlipSize);
        A_0.Write(this.RefCount);
        A_0.Write(this.DelayOffset);
        A_0.Write((byte)this.Usage);
        A_0.Write((byte)this.NameLength);
        A_0.Write((byte)this.Unused2);
        A_0.Write((byte)this.Unused3);
    }
    #endregion

}
