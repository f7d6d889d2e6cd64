using System.IO;

/// <summary>
/// Represents a special character's Position.
/// </summary>
internal class LabeledRange
{

    readonly int startIndex;
    readonly int endIndex;
    readonly string label;

    /// <summary>
    /// Initializes a special character position.  
    /// </summary>
    /// <param name="startIndex">The position of the special character in the text stream (an offset).</param>
    /// <param name="endIndex">The special character's type (Footnote, Annotation...)</param>
    /// <param name="label">The special character's reference and label.</param>
    internal LabeledRange(int startIndex, int endIndex, string label)
    {
        this.startIndex = startIndex;
        this.endIndex = endIndex;
        this.label = label;
    }

    /// <summary>
    /// Initializes an instance of a special char position.
    /// </summary>
    /// <param name="reader">The binary reader to read the position from.</param>
    internal LabeledRange(BinaryReader reader)
    {
        startIndex = reader.ReadInt32();
        endIndex = reader.ReadInt32();
        label = StringCodec.ReadString(reader, true, false);
    }

    /// <summary>
    /// Saves the special character's position to the binary writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    internal void Write(BinaryWriter writer)
    {
        writer.Write(startIndex);
        writer.Write(endIndex);
        StringCodec.WriteString(label, label.Length, writer, true, false);
    }

    internal int StartIndex
    {
        get { return startIndex; }
    }

    internal int EndIndex
    {
        get { return endIndex; }
    }

    internal string Label
    {
        get { return label; }
    }
}
