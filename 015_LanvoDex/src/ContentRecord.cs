/*
 * Reads and writes a record laid out as a header, one 16-byte block, an optional second 16-byte
 * block, a version short and then a payload. On read, the payload length comes from the header's
 * Offset. On write, a placeholder header goes out first and is rewritten once the payload size is
 * known.
 */
using System;
using System.IO;

internal partial class ContentRecord : ContainerRecord3
{
    public short Version
    {
        get
        {
            return rue;
        }
        set
        {
            rue = value;
        }
    }

    public ContentRecord()
    {
        mnp(new PackedHeader());
    }

    /// <summary>
    /// This filter checks the record in ValidateContent and also serves, through CreateTemplate, as
    /// the write template.
    /// </summary>
    public static ValueFilter CreateDefaultTable()
    {
        ValueFilter filter = new ValueFilter();
        filter.ResetSecondaryShort(0);
        filter.AddPrimaryShort(1130);
        filter.AddPrimaryShort(1131);
        filter.AddPrimaryShort(1762);
        filter.AddPrimaryShort(1763);
        filter.ResetInt(61469);
        return filter;
    }

    public virtual ValueFilter CreateTemplate()
    {
        return CreateDefaultTable();
    }

    protected override void ReadContent(BinaryReader reader)
    {
        mnn(reader);
        mns().__n5feceb66ffc86f38d952786c(reader);
        mnp(reader.ReadBytes(16));
        // The second 16-byte block is read only when the parameterless mnp reports one is present.
        if (mnp())
        {
            mnr(reader.ReadBytes(16));
        }
        Version = BinaryHelper.hme(reader);
        mnn(reader.ReadBytes((int)mns().Offset));
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        ValueFilter filter = CreateTemplate();
        // The primary short is reset to the current header level, so the rewritten header keeps
        // the level that was read.
        filter.ResetPrimaryShort(GetVersionCode());
        mnp(filter.BuildEntry());
        // The header start is saved so that the header can be written again with its final Offset.
        long position = writer.BaseStream.Position;
        mns().__nf747870ae666c39b589f5778(writer);
        if (mno() != null)
        {
            writer.Write(mno());
        }
        if (mnq() != null)
        {
            writer.Write(mnq());
        }
        BinaryHelper.hme(writer, Version);
        long position2 = writer.BaseStream.Position;
        writer.Write(mnm());
        long position3 = writer.BaseStream.Position;
        writer.BaseStream.Position = position;
        // Offset is the payload length plus the padding: a 100-byte payload at level 1130 gives
        // 117, and at level 1131 gives 133.
        mns().Offset = position3 - position2 + GetPadding();
        mns().__nf747870ae666c39b589f5778(writer);
        // Restoring the end position lets later writes follow the payload rather than overwrite
        // it.
        writer.BaseStream.Position = position3;
    }

    /// <summary>
    /// Only levels 1131 and 1763 count as valid.
    /// </summary>
    protected override bool IsValid()
    {
        if (mns().Level != 1131)
        {
            return mns().Level == 1763;
        }
        return true;
    }

    protected virtual int GetPadding()
    {
        if (mns().Level == 1130 || mns().Level == 1762)
        {
            return 17;
        }
        return 33;
    }

    protected virtual short GetVersionCode()
    {
        return mns().Level;
    }

    protected override void ValidateContent(BinaryReader reader)
    {
        if (!ValueFilter.ReadAndMatch(CreateDefaultTable(), reader))
        {
            throw new Exception("display box not found");
        }
    }
}
