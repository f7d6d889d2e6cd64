/*
 * Builds and checks a fixed header made of a zero byte, the codes 1760 and 1761, and an int.
 * GetCode returns 1761 only when both the secondary and the primary are set. The header kind
 * decides completeness and the size. ReadData rejects input that does not match BuildHeader.
 */
using System;
using System.IO;

internal class ObjectHeader : ActionBase5
{
    public static ByteBlock2 BuildHeader()
    {
        ByteBlock2 header = new ByteBlock2();
        header.WriteByte(0);
        header.WriteInt16((short)1760);
        header.WriteInt16((short)1761);
        header.WriteInt32(61470);
        return header;
    }

    public override ByteBlock2 CreateHeader()
    {
        return BuildHeader();
    }

    protected override bool IsComplete()
    {
        return GetHeader().GetKind() == 1761;
    }

    protected override int GetSize()
    {
        // Kind 1760 gives 17; any other kind, 1761 included, gives 33.
        return GetHeader().GetKind() == 1760 ? 17 : 33;
    }

    protected override short GetCode()
    {
        if (GetSecondary() != null && GetPrimary() != null)
        {
            return 1761;
        }
        return 1760;
    }

    protected override void ReadData(BinaryReader reader)
    {
        if (!ByteBlock2.Matches(BuildHeader(), reader))
        {
            throw new Exception("");
        }
    }
}
