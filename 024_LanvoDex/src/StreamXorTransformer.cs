using System;
using System.IO;

/// <summary>
/// Restores the data of a stored stream.
/// </summary>
internal class StreamXorTransformer
{
    /// <summary>
    /// Transforms the data provided by the reader.
    /// </summary>
    /// <param name="reader">
    /// The input stream with the stored data.
    /// </param>
    /// <param name="target">
    /// The output stream.
    /// </param>
    public void TransformStream(Stream reader, Stream target)
    {
        reader.Position = 0;
        var binaryReader = new BinaryReader(reader);
        var writer = new BinaryWriter(target);
        var state = new StreamState();
        state.Read(binaryReader);

        if ((state.Flags & 0x10000000u) == 0x10000000u)
        {
            for (var i = 0; i < state.Data.Length; i++)
            {
                state.Data[i] ^= 0x50;
            }
        }

        if ((state.Flags & 4u) == 4u)
        {
            state.Data = ByteBufferUtil.Decode(state.Data);
        }

        writer.Write(state.Data);
        target.Flush();
    }
}
