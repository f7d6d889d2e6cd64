/*
 * Parses a formula string that starts with '=' by recursive descent and builds a flat list of
 * tokens in postfix order. Each precedence level parses its left operand and then loops over its
 * own operators, parsing the right operand before it appends the operator token, so an operator
 * always follows its operands. From lowest to highest, the levels are comparison, concatenation,
 * additive, multiplicative, power, percent, unary sign, union, intersection and primary. All
 * levels share the scanner, the token list, the operand-start index and the
 * inside-function-arguments flag. Parse error paths throw ArgumentException, and the message
 * includes the whole formula text.
 */
using System;
using System.Collections;
using System.Text;
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using Spire.DataExport.XLS.Formula;

internal class FormulaParser
{
    /// <summary>
    /// Upper-cased words that ParsePrimary treats as boolean literals; the static constructor fills
    /// it with two entries.
    /// </summary>
    private static readonly ArrayList booleanLiterals;
    /// <summary>
    /// Cursor over the formula text; Initialize creates a new one for each Parse call.
    /// </summary>
    private StringScanner scanner;
    /// <summary>
    /// True while a function's arguments are being parsed. In that state comma and space stop
    /// acting as union and intersection operators, and names and 3D references get the "1" token
    /// codes instead of the "2" codes.
    /// </summary>
    private bool insideFunctionArgs;
    private FormulaToken2 currentFunction;
    private Spire.DataExport.XLS.WorkSheet worksheet;
    /// <summary>
    /// Scanner index recorded by MarkOperandStart after skipping spaces. CheckOperand compares
    /// against it to detect an operand that consumed no characters.
    /// </summary>
    private int operandStart;
    /// <summary>
    /// Set while ParsePercent parses what follows a '%', so that ParseUnknownName returns quietly
    /// instead of throwing.
    /// </summary>
    private bool afterPercent;
    private ArrayList tokens;

    /// <summary>
    /// The worksheet is passed to the token factory and stored in name and 3D reference tokens.
    /// IsSheetReference tolerates a null worksheet.
    /// </summary>
    public FormulaParser(Spire.DataExport.XLS.WorkSheet worksheet)
    {
        this.tokens = new ArrayList();
        this.worksheet = worksheet;
    }

    /// <summary>
    /// Produces tokens in postfix order. For example, "=1+2*3" yields Int 1, Int 2, Int 3, Mul,
    /// Add, because ParseAdditive lets ParseMultiplicative finish before it appends Add.
    /// </summary>
    public FormulaToken[] Parse(string formula)
    {
        this.Initialize(formula);
        this.ParseFormula();
        return (FormulaToken[]) this.tokens.ToArray(typeof(FormulaToken));
    }

    public void AddToken(FormulaToken token)
    {
        this.tokens.Add(token);
    }

    public void AddToken(FormulaTokenCode code)
    {
        this.tokens.Add(FormulaTokenFactory.CreateTokenByCode(this.worksheet, code));
    }

    public void AddToken(FormulaTokenCode code, object value)
    {
        this.AddToken(code, new object[1] {
            value
        });
    }

    /// <summary>
    /// The token is added to the list first and only then receives its values, so the list order
    /// matches the order in which AddToken is called.
    /// </summary>
    public void AddToken(FormulaTokenCode code, object[] values)
    {
        FormulaToken token = FormulaTokenFactory.CreateTokenByCode(this.worksheet, code);
        this.tokens.Add(token);
        token.__n5feceb66ffc86f38d952786c(values);
    }

