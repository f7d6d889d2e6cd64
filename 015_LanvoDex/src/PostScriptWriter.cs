/*
 * Reads one object at a time from a CffDictOperandReader, which CreateObject supplies for each
 * buffer, and acts on it. Names are run as operators on the current target, and integers and reals
 * are pushed onto the number stack as doubles. When the current target is an IRecordSink that is
 * still open, the source bytes the object took up are then copied to the sink's output.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class PostScriptWriter : ObjectLoaderBase
{
    protected override void ProcessObject(ByteReader source)
    {
        CffDictOperandReader reader = (CffDictOperandReader)source;
        IRecordSink sink = CurrentTarget as IRecordSink;
        // The start position is taken before reading, so the copied byte range covers the whole
        // object.
        int start = reader.GetPosition();
        if (sink != null)
        {
            sink.SetActive(false);
        }

        PSObjectTypeEnum type = reader.ReadObjectType();
        switch (type)
        {
            case PSObjectTypeEnum.Name:
                string name = reader.ReadString();
                if (name != null)
                {
                    CurrentTarget().ExecuteOperator(name);
                }
                else
                {
                    RegisterName(name);
                }
                break;
            case PSObjectTypeEnum.Int:
                numberStack.Push((double)reader.ReadInt());
                break;
            case PSObjectTypeEnum.Real:
                numberStack.Push(reader.ReadReal());
                break;
        }

        int end = reader.GetPosition();
        if (sink == null || sink.IsClosed())
        {
            return;
        }
        // Bytes are copied for every object type, including types the switch does nothing with.
        for (int i = start; i < end; i++)
        {
            sink.GetOutput().WriteByte(reader.GetSource().GetByte(i));
        }
    }

    protected override ByteReader CreateObject(SegmentedByteBuffer buffer)
    {
        return new CffDictOperandReader(buffer);
    }

    public PostScriptWriter()
    {
    }
}
