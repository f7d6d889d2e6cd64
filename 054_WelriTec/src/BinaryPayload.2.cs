/*
 * Holds a record body as a raw byte array: ReadBody fills it from the stream, WriteBody writes it
 * back unchanged, and Clone copies the bytes into a new instance.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal class BinaryPayload : DrawingGroupRecord2
{
    internal byte[] data;

    internal byte[] Payload
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    internal BinaryPayload(Document document) : base(document)
    {
    }

    protected override void ReadBody(Stream stream)
    {
        // The declared length is clamped to what a seekable stream still holds. For example, a
        // length of 100 with 40 bytes left reads 40, and Math.Max turns a position past the end
        // into 0.
        int length = dwd().owp();
        if (stream.CanSeek)
        {
            long remaining = stream.Length - stream.Position;
            if (length > remaining)
            {
                length = (int)Math.Max(0L, remaining);
            }
        }
        data = new byte[length];
        stream.Read(data, 0, length);
    }

    protected override void WriteBody(Stream stream)
    {
        stream.Write(data, 0, data.Length);
    }

    internal override DrawingGroupRecord2 Clone()
    {
        BinaryPayload copy = new BinaryPayload(dwc);
        copy.data = new byte[data.Length];
        data.CopyTo(copy.data, 0);
        copy.dwe(dwd().ows());
        copy.dwc = dwc;
        return copy;
    }

    internal override void Release()
    {
        base.Release();
        data = null;
    }
}
