#if _USE_GUID_ID_

using System;
using System.IO;

internal class ContainerRecord : Record
{
    private const byte BodyMarker = 1;

    private RecordCollection body = new RecordCollection();

    internal RecordCollection GetBody()
    {
        return body;
    }

    internal void SetBody(RecordCollection A_0)
    {
        body = A_0;
    }

    protected override void ReadContent(BinaryReader A_0)
    {
        if (A_0.ReadByte() != 1)
        {
            throw new Exception("无法读取PPT HPST容器中的图文排版记录列表 (HPST中偏移 ");
        }
        GetBody().Load(A_0);
    }

    protected override void WriteContent(BinaryWriter A_0)
    {
        if (GetBody() == null)
        {
            throw new Exception(string.Empty);
        }
        A_0.Write((byte)1);
        GetBody().Save(A_0);
    }

    public bool TryReadFlag(BinaryReader A_0)
    {
        if (A_0.ReadByte() != 1)
        {
            A_0.BaseStream.Position -= 1L;
            return false;
        }
        return true;
    }
}

#endif
