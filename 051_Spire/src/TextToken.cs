/*
 * Represents a string-constant operand in a formula. Parse takes the text from the first argument.
 * Read decodes it from a length byte, a Unicode flag byte and the characters. ToBytes always
 * writes the code byte, the length byte, a flag of 1 and then the UTF-16 characters.
 */
using System.Text;
using Spire.DataExport.XLS.Formula;

/// <summary>
/// String constant token of a formula.
/// </summary>
internal class TextToken : FormulaToken
{
    public const char QuoteChar = '"';
    private string m_text;
    private bool m_isUnicode;

    public TextToken(): base(FormulaTokenCode.Str, 9, FormulaTokenType.Operand)
    {
    }

    public string Text
    {
        get { return m_text; }
    }

    public bool IsUnicode
    {
        get { return m_isUnicode; }
    }

    public override int GetSize()
    {
        // The size is three header bytes plus one byte per character, or two per character when
        // IsUnicode is set. For example, five characters give 8 bytes, or 13 when Unicode.
        int len = m_text.Length;
        if (!m_isUnicode)
        {
            return len + 3;
        }
        return len * 2 + 3;
    }

    public override void Parse(object[] tokens)
    {
        m_text = (string)tokens[0];
    }

    public override void Read(byte[] array, int offset)
    {
        m_isUnicode = array[offset + 1] == 1;
        byte length = array[offset];
        m_text = CellAddressHelper.DecodeText(m_isUnicode, array, offset + 2, length);
    }

    public override byte[] ToBytes()
    {
        byte[] ret = new byte[m_text.Length * 2 + 3];
        ret[0] = GetCodeByte();
        // The character count is stored in a single byte.
        ret[1] = (byte)m_text.Length;
        ret[2] = 1;
        Encoding.Unicode.GetBytes(m_text).CopyTo(ret, 3);
        return ret;
    }

    public override string GetFormulaString()
    {
        return m_text;
    }
}
