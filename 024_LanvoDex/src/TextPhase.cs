using System.IO;
using System.Text;

/// <summary>
/// Phase made of a header, an optional ASCII text and a trailer.
/// </summary>
internal class TextPhase : sprḭ
{
    /// <summary>
    /// Header kind that is followed by the text.
    /// </summary>
    private const int TextKind = 102;

    #region Properties.
    /// <summary>
    /// Gets or sets the header.
    /// </summary>
    internal vk Header
    {
        get { return header; }
        set { header = value; }
    }

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    internal string Text
    {
        get { return text; }
        set { text = value; }
    }

    /// <summary>
    /// Gets or sets the trailer.
    /// </summary>
    internal are Trailer
    {
        get { return trailer; }
        set { trailer = value; }
    }

    private vk header = new vk();

    /// <summary>
    /// Text.
    /// </summary>
    private string text = "";

    private are trailer = new are();

    #endregion

    #region
    /// <summary>
    /// Parses the phase.
    /// </summary>
    /// <param name="cosReader">COS reader.</param>
    protected override void ᜀ(BinaryReader cosReader)
    {
        Header.ᜉ(cosReader);
        if (Header.ᜀ().ᜀ() == TextKind)
        {
            short length = ByteConverter.ReadByte(cosReader);
            Text = Encoding.ASCII.GetString(cosReader.ReadBytes(length));
        }
        Trailer.ᜉ(cosReader);
    }

    /// <summary>
    /// Saves the phase to stream.
    /// </summary>
    /// <param name="cosWriter">COS writer.</param>
    protected override void ᜀ(BinaryWriter cosWriter)
    {
        Header.ᜉ(cosWriter);
        if (Header.ᜀ().ᜀ() == TextKind)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(Text);
            ByteConverter.WriteByte(cosWriter, (short)bytes.Length);
            cosWriter.Write(bytes);
        }
        Trailer.ᜉ(cosWriter);
    }

    #endregion
}
