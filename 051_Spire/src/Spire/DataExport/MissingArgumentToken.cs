/*
 * Operand token built with code 0x16, which Create returns for code 22; its text form is always
 * empty.
 */
namespace Spire.DataExport
{
    internal class MissingArgumentToken : sprds
    {
        public MissingArgumentToken() : base((Spire.DataExport.XLS.Formula.FormulaTokenCode) 0x16, 1, Spire.DataExport.XLS.Formula.FormulaTokenType.Operand)
        {
        }

        public override string a()
        {
            return string.Empty;
        }
    }
}
