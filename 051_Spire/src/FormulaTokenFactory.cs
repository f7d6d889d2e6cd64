/*
 * Builds formula token objects, either from a raw id byte read out of a formula byte array or from
 * a function name plus a token class. ParseTokenAt reads one id byte and passes it through
 * CreateTokenByByteCode to CreateTokenByCode, which picks the token type with a switch. The new
 * token then reads its own data from the bytes that follow the id. CreateTokenByClass instead asks
 * FunctionRegistry whether the named function has a fixed argument count and builds a
 * FunctionToken or a FunctionToken2 to match. No state is kept between calls, and every method is
 * static.
 */
using System;

using Spire.DataExport.XLS;
using Spire.DataExport.XLS.Formula;

internal sealed class FormulaTokenFactory
{
    /// <summary>
    /// Reads one token from the formula data
    /// <param name="xls">用于创建Token对象</param>
    /// <param name="rgbTokenArr">公式数据，以字节数组形式存储</param>
    /// <param name="offSet">公式数据的偏移量</param>
    /// </summary>
    public static FormulaToken ParseTokenAt(WorkSheet xls, byte[] rgbTokenArr, int offSet)
    {
        // The byte at offSet is the token id; an offSet outside the array throws
        // IndexOutOfRangeException before any token is created.
        byte ptgId = rgbTokenArr[offSet];

        FormulaToken token = CreateTokenByByteCode(xls, ptgId);
        // The token's own data starts one byte past the id, so SetData receives offSet + 1; how
        // many bytes are read from there is up to the token type.
        token.SetData(rgbTokenArr, offSet + 1);

        return token;
    }

    public static FormulaToken CreateTokenByClass(string functionName, FormulaTokenClass tokenClass, byte argCount)
    {
        FormulaToken token = null;
        // A function without a fixed argument count needs its count stored in the token, so it
        // gets a FunctionToken2 holding the name and argCount; a fixed-count function gets a
        // FunctionToken holding only the name, and argCount is not used.
        if (!FunctionRegistry.Instance().FindFunction(functionName).IsFixedArgCount())
        {
            object[] v;
            // A token is assigned here only for Reference, Variable and Array, and each of the
            // three gets its own code.
            switch (tokenClass)
            {
                case FormulaTokenClass.Reference:
                    token = new FunctionToken2(FormulaTokenCode.FuncVar1);
                    break;
                case FormulaTokenClass.Variable:
                    token = new FunctionToken2(FormulaTokenCode.FuncVar2);
                    break;
                case FormulaTokenClass.Array:
                    token = new FunctionToken2(FormulaTokenCode.FuncVar3);
                    break;
            }
            v = new object[2];
            v[0] = functionName;
            v[1] = argCount;
            token.SetData(v);

        }
        else
        {
            object[] v;
            switch (tokenClass)
            {
                case FormulaTokenClass.Reference:
                    token = new FunctionToken(FormulaTokenCode.Func1);
                    break;
                case FormulaTokenClass.Variable:
                    token = new FunctionToken(FormulaTokenCode.Func2);
                    break;
                case FormulaTokenClass.Array:
                    token = new FunctionToken(FormulaTokenCode.Func3);
                    break;
            }
            v = new object[1];
            v[0] = functionName;
            token.SetData(v);
        }

        return token;
    }

    /// <summary>
    /// Creates the token object for a token code
    /// <param name="xls">用于创建Token对象</param>
    /// <param name="token_id">token code</param>
    /// </summary>
    public static FormulaToken CreateTokenByCode(WorkSheet xls, FormulaTokenCode token_id)
    {
        FormulaToken token = null;

        // Only the low byte of the enum value is used for dispatch, so the cases below compare raw
        // id values.
        int pt = (byte)token_id;

        switch (pt)
        {
            case 0x01:
            case 0x02:
            case 0x19:
                token = new StringToken(token_id);
                break;
            case 0x03:
            case 0x04:
            case 0x05:
            case 0x06:
            case 0x07:
            case 0x08:
            case 0x09:
            case 0x0a:
            case 0x0b:
            case 0x0c:
            case 0x0d:
            case 0x0e:
            case 0x0f:
            case 0x10:
            case 0x11:
                token = new BinaryOperatorToken(token_id);
                break;
            case 0x12:
            case 0x13:
            case 0x14:
            case 0x15:
                token = new UnaryOperatorToken(token_id);
                break;
            // Each of these token types covers a single id, so no token_id is passed to its
            // constructor.
            case 0x16:
                token = new MissingArgToken();
                break;
            case 0x17:
                token = new TextToken();
                break;
            case 0x1c:
                token = new ErrorCodeToken();
                break;
            case 0x1d:
                token = new BoolToken();
                break;
            case 0x1e:
                token = new IntegerToken();
                break;
            case 0x1f:
                token = new NumberToken();
                break;
            // Each group of ids here differs in steps of 0x20 and maps to one token type; the
            // token is given token_id so it keeps the exact id it was built from.
            case 0x20:
            case 0x40:
            case 0x60:
                token = new OperandToken(token_id);
                break;
            case 0x21:
            case 0x41:
            case 0x61:
                token = new FunctionToken(token_id);
                break;
            case 0x22:
            case 0x42:
            case 0x62:
                token = new FunctionToken2(token_id);
                break;
            case 0x24:
            case 0x44:
            case 0x64:
                token = new CellReferenceToken(token_id);
                break;
            case 0x25:
            case 0x45:
            case 0x65:
                token = new NameToken(token_id);
                break;
            case 0x2a:
            case 0x4a:
            case 0x6a:
                token = new ExtendedCellToken(token_id);
                break;
            // Only the two sheet token types in this case and the next receive the worksheet xls;
            // every other case ignores it.
            case 0x3a:
            case 0x5a:
                token = new SheetReferenceToken(xls, token_id);
                break;
            case 0x3b:
            case 0x5b:
                token = new SheetRefToken(xls, token_id);
                break;
            case 0x3c:
            case 0x5c:
                token = new FormulaTextToken(token_id);
                break;
            case 0x3d:
            case 0x5d:
                token = new SheetNameToken(token_id);
                break;
            default:
                // Any id not listed throws ArgumentException, with a localized message formatted
                // with token_id.
                throw new ArgumentException(
                    String.Format(
                        Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString("FormulaInvalid"),
                        token_id
                        ));
        }

        return token;
    }

    public static FormulaToken CreateTokenByByteCode(WorkSheet xls, byte ptgId)
    {
        // The cast to FormulaTokenCode accepts any byte value; an unknown id is rejected only by
        // the default case in CreateTokenByCode.
        return CreateTokenByCode(xls, (FormulaTokenCode)ptgId);
    }
}
