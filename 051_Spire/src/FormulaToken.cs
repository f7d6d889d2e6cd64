/*
 * Base for formula tokens: it holds a code, a byte length and a TokenTypeInfo, and writes the code
 * as the first byte of the token's bytes. Subclasses extend this by overriding Parse, GetSize and
 * ToBytes.
 */
using Spire.DataExport.Common;
using Spire.DataExport.XLS.Formula;

#region FormulaToken - 
internal abstract class FormulaToken
{
    #region members
    private FormulaTokenCode m_tokenCode;
    private TokenTypeInfo m_tokenInfo;
    private int m_length;
    #endregion

    #region constructors
    public FormulaToken( FormulaTokenCode code, int length)
        : this( code, length, FormulaTokenType.Empty )
    {

    }

    public FormulaToken( FormulaTokenCode code, int length, FormulaTokenType type )
    {
        m_tokenCode = code;
        m_length = length;
        m_tokenInfo = new TokenTypeInfo( type );
    }
    #endregion

    #region for parsing (down stream conversion)
    public virtual void Parse( object[] args )
    {
    }

    public virtual void Parse( byte[] arr, int pos )
    {
    }
    #endregion

    #region upon construction (up stream conversion)
    public virtual byte[] ToBytes()
    {
        // The array length comes from the virtual GetSize, so an override changes the output size;
        // a size of 0 makes the write to index 0 throw IndexOutOfRangeException.
        byte[] result = new byte[this.GetSize()];
        result[0] = (byte)GetCode();
        return result;
    }
    #endregion

    public override string ToString()
    {
        return string.Empty;
    }

    #region accessor
    protected FormulaTokenCode GetCode()
    {
        return this.m_tokenCode;
    }

    public byte GetCodeByte()
    {
        return (byte)GetCode();
    }

    public virtual int GetSize()
    {
        return m_length;
    }

    public TokenTypeInfo GetTypeInfo()
    {
        return m_tokenInfo;
    }
    #endregion
}
#endregion
