/*
 * Walks a byte array with a single cursor while collecting operands, boxed ints or doubles, into a
 * pending list. EndGroup stores that list in a Hashtable under a key and starts an empty one.
 */
using System;
using System.Collections;

internal class DictDataReader
{
    private readonly byte[] data;
    private readonly Hashtable groups = new Hashtable();

    private ArrayList operands = new ArrayList();

    private int position;

    public DictDataReader(byte[] data)
    {
        this.data = data;
    }

    public Hashtable GetGroups()
    {
        return groups;
    }

    public bool IsAtEnd()
    {
        return position >= data.Length;
    }

    public byte ReadByte()
    {
        int messageKey = 1;
        if (position >= data.Length)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }
        return data[position++];
    }

    public void AddOperand(int value)
    {
        operands.Add(value);
    }

    public void AddOperand(double value)
    {
        operands.Add(value);
    }

    public void EndGroup(int key)
    {
        // Hashtable.Add throws ArgumentException if the key is already present, so each key can
        // close only one group.
        groups.Add(key, operands);
        operands = new ArrayList();
    }
}
