/*
 * Serializes a PropertyRecord only when IsEnabled is set. The flag itself is never read from or
 * written to the stream, so it must be set before Read.
 */
using System.IO;

class OptionalRecord : SerializableBase
{
    internal bool IsEnabled
    {
        get => exist;
        set => exist = value;
    }

    internal PropertyRecord Option
    {
        get => option;
        set
        {
            // Assigning null clears the flag.
            exist = value != null;
            option = value;
        }
    }

    private bool exist;
    private PropertyRecord option;

    protected override void ReadContent(BinaryReader reader)
    {
        if (IsEnabled)
        {
            Option = new PropertyRecord();
            Option.Read(reader);
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        if (IsEnabled)
            Option.Write(writer);
    }
}
