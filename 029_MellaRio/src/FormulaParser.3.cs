/*
 * Converts a formula string into a flat list of Ptg tokens in which operands come before the
 * operator that combines them, resolving identifiers against the workbook's names, sheets and
 * extern books. ParseFormula resets the shared state and primes the tokenizer. ParseExpression
 * then handles binary operators by precedence, and ParseOperand turns each operand token into a
 * Ptg, handing identifiers, functions, error literals and external references to the lookup
 * helpers below. Every method appends to or inserts into the single ptgs list, so the positions
 * ParseArguments records are list indexes that ParseIfFunction later uses to splice in jump
 * attributes and measure branch sizes. Spaces become attribute tokens; those that cannot be placed
 * where they are read wait on the dky stack until the next operator, operand or function emits
 * them.
 */
using System.Collections.Generic;
using System.Globalization;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class FormulaParser
{
    #region

    private const string IfFunctionName = "IF";
    /// <summary>
    /// Option and data words passed to FormulaUtil.baxs by CreateSpaceAttr; the space count itself
    /// is written afterwards into the high byte.
    /// </summary>
    private const int SpaceAttrOptions = 0x40;
    private const int SpaceAttrData = 0x100;
    private const int ReservedLimit = 0x7fe2;
    /// <summary>
    /// A column part containing this character counts as absolute in TryParseCellReference, which
    /// then never picks the NPtgReference token for it.
    /// </summary>
    private const char AbsoluteMarker = '$';

    /// <summary>
    /// Zero-based origin for data-validation references, set by the first NPtgReference parsed
    /// while ptgs is still empty and subtracted from later relative rows; ParseFormula does not
    /// reset it.
    /// </summary>
    private int baseRow;
    private int baseColumn;

    /// <summary>
    /// Shared cursor over the formula text; every parse method reads CurrentToken and TokenText and
    /// advances it, so the order of NextToken calls decides which token each method sees.
    /// </summary>
    private FormulaTokenizer tokenizer;

    /// <summary>
    /// Output token list, cleared at the start of each ParseFormula and exposed through Ptgs;
    /// indexes into it are recorded and later used for insertion, so insertions shift every later
    /// index by one.
    /// </summary>
    private List<Ptg> ptgs;

    /// <summary>
    /// Workbook whose culture, names, sheet references and version drive parsing; set once by the
    /// constructor and never null afterwards.
    /// </summary>
    private XlsWorkbook workbook;

    #endregion

    #region

    /// <summary>
    /// The token list and pending-attribute stack are created before the null check, and the
    /// tokenizer is bound to the same workbook as the parser.
    /// </summary>
    public
        FormulaParser(XlsWorkbook workbook)
    {
        this.ptgs = new List<Ptg>();

        this.dky = new Stack<AttrPtg>();

        if (workbook == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        this.workbook = workbook;
        this.tokenizer = new FormulaTokenizer(workbook);
    }

    /// <summary>
    /// Only the first argument is applied; it becomes the tokenizer's list separator, which also
    /// supplies the text of the CharPtg emitted for a top-level comma in ParseExpression.
    /// </summary>
    public
        void WriteChar(char listSeparator, char unused)
    {
        this.tokenizer.ListSeparator = listSeparator;
    }

    /// <summary>
    /// Entry point: throws on a null formula or on one that is empty once trailing spaces are cut,
    /// resets ptgs and the pending stack, loads the text and parses one whole expression at the
    /// lowest priority. The tokens end up in Ptgs; a space attribute still pending on the stack
    /// afterwards makes it throw NotSupportedException.
    /// </summary>
    internal
        void ParseFormula(string formula, Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters)
    {
        CultureInfo culture;

        if (formula == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 19));
        }

        // Only trailing spaces are removed, so leading spaces still reach the tokenizer as a Space
        // token; for input made only of spaces, the check below throws.
        formula = formula.TrimEnd(' ');

        if (formula.Length == 0)
        {
            throw new System.ArgumentException(RecordTableEnumerator.b("", 19));
        }

        // Numbers are read with the application culture's format when tcs returns one, and with
        // the calling thread's current culture otherwise, so the same text can parse differently
        // on different threads.
        if ((culture = this.workbook.AppImplementation.tcs()) == null)
        {
            this.tokenizer.NumberFormat = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat;
        }
        else
        {
            this.tokenizer.NumberFormat = culture.NumberFormat;
        }

        // Both collections are cleared on every call because the parser instance is reused and
        // tokens or pending attributes from the previous formula would otherwise leak in.
        this.ptgs.Clear();

        this.dky.Clear();

        this.tokenizer.LoadFormula(formula);

        // Primes CurrentToken; every parse method expects the first token of its construct to be
        // current already when it is entered.
        this.tokenizer.NextToken();

        // The top-level expression's own result is already appended inside ParseExpression, so
        // nothing is added here.
        this.ParseExpression(Priority.None, handlers, argumentIndex, options, parameters);

        if (this.dky.Count > 0)
        {
            throw new System.NotSupportedException(RecordTableEnumerator.b("", 19));
        }
    }

    /// <summary>
    /// Precedence-climbing loop: parses one operand, then for each binary operator whose priority
    /// exceeds the current level it parses the right side at the operator's level and appends the
    /// operator after both operands. An operator at or below the level leaves it unconsumed and
    /// returns so the caller can bind it. For 1-2-3 at level None: 1 is added; at the first '-' the
    /// right side is parsed at PlusMinus, gives 2 and returns at the second '-', giving 1 2 -; the
    /// loop then sees the second '-' and yields 1 2 - 3 -.
    /// </summary>
    private Ptg ParseExpression(Priority priority, Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters)
    {
        FormulaToken token;
        Ptg result;
        AttrPtg spaceAttr;

        // The operand is appended even before the null check, so the token list keeps the same
        // length as the operand count the callers expect.
        result = this.ParseOperand(priority, handlers, argumentIndex, ref options, parameters);

        this.ptgs.Add(result);

        spaceAttr = null;

        if (result == null)
        {
            this.tokenizer.ReportError(RecordTableEnumerator.b("", 4));
        }

        // Each pass handles the operator now current; the loop ends only by returning at a
        // terminator or a lower-priority operator.
        while (true)
        {
            token = this.tokenizer.CurrentToken;

            switch (token)
            {
                case FormulaToken.tAdd:
                case FormulaToken.tSub:

                    // When the +/- belongs to an outer level, a space attribute read just before
                    // it is pushed on the stack so the outer AppendOperator emits it next to the
                    // operator it precedes.
                    if (priority >= Priority.PlusMinus)
                    {
                        if (spaceAttr != null)
                        {
                            this.dky.Push(spaceAttr);
                        }

                        return result;
                    }

                    this.tokenizer.NextToken();

                    this.ParseExpression(Priority.PlusMinus, handlers, argumentIndex, options, parameters);

                    // AppendOperator runs after the recursive call, so the operator token follows
                    // both operands; the token captured before NextToken is used because
                    // CurrentToken has already moved on.
                    result = this.AppendOperator(token, ref spaceAttr);

                    break;
                case FormulaToken.tMul:
                case FormulaToken.tDiv:

                    if (priority >= Priority.MulDiv)
                    {
                        return result;
                    }

                    // A multiplication inside a function argument marks the argument as compound
                    // before the right side is parsed.
                    this.UpdateOperandOptions(ref options);

                    this.tokenizer.NextToken();

                    this.ParseExpression(Priority.MulDiv, handlers, argumentIndex, options, parameters);

                    result = this.AppendOperator(token, ref spaceAttr);

                    break;
                case FormulaToken.tPower:

                    if (priority >= Priority.Power)
                    {
                        return result;
                    }

                    this.tokenizer.NextToken();

                    this.ParseExpression(Priority.Power, handlers, argumentIndex, options, parameters);

                    result = this.AppendOperator(FormulaToken.tPower, ref spaceAttr);

                    break;
                case FormulaToken.tConcat:

                    if (priority >= Priority.Concat)
                    {
                        return result;
                    }

                    this.tokenizer.NextToken();

                    this.ParseExpression(Priority.Concat, handlers, argumentIndex, options, parameters);

                    result = this.AppendOperator(FormulaToken.tConcat, ref spaceAttr);

                    break;
                case FormulaToken.tLessThan:
                case FormulaToken.tLessEqual:
                case FormulaToken.tEqual:
                case FormulaToken.tGreaterEqual:
                case FormulaToken.tGreater:
                case FormulaToken.tNotEqual:

                    if (priority >= Priority.Equality)
                    {
                        return result;
                    }

                    this.tokenizer.NextToken();

                    this.ParseExpression(Priority.Equality, handlers, argumentIndex, options, parameters);

                    result = this.AppendOperator(token, ref spaceAttr);

                    break;
                // These tokens have no binary meaning at this point and are reported as errors.
                case FormulaToken.tCellRangeIntersection:
                case FormulaToken.tCellRangeList:
                case FormulaToken.tUnaryPlus:
                case FormulaToken.tUnaryMinus:

                    this.tokenizer.ReportError(RecordTableEnumerator.b("", 4));

                    break;
                case FormulaToken.tCellRange:

                    if (priority >= Priority.CellRange)
                    {
                        return result;
                    }

                    // The left side of a range operator is checked so an argument like A1:B2 can
                    // stay a simple operand, then the right side is parsed at CellRange level.
                    this.UpdateOperandOptions(ref options);

                    this.tokenizer.NextToken();

                    this.ParseExpression(Priority.CellRange, handlers, argumentIndex, options, parameters);

                    result = this.AppendOperator(FormulaToken.tCellRange, ref spaceAttr);

                    break;
                case FormulaToken.tPercent:

                    this.tokenizer.NextToken();

                    result = new ErrorPtg2(RecordTableEnumerator.b("", 4));

                    this.ptgs.Add(result);

                    break;
                // End of formula is a terminator at every level; any pending space attribute is
                // dropped here.
                case FormulaToken.EndOfFormula:

                    return result;
                // A closing parenthesis ends the expression without being consumed; the caller
                // that opened it checks and consumes it, and a space read before it is passed up
                // on the stack.
                case FormulaToken.CloseParenthesis:

                    if (spaceAttr != null)
                    {
                        this.dky.Push(spaceAttr);
                    }

                    return result;
                case FormulaToken.Comma:

                    // Inside a function argument the comma separates arguments and is left for
                    // ParseArguments; only outside arguments is it parsed as a list operator.
                    if ((options & (ParseFormulaOptions.ParseOperand | ParseFormulaOptions.ParseComplexOperand)) != 0)
                    {
                        return result;
                    }

                    this.tokenizer.NextToken();

                    this.ParseExpression(Priority.None, handlers, argumentIndex, options, parameters);

                    // The list-separator character token is appended after the right side, in the
                    // same operand-then-operator order as the binary operators.
                    result = new CharPtg(this.tokenizer.ListSeparator.ToString());

                    this.ptgs.Add(result);

                    break;
                case FormulaToken.Space:

                    // ParseIntersection either emits an intersection itself or returns a space
                    // attribute for the next operator; continue skips the reset below so that
                    // attribute survives into the next pass.
                    spaceAttr = this.ParseIntersection(handlers, argumentIndex, options, parameters);

                    continue;
                default:

                    this.tokenizer.ReportError(RecordTableEnumerator.b("", 4));

                    break;
            }

            // Any space attribute not consumed by the operator just handled is discarded before
            // the next pass.
            spaceAttr = null;
        }
    }

    /// <summary>
    /// Emits the space attribute read before the operator, or else the most recent pending one from
    /// the stack, and then the operator token built from the FormulaToken. Clearing spaceAttr
    /// through the ref stops the caller from emitting it twice.
    /// </summary>
    private Ptg AppendOperator(FormulaToken token, ref AttrPtg spaceAttr)
    {
        Ptg operatorPtg;

        if (spaceAttr != null)
        {
            this.ptgs.Add(spaceAttr);

            spaceAttr = null;
        }
        else if (this.dky.Count > 0)
        {
            this.ptgs.Add(this.dky.Pop());
        }

        operatorPtg = FormulaUtil.baxs(token);

        this.ptgs.Add(operatorPtg);

        return operatorPtg;
    }

    /// <summary>
    /// Decides whether a run of spaces between operands means intersection. After a ')' or
    /// identifier (as reported by acoa), if an identifier, '(' or ')' follows, one space becomes
    /// the intersection operator, the remaining spaces become an attribute inserted just before it,
    /// and null is returned. For A1 followed by three spaces and B1, spaceCount is 2 and the list
    /// gains B1's tokens, an attribute for 2, then the intersection. In every other case the whole
    /// run is returned as an attribute for the caller to place.
    /// </summary>
    private AttrPtg ParseIntersection(Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters)
    {
        FormulaToken previous;
        FormulaToken next;
        AttrPtg spaceAttr;
        int length;
        int spaceCount;
        Ptg intersection;

        // Length is read before any NextToken call, while the space token is still current.
        length = this.tokenizer.TokenText().Length;

        spaceCount = 0;

        intersection = null;

        previous = this.tokenizer.acoa;

        if (previous == FormulaToken.CloseParenthesis || previous == FormulaToken.Identifier)
        {
            this.tokenizer.NextToken();

            next = this.tokenizer.CurrentToken;

            // In this branch the tokenizer has already advanced, so when no intersection follows
            // the space text is counted whole and no further NextToken is needed.
            if (next == FormulaToken.Identifier || next == FormulaToken.tParentheses || next == FormulaToken.CloseParenthesis)
            {
                // One space stands for the intersection operator itself; a single space therefore
                // yields spaceCount 0 and no attribute.
                spaceCount = length - 1;

                this.ParseExpression(Priority.None, handlers, argumentIndex, options, parameters);

                intersection = FormulaUtil.baxs(FormulaToken.tCellRangeIntersection);

                this.ptgs.Add(intersection);
            }
            else
            {
                spaceCount = length;
            }
        }
        else
        {
            // Not after an operand, so the spaces are plain layout; the space token is consumed
            // here because the branch above did not do so.
            spaceCount = length;

            this.tokenizer.NextToken();
        }

        spaceAttr = null;

        if (spaceCount > 0)
        {
            spaceAttr = this.CreateSpaceAttr(spaceCount);

            if (intersection != null)
            {
                // Inserted one position before the end so it sits just before the intersection
                // token that was appended last.
                this.ptgs.Insert(this.ptgs.Count - 1, spaceAttr);

                spaceAttr = null;
            }
        }

        return spaceAttr;
    }

    /// <summary>
    /// Builds a space attribute whose high byte carries the number of spaces; the option and data
    /// words come from the constants above.
    /// </summary>
    private AttrPtg CreateSpaceAttr(int spaceCount)
    {
        AttrPtg attr = (AttrPtg)FormulaUtil.baxs(FormulaToken.tAttr, (ushort)SpaceAttrOptions, (ushort)SpaceAttrData);

        attr.SetHighByte(spaceCount);

        return attr;
    }

    /// <summary>
    /// Reads one operand starting at the current token and returns its Ptg without appending it,
    /// except where the branch itself emits tokens. Space runs are emitted as attributes and the
    /// loop repeats to read the real operand. Most branches first emit a pending stack attribute
    /// when no space was seen in this call, so spacing carried from an inner expression lands
    /// before this operand. The options flags are changed in place, which also affects the rest of
    /// ParseExpression's loop.
    /// </summary>
    private Ptg ParseOperand(Priority priority, Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ref ParseFormulaOptions options,
        ParseParameters parameters)
    {
        Ptg result;
        AttrPtg spaceAttr;
        AttrPtg pendingAttr;
        FormulaToken token;
        CultureInfo culture;
        bool repeat;
        string name;
        ushort integerValue;

        result = null;

        spaceAttr = null;

        culture = this.workbook.AppImplementation.tcs();

        // Only the Space branch sets repeat, so at most one real operand is read per call.
        do
        {
            repeat = false;

            token = this.tokenizer.CurrentToken;

            switch (token)
            {
                // Unary plus or minus: the operand after it is parsed at UnaryMinus level, so only
                // tighter-binding operators are taken into it.
                case FormulaToken.tAdd:

                    this.tokenizer.NextToken();

                    if (spaceAttr == null && this.dky.Count > 0)
                    {
                        this.ptgs.Add(this.dky.Pop());
                    }

                    // A signed operand is never simple, so a ParseOperand argument is switched to
                    // ParseComplexOperand before its body is parsed.
                    if ((options & ParseFormulaOptions.ParseOperand) != 0)
                    {
                        options &= ~ParseFormulaOptions.ParseOperand;
                        options |= ParseFormulaOptions.ParseComplexOperand;
                    }

                    this.ParseExpression(Priority.UnaryMinus, handlers, argumentIndex, options, parameters);

                    result = new ErrorPtg2(RecordTableEnumerator.b("", 13));

                    break;
                case FormulaToken.tSub:

                    this.tokenizer.NextToken();

                    if (spaceAttr == null && this.dky.Count > 0)
                    {
                        this.ptgs.Add(this.dky.Pop());
                    }

                    if ((options & ParseFormulaOptions.ParseOperand) != 0)
                    {
                        options &= ~ParseFormulaOptions.ParseOperand;
                        options |= ParseFormulaOptions.ParseComplexOperand;
                    }

                    this.ParseExpression(Priority.UnaryMinus, handlers, argumentIndex, options, parameters);

                    result = new ErrorPtg2(RecordTableEnumerator.b("", 13));

                    break;
                // Parenthesised sub-expression. A space attribute just added by this call is taken
                // back out of the list and re-added after the inner tokens, so it precedes the
                // parenthesis token that ParseExpression appends.
                case FormulaToken.tParentheses:

                    if (spaceAttr != null)
                    {
                        this.ptgs.RemoveAt(this.ptgs.Count - 1);
                    }

                    this.tokenizer.NextToken();

                    // ParseOperand is cleared inside the parentheses, so a comma there is parsed
                    // as a list operator rather than ending a function argument.
                    this.ParseExpression(Priority.None, handlers, argumentIndex,
                        options & ~ParseFormulaOptions.ParseOperand, parameters);

                    if (this.tokenizer.CurrentToken != FormulaToken.CloseParenthesis)
                    {
                        this.tokenizer.ReportError(RecordTableEnumerator.b("", 13));
                    }

                    // With no local space, a pending attribute from inside the parentheses is
                    // emitted here with its space flag set, ahead of the parenthesis token.
                    if (spaceAttr != null)
                    {
                        this.ptgs.Add(spaceAttr);
                    }
                    else if (this.dky.Count > 0)
                    {
                        pendingAttr = this.dky.Pop();
                        pendingAttr.SetSpaceFlag(true);
                        this.ptgs.Add(pendingAttr);
                    }

                    result = new ParenthesesToken();

                    // Consumes the closing parenthesis, or whatever token was reported in its
                    // place.
                    this.tokenizer.NextToken();

                    break;
                case FormulaToken.tStringConstant:

                    if (spaceAttr == null && this.dky.Count > 0)
                    {
                        this.ptgs.Add(this.dky.Pop());
                    }

                    result = new StringConstantPtg(this.tokenizer.TokenText());

                    this.tokenizer.NextToken();

                    break;
                case FormulaToken.tError:

                    if (spaceAttr == null && this.dky.Count > 0)
                    {
                        this.ptgs.Add(this.dky.Pop());
                    }

                    result = this.ParseErrorOrSheetRange(handlers, argumentIndex, options, parameters.Worksheet);

                    this.tokenizer.NextToken();

                    break;
                // An integer that parses as a ushort (0 to 65535) becomes UnsignedIntPtg; anything
                // else, such as 70000 or 1.5, becomes NumberPtg holding a double.
                case FormulaToken.tInteger:
                case FormulaToken.tNumber:

                    if (token == FormulaToken.tInteger &&
                        ushort.TryParse(this.tokenizer.TokenText(), NumberStyles.Float,
                            culture != null ? culture.NumberFormat : this.tokenizer.NumberFormat, out integerValue))
                    {
                        result = new UnsignedIntPtg(integerValue);
                    }
                    else
                    {
                        // A double that fails with the workbook or tokenizer format is retried
                        // once with a fixed culture; only if both fail is RaiseError called with
                        // the token text.
                        try
                        {
                            result = new NumberPtg(double.Parse(this.tokenizer.TokenText(), NumberStyles.Float,
                                culture != null ? culture.NumberFormat : this.tokenizer.NumberFormat));
                        }
                        catch (System.Exception)
                        {
                            try
                            {
                                result = new NumberPtg(double.Parse(this.tokenizer.TokenText(), NumberStyles.Float,
                                    new CultureInfo(RecordTableEnumerator.b("", 13)).NumberFormat));
                            }
                            catch (System.Exception ex)
                            {
                                this.tokenizer.RaiseError(string.Format(RecordTableEnumerator.b("", 13),
                                    this.tokenizer.TokenText()), ex);
                            }
                        }
                    }

                    if (spaceAttr == null && this.dky.Count > 0)
                    {
                        this.ptgs.Add(this.dky.Pop());
                    }

                    this.tokenizer.NextToken();

                    // Called after NextToken so it inspects the token following the number: a
                    // number followed by an operator makes the argument compound.
                    this.UpdateOperandOptions(ref options);

                    break;
                case FormulaToken.tArray1:

                    if (spaceAttr == null && this.dky.Count > 0)
                    {
                        this.ptgs.Add(this.dky.Pop());
                    }

                    // Array literal: the token class is chosen from the handler map and the array
                    // is built from the current token text by CreateLiteralToken.
                    result = this.CreateLiteralToken(ArrayPtg.__n4e07408562bedb8b60ce05c1(
                        FormulaUtil.baxs(typeof(ArrayPtg), 1, handlers, argumentIndex, options)), parameters);

                    this.tokenizer.NextToken();

                    break;
                // Functions consume their own tokens, including the closing parenthesis, inside
                // ParseFunction, so there is no NextToken here.
                case FormulaToken.tFunction1:

                    result = this.ParseFunction(handlers, argumentIndex, options, parameters);

                    break;
                // An argument slot with nothing in it, as in F(,1), becomes a missing-argument
                // token; the comma or parenthesis is left for the caller.
                case FormulaToken.CloseParenthesis:
                case FormulaToken.Comma:

                    if (spaceAttr == null && this.dky.Count > 0)
                    {
                        this.ptgs.Add(this.dky.Pop());
                    }

                    result = FormulaUtil.baxr(FormulaToken.tMissingArgument);

                    break;
                case FormulaToken.ValueTrue:

                    result = new BooleanPtg(true);

                    this.tokenizer.NextToken();

                    break;
                case FormulaToken.ValueFalse:

                    if (spaceAttr == null && this.dky.Count > 0)
                    {
                        this.ptgs.Add(this.dky.Pop());
                    }

                    result = new BooleanPtg(false);

                    this.tokenizer.NextToken();

                    break;
                // The attribute is appended immediately and remembered, so later branches skip the
                // pending stack and the parenthesis branch can move it.
                case FormulaToken.Space:

                    spaceAttr = this.CreateSpaceAttr(this.tokenizer.TokenText().Length);

                    this.ptgs.Add(spaceAttr);

                    this.tokenizer.NextToken();

                    repeat = true;

                    break;
                // Identifiers and sheet-qualified identifiers share one path: the text is taken
                // before NextToken and ParseIdentifier resolves it once the following token is
                // current.
                case FormulaToken.Identifier:
                case FormulaToken.Identifier3D:

                    name = this.tokenizer.TokenText();

                    // When the text equals a fixed string, the current token is overwritten with
                    // tError before advancing, so the tokenizer's record of the last token reads
                    // tError rather than Identifier.
                    if (this.tokenizer.TokenText() == RecordTableEnumerator.b("", 13))
                    {
                        this.tokenizer.CurrentToken = FormulaToken.tError;
                    }

                    this.tokenizer.NextToken();

                    this.UpdateOperandOptions(ref options);

                    result = this.ParseIdentifier(name, handlers, argumentIndex, options, parameters);

                    break;
                // DDE links span three tokens, which ParseExternalReference reads and consumes
                // itself.
                case FormulaToken.DDELink:

                    result = this.ParseExternalReference(handlers, argumentIndex, options, parameters);

                    break;
            }
        }
        while (repeat);

        return result;
    }

    /// <summary>
    /// Turns ParseOperand into ParseComplexOperand unless the current token ends a simple operand;
    /// does nothing when ParseOperand is not set. For A1:B1 the range token keeps the argument
    /// simple, while A1+1 makes it compound.
    /// </summary>
    private void UpdateOperandOptions(ref ParseFormulaOptions options)
    {
        FormulaToken token;

        if ((options & ParseFormulaOptions.ParseOperand) == 0)
        {
            return;
        }

        token = this.tokenizer.CurrentToken;

        if (token == FormulaToken.Comma ||
            token == FormulaToken.EndOfFormula ||
            token == FormulaToken.CloseParenthesis ||
            token == FormulaToken.Space ||
            token == FormulaToken.tCellRange)
        {
            return;
        }

        options &= ~ParseFormulaOptions.ParseOperand;
        options |= ParseFormulaOptions.ParseComplexOperand;
    }

    /// <summary>
    /// Reads the texts of three consecutive tokens, sets CurrentToken to None before advancing past
    /// the last, and hands the three strings to dla. Throws when parameters is null.
    /// </summary>
    private Ptg ParseExternalReference(Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters)
    {
        string first;
        string second;
        string third;

        if (parameters == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        first = this.tokenizer.TokenText();

        this.tokenizer.NextToken();

        second = this.tokenizer.TokenText();

        this.tokenizer.NextToken();

        third = this.tokenizer.TokenText();

        // Overwriting CurrentToken before NextToken changes what the tokenizer records as the
        // previous token.
        this.tokenizer.CurrentToken = FormulaToken.None;

        this.tokenizer.NextToken();

        return this.dla(first, second, third, handlers, argumentIndex, options, parameters);
    }

    /// <summary>
    /// Splits an optional sheet prefix at its last '!', then resolves the rest in a fixed order: an
    /// existing defined name, then a cell or area reference, and only then a new or existing name
    /// via CreateNameReference. A defined name shaped like a cell address therefore wins over the
    /// address. Throws on a null or empty name, and on a 3D identifier without '!'.
    /// </summary>
    private Ptg ParseIdentifier(string name, Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters)
    {
        Ptg result;
        int sheetReference;
        int separatorIndex;
        string sheetName;

        if (name == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 19));
        }

        if (name.Length == 0)
        {
            throw new System.ArgumentException(RecordTableEnumerator.b("", 19));
        }

        result = null;

        sheetReference = -1;

        // Starts at 1 so the check at the end can only match when a 3D identifier's '!' is at
        // index 0.
        separatorIndex = 1;

        if (this.tokenizer.acoa == FormulaToken.Identifier3D)
        {
            separatorIndex = name.LastIndexOf('!');

            if (separatorIndex < 0)
            {
                throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19));
            }

            sheetName = name.Substring(0, separatorIndex);

            name = name.Substring(separatorIndex + 1);

            // An empty prefix, as in !A1, registers no sheet, so sheetReference stays -1;
            // GetSheetReference also relies on this because it reads the first character.
            if (sheetName != "")
            {
                sheetReference = this.GetSheetReference(sheetName, parameters);
            }
        }

        if (!this.TryParseNamedReference(name, parameters, handlers, argumentIndex, options, sheetReference, out result) &&
            !this.TryParseCellReference(name, handlers, argumentIndex, options, parameters, out result, sheetReference))
        {
            result = this.CreateNameReference(name, parameters, handlers, argumentIndex, options, sheetReference);
        }

        // For !A1 the separator index is 0, so a resulting cell reference is marked IsIER3D while
        // still having no sheet reference.
        if (separatorIndex == 0 && result is CellReferencePtg)
        {
            result.IsIER3D = true;
        }

        return result;
    }

    /// <summary>
    /// Looks for an existing name without ever adding one; returns true and sets result only when a
    /// token was built. Local references search worksheet or workbook names; extern references
    /// search the extern book's name list. Throws when parameters is null or the name is empty.
    /// </summary>
    private bool TryParseNamedReference(string name, ParseParameters parameters,
        Dictionary<System.Type, ParseHandler> handlers, int argumentIndex, ParseFormulaOptions options,
        int sheetReference, out Ptg result)
    {
        XlsWorkbook book;
        IWorksheet worksheet;
        IWorksheet referencedSheet;
        INamedRange namedRange;
        INameRanges names;
        XlsExternWorkbook externBook;
        ExternNameCollection externNames;
        int nameIndex;

        if (parameters == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        if (name == null || name.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13));
        }

        book = (XlsWorkbook)parameters.Workbook;

        result = null;

        // A negative sheet reference or one the workbook reports as local is looked up in this
        // workbook; any other goes to the extern book that GetBookIndex maps it to.
        if (sheetReference < 0 || book.IsLocalReference(sheetReference))
        {
            worksheet = parameters.Worksheet;

            // Without a sheet prefix the current worksheet's names are used when there is a
            // worksheet, and workbook names only when there is none; there is no fallback from one
            // to the other here.
            if (sheetReference == -1)
            {
                if (worksheet != null)
                {
                    namedRange = worksheet.Names[name];
                }
                else
                {
                    namedRange = book.Names[name];
                }
            }
            else
            {
                referencedSheet = book.GetSheetByReference(sheetReference, false);

                if (referencedSheet != null)
                {
                    names = referencedSheet.Names;
                }
                else
                {
                    names = book.Names;
                }

                namedRange = names[name];
            }

            if (namedRange != null)
            {
                result = this.CreateNameToken(sheetReference, namedRange.Index, parameters, handlers, argumentIndex, options);
            }
        }
        else
        {
            // For an extern book, IndexOfName gives the position in its extern-name list, and a
            // negative result means the name is absent.
            externBook = book.ExternWorkbooks[book.GetBookIndex(sheetReference)];

            externNames = externBook.ExternNames;

            nameIndex = externNames.IndexOfName(name);

            if (nameIndex >= 0)
            {
                result = this.CreateNameToken(sheetReference, nameIndex, parameters, handlers, argumentIndex, options);
            }
        }

        return result != null;
    }

    /// <summary>
    /// Converts a sheet prefix into a sheet-reference index, registering the reference if needed.
    /// Surrounding single quotes are stripped, a [book] part selects an extern workbook, and text
    /// after ']' is the sheet name. For '[1]Sheet1': after unquoting, '[' is at 0 and ']' at 2, so
    /// bookPath stays null, bookIndexText is "1" and sheet is "Sheet1". The caller never passes an
    /// empty name, which would fail at the first character.
    /// </summary>
    private int GetSheetReference(string sheetName, ParseParameters parameters)
    {
        int length;
        string sheet;
        string bookIndexText;
        string bookPath;
        int openBracket;
        int closeBracket;
        int sheetStart;
        XlsWorkbook book;
        int bookIndex;
        XlsExternWorkbook externBook;
        int sheetIndex;

        length = sheetName.Length;

        // Both the first and the last character must be quotes; a single leading quote is left in
        // place.
        if (sheetName[0] == '\'' && sheetName[length - 1] == '\'')
        {
            sheetName = sheetName.Substring(1, length - 2);
        }

        bookIndexText = null;

        bookPath = null;

        openBracket = sheetName.IndexOf('[');

        closeBracket = sheetName.IndexOf(']');

        // With no ']' the whole text is the sheet name; with one, the sheet starts right after it.
        sheetStart = closeBracket > 0 ? closeBracket + 1 : 0;

        // Text before '[' is kept only when '[' is not the first character; [1]Sheet1 has no book
        // path.
        if (openBracket > 0)
        {
            bookPath = sheetName.Substring(0, openBracket);
        }

        if (closeBracket > 0)
        {
            bookIndexText = sheetName.Substring(openBracket + 1, closeBracket - openBracket - 1);
        }

        sheet = sheetName.Substring(sheetStart);

        book = (XlsWorkbook)parameters.Workbook;

        bookIndex = -1;

        // Without a bracketed book part the sheet is local and is registered by name in the
        // workbook from the parameters.
        if (bookIndexText == null)
        {
            return book.AddSheetReference(sheet);
        }

        // While loading, a plain number in brackets is a 1-based index into the extern books;
        // "[2]" selects ExternWorkbooks[1].
        if (book.Loading && bookPath == null && int.TryParse(bookIndexText, out bookIndex))
        {
            // Index 0 is mapped to the index InsertSelfSupbook returns, plus one so the
            // subtraction below cancels it.
            if (bookIndex == 0)
            {
                bookIndex = book.ExternWorkbooks.InsertSelfSupbook() + 1;
            }

            externBook = book.ExternWorkbooks[bookIndex - 1];
        }
        else
        {
            // Any other bracket content, or any content when not loading, is resolved by cio from
            // the bracket text and book path.
            externBook = book.ExternWorkbooks.cio(bookIndexText, bookPath);
        }

        if (sheet != null && sheet.Length > 0)
        {
            sheetIndex = externBook.cje(sheet);
        }
        else
        {
            // A book part with no sheet name uses the fixed sheet index 0xFFFE for both the first
            // and the last sheet.
            sheetIndex = 0xFFFE;
        }

        // The reference is registered on the parser's own workbook as one extern book index with
        // the same first and last sheet.
        return this.workbook.AddSheetReference(externBook.Index, sheetIndex, sheetIndex);
    }

    /// <summary>
    /// Fallback after the lookups fail: local references go to CreateLocalNameReference and extern
    /// references to CreateExternNameReference, both of which can add the name before building the
    /// token.
    /// </summary>
    private Ptg CreateNameReference(string name, ParseParameters parameters, Dictionary<System.Type, ParseHandler> handlers,
        int argumentIndex, ParseFormulaOptions options, int sheetReference)
    {
        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;

        if (sheetReference < 0 || book.IsLocalReference(sheetReference))
        {
            return this.CreateLocalNameReference(sheetReference, name, parameters, handlers, argumentIndex, options);
        }

        return this.CreateExternNameReference(sheetReference, name, parameters, handlers, argumentIndex, options);
    }

    /// <summary>
    /// Builds a name token for a name in an extern book, adding the name to that book's extern-name
    /// list when IndexOfName does not find it. Throws on null parameters or name and on a negative
    /// sheet reference.
    /// </summary>
    private Ptg CreateExternNameReference(int sheetReference, string name, ParseParameters parameters,
        Dictionary<System.Type, ParseHandler> handlers,
        int argumentIndex, ParseFormulaOptions options)
    {
        XlsWorkbook book;
        XlsExternWorkbook externBook;
        ExternNameCollection externNames;
        int nameIndex;

        if (parameters == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        if (name == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        if (sheetReference < 0)
        {
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13));
        }

        book = (XlsWorkbook)parameters.Workbook;

        externBook = book.ExternWorkbooks[book.GetBookIndex(sheetReference)];

        externNames = externBook.ExternNames;

        nameIndex = externNames.IndexOfName(name);

        // The new index returned by AddNewName is used, so repeated parses of the same unknown
        // name reuse it once it exists.
        if (nameIndex < 0)
        {
            nameIndex = externNames.AddNewName(name);
        }

        return this.CreateNameToken(sheetReference, nameIndex, parameters, handlers, argumentIndex, options);
    }

    /// <summary>
    /// Builds a token for a local name, creating the name when it is not found unless the workbook
    /// is set to throw. Without a sheet prefix the current worksheet's names are tried first, then
    /// the workbook's, and a new name is added to the workbook. With a prefix the referenced
    /// sheet's names are used, or the workbook's when GetSheetByReference returns null.
    /// </summary>
    private Ptg CreateLocalNameReference(int sheetReference, string name, ParseParameters parameters,
        Dictionary<System.Type, ParseHandler> handlers,
        int argumentIndex, ParseFormulaOptions options)
    {
        XlsWorkbook book;
        XlsWorksheet worksheet;
        IWorksheet referencedSheet;
        INamedRange namedRange;
        INameRanges names;

        if (parameters == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 5));
        }

        if (name == null || name.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));
        }

        book = (XlsWorkbook)parameters.Workbook;

        worksheet = parameters.Worksheet as XlsWorksheet;

        if (sheetReference == -1)
        {
            if (worksheet != null)
            {
                namedRange = worksheet.Names[name];
            }
            else
            {
                namedRange = null;
            }

            // Workbook names serve as a fallback here, unlike in TryParseNamedReference.
            if (namedRange == null)
            {
                namedRange = book.Names[name];
            }

            names = book.Names;
        }
        else
        {
            referencedSheet = book.GetSheetByReference(sheetReference, false);

            if (referencedSheet != null)
            {
                names = (referencedSheet as XlsWorksheet).Names;
            }
            else
            {
                names = book.Names;
            }

            namedRange = names[name];

            // When the indexer finds nothing, GetByName is tried as a second lookup on the same
            // collection.
            if (namedRange == null)
            {
                namedRange = names.GetByName(name);
            }
        }

        // Unknown names either throw SheetReferenceException or are added to the chosen
        // collection, and the new name's index is used.
        if (namedRange == null)
        {
            if (book.ThrowOnUnknownNames)
            {
                throw new SheetReferenceException(name + RecordTableEnumerator.b("", 5));
            }

            namedRange = names.Add(name);
        }

        return this.CreateNameToken(sheetReference, namedRange.Index, parameters, handlers, argumentIndex, options);
    }

    /// <summary>
    /// A non-negative sheet reference produces a token carrying both the sheet reference and the
    /// name index; otherwise the token carries only the name index. In both cases the token variant
    /// comes from a class index that FormulaUtil.baxs computes from the handlers, argument position
    /// and options.
    /// </summary>
    private Ptg CreateNameToken(int sheetReference, int nameIndex, ParseParameters parameters,
        Dictionary<System.Type, ParseHandler> handlers, int argumentIndex, ParseFormulaOptions options)
    {
        FormulaToken token;

        if (sheetReference >= 0)
        {
            token = ExternNamePtg.GetNameXToken(FormulaUtil.baxs(typeof(ExternNamePtg), 0, handlers, argumentIndex, options));

            return FormulaUtil.baxs(token, new object[] { sheetReference, nameIndex });
        }

        token = ExternTokenFactory.awzy(FormulaUtil.baxs(typeof(ExternTokenFactory), 0, handlers, argumentIndex, options));

        return FormulaUtil.baxs(token, new object[] { nameIndex });
    }

    /// <summary>
    /// Looks a name up on the named worksheet (or the current one when sheetName is empty), falls
    /// back to workbook names, and returns a name token, or null when the name exists in neither.
    /// The worksheet is cast to XlsWorksheet, so another IWorksheet implementation would throw
    /// here.
    /// </summary>
    private Ptg CreateSheetNameToken(string sheetName, string name, ParseParameters parameters,
        Dictionary<System.Type, ParseHandler> handlers, int argumentIndex, ParseFormulaOptions options)
    {
        INamedRange range = null;
        Ptg result = null;
        IWorkbook book = parameters.Workbook;
        IWorksheet worksheet = parameters.Worksheet;
        FormulaToken token;

        if (sheetName != null && sheetName.Length > 0)
        {
            worksheet = book.Worksheets[sheetName];
        }

        if (worksheet != null)
        {
            range = ((XlsWorksheet)worksheet).Names[name];
        }

        if (range == null)
        {
            range = book.Names[name];
        }

        if (range != null)
        {
            token = ExternTokenFactory.awzy(FormulaUtil.baxs(typeof(ExternTokenFactory), 0, handlers, argumentIndex, options));

            result = FormulaUtil.baxs(token, new object[] { range.Index });
        }

        return result;
    }

    #region utilities
    /// <summary>
    /// True only for a non-empty sheet name that the workbook's worksheet collection does not
    /// return; null or empty names count as present.
    /// </summary>
    private bool IsMissingSheet(IWorkbook book, string sheetName)
    {
        if (sheetName == null || sheetName.Length == 0)
        {
            return false;
        }

        return book.Worksheets[sheetName] == null;
    }

    /// <summary>
    /// Parses a function call whose name is the current token, choosing one of three paths: the
    /// special branching function, a built-in function found by alias, or a user-defined or add-in
    /// function. Argument parsing switches back to ParseOperand so each argument starts out simple.
    /// A space attribute directly before the name is lifted out of the list and emitted after the
    /// function's tokens, so it ends up next to the function token that ParseExpression appends.
    /// </summary>
    private Ptg ParseFunction(Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters)
    {
        string name;
        Ptg result;
        AttrPtg spaceAttr;
        AttrPtg lastAttr;
        int lastIndex;
        ExcelFunction function;
        int bookIndex;
        int nameIndex;

        if ((options & ParseFormulaOptions.ParseComplexOperand) != 0)
        {
            options &= ~ParseFormulaOptions.ParseComplexOperand;
            options |= ParseFormulaOptions.ParseOperand;
        }

        // Names are compared in upper case; a fixed prefix is removed only when the name starts
        // with it.
        name = this.tokenizer.TokenText().ToUpper();

        if (name.StartsWith(RecordTableEnumerator.b("", 9)))
        {
            name = name.Replace(RecordTableEnumerator.b("", 9), string.Empty);
        }

        result = null;

        spaceAttr = null;

        // When the previous token was a space, the last list entry is expected to be that space
        // attribute; it is moved only when its space flag is clear.
        if (this.tokenizer.acoa == FormulaToken.Space)
        {
            lastIndex = this.ptgs.Count - 1;

            lastAttr = (AttrPtg)this.ptgs[lastIndex];

            if (!lastAttr.IsSpaceFlagSet())
            {
                spaceAttr = lastAttr;

                this.ptgs.RemoveAt(lastIndex);
            }
        }

        // This path emits the moved space attribute itself inside ParseIfFunction, so it is
        // cleared to stop a second emission below.
        if (name == RecordTableEnumerator.b("", 9))
        {
            result = this.ParseIfFunction(handlers, argumentIndex, options, parameters, spaceAttr);

            spaceAttr = null;
        }
        else if (FormulaUtil.FunctionAliasToId.TryGetValue(name, out function))
        {
            // Known functions the workbook version cannot hold are parsed as custom functions,
            // with a name added for them when missing.
            if (this.IsFunctionSupported(function, this.workbook.Version))
            {
                result = this.ParseKnownFunction(function, handlers, argumentIndex, options, parameters);
            }
            else
            {
                result = this.ParseCustomFunction(handlers, argumentIndex, options, parameters, true);
            }
        }
        else if (FormulaUtil.baxs(this.tokenizer.TokenText(), parameters.Workbook, out bookIndex, out nameIndex) ||
            !this.TryParseXlsxFunction(ref result, handlers, argumentIndex, options, parameters))
        {
            // Reached when FormulaUtil.baxs resolves the name as an existing function name or when
            // it is not an XLSX-only function; the short-circuit means TryParseXlsxFunction runs
            // only when baxs fails. Unknown names raise an error here, since no missing name is
            // added.
            result = this.ParseCustomFunction(handlers, argumentIndex, options, parameters, false);
        }

        // Spacing carried from before the name, or else the latest pending one with its low byte
        // set to 4, is emitted after the function's tokens.
        if (spaceAttr != null)
        {
            this.ptgs.Add(spaceAttr);
        }
        else if (this.dky.Count > 0)
        {
            spaceAttr = this.dky.Pop();
            spaceAttr.SetLowByte(4);
            this.ptgs.Add(spaceAttr);
        }

        return result;
    }

    /// <summary>
    /// Version check in three steps: any version newer than 2016 accepts every function; otherwise
    /// a function flagged by baxr is refused; 2016 itself accepts the rest; older versions refuse
    /// functions flagged by baxs.
    /// </summary>
    private bool IsFunctionSupported(ExcelFunction function, ExcelVersion version)
    {
        if (version > ExcelVersion.Version2016)
        {
            return true;
        }

        if (FormulaUtil.baxr(function))
        {
            return false;
        }

        if (version >= ExcelVersion.Version2016)
        {
            return true;
        }

        return !FormulaUtil.baxs(function);
    }

    private bool TryParseXlsxFunction(ref Ptg result, Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters)
    {
        string name;
        XLSXFunction function;

        name = this.tokenizer.TokenText().ToUpper();

        // The 97-2003 format never takes this path, so such names fall back to custom functions.
        if (parameters.Workbook.Version == ExcelVersion.Version97to2003)
        {
            return false;
        }

        // Enum.IsDefined compares case-sensitively, so the upper-cased name must match an
        // XLSXFunction member exactly.
        if (!System.Enum.IsDefined(typeof(XLSXFunction), name))
        {
            return false;
        }

        // The XLSXFunction value is cast numerically to ExcelFunction and parsed like any built-in
        // function.
        function = (XLSXFunction)System.Enum.Parse(typeof(XLSXFunction), name, false);

        result = this.ParseKnownFunction((ExcelFunction)function, handlers, argumentIndex, options, parameters);

        return true;
    }

    /// <summary>
    /// Tries the text as an area first, then as a single cell, in the notation set by
    /// parameters.IsR1C1 and relative to the formula's cell; returns false and leaves result null
    /// when neither matches. With a sheet prefix the token is passed through ArrayValuePtg's
    /// conversion with the sheet reference. Throws on null parameters or reference.
    /// </summary>
    private bool TryParseCellReference(string reference, Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters, out Ptg result, int sheetReference)
    {
        FormulaToken token;
        bool parsed;
        bool isDataValidation;
        bool isAbsolute;
        bool isR1C1;
        string row;
        string column;
        string lastRow;
        string lastColumn;
        XlsWorkbook book;
        int cellRow;
        int cellColumn;
        CellReferencePtg cellReference;

        if (parameters == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 0));
        }

        if (reference == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 0));
        }

        parsed = true;

        isDataValidation = false;

        result = null;

        book = (XlsWorkbook)parameters.Workbook;

        isR1C1 = parameters.IsR1C1;

        cellRow = parameters.CellRow;

        cellColumn = parameters.CellColumn;

        if ((options & ParseFormulaOptions.DataValidation) != 0)
        {
            isDataValidation = true;
        }

        // Areas are tested before single cells, so A1:B2 becomes an area token rather than failing
        // as a cell.
        if (this.workbook.FormulaUtil.baxs(reference, isR1C1, out row, out column, out lastRow, out lastColumn))
        {
            token = AreaPtg.TokenFromAreaIndex(FormulaUtil.baxs(typeof(AreaPtg), 0, handlers, argumentIndex, options));

            result = FormulaUtil.baxs(token, cellRow, cellColumn, row, column, lastRow, lastColumn, isR1C1, book);
        }
        else if (FormulaUtil.IsCell(reference, isR1C1, out row, out column))
        {
            isAbsolute = column != null && column.Contains(AbsoluteMarker.ToString());

            // Relative cells use the NPtgReference class only when the handler map has an entry
            // for it; its class index from FormulaUtil.baxs is increased by one before use.
            if (!isAbsolute && handlers != null && handlers.ContainsKey(typeof(NPtgReference)))
            {
                token = NPtgReference.__n4e07408562bedb8b60ce05c1(
                    FormulaUtil.baxs(typeof(NPtgReference), 0, handlers, argumentIndex, options) + 1);
            }
            else
            {
                token = CellReferencePtg.__n4e07408562bedb8b60ce05c1(
                    FormulaUtil.baxs(typeof(CellReferencePtg), 0, handlers, argumentIndex, options));
            }

            result = FormulaUtil.baxs(token, cellRow, cellColumn, row, column, isR1C1);

            // For data validation, relative parts of such a reference are rewritten as distances
            // from the base cell.
            if (isDataValidation && result is NPtgReference)
            {
                if (this.ptgs.Count == 0)
                {
                    // The first reference of a formula fixes the base; for C5 the base row becomes
                    // 4, and the base column is one less than what ix returns for "C".
                    this.baseColumn = ColumnLetterConverter.ix(column) - 1;
                    this.baseRow = int.Parse(row) - 1;
                }

                cellReference = result as CellReferencePtg;

                // With base row 4, a relative reference whose GetRow returns 6 is stored as 2;
                // Math.Abs makes a row above the base positive as well.
                if (cellReference.GetRowRelative())
                {
                    cellReference.__nef2d127de37b942baad06145(System.Math.Abs(cellReference.GetRow() - this.baseRow));
                }

                if (cellReference.GetColumnRelative())
                {
                    cellReference.SetColumn(System.Math.Abs(cellReference.GetColumn() - this.baseColumn));
                }
            }
        }
        else
        {
            parsed = false;
        }

        // The cast assumes every token produced above derives from ArrayValuePtg.
        if (parsed && sheetReference != -1)
        {
            result = (result as ArrayValuePtg).__n5feceb66ffc86f38d952786c(sheetReference);
        }

        return parsed;
    }

    /// <summary>
    /// Parses the argument list, then picks a fixed-argument function token when the function has a
    /// known parameter count, and a variable-argument token otherwise. argList holds the start
    /// index plus one index after each argument, so SUM(1,2) yields three positions and two
    /// arguments.
    /// </summary>
    private Ptg ParseKnownFunction(ExcelFunction function, Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters)
    {
        FunctionPtg result;
        List<int> argList;
        int paramCount;
        FormulaToken token;

        argList = this.ParseArguments(options, handlers, parameters, function);

        if (FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out paramCount))
        {
            // A fixed-count function called with a different number of arguments reports an error
            // naming the function.
            if (paramCount != argList.Count - 1)
            {
                this.tokenizer.RaiseError(RecordTableEnumerator.b("", 8) + function, null);
            }

            token = FunctionPtg.FromIndex(FormulaUtil.baxs(typeof(FunctionPtg), 0, handlers, argumentIndex, options));

            result = (FunctionPtg)FormulaUtil.baxs(token, function);
        }
        else
        {
            token = FunctionVarPtg.__n4e07408562bedb8b60ce05c1(
                FormulaUtil.baxs(typeof(FunctionVarPtg), 0, handlers, argumentIndex, options));

            result = (FunctionPtg)FormulaUtil.baxs(token, function);

            // Variable-argument tokens record how many arguments were parsed through tix, with the
            // count cast to a byte.
            result.tix((byte)(argList.Count - 1));
        }

        return result;
    }

    /// <summary>
    /// Builds IF so that evaluation can skip the unused branch. After the arguments are parsed, one
    /// attribute is inserted before the true branch holding that branch's size plus 4, and one
    /// before the false branch holding the false branch's size plus 3. With three arguments a final
    /// attribute holding 3 is appended before the variable-argument IF token. Spacing carried in or
    /// pending is appended after the branches and added into the false-branch size.
    /// </summary>
    private Ptg ParseIfFunction(Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters, AttrPtg spaceAttr)
    {
        List<int> argList;
        int numArgs;
        int exprSplit1;
        int exprSplit2;
        int trueSize;
        int falseSize;
        int jumpOptions;
        bool complexOperand;
        AttrPtg pendingAttr;
        Ptg ptg;
        FunctionPtg function;

        argList = this.ParseArguments(options, handlers, parameters, ExcelFunction.IF);

        // Positions include the start, so IF(A,B,C) gives four positions and numArgs 3; fewer than
        // two or more than three arguments is reported as an error.
        numArgs = argList.Count - 1;

        if (numArgs > 3 || numArgs < 2)
        {
            this.tokenizer.RaiseError(RecordTableEnumerator.b("", 7), null);
        }

        exprSplit1 = argList[1];
        exprSplit2 = argList[2];

        // The true branch spans from argList[1] to argList[2]; if its tokens total 5 bytes,
        // trueSize is 9. The false branch is measured from argList[2] to argList[3] in the same
        // way.
        trueSize = this.GetTokensSize(exprSplit1, argList[2], parameters) + 4;

        if (numArgs == 3)
        {
            falseSize = this.GetTokensSize(exprSplit2, argList[3], parameters) + 4;
        }
        else
        {
            falseSize = 0;
        }

        pendingAttr = null;

        // A pending space attribute is emitted after the branches, so its size is counted into the
        // false-branch distance as well.
        if (this.dky.Count > 0)
        {
            pendingAttr = this.dky.Pop();
            pendingAttr.SetLowByte(4);
            falseSize += pendingAttr.GetSize(parameters.Version);
        }

        if (spaceAttr != null)
        {
            falseSize += spaceAttr.GetSize(parameters.Version);
        }

        // Sizes are computed before any insertion, because inserting shifts the later recorded
        // indexes.
        ptg = FormulaUtil.baxs(FormulaToken.tAttr, new object[] { 2, trueSize });
        this.ptgs.Insert(exprSplit1, ptg);

        // The first insertion moved the false branch one place to the right, so its start index is
        // advanced to match.
        ++exprSplit2;

        // The jump options are 8 outside array formulas and 0 inside them, depending only on the
        // InArray flag.
        complexOperand = (options & ParseFormulaOptions.InArray) == 0;

        jumpOptions = complexOperand ? 8 : 0;

        ptg = FormulaUtil.baxs(FormulaToken.tAttr, new object[] { jumpOptions, falseSize + 3 });
        this.ptgs.Insert(exprSplit2, ptg);

        if (spaceAttr != null)
        {
            this.ptgs.Add(spaceAttr);
        }

        if (pendingAttr != null)
        {
            this.ptgs.Add(pendingAttr);
        }

        if (numArgs == 3)
        {
            ptg = FormulaUtil.baxs(FormulaToken.tAttr, new object[] { jumpOptions, 3 });
            this.ptgs.Add(ptg);
        }

        // The IF token itself is a variable-argument function token, with its class chosen from
        // the handlers using index 1.
        function = (FunctionPtg)FormulaUtil.baxs(FunctionVarPtg.__n4e07408562bedb8b60ce05c1(
            FormulaUtil.baxs(typeof(FunctionVarPtg), 1, handlers, argumentIndex, options)), ExcelFunction.IF);

        function.tix((byte)(argList.Count - 1));

        return function;
    }

    /// <summary>
    /// Emits a name token for the function name, then parses the arguments and appends a
    /// variable-argument token for a custom function. An unresolved name is added to the workbook
    /// as a function name when addMissingName is true and raises an error otherwise. The count
    /// written through tix is argList.Count, one more than the number of parsed arguments.
    /// </summary>
    private Ptg ParseCustomFunction(Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, ParseParameters parameters, bool addMissingName)
    {
        int bookIndex;
        int nameIndex;
        INamedRange name;
        Ptg nameToken;
        List<int> argList;
        FunctionVarPtg function;

        // When FormulaUtil.baxs resolves the text, it supplies the book and name indexes; a book
        // index of -1 means a name in this workbook.
        if (!FormulaUtil.baxs(this.tokenizer.TokenText(), parameters.Workbook, out bookIndex, out nameIndex))
        {
            if (addMissingName)
            {
                name = this.workbook.Names.Add(this.tokenizer.TokenText());

                ((XlsName)name).IsFunction = true;

                nameIndex = name.Index;

                bookIndex = -1;
            }
            else
            {
                this.tokenizer.RaiseError(this.tokenizer.TokenText() + RecordTableEnumerator.b("", 15), null);
            }
        }

        // A book index selects a token carrying both the book and name indexes; a local name gets
        // a token with the name index only.
        if (bookIndex != -1)
        {
            nameToken = FormulaUtil.baxs(FormulaToken.tNameX1, new object[] { bookIndex, nameIndex });
        }
        else
        {
            nameToken = FormulaUtil.baxs(FormulaToken.tName1, new object[] { nameIndex });
        }

        // The name token is appended before the arguments, so it precedes them in the token list.
        this.ptgs.Add(nameToken);

        argList = this.ParseArguments(options, handlers, parameters, ExcelFunction.CustomFunction);

        function = (FunctionVarPtg)FormulaUtil.baxs(FunctionVarPtg.__n4e07408562bedb8b60ce05c1(
            FormulaUtil.baxs(typeof(FunctionVarPtg), 1, handlers, argumentIndex, options)), ExcelFunction.CustomFunction);

        function.tix((byte)argList.Count);

        return function;
    }

    /// <summary>
    /// Sums GetSize over ptgs[start] up to, but not including, ptgs[end] for the given file
    /// version. A negative start or an empty or reversed range throws, so every IF branch must
    /// contain at least one token.
    /// </summary>
    private int GetTokensSize(int start, int end, ParseParameters parameters)
    {
        int result;

        // Sizes depend on parameters.Version, so branch lengths are measured in the format being
        // written.
        if (start < 0 || start >= end)
        {
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        }

        result = 0;

        for (int index = start; index < end; ++index)
        {
            result += this.ptgs[index].GetSize(parameters.Version);
        }

        return result;
    }

    /// <summary>
    /// Parses a parenthesised argument list and returns the ptgs count before the first argument
    /// and after each one; for F(1,2) with three tokens already in the list this yields 3, 4 and 5
    /// when each argument is one token. Each argument is parsed with the function's handler map and
    /// ParseOperand set, so a top-level comma ends it. The current token must be the function name
    /// on entry, and the closing parenthesis is consumed before returning.
    /// </summary>
    private List<int> ParseArguments(ParseFormulaOptions options, Dictionary<System.Type, ParseHandler> handlers,
        ParseParameters parameters, ExcelFunction function)
    {
        Dictionary<System.Type, ParseHandler> argumentHandlers;
        ParseFormulaOptions argumentOptions;
        int argumentIndex;
        List<int> positions;
        AttrPtg spaceAttr;
        Ptg missingArgument;

        // The per-function handler table in FormulaUtil.bawr is shared, so it is read under a lock
        // on the table itself; a function missing from it makes the indexer throw.
        lock (FormulaUtil.bawr)
        {
            argumentHandlers = FormulaUtil.bawr[function];
        }

        argumentOptions = options;

        // Data-validation formulas keep the caller's handlers instead of the per-function ones.
        if ((options & ParseFormulaOptions.DataValidation) != 0)
        {
            argumentHandlers = handlers;
        }

        if ((options & ParseFormulaOptions.RootLevel) != 0)
        {
            argumentOptions &= ~ParseFormulaOptions.RootLevel;
        }

        argumentOptions |= ParseFormulaOptions.ParseOperand;

        // Functions listed in FormulaUtil.bawx get an attribute token ahead of their arguments.
        if (FormulaUtil.IndexOf(FormulaUtil.bawx, function) != -1)
        {
            this.ptgs.Add(FormulaUtil.baxs(FormulaToken.tAttr, (ushort)1, (ushort)0));
        }

        this.tokenizer.NextToken();

        // The token after the name must be an opening parenthesis; anything else throws
        // ArgumentOutOfRangeException.
        if (this.tokenizer.CurrentToken != FormulaToken.tParentheses)
        {
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7));
        }

        this.tokenizer.NextToken();

        argumentIndex = 0;

        positions = new List<int>();

        positions.Add(this.ptgs.Count);

        // F() never enters the loop, so positions holds only the start index and the argument
        // count is zero.
        while (this.tokenizer.CurrentToken != FormulaToken.CloseParenthesis)
        {
            this.ParseExpression(Priority.None, argumentHandlers, argumentIndex, argumentOptions, parameters);

            // Spacing left pending by the argument is emitted at its end with the space flag set,
            // before its end position is recorded.
            if (this.dky.Count > 0)
            {
                spaceAttr = this.dky.Pop();
                spaceAttr.SetSpaceFlag(true);
                this.ptgs.Add(spaceAttr);
            }

            positions.Add(this.ptgs.Count);

            if (this.tokenizer.CurrentToken == FormulaToken.Comma)
            {
                this.tokenizer.NextToken();
            }

            // A comma directly before ')', as in F(1,), adds a missing-argument token with its own
            // position, so F(1,) counts two arguments.
            if (this.tokenizer.CurrentToken == FormulaToken.CloseParenthesis &&
                this.tokenizer.acoa == FormulaToken.Comma)
            {
                missingArgument = FormulaUtil.baxr(FormulaToken.tMissingArgument);

                this.ptgs.Add(missingArgument);

                positions.Add(this.ptgs.Count);
            }

            ++argumentIndex;
        }

        // Consumes the closing parenthesis so the caller sees the token after the call.
        this.tokenizer.NextToken();

        return positions;
    }

    /// <summary>
    /// Builds the token from the current token text and the formula utility in the parameters; the
    /// tokenizer is not advanced here.
    /// </summary>
    private Ptg CreateLiteralToken(FormulaToken token, ParseParameters parameters)
    {
        return FormulaUtil.baxs(token, new object[] { this.tokenizer.TokenText(), parameters.FormulaUtility });
    }

    /// <summary>
    /// Handles error-shaped literals. Text with a '!' before its last character is a
    /// sheet-qualified reference: the sheet part is registered and its index stored in a
    /// FormulaTokenFactory token. Text ending in a fixed suffix becomes a range-style token chosen
    /// by whether there is a worksheet. Anything else is built by the constructor registered for
    /// that error name. Any resulting ExpressionRef then gets 65535 passed to it.
    /// </summary>
    private Ptg ParseErrorOrSheetRange(Dictionary<System.Type, ParseHandler> handlers, int argumentIndex,
        ParseFormulaOptions options, IWorksheet worksheet)
    {
        Ptg result;
        string text;
        int separatorIndex;
        int sheetIndex;
        int tokenIndex;
        FormulaToken token;
        string errorName;
        System.Reflection.ConstructorInfo constructor;
        ExpressionRef expressionRef;

        result = null;

        text = this.tokenizer.TokenText();

        if (text == RecordTableEnumerator.b("", 0))
        {
            text = RecordTableEnumerator.b("", 0);
        }

        // The search starts at the second-to-last character, so a '!' at the very end is ignored;
        // for S!E! it finds index 1 and the sheet part is S.
        separatorIndex = text.LastIndexOf('!', text.Length - 2);

        if (separatorIndex != -1)
        {
            text = text.Substring(0, separatorIndex);

            // Quotes around a sheet name are removed before it is registered, so 'My Sheet' and My
            // Sheet map to the same reference.
            text = text.Trim('\'');

            sheetIndex = this.workbook.AddSheetReference(text);

            // The token class index comes from the handler map for the argument position, with 1
            // as the value passed to FormulaUtil.baxs.
            tokenIndex = FormulaUtil.baxs(typeof(FormulaTokenFactory), 1, handlers, argumentIndex, options);

            token = FormulaTokenFactory.__n4e07408562bedb8b60ce05c1(tokenIndex);

            result = FormulaUtil.baxr(token);

            ((FormulaTokenFactory)result).__n4b227777d4dd1fc61c6f884f((ushort)sheetIndex);

            return result;
        }

        if (text.EndsWith(RecordTableEnumerator.b("", 0)))
        {
            tokenIndex = FormulaUtil.baxs(typeof(CellRangePtg), 1, handlers, argumentIndex, options);

            // With no worksheet in the parameters, the FormulaTokenFactory variant is used in
            // place of CellRangePtg.
            if (worksheet != null)
            {
                token = CellRangePtg.__n4e07408562bedb8b60ce05c1(tokenIndex);
            }
            else
            {
                token = FormulaTokenFactory.__n4e07408562bedb8b60ce05c1(tokenIndex);
            }

            result = FormulaUtil.baxr(token);
        }
        else
        {
            // The raw token text is used as the key, not the text rewritten above, and the
            // matching constructor receives that same text.
            errorName = this.tokenizer.TokenText();

            constructor = FormulaUtil.ErrorNameToConstructor[errorName];

            result = (Ptg)constructor.Invoke(new object[] { errorName });
        }

        expressionRef = result as ExpressionRef;

        if (expressionRef != null)
        {
            expressionRef.__n4b227777d4dd1fc61c6f884f(65535);
        }

        return result;
    }
    #endregion

    #endregion

    #region  Accessor

    /// <summary>
    /// Reads and writes the tokenizer's format directly; ParseFormula overwrites it at the start of
    /// every parse from the application or thread culture.
    /// </summary>
    public NumberFormatInfo NumberFormat
    {
        get
        {
            return this.tokenizer.NumberFormat;
        }
        set
        {
            this.tokenizer.NumberFormat = value;
        }
    }

    /// <summary>
    /// The live list from the latest ParseFormula call, not a copy; the next parse clears it.
    /// </summary>
    public List<Ptg> Ptgs
    {
        get
        {
            return this.ptgs;
        }
    }
    #endregion
}
