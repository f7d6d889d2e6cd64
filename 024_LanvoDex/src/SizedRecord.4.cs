/*
 * Reads and writes a five-value sequence through BinaryHelper in which Value is the only variable
 * item, framed by the constant 0 before it and the constants 64, 0 and 10 after it.
 */
using System;
using System.IO;

class SizedRecord : ClipBase
{
    private int value;

    internal int Value() { return value; }
    internal void Value(int value) { this.value = value; }

    protected override void Read(BinaryReader reader)
    {
        // Each expected constant is checked in turn, and any mismatch throws the same exception.
        // Value is stored before the trailing checks, so a later mismatch leaves it already
        // changed.
        if (BinaryHelper.hmf(reader) == 0)
        {
            this.value = BinaryHelper.hmf(reader);
            if (BinaryHelper.hmf(reader) == 64)
            {
                if (BinaryHelper.hmf(reader) == 0)
                {
                    if (BinaryHelper.hmf(reader) == 10)
                    {
                        return;
                    }
                    else
                    {
                        throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
                    }
                }
                else
                {
                    throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
                }
            }
            else
            {
                throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
            }
        }
        else
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        // Emits the sequence Read expects, using BinaryHelper.hmd where Read uses hmf.
        BinaryHelper.hmd(writer, 0);
        BinaryHelper.hmd(writer, value);
        BinaryHelper.hmd(writer, 64);
        BinaryHelper.hmd(writer, 0);
        BinaryHelper.hmd(writer, 10);
    }
}
