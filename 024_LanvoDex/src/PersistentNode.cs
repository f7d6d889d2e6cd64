/*
 * A node that wraps one child node and defers its serialized content to that child. Reading peeks
 * at an entry record to get an index, hands it to the subclass through ApplyIndex, then lets the
 * child read from the unchanged position. Writing delegates to the child and writes nothing when
 * none is set.
 */
using LanvoDex;
using LanvoDex.Collections;
using System.IO;

internal abstract class PersistentNode : Node
{
    #region Fields

    private Node child;

    #endregion

    #region Methods

    internal Node Child()
    {
        return child;
    }

    internal void Child(Node value)
    {
        child = value;
    }

    protected override void ReadContent(BinaryReader reader)
    {
        ApplyIndex(PeekIndex(reader));
        // The child must be set before reading, or this throws NullReferenceException.
        child.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        if (child != null)
        {
            child.__n06de973bb45531d52cdbd483(writer);
        }
    }

    protected abstract void ApplyIndex(int index);

    private static int PeekIndex(BinaryReader reader)
    {
        EntryRecord record = new EntryRecord();
        record.__n5feceb66ffc86f38d952786c(reader);
        // Rewinds past the peeked bytes so the child reads starting at the same position.
        reader.BaseStream.Position -= (long)8;
        return record.xrg();
    }
    #endregion
}
