/*
 * Builds formula token objects from one-byte codes and from function names. Read takes the code at
 * a byte offset, builds the token through Create and then lets that token parse the bytes that
 * follow. CreateFunction chooses between two token types based on a lookup of the name: one type
 * receives only the name, and the other receives the name and an argument count. It then picks one
 * of three codes for the requested token class.
 */
namespace Spire.DataExport
{
    using Spire.DataExport.XLS;
    using Spire.DataExport.XLS.Formula;
    using System;

    internal sealed class FormulaTokenFactory
    {
        /// <summary>
        /// Example: with offset 4, data[4] selects the token type and the token reads its own
        /// fields starting at data[5]; an unknown code throws before any parsing.
        /// </summary>
        public static sprds Read(WorkSheet sheet, byte[] data, int offset)
        {
            byte code = data[offset];
            sprds token = Create(sheet, code);
            token.a(data, offset + 1);
            return token;
        }

        /// <summary>
        /// When the lookup on the name reports true, the token gets only the name and uses one of
        /// Func1 to Func3; otherwise it gets the name plus argumentCount and uses FuncVar1 to
        /// FuncVar3.
        /// </summary>
        public static sprds CreateFunction(string name, FormulaTokenClass tokenClass, byte argumentCount)
        {
            sprds token = null;
            if (sprbj.a().a(name).d())
            {
                // Reference, Variable and Array map in that order to the first, second and third
                // code of each group.
                switch (tokenClass)
                {
                    case FormulaTokenClass.Reference:
                        token = new sprht(FormulaTokenCode.Func1);
                        break;

                    case FormulaTokenClass.Variable:
                        token = new sprht(FormulaTokenCode.Func2);
                        break;

                    case FormulaTokenClass.Array:
                        token = new sprht(FormulaTokenCode.Func3);
                        break;
                }
                token.a(new object[] { name });
            }
            else
            {
                switch (tokenClass)
                {
                    case FormulaTokenClass.Reference:
                        token = new bridera(FormulaTokenCode.FuncVar1);
                        break;

                    case FormulaTokenClass.Variable:
                        token = new bridera(FormulaTokenCode.FuncVar2);
                        break;

                    case FormulaTokenClass.Array:
                        token = new bridera(FormulaTokenCode.FuncVar3);
                        break;
                }
                token.a(new object[] { name, argumentCount });
            }
            return token;
        }

        /// <summary>
        /// Maps each listed code to its token class and passes the code on to classes that serve
        /// several codes; only the classes for 58/90 and 59/91 also receive the sheet.
        /// </summary>
        public static sprds Create(WorkSheet sheet, FormulaTokenCode code)
        {
            switch ((byte) code)
            {
                case 1:
                case 2:
                case 25:
                    return new sprdi(code);

                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                    return new sprap(code);

                case 18:
                case 19:
                case 20:
                case 21:
                    return new sprce(code);

                // Codes 22, 23 and 28 to 31 each map to a single class built without the code.
                case 22:
                    return new MissingArgumentToken();

                case 23:
                    return new sprj();

                case 28:
                    return new sprcv();

                case 29:
                    return new sprdt();

                case 30:
                    return new sprgz();

                case 31:
                    return new sprbq();

                case 32:
                case 64:
                case 96:
                    return new sprag(code);

                case 33:
                case 65:
                case 97:
                    return new sprht(code);

                case 34:
                case 66:
                case 98:
                    return new bridera(code);

                case 36:
                case 68:
                case 100:
                    return new sprat(code);

                case 37:
                case 69:
                case 101:
                    return new spra4(code);

                case 42:
                case 74:
                case 106:
                    return new spry(code);

                case 58:
                case 90:
                    return new sprd3(sheet, code);

                case 59:
                case 91:
                    return new sprgq(sheet, code);

                case 60:
                case 92:
                    return new sprgv(code);

                case 61:
                case 93:
                    return new sprdy(code);

                // Codes absent from the list, such as 24, 26, 27 or 35, throw an ArgumentException
                // whose text is the resource format string filled in with the code.
                default:
                    throw new ArgumentException(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString("sNonexistentToken"), code));
            }
        }

        /// <summary>
        /// Byte overload that casts to FormulaTokenCode; Read calls it with the raw byte.
        /// </summary>
        public static sprds Create(WorkSheet sheet, byte code)
        {
            return Create(sheet, (FormulaTokenCode) code);
        }
    }
}
