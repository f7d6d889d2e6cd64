/*
 * Represents the fourteen binary formula operators (arithmetic, comparison, concatenation, range
 * and intersection) and translates between each operator's text and its token code. A static table
 * feeds two lookup dictionaries that the static constructor builds once. The text and token
 * constructors check against those dictionaries before setting the token's text and code. When
 * formula text is produced, Calculate pops the two operand strings below the operator and joins
 * them in infix order. ParseOperands moves the parse position past the operator and its right
 * operand.
 */
using FormulaTokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken;

[FormulaTokenAttribute(FormulaTokenCode.tPower, "^")]
[FormulaTokenAttribute(FormulaTokenCode.tLessEqual, "<=")]
[FormulaTokenAttribute(FormulaTokenCode.tGreater, ">")]
[FormulaTokenAttribute(FormulaTokenCode.tLessThan, "<")]
[FormulaTokenAttribute(FormulaTokenCode.tEqual, "=")]
[FormulaTokenAttribute(FormulaTokenCode.tMul, "*")]
[FormulaTokenAttribute(FormulaTokenCode.tGreaterEqual, ">=")]
[FormulaTokenAttribute(FormulaTokenCode.tConcat, "&")]
[FormulaTokenAttribute(FormulaTokenCode.tAdd, "+")]
[FormulaTokenAttribute(FormulaTokenCode.tDiv, "/")]
[FormulaTokenAttribute(FormulaTokenCode.tCellRange, ":")]
[FormulaTokenAttribute(FormulaTokenCode.tSub, "-")]
[FormulaTokenAttribute(FormulaTokenCode.tCellRangeIntersection, " ")]
[FormulaTokenAttribute(FormulaTokenCode.tNotEqual, "<>")]
internal class BinaryOperatorToken : FormulaTokenBase  {
    /// <summary>
    /// Maps operator text such as "&lt;=" to its token code; filled once by the static constructor
    /// and read by TokenFromText and the text constructor.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, FormulaTokenCode> TokenByText;
    /// <summary>
    /// Reverse lookup from token code to operator text, used by TextFromToken and the token
    /// constructor.
    /// </summary>
    public static System.Collections.Generic.Dictionary<FormulaTokenCode, string> TextByToken;
    /// <summary>
    /// Source of both dictionaries and of GetTokenAttributes. Every label and every code must be
    /// unique, since Dictionary.Add throws on a duplicate key and would make the static constructor
    /// fail. The intersection operator's label is a single space.
    /// </summary>
    private static FormulaTokenAttribute[] s_tokenTable = new FormulaTokenAttribute[]{
        new FormulaTokenAttribute(FormulaTokenCode.tAdd, "+"),
        new FormulaTokenAttribute(FormulaTokenCode.tDiv, "/"),
        new FormulaTokenAttribute(FormulaTokenCode.tMul, "*"),
        new FormulaTokenAttribute(FormulaTokenCode.tSub, "-"),
        new FormulaTokenAttribute(FormulaTokenCode.tPower, "^"),
        new FormulaTokenAttribute(FormulaTokenCode.tConcat, "&"),
        new FormulaTokenAttribute(FormulaTokenCode.tLessThan, "<"),
        new FormulaTokenAttribute(FormulaTokenCode.tLessEqual, "<="),
        new FormulaTokenAttribute(FormulaTokenCode.tEqual, "="),
        new FormulaTokenAttribute(FormulaTokenCode.tNotEqual, "<>"),
        new FormulaTokenAttribute(FormulaTokenCode.tGreater, ">"),
        new FormulaTokenAttribute(FormulaTokenCode.tGreaterEqual, ">="),
        new FormulaTokenAttribute(FormulaTokenCode.tCellRangeIntersection, " "),
        new FormulaTokenAttribute(FormulaTokenCode.tCellRange, ":")};
    static BinaryOperatorToken() {
        // A capacity of 16 covers the 14 table entries, so neither dictionary resizes while it is
        // filled.
        TokenByText = new System.Collections.Generic.Dictionary<string, FormulaTokenCode>(16);
        TextByToken = new System.Collections.Generic.Dictionary<FormulaTokenCode, string>(16);
        for (int index = 0; index < s_tokenTable.Length; index++) {
            string text;
            FormulaTokenCode token;
            FormulaTokenAttribute attribute = s_tokenTable[index];
            token = attribute.Token;
            text = attribute.Label;
            TokenByText.Add(text, token);
            TextByToken.Add(token, text);
        }
    }
    /// <summary>
    /// Null or empty text raises an argument exception; any other text not in the table makes the
    /// dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public static FormulaTokenCode TokenFromText(string text) {
        FormulaTokenCode token;
        if (text == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        if (text.Length == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        token = TokenByText[text];
        return token;
    }
    /// <summary>
    /// A code not in the table makes the indexer throw KeyNotFoundException.
    /// </summary>
    public static string TextFromToken(FormulaTokenCode token) {
        return TextByToken[token];
    }
    /// <summary>
    /// Sets neither text nor token code here.
    /// </summary>
    public BinaryOperatorToken() {
    }
    /// <summary>
    /// Checks membership first, so unknown text fails with ArgumentException rather than the
    /// KeyNotFoundException that TokenFromText would raise; for example "&lt;&gt;" yields
    /// tNotEqual.
    /// </summary>
    public BinaryOperatorToken(string text) {
        if (text == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        if (text.Length == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        if (!TokenByText.ContainsKey(text)) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        SetText(text);
        TokenCode = TokenFromText(text);
    }
    /// <summary>
    /// Applies the same check to a code; the stored text comes from the table, so tCellRange gets
    /// ":".
    /// </summary>
    public BinaryOperatorToken(FormulaTokenCode token) {
        if (!TextByToken.ContainsKey(token)) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        SetText(TextFromToken(token));
        TokenCode = token;
    }
    /// <summary>
    /// Used when a token is read from record data; all decoding is left to the base constructor.
    /// </summary>
    public BinaryOperatorToken(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) 
        :
        base(provider, offset, version) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int NumberOfOperands { get {
        // Fixed at 2 for every operator in the table.
        return 2;
    } }
    [System.Runtime.CompilerServices.SpecialName]
    public override MellaRio.Core.Parser.Biff_Records.Formula.TOperation GetOperationType() {
        return MellaRio.Core.Parser.Biff_Records.Formula.TOperation.TYPE_BINARY;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override FormulaTokenAttribute[] GetTokenAttributes() {
        // Returns the shared static array itself, not a copy.
        return s_tokenTable;
    }
    /// <summary>
    /// Expects the left and right operand strings already on the stack, with the right one on top.
    /// After the operator text is pushed, the top three values are popped in reverse order and
    /// replaced by one joined string: with "A1" and "B1" on the stack and tAdd, the result is
    /// "A1+B1". Each popped value is cast to string, so a non-string entry throws
    /// InvalidCastException.
    /// </summary>
    public override void Calculate(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, System.Collections.Generic.Stack<object> stack, bool flag) {
        MellaRio.Core.Spreadsheet.FormulaUtil.PushOperandToStack(stack, ToString(formulaUtil));
        string operatorText = (string)stack.Pop();
        string rightOperand = (string)stack.Pop();
        string leftOperand = (string)stack.Pop();
        stack.Push(string.Concat(leftOperand, operatorText, rightOperand));
    }
    public override string[] ParseOperands(string formula, ref int position, MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil) {
        // Skips the operator text itself, for example two characters for ">=".
        position += this.GetText().Length;
        // Only the operand to the right of the operator is read here. The position then moves past
        // it so the caller resumes after it, and the returned array holds that single operand.
        string operand = formulaUtil.GetRightBinaryOperand(formula, position, ToString());
        position += operand.Length;
        string[] operands = {
            operand
        };
        return operands;
    }
    public override int GetSize(MellaRio.ExcelVersion version) {
        // The size is 1 for every Excel version.
        return 1;
    }
}
