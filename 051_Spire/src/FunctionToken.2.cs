/*
 * A three-byte function token: the code byte followed by a function id, with the matching
 * FormulaToken2 taken from FunctionRegistry when the token is parsed.
 */
using System;
using Spire.DataExport.XLS.Formula;

internal class FunctionToken : FormulaToken
{
    private FormulaToken2 m_functionInfo;

    public FunctionToken( FormulaTokenCode code )
        : base( code, 3, FormulaTokenType.Function )
    {
    }

    public FormulaToken2 GetFunctionInfo()
    {
        return m_functionInfo;
    }

    public byte GetFunctionClass()
    {
        return m_functionInfo.OperandSize;
    }

    /// <summary>
    /// If args[0] is not a string, the name is null and FindFunction throws on ToUpper. An unknown
    /// name leaves m_functionInfo null, so later GetFunctionClass, ToBytes or ToString calls throw.
    /// </summary>
    public override void Parse( object[] args )
    {
        m_functionInfo = FunctionRegistry.Instance.FindFunction( args[0] as string );
    }

    public override void Parse( byte[] arr, int pos )
    {
        ushort id = BitConverter.ToUInt16( arr, pos );
        m_functionInfo = FunctionRegistry.Instance.GetFunction( id );
    }

    public override byte[] ToBytes()
    {
        byte[] result = base.ToBytes();
        BitConverter.GetBytes( m_functionInfo.TokenId ).CopyTo( result, 1 );
        return result;
    }

    public override string ToString()
    {
        return m_functionInfo.Text.ToUpper();
    }
}
