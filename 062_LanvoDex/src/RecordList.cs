/*
 * Holds ActionRecord objects read one after another until the stream's end, and writes them back
 * in the same order.
 */
using System;
using System.Collections;

/// <summary>
/// This class contains the records read from a stream up to its end
/// </summary>
class RecordList : BinaryRecord
{
    ArrayList items;
    public System.Collections.ArrayList Items()
    {
        return this.items;
    }

    public RecordList()
    {
        this.items = new System.Collections.ArrayList();
    }

    protected override void ReadContent(System.IO.BinaryReader A_0)
    {
        // An exception from any record ends reading silently; records already added stay in the
        // list, and the failing one is not added.
        try
        {
            while (A_0.BaseStream.Position != A_0.BaseStream.Length)
            {
                ActionRecord b = new ActionRecord();
                b.ReadFrom(A_0);
                this.Items().Add(b);
            }
        }
        catch (Exception)
        {
        }
    }

    protected override void WriteContent(System.IO.BinaryWriter A_0)
    {
        foreach (ActionRecord i in this.Items())
        {
            i.WriteTo(A_0);
        }
    }
}
