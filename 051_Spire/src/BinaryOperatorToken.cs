/*
 * Represents a binary operator in a formula as a one-byte token that carries only its operator
 * code. Shared static tables relate the codes 3 to 17 to strings decoded once, when the type is
 * first used. ToString looks up the token's own code byte in the code-to-name table, so a token
 * whose code is outside 3 to 17 returns null.
 */
using System.Collections;
using Spire.DataExport.Common;
using Spire.DataExport.XLS.Formula;

internal class BinaryOperatorToken : FormulaToken
{
    /// <summary>
    /// Keys are boxed int values 3 to 17, so lookups must use an int key; a boxed byte holding the
    /// same number would not match.
    /// </summary>
    public static readonly Hashtable operatorNamesByCode;
    /// <summary>
    /// Reverse table from decoded string to boxed int code; if two entries decode to the same
    /// string, the later assignment overwrites the earlier one.
    /// </summary>
    public static readonly Hashtable operatorCodesByName;
    /// <summary>
    /// Fifteen decoded strings kept in insertion order; unlike the two tables, this one is reached
    /// by position rather than by code.
    /// </summary>
    public static readonly ArrayList operatorSymbols;

    static BinaryOperatorToken()
    {
        // Every string in this type is decoded with this same key value.
        int key = 14;
        operatorNamesByCode = new Hashtable();
        operatorCodesByName = new Hashtable();
        operatorSymbols = new ArrayList();

        operatorNamesByCode[3] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[4] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[5] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[6] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[7] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[8] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[9] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[10] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[11] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[12] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[13] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[14] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[15] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[16] = FormatsExport.DecodeString( "", key );
        operatorNamesByCode[17] = FormatsExport.DecodeString( "", key );

        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 3;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 4;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 5;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 6;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 7;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 8;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 9;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 10;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 11;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 12;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 13;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 14;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 15;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 16;
        operatorCodesByName[FormatsExport.DecodeString( "", key )] = 17;

        operatorSymbols.AddRange( new string[]
        {
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key ),
            FormatsExport.DecodeString( "", key )
        } );
    }

    /// <summary>
    /// Length 1 means ToBytes writes only the code byte, and the Binary type makes
    /// GetTypeInfo().IsBinary true.
    /// </summary>
    public BinaryOperatorToken( FormulaTokenCode code )
        : base( code, 1, FormulaTokenType.Binary )
    {
    }

    public override string ToString()
    {
        // The code byte is cast to int so it matches the boxed int keys; a code with no entry
        // gives null through the as cast.
        return operatorNamesByCode[(int)GetCodeByte()] as string;
    }
}
