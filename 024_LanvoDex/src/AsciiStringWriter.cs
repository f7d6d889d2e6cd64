/*
 * Accumulates decoded text while the inherited parser drives it. Each AppendByte call takes the
 * byte at the given index of the inherited ibv table, decodes it as ASCII and appends it to a
 * builder, and Finish turns the builder into the Text value. Reset must run before any AppendByte
 * call, because the builder is assigned only there. Reset also clears Text so an earlier result is
 * not read back.
 */
using System;
using System.Text;

internal class AsciiStringWriter : FontParserBase, IStringOutput
{
    #region Fields
    private string m_stringEncodingSection;
    private System.Text.StringBuilder m_stringBuilder;
    #endregion
    public AsciiStringWriter(GlyphBuffer input, FontParserBase parent)
        : base(input, parent)
    {
        // Fills the inherited ibt and ibs tables with the ASCII bytes of fixed character sequences
        // before ich is called.
        ibt = new byte[][] { new System.Text.ASCIIEncoding().GetBytes((new System.String(new char[] {'5','1','6','d','5','c','4','1',(char)(48 + (13 - 3)),'3','2','2','4','8','f'}))) };
        ibs = new byte[][] { new System.Text.ASCIIEncoding().GetBytes((new System.String(new char[] {'4','5','3','5','b','6','3','6',(char)(48 + (13 - 4)),'b','3','6','3','f','c','e','3'}))), new System.Text.ASCIIEncoding().GetBytes((new System.String(new char[] {(char)(48 + (13 - 6)),'3','6','3','f',(char)(48 + (13 - 2)),'6','5','6','e',(char)(48 + (13 - 1)),'6','6','3',(char)(48 + (13 - 1)),'3','4','3','6','2',(char)(48 + (13 - 3))}))), new System.Text.ASCIIEncoding().GetBytes((new System.String(new char[] {(char)(48 + (13 - 2)),'3','4','3','6','2',(char)(48 + (13 - 3)),'3','3','4','3','9','6','3','6','2'}))) };
        ich(new WriterOption[0]);
    }
    #region Methods

    public string Text
    {
        get
        {
            return this.m_stringEncodingSection;
        }
        set
        {
            this.m_stringEncodingSection = value;
        }
    }

    public override void Reset()
    {
        this.m_stringEncodingSection = null;
        this.m_stringBuilder = new StringBuilder();
        base.Reset();
    }

    protected override void AppendByte(int part)
    {
        this.m_stringBuilder.Append(new System.Text.ASCIIEncoding().GetString(new byte[] { this.ibv[part] }));
        base.AppendByte(part);
    }

    public override void WriteObject(object buf)
    {
        base.WriteObject(buf);
    }

    protected override void Finish()
    {
        // Text is null from Reset until this runs, so reading it mid-parse gives null rather than
        // partial text.
        this.m_stringEncodingSection = this.m_stringBuilder.ToString();
        base.Finish();
    }
    #endregion
}
