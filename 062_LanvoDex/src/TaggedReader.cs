/*
 * A BinaryReader that carries an arbitrary object alongside its stream; the object is set at
 * construction and can be changed later.
 */
using System.IO;

internal class TaggedReader : BinaryReader
{
    private object tag;

    internal TaggedReader(Stream stream, object tag) : base(stream)
    {
        this.tag = tag;
    }

    internal object Tag
    {
        get { return tag; }
        set { tag = value; }
    }
}
