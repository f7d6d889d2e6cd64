/*
 * FunctionToken is a 3-byte function token whose meaning comes from a FormulaTokenData entry in
 * TokenRegistry. The entry is found by name when the token is built from parsed arguments, or by a
 * 16-bit id when it is read from bytes. Serialize writes the entry's Position after the code byte,
 * and the text form is the entry's name in upper case.
 */
using System;
using Spire.DataExport.XLS.Formula;
class FunctionToken : FormulaTokenBase
{
    FormulaTokenData definition;
    //===============================================================
    //===============================================================
    // Properties
    //===============================================================
    // Public
    //===============================================================
    public FormulaTokenData Definition
    {
        get
        {
            return definition;
        }
    }
    public byte GetTokenCode
    {
        get
        {
            return definition.SubCode;
        }
    }
    //===============================================================
    // Constructor
    //===============================================================
    public FunctionToken(
        FormulaTokenCode ae_Code) : base(ae_Code, 3,
            FormulaTokenType.Function)
    {
    }
    //===============================================================
    public override void __n5feceb66ffc86f38d952786c(
        object[] arguments)
    {
        // The registry upper-cases the name before lookup, so "sum" finds the SUM entry. An
        // unknown name leaves definition null.
        definition = TokenRegistry.Instance[
            arguments[0] as string];
    }
    public override void __n5feceb66ffc86f38d952786c(byte[] data,
        int offset)
    {
        ushort le_FormulaID = BitConverter.ToUInt16(
            data, offset);

        // The id is read as two little-endian bytes at offset and used as the ushort key of byId.
        definition = TokenRegistry.Instance[le_FormulaID];
    }
    //===============================================================
    public override byte[] Serialize()
    {
        byte[] result = base.Serialize();

        // The entry's Position is written over the bytes that follow the code byte.
        BitConverter.GetBytes(definition.Position).CopyTo(result, 1);

        return result;
    }
    public override string __n5feceb66ffc86f38d952786c()
    {
        // The registry's text is upper-cased again, so the output does not depend on how the name
        // was registered.
        return definition.Text.ToUpper();
    }
}
