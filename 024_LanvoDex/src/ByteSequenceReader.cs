/*
 * Reads a byte array forward one byte at a time. Alongside this, it collects numbers into lists
 * that are filed in a Hashtable under integer keys. Callers add ints or doubles to the current
 * list with AppendInt and AppendDouble, then call StoreGroup to file it; Table exposes the filed
 * lists.
 */
using System.Collections;
using System.Runtime.CompilerServices;

internal class ByteSequenceReader
{
    private readonly byte[] data;
    private int position;
    private readonly System.Collections.Hashtable groups = new System.Collections.Hashtable();
    private System.Collections.ArrayList currentGroup = new System.Collections.ArrayList();
    public ByteSequenceReader(byte[] bytes)
    {
        data = bytes;
    }
    [SpecialName]
    public System.Collections.Hashtable Table()
    {
        return groups;
    }
    [SpecialName]
    public bool AtEnd()
    {
        return position >= data.Length;
    }
    public byte ReadByte()
    {
        int num;
        int messageId = 7;
        if (position >= data.Length)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.GetString("", messageId));
        }
        byte[] array = data;
        // Post-increment: the byte at the old position is returned and the position moves on by
        // one.
        position = (num = position) + 1;
        return array[num];
    }
    public void AppendInt(int value)
    {
        currentGroup.Add(value);
    }
    public void AppendDouble(double value)
    {
        currentGroup.Add(value);
    }
    public void StoreGroup(int key)
    {
        // Hashtable.Add throws ArgumentException for a key that is already stored, so each key can
        // be filed only once.
        groups.Add(key, currentGroup);
        // A fresh list is needed so later appends do not change the group just stored.
        currentGroup = new System.Collections.ArrayList();
    }
}
