using LanvoDex.ColorSpace;
using System.IO;

/// <summary>
/// A record of four color components.
/// </summary>
internal partial class ColorRecord : RecordBase
{
    /// <summary>
    /// Gets the first component.
    /// </summary>
    internal byte GetFirst()
    {
        return llo;
    }

    /// <summary>
    /// Sets the first component.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetFirst(byte value)
    {
        llo = value;
    }

    /// <summary>
    /// Gets the second component.
    /// </summary>
    internal byte GetSecond()
    {
        return llp;
    }

    /// <summary>
    /// Sets the second component.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetSecond(byte value)
    {
        llp = value;
    }

    internal byte GetThird()
    {
        return llq;
    }

    /// <summary>
    /// Sets the third component.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetThird(byte value)
    {
        llq = value;
    }

    /// <summary>
    /// Gets the fourth component.
    /// </summary>
    internal byte GetFourth()
    {
        return llr;
    }

    /// <summary>
    /// Sets the fourth component.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetFourth(byte value)
    {
        llr = value;
    }
    /// <summary>
    /// Reads the four components from the reader.
    /// </summary>
    /// <param name="br">Binary reader to read the components from.</param>
    protected override void Load(BinaryReader br)
    {
        SetFirst(br.ReadByte());
        SetSecond(br.ReadByte());
        SetThird(br.ReadByte());
        SetFourth(br.ReadByte());
    }

    /// <summary>
    /// Writes the four components to the writer.
    /// </summary>
    /// <param name="bw">Binary writer to write the components to.</param>
    protected override void Save(BinaryWriter bw)
    {
        bw.Write(GetFirst());
        bw.Write(GetSecond());
        bw.Write(GetThird());
        bw.Write(GetFourth());
    }

    /// <summary>
    /// Formats the components as a string.
    /// </summary>
    /// <param name="fillMode">true to format three components, otherwise four.</param>
    /// <returns>Color in the string format.</returns>
    internal string FormatColor(bool fillMode)
    {
        string format = "{0:0.########}";
        if (fillMode)
        {
            return string.Format(format, GetFirst(), GetSecond(), GetThird());
        }
        return string.Format(format, GetFirst(), GetSecond(), GetThird(), GetFourth());
    }
}
