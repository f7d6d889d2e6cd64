/*
 * Base for stream transformers: subclasses implement the two Transform overloads and may override
 * ApplyParameter, which receives named parameters routed through the IMessageOwner method.
 * CopyStream copies a wrapped source to a destination in ChunkSize pieces.
 */
using System;
using System.IO;
using System.Security;
using RenvoNex.Implementation.IO;

internal abstract class StreamCopyBase : IMessageOwner
{
    internal bool UseBuffering;

    internal abstract MessageReader Transform(System.IO.Stream source, ContentDescriptor descriptor);

    internal abstract MessageReader Transform(ContentDescriptor descriptor, System.IO.Stream destination);

    internal int BufferSize = 4096;
    internal int ChunkSize = 4096;

    internal StreamCopyBase()
    {
    }

    // 复制文件流
    public void CopyStream(System.IO.Stream source, System.IO.Stream destination)
    {
        if (destination == null)
        {
            throw new System.ArgumentNullException();
        }
        // The wrapper gets this object as its owner, and reads go through it rather than the raw
        // source.
        System.IO.Stream stream = new WrappingStream(source, this);
        // ChunkSize is read at call time, so SetChunkSize affects the next copy only.
        byte[] buffer = new byte[this.ChunkSize];
        int count;
        // Read may return fewer bytes than requested, so only count bytes are written; with chunk
        // 4096, full reads of 10000 bytes write 4096, 4096, 1808.
        while ((count = stream.Read(buffer, 0, buffer.Length)) != 0)
        {
            destination.Write(buffer, 0, count);
        }
        // Flushes so buffered writes reach the destination; the destination stays open.
        destination.Flush();
    }

    void IMessageOwner.__n5feceb66ffc86f38d952786c(RenvoNex.Implementation.IO.ParameterNames name, object value)
    {
        this.ApplyParameter(name, value);
    }

    internal virtual void ApplyParameter(RenvoNex.Implementation.IO.ParameterNames name, object value)
    {
    }

    internal int GetBufferSize()
    {
        return this.BufferSize;
    }

    internal void SetBufferSize(int value)
    {
        this.BufferSize = value;
    }

    internal int GetChunkSize()
    {
        return this.ChunkSize;
    }

    internal void SetChunkSize(int value)
    {
        this.ChunkSize = value;
    }
}
