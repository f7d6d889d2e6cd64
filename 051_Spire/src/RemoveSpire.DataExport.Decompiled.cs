/*
 * Models spreadsheet formulas. Formula2 parses formula text into FormulaToken objects through
 * FormulaParser, packs each token's bytes into one flat results array, and can rebuild display
 * text by re-reading those bytes with FormulaTokenFactory. Rebuilding uses a stack because tokens
 * come in postfix order: operands push their text, and operators and functions pop their inputs
 * and push the combined string. A cached cell value lives in an eight-slot values array, read
 * either as a double or as a tagged kind. ErrorCodeToken supplies lookups between error codes,
 * texts and names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Spire.DataExport.Common;
using Spire.DataExport.Core;
using Spire.DataExport.ResourceMgr;
using Spire.DataExport.XLS;
using Spire.DataExport.XLS.Formula;

/// <summary>
/// Pairs a 16-bit index with a label string.
/// </summary>
internal class IndexedLabel {
    private ushort index;
    private string label;
    public IndexedLabel() {
        label = FormatsExport.b("", 9);
    }
    /// <summary>
    /// Returns false for null; otherwise compares only the labels, using the culture-sensitive,
    /// case-sensitive string.Compare, and ignores Index.
    /// </summary>
    public bool HasSameLabel(IndexedLabel other) {
        if (other == null) {
            return false;
        }
        return string.Compare(label, other.Label) == 0;
    }
    public ushort Index {
        get {
            return index;
        }
        set {
            index = value;
        }
    }
    public string Label {
        get {
            return label;
        }
        set {
            label = value;
        }
    }
}
/// <summary>
/// A cell-reference token whose text is a fixed string, not one derived from a reference.
/// </summary>
internal class FormulaTextToken : CellReferenceToken {
    public FormulaTextToken(FormulaTokenCode code) : base(code) {
    }
    public override string GetText() {
        return FormatsExport.b("", 18);
    }
}
internal class ErrorCodeToken : FormulaToken {
    public static readonly Hashtable ErrorTexts = new Hashtable();
    public static readonly Hashtable ErrorCodes = new Hashtable();
    public static readonly ArrayList ErrorNames = new ArrayList();
    private byte errorCode;
    public byte ErrorCode {
        get {
            return errorCode;
        }
    }
    /// <summary>
    /// Fills three lookups for the seven error codes 0, 7, 15, 23, 29, 36 and 42: code to text,
    /// text to code, and the list of names.
    /// </summary>
    static ErrorCodeToken() {
        ErrorTexts = new Hashtable();
        ErrorCodes = new Hashtable();
        ErrorNames = new ArrayList();
        ErrorTexts[(byte)0] = FormatsExport.b("", 13);
        ErrorTexts[(byte)7] = FormatsExport.b("", 13);
        ErrorTexts[(byte)15] = FormatsExport.b("", 13);
        ErrorTexts[(byte)23] = FormatsExport.b("", 13);
        ErrorTexts[(byte)29] = FormatsExport.b("", 13);
        ErrorTexts[(byte)36] = FormatsExport.b("", 13);
        ErrorTexts[(byte)42] = FormatsExport.b("", 13);
        ErrorCodes[FormatsExport.b("", 13)] = (byte)0;
        ErrorCodes[FormatsExport.b("", 13)] = (byte)7;
        ErrorCodes[FormatsExport.b("", 13)] = (byte)15;
        ErrorCodes[FormatsExport.b("", 13)] = (byte)23;
        ErrorCodes[FormatsExport.b("", 13)] = (byte)29;
        ErrorCodes[FormatsExport.b("", 13)] = (byte)36;
        ErrorCodes[FormatsExport.b("", 13)] = (byte)42;
        ArrayList names = ErrorNames;
        string[] items = new string[7];
        items[0] = FormatsExport.b("", 13);
        items[1] = FormatsExport.b("", 13);
        items[2] = FormatsExport.b("", 13);
        items[3] = FormatsExport.b("", 13);
        items[4] = FormatsExport.b("", 13);
        items[5] = FormatsExport.b("", 13);
        items[6] = FormatsExport.b("", 13);
        names.AddRange(items);
    }
    /// <summary>
    /// The size argument of 2 matches ToBytes, which writes the error code into the second byte.
    /// </summary>
    public ErrorCodeToken() : base(FormulaTokenCode.Error, 2, FormulaTokenType.Operand) {
    }
    public override void SetArguments(object[] args) {
        // args[0] must be a string; a name missing from ErrorCodes yields null, and unboxing null
        // to byte throws NullReferenceException.
        errorCode = (byte)ErrorCodes[(string)args[0]];
    }
    public override void Read(byte[] data, int offset) {
        errorCode = data[offset];
    }
    public override byte[] ToBytes() {
        byte[] bytes = base.ToBytes();
        bytes[1] = errorCode;
        return bytes;
    }
    public override string GetText() {
        // Returns null for a code that has no entry in ErrorTexts.
        return ErrorTexts[errorCode] as string;
    }
}
internal class Formula2 {
    private const int ValueSize = 16;
    private string text;
    private WorkSheet sheet;
    internal ArrayList pending;
    internal FormulaOptions options;
    /// <summary>
    /// Eight boxed bytes: either the BitConverter bytes of a double, or, when slots 6 and 7 both
    /// hold 255, a kind tag in slot 0 with its payload in slot 2.
    /// </summary>
    internal object[] values;
    private FormulaToken[] tokens;
    /// <summary>
    /// The bytes of all tokens joined in token order, each element a boxed byte.
    /// </summary>
    internal object[] results;
    private string stringValue;
    internal object Value {
        get {
            return this.GetValue();
        }
        set {
            this.SetValue(value);
        }
    }
    internal string Text {
        get {
            // Built once and cached, always from results rather than tokens, with a prefix string
            // in front.
            if (text == null) {
                text = FormatsExport.b("", 10) + this.BuildText((FormulaToken[])null);
            }
            return text;
        }
        set {
            // Re-parses only when the text changes; parsing replaces tokens and resets values and
            // options, but results keeps its old bytes until Evaluate runs.
            if (text != value) {
                text = value;
                this.ParseFormula(value, sheet);
            }
        }
    }
    /// <summary>
    /// Stores the arrays as given without parsing, so tokens stays null and Evaluate does nothing
    /// until Text is set.
    /// </summary>
    internal Formula2(WorkSheet sheet, object[] values, FormulaOptions options, object[] results) {
        this.sheet = sheet;
        this.values = values;
        this.options = options;
        this.results = results;
    }
    /// <summary>
    /// The text is cached as given, so the Text getter returns it without rebuilding; results stays
    /// null until Evaluate.
    /// </summary>
    internal Formula2(string text, WorkSheet sheet) {
        this.text = text;
        this.sheet = sheet;
        this.ParseFormula(text, sheet);
    }
    internal void Evaluate() {
        if (tokens != null) {
            results = this.ToResults(tokens);
        }
    }
    /// <summary>
    /// A double overwrites all eight slots, while a bool or error name changes only slot 2, leaving
    /// the tag in slot 0 and the markers in slots 6 and 7 as they were; values of any other type
    /// are ignored.
    /// </summary>
    private void SetValue(object value) {
        if (value is double) {
            BitConverter.GetBytes((double)value).CopyTo(values, 0);
        }
        else if (value is bool) {
            object[] target = values;
            int index = 2;
            byte code;
            if (!(bool)value) {
                code = 0;
            }
            else {
                code = 1;
            }
            target[index] = code;
        }
        else if (value is string) {
            if (!ErrorCodeToken.ErrorNames.Contains(value)) {
                // A string that is not an error name is kept aside, because the eight slots cannot
                // hold it.
                stringValue = (string)value;
            }
            else {
                values[2] = (byte)ErrorCodeToken.ErrorCodes[value];
            }
        }
    }
    private object GetValue() {
        // Returns null unless slots 6 and 7 both hold 255; then slot 0 selects kind 0 as the kept
        // string, 1 as a bool, 2 as an error text, 3 as null, and any other tag as a double from
        // all eight slots. After Reset every slot is 0, so this returns null.
        if ((byte)values[6] != 255 || (byte)values[7] != 255) {
            return null;
        }
        switch ((byte)values[0]) {
            case 0:
                return stringValue;
            case 1:
                return IsTrueCode((byte)values[2]);
            case 2:
                return GetErrorText((byte)values[2]);
            case 3:
                return null;
            default:
                return this.GetNumber();
        }
    }
    private string BuildText(FormulaToken[] formulaTokens) {
        Stack stack = new Stack();
        if (formulaTokens != null) {
            this.AppendTokens(stack, formulaTokens);
        }
        else {
            this.AppendResults(stack);
        }
        // The last expression pushed is the whole formula; an empty stack gives an empty string.
        return stack.Count > 0 ? stack.Peek().ToString() : string.Empty;
    }
    private void AppendTokens(Stack stack, FormulaToken[] formulaTokens) {
        for (int i = 0; i < formulaTokens.Length; i++) {
            Formula2.AppendToken(formulaTokens[i], stack);
        }
    }
    private bool AppendResults(Stack stack) {
        // Array.Copy unboxes each element into the byte array and throws if one is not a byte.
        byte[] data = new byte[results.Length];
        Array.Copy(results, 0, data, 0, results.Length);
        int offset = 0;
        bool hasOther = false;
        bool hasControl = false;
        while (offset < results.Length) {
            FormulaToken token = FormulaTokenFactory.ParseTokenAt(sheet, data, offset);
            if (token.GetTypeInfo().IsControl()) {
                hasControl = true;
            }
            else {
                hasOther = true;
            }
            Formula2.AppendToken(token, stack);
            // Each token reports its own size, which moves the offset to the next token's first
            // byte.
            offset += token.GetSize();
        }
        // The return value is true only when there was at least one token and every token was a
        // control token; BuildText ignores it.
        if (hasOther) {
            return false;
        }
        return hasControl;
    }
    /// <summary>
    /// Control tokens add nothing to the stack; a token of no known type raises ArgumentException
    /// with a resource message.
    /// </summary>
    private static void AppendToken(FormulaToken token, Stack stack) {
        if (token.GetTypeInfo().IsUnaryOperator()) {
            AppendUnary(token, stack);
        }
        else if (token.GetTypeInfo().IsBinaryOperator()) {
            AppendBinary(token, stack);
        }
        else if (token.GetTypeInfo().IsOperand()) {
            AppendOperand(token, stack);
        }
        else if (token.GetTypeInfo().IsFunction()) {
            AppendFunction(token, stack);
        }
        else if (!token.GetTypeInfo().IsControl()) {
            throw new ArgumentException(string.Format(ResManager.GetResourceManager().GetString(FormatsExport.b("", 13)), token));
        }
    }
    private void ParseFormula(string formulaText, WorkSheet workSheet) {
        FormulaToken[] parsed = new FormulaParser(workSheet).Parse(formulaText);
        tokens = parsed;
        this.Reset();
    }
    /// <summary>
    /// Works in two passes: collect each token's bytes and the total length, then copy them in
    /// order. For example, a 3-byte operand followed by an error token gives 5 elements, with the
    /// error code at index 4.
    /// </summary>
    private object[] ToResults(FormulaToken[] formulaTokens) {
        ArrayList arrayList = new ArrayList();
        int total = 0;
        for (int i = 0; i < formulaTokens.Length; i++) {
            byte[] bytes = formulaTokens[i].ToBytes();
            arrayList.Add(bytes);
            total += bytes.Length;
        }
        object[] output = new object[total];
        int offset = 0;
        for (int j = 0; j < arrayList.Count; j++) {
            byte[] bytes = arrayList[j] as byte[];
            Array.Copy(bytes, 0, output, offset, bytes.Length);
            offset += bytes.Length;
        }
        return output;
    }
    private void Reset() {
        // Assigning 0 passes a boxed int, which matches no branch of SetValue, so it does not
        // touch values, which may still be null here.
        this.Value = 0;
        byte b = 0;
        values = new object[] {
            b, b, b, b, b, b, b, b
        };
        // Replaces the cached value with eight zero bytes, so any value set before parsing is
        // lost.
        options = FormulaOptions.CalculateOnLoad;
    }
    private static void AppendUnary(FormulaToken token, Stack stack) {
        string operand = stack.Pop() as string;
        // Code 20 puts the token text after its operand, code 21 wraps the operand between two
        // copies of one string, and every other code puts the text before it.
        if (token.GetCodeByte() == 20) {
            stack.Push(operand + token.ToString());
        }
        else if (token.GetCodeByte() == 21) {
            stack.Push(FormatsExport.b("", 18) + operand + FormatsExport.b("", 18));
        }
        else {
            stack.Push(token.ToString() + operand);
        }
    }
    private static void AppendBinary(FormulaToken token, Stack stack) {
        // The right operand lies on top, so it is popped first: for the stack [A, B] and the token
        // "-", the result is "A-B".
        string right = stack.Pop() as string;
        string left = stack.Pop() as string;
        stack.Push(left + token.ToString() + right);
    }
    private static void AppendFunction(FormulaToken token, Stack stack) {
        byte count;
        // Any token that is not a FunctionToken must be a FunctionToken2; otherwise the as-cast
        // gives null and the call throws.
        if (token is FunctionToken) {
            count = (token as FunctionToken).GetFunctionClass();
        }
        else {
            count = (token as FunctionToken2).GetArgumentCount();
        }
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(token.ToString());
        stringBuilder.Append(FormatsExport.b("", 12));
        string[] arguments = new string[count];
        // Arguments come off the stack last first. With a count of 3 and the stack [a, b, c],
        // arguments becomes [c, b, a], and the loop below writes them back as a, b, c, with
        // separators only between them.
        for (byte i = 0; i < count; i++) {
            arguments[i] = stack.Pop() as string;
        }
        for (byte j = count; j > 0; j--) {
            stringBuilder.Append(arguments[j - 1]);
            if (j != 1) {
                stringBuilder.Append(FormatsExport.b("", 12));
            }
        }
        stringBuilder.Append(FormatsExport.b("", 12));
        stack.Push(stringBuilder.ToString());
    }
    private static void AppendOperand(FormulaToken token, Stack stack) {
        stack.Push(token.ToString());
    }
    /// <summary>
    /// Unboxes the eight slots and reads them as one double, the reverse of the double branch of
    /// SetValue.
    /// </summary>
    private double GetNumber() {
        byte[] array = new byte[8];
        Array.Copy(values, 0, array, 0, 8);
        return BitConverter.ToDouble(array, 0);
    }
    /// <summary>
    /// Maps each of the seven known error codes, plus a default for any other code, to a string.
    /// </summary>
    internal static string GetErrorText(byte code) {
        switch (code) {
            case 0:
                return FormatsExport.b("", 4);
            case 7:
                return FormatsExport.b("", 4);
            case 15:
                return FormatsExport.b("", 4);
            case 23:
                return FormatsExport.b("", 4);
            case 29:
                return FormatsExport.b("", 4);
            case 36:
                return FormatsExport.b("", 4);
            case 42:
                return FormatsExport.b("", 4);
            default:
                return FormatsExport.b("", 4);
        }
    }
    /// <summary>
    /// Only 1 counts as true; any other byte is false.
    /// </summary>
    internal static bool IsTrueCode(byte code) {
        return code == 1;
    }
}
