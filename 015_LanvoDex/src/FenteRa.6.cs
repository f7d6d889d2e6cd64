using System;
using System.Collections.Generic;
using System.IO;

internal class Int32Pair
{
    internal int First;
    internal int Second;

    internal Int32Pair(int first, int second)
    {
        this.First = first;
        this.Second = second;
    }

    internal Int32Pair(BinaryReader reader)
    {
        this.First = reader.ReadInt32();
        this.Second = reader.ReadInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write(this.First);
        writer.Write(this.Second);
    }
}

#if LANVODEX_015_UNNAMED_COPIES // StreamStorage: named by no compiled file; its key comparer sprᨌ is held nowhere
internal class StreamStorage : System.Collections.SortedList
{
    public StreamStorage() : this(System.Guid.Empty)
    {
    }

    private System.Guid classId = System.Guid.Empty;

    public StreamStorage(System.Guid classId)
        : base(new sprᨌ())
    {
        this.classId = classId;
    }

    public System.Guid GetClassId()
    {
        return classId;
    }

    public void SetClassId(System.Guid value)
    {
        this.classId = value;
    }

    public void AddStream(string name, MemoryStream stream)
    {
        base.Add(name, stream);
    }

    public void AddStorage(string name, StreamStorage storage)
    {
        base.Add(name, storage);
    }

    public MemoryStream GetStream(string name)
    {
        MemoryStream memoryStream;
        if ((memoryStream = this[name] as MemoryStream) != null)
        {
            memoryStream.Position = 0L;
        }
        return memoryStream;
    }

    public MemoryStream GetRequiredStream(string name)
    {
        MemoryStream memoryStream = this.GetStream(name);
        if (memoryStream == null)
        {
            throw new System.InvalidOperationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 11), name));
        }
        return memoryStream;
    }

    public StreamStorage GetStorage(string name)
    {
        return (StreamStorage)this[name];
    }

    public StreamStorage GetRequiredStorage(string name)
    {
        StreamStorage result;
        if ((result = this.GetStorage(name)) == null)
        {
            throw new System.InvalidOperationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 1), name));
        }
        return result;
    }
}
#endif
