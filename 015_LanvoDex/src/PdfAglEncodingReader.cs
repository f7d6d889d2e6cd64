/*
 * Adapts a shared BufferState to a buffer writer. Each Grow adds 1000 bytes, continues writing at
 * the old length, and stores the new buffer and length back into the state.
 */
using System;

internal class PdfAglEncodingReader : BufferWriterBase
{
    BufferState state;
    public PdfAglEncodingReader(BufferState state)
    {
        this.state = state;
    }
    public override void Reset()
    {
        SetBuffer(state.Buffer, 0);
    }
    public override bool Grow()
    {
        byte[] buffer = ByteCodec.Resize(state.Buffer, state.Length + 1000);
        SetBuffer(buffer, state.Length);
        state.Buffer = buffer;
        state.Length += 1000;
        return true;
    }
    public override void Rewind()
    {
        state.Length -= BufferSize;
    }
}
