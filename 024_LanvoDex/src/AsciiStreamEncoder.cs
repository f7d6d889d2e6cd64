/*
 * Collects symbols passed through a FilterStreamBase chain into an ASCII string. The constructor
 * sets an empty character set and three ASCII byte sequences in m_Eod. Each AppendByte call maps
 * the symbol through eidLookUp to one character, appends it to m_sOut, then hands the symbol to
 * the base. Finish copies the buffer into Text before closing the base stream. Reset drops both
 * Text and the buffer, so Text reads null until the next Finish.
 */
using System.Text;

#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 0414

internal class AsciiStreamEncoder : FilterStreamBase
{
    private string m_Out;
    private System.Text.StringBuilder m_sOut;

    #region Constructor
    /// <param name="data">Table data passed to the base stream.</param>
    /// <param name="next">Next stream in the chain.</param>
    public AsciiStreamEncoder(TableData data, FilterStreamBase next)
        : base(data, next)
    {
        this.EndOfBlock = true;
        this.eidCharSet = new byte[0][];
        this.m_Eod = new byte[3][];
        this.m_Eod[0] = System.Text.Encoding.ASCII.GetBytes("~" + ">");
        this.m_Eod[1] = System.Text.Encoding.ASCII.GetBytes("> " + "ASCII85Decode");
        this.m_Eod[2] = System.Text.Encoding.ASCII.GetBytes("ASCII85Decode" + " ~" + ">");
        this.m_sOut = new System.Text.StringBuilder();
    }
    #endregion
    #region Public Properties

    /// <summary>
    /// Bytes stored in output stream.
    /// </summary>
    public string Text
    {
        get
        {
            return this.m_Out;
        }
        set
        {
            this.m_Out = value;
        }
    }
    #endregion

    public override void Reset()
    {
        this.m_Out = null;
        this.m_sOut = new System.Text.StringBuilder();
        base.ResetState();
    }

    protected override bool TryEncodeChunk(int ShortChar, out byte[] CharCode, out int CharLength)
    {
        // Reports success without producing bytes: the code is empty and the length just echoes
        // ShortChar.
        CharLength = ShortChar;

        CharCode = new byte[0];

        return true;
    }
    protected override void AppendByte(int iSymbol)
    {
        // write the value to the outputstream
        this.m_sOut.Append(System.Text.Encoding.ASCII.GetString(new byte[] { this.eidLookUp[iSymbol] }));
        base.WriteSymbol(iSymbol);
    }
    protected override void Finish()
    {
        // close the output stream
        this.m_Out = this.m_sOut.ToString();
        base.CloseStream();
    }
}