    /// <summary>
    /// Requires a leading '=' and rejects a '{' array constant right after it. After the
    /// expression, any unconsumed text is rejected, so trailing garbage such as "=1 2x" throws
    /// instead of being ignored.
    /// </summary>
    private void ParseFormula()
    {
        this.Expect('=');
        if (this.TryRead('{'))
        {
            this.ThrowError(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 2)));
        }
        this.ParseExpression();
        if (!this.scanner.IsAtEnd())
        {
            this.ThrowError(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 2)));
        }
    }

    /// <summary>
    /// Without an opening '(' this is just a comparison. With one, it parses the inner comparison,
    /// requires ')' and emits Paren. It then keeps reading binary operators and recursively parsed
    /// operands until it meets a ',' or finds no operator.
    /// </summary>
    private void ParseExpression()
    {
        if (!this.TryRead('('))
        {
            this.ParseComparison();
            return;
        }
        this.ParseComparison();
        this.Expect(')');
        this.AddToken(FormulaTokenCode.Paren);
        while (this.scanner.Peek() != ',')
        {
            FormulaTokenCode op = this.ReadOperator();
            // A zero code from ReadOperator means no operator follows, which ends the expression.
            if (op == 0)
            {
                return;
            }
            this.MarkOperandStart();
            this.ParseExpression();
            this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 5)));
            this.AddToken(op);
        }
    }

    /// <summary>
    /// Comparisons are left-associative because the loop appends each operator after its right
    /// operand. The characters after '&lt;' or '&gt;' decide between one-character and
    /// two-character operators. For example, "=1&lt;=2" reads '&lt;', sees '=', and emits Int 1,
    /// Int 2, Le, while "1&lt;&gt;2" emits Ne.
    /// </summary>
    private void ParseComparison()
    {
        this.ParseConcatenation();
        while (true)
        {
            if (this.scanner.Peek() == '=')
            {
                this.scanner.ReadChar();
                this.MarkOperandStart();
                this.ParseConcatenation();
                this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 6)));
                this.AddToken(FormulaTokenCode.Eq);
            }
            else if (this.scanner.Peek() == '<')
            {
                char op = '<';
                this.scanner.ReadChar();
                if (this.scanner.Peek() == '>' || this.scanner.Peek() == '=')
                {
                    op = this.scanner.Peek();
                    this.scanner.ReadChar();
                }
                this.MarkOperandStart();
                this.ParseConcatenation();
                this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 6)));
                if (op == '=')
                {
                    this.AddToken(FormulaTokenCode.Le);
                }
                else if (op == '>')
                {
                    this.AddToken(FormulaTokenCode.Ne);
                }
                else
                {
                    this.AddToken(FormulaTokenCode.Lt);
                }
            }
            else if (this.scanner.Peek() == '>')
            {
                char op = '>';
                this.scanner.ReadChar();
                if (this.scanner.Peek() == '=')
                {
                    op = '=';
                    this.scanner.ReadChar();
                }
                this.MarkOperandStart();
                this.ParseConcatenation();
                this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 6)));
                if (op == '=')
                {
                    this.AddToken(FormulaTokenCode.Ge);
                }
                else
                {
                    this.AddToken(FormulaTokenCode.Gt);
                }
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// Each '&amp;' appends Concat after its right operand, so "a"&amp;"b"&amp;"c" yields Str, Str,
    /// Concat, Str, Concat.
    /// </summary>
    private void ParseConcatenation()
    {
        this.ParseAdditive();
        while (this.TryRead('&'))
        {
            this.MarkOperandStart();
            this.ParseAdditive();
            this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 17)));
            this.AddToken(FormulaTokenCode.Concat);
        }
    }

    /// <summary>
    /// Left-associative: "=1-2+3" yields Int 1, Int 2, Sub, Int 3, Add, which evaluates as (1-2)+3.
    /// </summary>
    private void ParseAdditive()
    {
        this.ParseMultiplicative();
        while (this.scanner.Peek() == '+' || this.scanner.Peek() == '-')
        {
            char op = this.scanner.Peek();
            this.scanner.ReadChar();
            this.MarkOperandStart();
            this.ParseMultiplicative();
            this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 4)));
            if (op == '+')
            {
                this.AddToken(FormulaTokenCode.Add);
            }
            else
            {
                this.AddToken(FormulaTokenCode.Sub);
            }
        }
    }

    /// <summary>
    /// Same loop shape as ParseAdditive, one level tighter, so "=1+2*3" applies Mul before Add.
    /// </summary>
    private void ParseMultiplicative()
    {
        this.ParsePower();
        while (this.scanner.Peek() == '*' || this.scanner.Peek() == '/')
        {
            char op = this.scanner.Peek();
            this.scanner.ReadChar();
            this.MarkOperandStart();
            this.ParsePower();
            this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 3)));
            if (op == '*')
            {
                this.AddToken(FormulaTokenCode.Mul);
            }
            else
            {
                this.AddToken(FormulaTokenCode.Div);
            }
        }
    }

    /// <summary>
    /// The loop makes '^' left-associative: "=2^3^2" yields 2, 3, Power, 2, Power, which is
    /// (2^3)^2.
    /// </summary>
    private void ParsePower()
    {
        this.ParsePercent();
        while (this.TryRead('^'))
        {
            this.MarkOperandStart();
            this.ParsePercent();
            this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 2)));
            this.AddToken(FormulaTokenCode.Power);
        }
    }

    /// <summary>
    /// Percent is postfix: its token is appended right after the operand it follows. afterPercent
    /// is raised only around the ParseUnary call that follows each '%'.
    /// </summary>
    private void ParsePercent()
    {
        this.ParseUnary();
        while (this.TryRead('%'))
        {
            this.afterPercent = true;
            this.AddToken(FormulaTokenCode.Percent);
            this.ParseUnary();
            this.afterPercent = false;
        }
    }

    /// <summary>
    /// Collects any run of leading signs, parses the operand and then emits the signs in reverse,
    /// so the sign nearest the operand applies first. For example, "-+1" collects [-,+] and emits
    /// Int 1, Uplus, Uminus. A missing operand is reported only when at least one sign was read.
    /// </summary>
    private void ParseUnary()
    {
        if (this.scanner.IsAtEnd())
        {
            return;
        }
        ArrayList signs = new ArrayList();
        while (this.ReadSign(signs))
        {
        }
        this.MarkOperandStart();
        this.ParseUnion();
        if (signs.Count > 0)
        {
            this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 8)));
        }
        signs.Reverse();
        for (int i = 0; i < signs.Count; i++)
        {
            if ((char) signs[i] == '+')
            {
                this.AddToken(FormulaTokenCode.Uplus);
            }
            else
            {
                this.AddToken(FormulaTokenCode.Uminus);
            }
        }
    }

    /// <summary>
    /// TryRead skips spaces, so signs separated by blanks, as in "- -1", are still collected.
    /// </summary>
    private bool ReadSign(ArrayList signs)
    {
        if (this.TryRead('+'))
        {
            signs.Add('+');
            return true;
        }
        if (this.TryRead('-'))
        {
            signs.Add('-');
            return true;
        }
        return false;
    }

    /// <summary>
    /// A comma acts as the union operator only when the last token's code passes NameToken.acl and
    /// no function arguments are being parsed. Inside arguments the comma is left for
    /// ParseArguments as a separator.
    /// </summary>
    private void ParseUnion()
    {
        this.ParseIntersection();
        while (NameToken.acl(this.LastTokenCode()) && !this.insideFunctionArgs && this.TryRead(','))
        {
            this.MarkOperandStart();
            this.ParseIntersection();
            this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 8)));
            this.AddToken(FormulaTokenCode.Union);
        }
    }

    /// <summary>
    /// A single space, read without skipping spaces, is the intersection operator. It has the same
    /// token and function-argument conditions as union.
    /// </summary>
    private void ParseIntersection()
    {
        this.ParsePrimary();
        while (NameToken.acl(this.LastTokenCode()) && !this.insideFunctionArgs && this.TryRead(' ', false))
        {
            this.MarkOperandStart();
            this.ParsePrimary();
            this.CheckOperand(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 6)));
            this.AddToken(FormulaTokenCode.Isect);
        }
    }

    /// <summary>
    /// Reads one word and classifies it in a fixed order. IsSheetReference consumes a following '!'
    /// and IsFunctionCall consumes a following '(' as side effects, so the order of these checks
    /// decides which characters remain for the chosen branch. An empty word reaches the quote and
    /// hash checks, which is how strings and error codes are recognised.
    /// </summary>
    private void ParsePrimary()
    {
        if (this.scanner.IsAtEnd())
        {
            return;
        }
        if (this.scanner.Peek() == '{')
        {
            this.ThrowError(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 0)));
            return;
        }
        if (this.TryRead('('))
        {
            this.ParseParenthesized();
            return;
        }
        string word = this.scanner.ReadNameOrNumber(false);
        // Upper-casing makes boolean recognition case-insensitive.
        bool isBoolean = booleanLiterals.Contains(word.ToUpper());
        if (this.IsDefinedName(word))
        {
            this.AddNameToken(word);
        }
        else if (this.IsSheetReference(word))
        {
            this.ParseSheetReference(word);
        }
        else if (isBoolean)
        {
            this.ParseBoolean(word);
        }
        else if (this.IsFunctionCall(word))
        {
            this.ParseFunction(word);
        }
        else if (this.IsCellReference(word))
        {
            this.ParseCellReference(word);
        }
        else if (StartsNumber(word))
        {
            this.AddNumber(word);
        }
        else if (this.TryReadQuote())
        {
            this.ParseString();
        }
        else if (this.TryReadHash())
        {
            this.AddErrorCode(word);
        }
        else
        {
            this.ParseUnknownName(word);
        }
    }

    /// <summary>
    /// Counts the arguments up to the closing ')'. An argument counts only if the scanner moved, so
    /// "PI()" returns 0. A comma read where an argument should start emits MissArg and counts it.
    /// For example, "SUM(1,,2)" counts 1, then MissArg for the second comma, then 2, and returns 3.
    /// </summary>
    private byte ParseArguments()
    {
        byte count = 0;
        bool missing = false;
        do
        {
            missing = false;
            this.scanner.SkipSpaces();
            int start = this.scanner.GetIndex();
            if (this.TryRead(','))
            {
                this.AddToken(FormulaTokenCode.MissArg);
                count++;
                missing = true;
            }
            else
            {
                this.ParseExpression();
                if (this.scanner.GetIndex() > start)
                {
                    count++;
                }
            }
        }
        while (missing || this.TryRead(','));
        return count;
    }

    /// <summary>
    /// An empty word right before ')' inside function arguments is the empty argument list, and an
    /// unknown word after '%' is ignored; both return without error. Every other case throws, and
    /// the message depends on whether the next character is '(' or '@', or on whether the word is
    /// empty.
    /// </summary>
    private void ParseUnknownName(string name)
    {
        if (this.insideFunctionArgs && name.Length == 0 && this.scanner.Peek() == ')')
        {
            return;
        }
        if (this.afterPercent)
        {
            return;
        }
        if (this.scanner.Peek() == '(')
        {
            this.ThrowError(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 8) + name + FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 8));
            return;
        }
        if (this.scanner.Peek() == '@')
        {
            this.ThrowError(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 8)));
            return;
        }
        if (name.Length > 0)
        {
            this.ThrowError(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 8) + name + FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 8));
            return;
        }
        this.ThrowError(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 8) + this.scanner.Peek() + FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 8));
    }

    /// <summary>
    /// Skipping spaces first means whitespace alone never counts as an operand.
    /// </summary>
    private void MarkOperandStart()
    {
        this.scanner.SkipSpaces();
        this.operandStart = this.scanner.GetIndex();
    }

    /// <summary>
    /// Throws when the operand parsed since MarkOperandStart consumed nothing, as in "=1+".
    /// </summary>
    private void CheckOperand(string operandName)
    {
        if (this.scanner.GetIndex() == this.operandStart)
        {
            this.ThrowExpected(operandName);
        }
    }

    /// <summary>
    /// Values that NumberParser reports as whole are stored as Int with a ushort cast; others
    /// become Num. For example, "3" becomes Int 3 and "2.5" becomes Num 2.5. Empty text adds
    /// nothing.
    /// </summary>
    private void AddNumber(string text)
    {
        if (text.Length == 0)
        {
            return;
        }
        double value = NumberParser.ParseDouble(text);
        if (NumberParser.IsWholeNumber(value))
        {
            this.AddToken(FormulaTokenCode.Int, (ushort) value);
            return;
        }
        this.AddToken(FormulaTokenCode.Num, value);
    }

    /// <summary>
    /// The '#' has already been consumed by TryReadHash. The incoming word is replaced by '#', the
    /// text up to the first '!' or '?', and that terminator. For example, "#DIV/0!" is rebuilt from
    /// "DIV/0" and '!'. The result is checked case-insensitively against ErrorCodeToken.ErrorNames.
    /// </summary>
    private void AddErrorCode(string text)
    {
        text = '#' + this.scanner.ReadUntilAny("!?".ToCharArray()) + this.scanner.ReadChar();
        if (!ErrorCodeToken.ErrorNames.Contains(text.ToUpper()))
        {
            this.ThrowError(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 10)));
        }
        this.AddToken(FormulaTokenCode.Err, text);
    }

    private bool TryReadHash()
    {
        return this.TryRead('#');
    }

    /// <summary>
    /// The opening quote is already consumed by TryReadQuote. The text up to the next '"' becomes
    /// the Str value, and Expect then requires and consumes the closing quote.
    /// </summary>
    private void ParseString()
    {
        this.AddToken(FormulaTokenCode.Str, this.scanner.ReadUntil('"'));
        this.Expect('"');
    }

    private bool TryReadQuote()
    {
        return this.TryRead('"');
    }

    /// <summary>
    /// A leading '.' counts, so ".5" is treated as a number.
    /// </summary>
    private static bool StartsNumber(string text)
    {
        if (text.Length <= 0)
        {
            return false;
        }
        if (char.IsDigit(text[0]))
        {
            return true;
        }
        return text[0] == '.';
    }

    /// <summary>
    /// When an absolute marker follows the word, the whole reference part is read again from the
    /// scanner and replaces the word. A ':' then forms an area from both parts, and its second part
    /// must be valid reference text; otherwise a single Ref2 token is added.
    /// </summary>
    private void ParseCellReference(string first)
    {
        if (this.scanner.Peek() == CellReferenceToken.AbsoluteMarker)
        {
            first = this.ReadReferencePart();
        }
        if (this.TryRead(':'))
        {
            string second = this.ReadReferencePart();
            if (!CellReferenceToken.IsReferenceText(second))
            {
                this.ThrowError(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 9)));
                return;
            }
            this.AddAreaToken(first + FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 9) + second);
            return;
        }
        FormulaTokenCode code = FormulaTokenCode.Ref2;
        this.AddToken(code, first);
    }

    private bool IsDefinedName(string name)
    {
        return false;
    }

    /// <summary>
    /// A name known to the function registry must be followed directly by '(', since spaces are not
    /// skipped here, so "SUM (1)" throws. That '(' is consumed before ParseFunction runs.
    /// </summary>
    private bool IsFunctionCall(string name)
    {
        if (name == null || name.Length == 0)
        {
            return false;
        }
        bool known = FunctionRegistry.Instance().Contains(name);
        if (known)
        {
            this.Expect('(', false);
        }
        return known;
    }

    /// <summary>
    /// When an absolute marker follows, this returns true without checking the word;
    /// ReadReferencePart validates the text later.
    /// </summary>
    private bool IsCellReference(string name)
    {
        if (this.scanner.Peek() != CellReferenceToken.AbsoluteMarker)
        {
            return CellReferenceToken.IsReferenceText(name);
        }
        return true;
    }

    /// <summary>
    /// The previous value of insideFunctionArgs is saved and restored, so nested calls such as
    /// "SUM(A1,MAX(B1,C1))" end with the outer state intact. The closing ')' is read only if
    /// present. An operand size of 255 skips the argument-count check, and any other size must
    /// equal the parsed count. The function token is created with the parsed argument count.
    /// </summary>
    private void ParseFunction(string name)
    {
        bool wasInsideFunctionArgs = this.insideFunctionArgs;
        this.insideFunctionArgs = true;
        this.currentFunction = FunctionRegistry.Instance().FindFunction(name);
        byte argumentCount = this.ParseArguments();
        this.insideFunctionArgs = wasInsideFunctionArgs;
        this.TryRead(')');
        FormulaToken2 function = FunctionRegistry.Instance().FindFunction(name);
        byte expected = function.OperandSize();
        if (expected != 255)
        {
            string suffix = expected == 1 ? FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 6) : FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 6);
            if (argumentCount != expected)
            {
                this.ThrowError(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 6) + FunctionRegistry.Instance().GetFunction(function.TokenId()).Text() + FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 6) + expected + suffix);
            }
        }
        this.AddToken(FormulaTokenFactory.CreateTokenByClass(name, function.TokenClass(), argumentCount));
    }

    /// <summary>
    /// The form "TRUE()" becomes a zero-argument token of class Reference. A bare word becomes a
    /// Bool via bool.Parse, which ignores case.
    /// </summary>
    private void ParseBoolean(string text)
    {
        if (this.TryRead('('))
        {
            this.Expect(')');
            this.AddToken(FormulaTokenFactory.CreateTokenByClass(text, FormulaTokenClass.Reference, 0));
            return;
        }
        this.AddToken(FormulaTokenCode.Bool, bool.Parse(text));
    }

    /// <summary>
    /// Name1 is used inside function arguments and Name2 elsewhere; both carry the name and the
    /// worksheet.
    /// </summary>
    private void AddNameToken(string name)
    {
        if (this.insideFunctionArgs)
        {
            this.AddToken(FormulaTokenCode.Name1, new object[2] {
                name,
                this.worksheet
            });
        }
        else
        {
            this.AddToken(FormulaTokenCode.Name2, new object[2] {
                name,
                this.worksheet
            });
        }
    }

    /// <summary>
    /// The '!' has already been consumed by IsSheetReference. The sheet name is joined with the
    /// cell part, and with a second part when ':' follows. Ref3d1 or Area3d1 is used inside
    /// function arguments, and Ref3d2 or Area3d2 otherwise.
    /// </summary>
    private void ParseSheetReference(string sheetName)
    {
        string cell = this.ReadReferencePart();
        if (cell == string.Empty)
        {
            this.ThrowError(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 10)));
        }
        sheetName = sheetName + FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 10) + cell;
        if (this.TryRead(':'))
        {
            string second = this.ReadReferencePart();
            if (!CellReferenceToken.IsReferenceText(second))
            {
                this.ThrowError(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 10)));
                return;
            }
            FormulaTokenCode areaCode = this.insideFunctionArgs ? FormulaTokenCode.Area3d1 : FormulaTokenCode.Area3d2;
            this.AddToken(areaCode, new object[2] {
                sheetName + FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 10) + second,
                this.worksheet
            });
            return;
        }
        FormulaTokenCode refCode = this.insideFunctionArgs ? FormulaTokenCode.Ref3d1 : FormulaTokenCode.Ref3d2;
        this.AddToken(refCode, new object[2] {
            sheetName,
            this.worksheet
        });
    }

    /// <summary>
    /// When the worksheet's eaw has no sheet list, only its own SheetName is compared; otherwise
    /// each listed sheet's name is. The comparison is case-sensitive. A matching name counts only
    /// if '!' follows, and that '!' is consumed; without it the word falls through to the later
    /// checks.
    /// </summary>
    private bool IsSheetReference(string name)
    {
        if (this.worksheet == null || this.worksheet.eaw == null)
        {
            return false;
        }
        if (this.worksheet.eaw.Sheets == null || this.worksheet.eaw.Sheets.Count <= 0)
        {
            if (!this.worksheet.eaw.SheetName.Equals(name))
            {
                return false;
            }
            return this.TryRead('!');
        }
        foreach (Spire.DataExport.XLS.WorkSheet sheet in this.worksheet.eaw.Sheets)
        {
            if (sheet.SheetName.Equals(name))
            {
                return this.TryRead('!');
            }
        }
        return false;
    }

    /// <summary>
    /// The '(' is already consumed. Paren is appended after the inner tokens, so "(1+2)*3" yields
    /// 1, 2, Add, Paren, 3, Mul.
    /// </summary>
    private void ParseParenthesized()
    {
        this.ParseComparison();
        this.Expect(')');
        this.AddToken(FormulaTokenCode.Paren);
    }

    /// <summary>
    /// Reads an optional leading absolute marker and a segment, then an optional second marker and
    /// segment read without skipping spaces. The assembled text must pass IsReferenceText, or this
    /// throws.
    /// </summary>
    private string ReadReferencePart()
    {
        string part = string.Empty;
        if (this.TryRead(CellReferenceToken.AbsoluteMarker))
        {
            part = CellReferenceToken.AbsoluteMarker + this.scanner.ReadNameOrNumber(false);
        }
        else
        {
            part = this.scanner.ReadNameOrNumber(false);
        }
        if (this.TryRead(CellReferenceToken.AbsoluteMarker, false))
        {
            part = part + CellReferenceToken.AbsoluteMarker + this.scanner.ReadNameOrNumber(false);
        }
        if (!CellReferenceToken.IsReferenceText(part))
        {
            this.ThrowError(ResManager.GetResourceManager().GetString(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 11)));
        }
        return part;
    }

    /// <summary>
    /// Returns 0 when no token has been added yet.
    /// </summary>
    private ushort LastTokenCode()
    {
        if (this.tokens.Count != 0)
        {
            return (this.tokens[this.tokens.Count - 1] as FormulaToken).GetCodeByte();
        }
        return 0;
    }

    private void AddAreaToken(string reference)
    {
        this.AddToken(FormulaTokenCode.Area1, reference);
    }

    /// <summary>
    /// Returns FormulaTokenCode.Empty, consuming nothing, when no operator matches. A single symbol
    /// found in operatorSymbols consumes one character.
    /// </summary>
    private FormulaTokenCode ReadOperator()
    {
        if (this.scanner.PeekAhead(1) == '@')
        {
            return FormulaTokenCode.Empty;
        }
        char first = this.scanner.Peek();
        if (BinaryOperatorToken.operatorSymbols.Contains(first.ToString()))
        {
            FormulaTokenCode code = (FormulaTokenCode) (byte) (int) BinaryOperatorToken.operatorCodesByName[first.ToString()];
            this.scanner.ReadChar();
            return code;
        }
        if (this.scanner.PeekAhead(1) == '@')
        {
            return FormulaTokenCode.Empty;
        }
        char second = this.scanner.PeekAhead(1);
        int combined = first + second;
        if (!BinaryOperatorToken.operatorSymbols.Contains(combined.ToString()))
        {
            return FormulaTokenCode.Empty;
        }
        FormulaTokenCode pairCode = (FormulaTokenCode) BinaryOperatorToken.operatorCodesByName[combined.ToString()];
        this.scanner.ReadChar();
        this.scanner.ReadChar();
        return pairCode;
    }

    private bool TryRead(char expected)
    {
        return this.TryRead(expected, true);
    }

    /// <summary>
    /// The scanner's result is compared with '@', and that value means no match; any other result
    /// means the character was found.
    /// </summary>
    private bool TryRead(char expected, bool skipSpaces)
    {
        return this.scanner.ExpectCharSkipping(expected, skipSpaces) != '@';
    }

    private bool TryReadAny(char[] expected)
    {
        return this.scanner.ExpectAnyOf(expected) != '@';
    }

    private string ReadWord()
    {
        StringBuilder word = new StringBuilder();
        while (char.IsLetterOrDigit(this.scanner.Peek()) && !this.scanner.IsAtEnd())
        {
            word.Append(this.scanner.ReadChar());
        }
        return word.ToString();
    }

    private void Expect(char expected)
    {
        this.Expect(expected, true);
    }

    /// <summary>
    /// Throws an "expected" error naming the character when the next character, after optional
    /// space skipping, differs.
    /// </summary>
    private void Expect(char expected, bool skipSpaces)
    {
        if (skipSpaces)
        {
            this.scanner.SkipSpaces();
        }
        if (this.scanner.Peek() == expected)
        {
            this.scanner.ReadChar();
            return;
        }
        this.ThrowExpected(expected);
    }

    /// <summary>
    /// A new scanner is created for each Parse call, and leading spaces are skipped before '=' is
    /// expected.
    /// </summary>
    private void Initialize(string formula)
    {
        this.scanner = new StringScanner(formula);
        this.scanner.SkipSpaces();
    }

    /// <summary>
    /// The message carries the full formula text from the scanner, followed by the specific
    /// message.
    /// </summary>
    private void ThrowError(string message)
    {
        throw new ArgumentException(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 18) + this.scanner.GetText() + FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 18) + message);
    }

    private void ThrowExpected(char expected)
    {
        this.ThrowExpected(expected.ToString());
    }

    private void ThrowExpected(string expected)
    {
        this.ThrowError(FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 9) + expected);
    }

    /// <summary>
    /// Fills booleanLiterals with two entries, which ParsePrimary compares against upper-cased
    /// words.
    /// </summary>
    static FormulaParser()
    {
        string[] literals = new string[2];
        literals[0] = FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 11);
        literals[1] = FormatsExport.b("\u2904\uDB4E\uDA8E\uD91D\uDD34", 11);
        FormulaParser.booleanLiterals = new ArrayList(literals);
    }
}
