/*
 * Turns a formula string into tokens in postfix order, reading from a tokenizer that exposes the
 * current token, its text and the previous token. ParseFormula resets the shared token list and
 * pending-space stack, then ParseExpression works by operator priority: ParseOperand reads one
 * operand, and each binary operator parses its right side before its own token is appended. Runs
 * of spaces become attribute tokens, and those that cannot be placed yet wait on dnh until an
 * operator, operand or argument end emits them. Names, sheet references, extern books and DDE
 * links are looked up in the workbook and can be added when missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser
{
    private const string IfFunctionName = "IF";

    /// <summary>
    /// Option and data values passed to FormulaUtil.CreatePtg for every space attribute built by
    /// CreateSpaceAttr and by ParseOperand; the number of spaces then goes into HighByte.
    /// </summary>
    private const int SpaceAttrOptions = 0x40;

    private const int SpaceAttrData = 256;

    /// <summary>
    /// Written into an extern name's record options by CreateDdeLink for each name reached through
    /// a DDE link.
    /// </summary>
    private const int DdeNameOptions = 0x7FE2;

    /// <summary>
    /// TryParseReference treats a cell as absolute when its column text contains this marker, e.g.
    /// "$A1"; a marker only on the row, as in "A$1", does not count.
    /// </summary>
    private const char AbsoluteMarker = '$';

    /// <summary>
    /// Zero-based data-validation base cell: TryParseReference sets it from the first reference
    /// while the token list is still empty, and later relative references are stored as distances
    /// from it. The values stay set across ParseFormula calls until another first reference
    /// replaces them.
    /// </summary>
    private int baseRow;

    private int baseColumn;

    /// <summary>
    /// Token is the current token, Output its text and PreviousToken the one before it; every
    /// ReadToken call moves all three forward.
    /// </summary>
    private FormulaParser7 tokenizer;

    /// <summary>
    /// Output in postfix order; Ptgs returns this same instance, ParseFormula clears it, and IF
    /// jumps and intersection spaces are inserted into it by index.
    /// </summary>
    private List<Ptg> tokens;

    private XlsWorkbook workbook;

    /// <summary>
    /// Creates empty token and pending-space storage and a tokenizer bound to the same workbook; a
    /// null book throws ArgumentNullException.
    /// </summary>
    public FormulaParser(XlsWorkbook book)
    {
        tokens = new List<Ptg>();
        dnh = new Stack<AttrToken>();

        if (book == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }

        workbook = book;
        tokenizer = new FormulaParser7(book);
    }

    /// <summary>
    /// Sets the tokenizer's list separator to first; ParseExpression writes that separator as the
    /// text of each CellRangeListToken.
    /// </summary>
    public void AppendCharacter(char first, char second)
    {
        tokenizer.ListSeparator = first;
    }

    /// <summary>
    /// Function that checks formula for errors
    /// and throws an Exception, if any error occurs.
    /// </summary>
    internal void ParseFormula(
        string formula,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters)
    {
        if (formula == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }

        // Only trailing spaces are trimmed, so leading spaces reach the tokenizer and become space
        // attributes; a formula made only of spaces ends up empty and throws.
        formula = formula.TrimEnd(' ');
        if (formula.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 15));
        }

        // Numbers are read with the file's culture when the application supplies one, otherwise
        // with the current thread's culture.
        CultureInfo culture = workbook.AppImplementation.GetFileCultureInfo();
        if (culture == null)
        {
            tokenizer.NumberFormat = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat;
        }
        else
        {
            tokenizer.NumberFormat = culture.NumberFormat;
        }

        // Both collections are reused across calls, so the result of a previous parse, including a
        // list obtained from Ptgs, is emptied here.
        tokens.Clear();
        dnh.Clear();
        tokenizer.SetFormula(formula);
        // Reads the first token so that ParseExpression starts with tokenizer.Token already set;
        // the parse methods expect the token they handle to be current on entry.
        tokenizer.ReadToken();
        ParseExpression(Priority.None, depths, argumentIndex, options, parameters);

        // A space attribute still pending after the whole formula has nowhere to go, so the
        // formula is rejected.
        if (dnh.Count > 0)
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 15));
        }
    }

    /// <summary>
    /// Parses an operand and then every following operator whose priority is above the given one,
    /// appending tokens in postfix order and returning the last token appended. An operator at or
    /// below the caller's priority ends this call and stays current for the caller, which makes
    /// equal operators left-associative: "1-2-3" gives 1 2 - 3 -, while "1+2*3" gives 1 2 3 * +
    /// because * outranks + and is parsed inside the right side of +.
    /// </summary>
    private Ptg ParseExpression(
        Priority priority,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters)
    {
        FormulaToken operation;
        // ParseOperand may append tokens itself (arguments, inner expressions, spaces); the token
        // it returns is appended here, after them.
        Ptg ptg = ParseOperand(priority, depths, argumentIndex, ref options, parameters);
        tokens.Add(ptg);
        // Spaces read in this loop wait here for the next operator; the continue after the Space
        // case skips the reset at the loop end so they survive until that operator.
        AttrToken spaces = null;

        if (ptg == null)
        {
            tokenizer.ThrowFormattedError(RecordTableEnumerator.b("", 8));
        }

        while (true)
        {
            operation = tokenizer.Token;
            switch (operation)
            {
                case FormulaToken.tAdd:
                case FormulaToken.tSub:
                    if (priority >= Priority.PlusMinus)
                    {
                        // When the expression ends at a lower-priority + or -, the spaces read
                        // before it are pushed so the caller's AddOperator emits them ahead of
                        // that operator.
                        if (spaces != null)
                        {
                            dnh.Push(spaces);
                        }

                        return ptg;
                    }

                    tokenizer.ReadToken();
                    ParseExpression(Priority.PlusMinus, depths, argumentIndex, options, parameters);
                    ptg = AddOperator(operation, ref spaces);
                    break;

                case FormulaToken.tMul:
                case FormulaToken.tDiv:
                    if (priority >= Priority.MulDiv)
                    {
                        return ptg;
                    }

                    // The current token is the operator, so an argument that began as a single
                    // operand is marked complex before its right side is parsed.
                    UpdateOperandOptions(ref options);
                    tokenizer.ReadToken();
                    ParseExpression(Priority.MulDiv, depths, argumentIndex, options, parameters);
                    ptg = AddOperator(operation, ref spaces);
                    break;

                case FormulaToken.tPower:
                    if (priority >= Priority.Power)
                    {
                        return ptg;
                    }

                    tokenizer.ReadToken();
                    ParseExpression(Priority.Power, depths, argumentIndex, options, parameters);
                    ptg = AddOperator(FormulaToken.tPower, ref spaces);
                    break;

                case FormulaToken.tConcat:
                    if (priority >= Priority.Concat)
                    {
                        return ptg;
                    }

                    tokenizer.ReadToken();
                    ParseExpression(Priority.Concat, depths, argumentIndex, options, parameters);
                    ptg = AddOperator(FormulaToken.tConcat, ref spaces);
                    break;

                case FormulaToken.tLessThan:
                case FormulaToken.tLessEqual:
                case FormulaToken.tEqual:
                case FormulaToken.tGreaterEqual:
                case FormulaToken.tGreater:
                case FormulaToken.tNotEqual:
                    if (priority >= Priority.Equality)
                    {
                        return ptg;
                    }

                    operation = tokenizer.Token;
                    tokenizer.ReadToken();
                    ParseExpression(Priority.Equality, depths, argumentIndex, options, parameters);
                    ptg = AddOperator(operation, ref spaces);
                    break;

                case FormulaToken.tCellRange:
                    if (priority >= Priority.CellRange)
                    {
                        return ptg;
                    }

                    // A range such as A1:B2 still counts as one operand: UpdateOperandOptions
                    // leaves the flags unchanged while tCellRange is current.
                    UpdateOperandOptions(ref options);
                    tokenizer.ReadToken();
                    ParseExpression(Priority.CellRange, depths, argumentIndex, options, parameters);
                    ptg = AddOperator(FormulaToken.tCellRange, ref spaces);
                    break;

                // Percent is postfix: it applies to the value just parsed whatever the priority,
                // and its token follows directly.
                case FormulaToken.tPercent:
                    tokenizer.ReadToken();
                    ptg = new UnaryOperatorToken(RecordTableEnumerator.b("", 8));
                    tokens.Add(ptg);
                    break;

                // These tokens cannot follow an operand here; intersections are produced only by
                // ParseSpaces and unions only by the Comma case.
                case FormulaToken.tCellRangeIntersection:
                case FormulaToken.tCellRangeList:
                case FormulaToken.tUnaryPlus:
                case FormulaToken.tUnaryMinus:
                    tokenizer.ThrowFormattedError(RecordTableEnumerator.b("", 8));
                    break;

                case FormulaToken.EndOfFormula:
                    return ptg;

                // A closing parenthesis ends every level up to the group or argument list that
                // owns it; pending spaces are pushed so ParseOperand or ParseArguments can attach
                // them after the inner tokens.
                case FormulaToken.CloseParenthesis:
                    if (spaces != null)
                    {
                        dnh.Push(spaces);
                    }

                    return ptg;

                // Inside a function argument a comma separates arguments and ends the expression;
                // elsewhere it is the union operator, emitted after both sides, e.g. "A1,B1" gives
                // A1 B1 union.
                case FormulaToken.Comma:
                    if ((options &
                        (ParseFormulaOptions.ParseOperand |
                        ParseFormulaOptions.ParseComplexOperand)) != 0)
                    {
                        return ptg;
                    }

                    tokenizer.ReadToken();
                    // The right side is parsed at Priority.None, so unions nest to the right:
                    // "A1,B1,C1" gives A1 B1 C1 union union.
                    ParseExpression(Priority.None, depths, argumentIndex, options, parameters);
                    char separator = tokenizer.ListSeparator;
                    ptg = new CellRangeListToken(separator.ToString());
                    tokens.Add(ptg);
                    break;

                case FormulaToken.Space:
                    // ParseSpaces reads past the spaces and may parse a whole intersection itself;
                    // what it returns is the attribute still waiting for an operator.
                    spaces = ParseSpaces(depths, argumentIndex, options, parameters);
                    continue;

                default:
                    tokenizer.ThrowFormattedError(RecordTableEnumerator.b("", 8));
                    break;
            }

            spaces = null;
        }
    }

    /// <summary>
    /// Appends an operator token preceded by the spaces read just before it; when there are none, a
    /// pending attribute from dnh is emitted in their place.
    /// </summary>
    private Ptg AddOperator(FormulaToken operation, ref AttrToken spaces)
    {
        if (spaces != null)
        {
            tokens.Add(spaces);
            spaces = null;
        }
        else if (dnh.Count > 0)
        {
            tokens.Add(dnh.Pop());
        }

        Ptg ptg = FormulaUtil.CreatePtg2(operation);
        tokens.Add(ptg);
        return ptg;
    }

    /// <summary>
    /// Handles a run of spaces whose text is tokenizer.Output. After a closing parenthesis or
    /// identifier, when the next token is an identifier or a parenthesis, the run is an
    /// intersection: one space is the operator, the right side is parsed and an intersection token
    /// appended, with the remaining spaces placed just before it. Otherwise the whole run is
    /// returned for the next operator. E.g. "A1  B1" with two spaces gives A1, B1, a one-space
    /// attribute, the intersection token, and returns null.
    /// </summary>
    private AttrToken ParseSpaces(
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters)
    {
        string text = tokenizer.Output;
        int length = text.Length;
        int spaceCount = 0;
        Ptg intersection = null;
        // Tracks whether the token after the spaces has been read yet, so it is read exactly once
        // on either path.
        bool notRead = true;
        bool isIntersection = false;
        FormulaToken previous = tokenizer.PreviousToken;

        if (previous == FormulaToken.CloseParenthesis || previous == FormulaToken.Identifier)
        {
            tokenizer.ReadToken();
            notRead = false;

            FormulaToken next = tokenizer.Token;
            isIntersection = next == FormulaToken.Identifier ||
                next == FormulaToken.tParentheses ||
                next == FormulaToken.CloseParenthesis;
        }

        if (isIntersection)
        {
            // One space is the operator itself, so a single space gives a count of 0 and no
            // attribute.
            spaceCount = length - 1;
            ParseExpression(Priority.None, depths, argumentIndex, options, parameters);
            intersection = FormulaUtil.CreatePtg2(FormulaToken.tCellRangeIntersection);
            tokens.Add(intersection);
        }
        else
        {
            spaceCount = length;
            if (notRead)
            {
                tokenizer.ReadToken();
            }
        }

        AttrToken attr = null;
        if (spaceCount > 0)
        {
            attr = CreateSpaceAttr(spaceCount);
            if (intersection != null)
            {
                // Inserted before the intersection token, which is last in the list, and cleared
                // so the same spaces are not also returned.
                tokens.Insert(tokens.Count - 1, attr);
                attr = null;
            }
        }

        return attr;
    }

    /// <summary>
    /// Builds a space attribute carrying count spaces in HighByte; ParseOperand builds the same
    /// token inline for leading spaces.
    /// </summary>
    private AttrToken CreateSpaceAttr(int count)
    {
        AttrToken attr = (AttrToken)FormulaUtil.CreatePtg(FormulaToken.tAttr, (ushort)SpaceAttrOptions, (ushort)SpaceAttrData);
        attr.HighByte = count;
        return attr;
    }

    /// <summary>
    /// Reads one operand and returns its token for the caller to append; tokens for inner parts are
    /// appended here first. Spaces before the operand are appended as an attribute and the loop
    /// repeats for the operand itself; without them, a pending attribute from dnh goes in ahead of
    /// most operands. A closing parenthesis or comma where an operand is expected yields
    /// tMissingArgument without reading on, which keeps empty arguments as in "F(,1)". Any other
    /// token leaves the result null, which ParseExpression reports as an error.
    /// </summary>
    private Ptg ParseOperand(
        Priority priority,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ref ParseFormulaOptions options,
        ParseParameters parameters)
    {
        Ptg ptg = null;
        AttrToken spaces = null;
        // Read again for each operand; when null, numbers use the format that ParseFormula put on
        // the tokenizer.
        CultureInfo culture = workbook.AppImplementation.GetFileCultureInfo();
        bool readNext;

        do
        {
            readNext = false;
            FormulaToken token = tokenizer.Token;
            switch (token)
            {
                case FormulaToken.tAdd:
                case FormulaToken.tSub:
                    tokenizer.ReadToken();
                    if (spaces == null && dnh.Count > 0)
                    {
                        tokens.Add(dnh.Pop());
                    }

                    // A signed operand is no longer a plain single operand; because options is
                    // passed by ref, the switch to ParseComplexOperand also reaches the calling
                    // ParseExpression.
                    if ((options & ParseFormulaOptions.ParseOperand) != 0)
                    {
                        options = options & ~ParseFormulaOptions.ParseOperand | ParseFormulaOptions.ParseComplexOperand;
                    }

                    // The operand is parsed at Priority.UnaryMinus, and the unary token returned
                    // here is appended after it by the caller.
                    ptg = ParseExpression(Priority.UnaryMinus, depths, argumentIndex, options, parameters);
                    ptg = new UnaryOperatorToken(RecordTableEnumerator.b("", 16));
                    break;

                case FormulaToken.tParentheses:
                    {
                        // Leading spaces were appended just before this group; they are removed
                        // here and added back after the inner tokens, directly before the
                        // ParenthesesToken.
                        if (spaces != null)
                        {
                            tokens.RemoveAt(tokens.Count - 1);
                        }

                        tokenizer.ReadToken();
                        // Clearing ParseOperand lets a comma inside the group act as a union
                        // instead of ending an argument, as in "SUM((A1,B1))", unless
                        // ParseComplexOperand is also set.
                        ParseFormulaOptions innerOptions = options & ~ParseFormulaOptions.ParseOperand;
                        ptg = ParseExpression(Priority.None, depths, argumentIndex, innerOptions, parameters);
                        if (tokenizer.Token != FormulaToken.CloseParenthesis)
                        {
                            tokenizer.ThrowFormattedError(RecordTableEnumerator.b("", 16));
                        }

                        if (spaces != null)
                        {
                            tokens.Add(spaces);
                        }
                        else if (dnh.Count > 0)
                        {
                            spaces = dnh.Pop();
                            spaces.IsSpaceAfter = true;
                            tokens.Add(spaces);
                        }

                        ptg = new ParenthesesToken();
                        tokenizer.ReadToken();
                        break;
                    }

                case FormulaToken.tStringConstant:
                    if (spaces == null && dnh.Count > 0)
                    {
                        tokens.Add(dnh.Pop());
                    }

                    ptg = new StringPtg(tokenizer.Output);
                    tokenizer.ReadToken();
                    break;

                case FormulaToken.tError:
                    if (spaces == null && dnh.Count > 0)
                    {
                        tokens.Add(dnh.Pop());
                    }

                    // With a worksheet in the parameters a plain reference error is built as a 2D
                    // token; without one ParseError builds a 3D error token.
                    ptg = ParseError(depths, argumentIndex, options, parameters.Worksheet);
                    tokenizer.ReadToken();
                    break;

                case FormulaToken.tInteger:
                case FormulaToken.tNumber:
                    {
                        // Integer text that fits 0 to 65535 becomes IntegerPtg, e.g. "12"; "70000"
                        // or a tNumber falls through to a double NumberPtg. The double is tried
                        // with this format, then with a culture built from
                        // RecordTableEnumerator.b, and a failure of both goes to ThrowParseError
                        // with the text.
                        NumberFormatInfo numberFormat = culture != null ? culture.NumberFormat : tokenizer.NumberFormat;
                        ushort integer;
                        if (token == FormulaToken.tInteger &&
                            ushort.TryParse(tokenizer.Output, NumberStyles.Float, numberFormat, out integer))
                        {
                            ptg = new IntegerPtg(integer);
                        }
                        else
                        {
                            try
                            {
                                double number = double.Parse(tokenizer.Output, NumberStyles.Float, numberFormat);
                                ptg = new NumberPtg(number);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    double number = double.Parse(
                                        tokenizer.Output,
                                        NumberStyles.Float,
                                        new CultureInfo(RecordTableEnumerator.b("", 16)).NumberFormat);
                                    ptg = new NumberPtg(number);
                                }
                                catch (Exception ex)
                                {
                                    tokenizer.ThrowParseError(string.Format(RecordTableEnumerator.b("", 16), tokenizer.Output), ex);
                                }
                            }
                        }

                        // The pending attribute is emitted after the number is parsed but still
                        // ahead of its token, which the caller appends.
                        if (spaces == null && dnh.Count > 0)
                        {
                            tokens.Add(dnh.Pop());
                        }

                        tokenizer.ReadToken();
                        // Runs after ReadToken so that it checks the token following the number;
                        // an operator there makes the argument complex.
                        UpdateOperandOptions(ref options);
                        break;
                    }

                case FormulaToken.tArray1:
                    {
                        if (spaces == null && dnh.Count > 0)
                        {
                            tokens.Add(dnh.Pop());
                        }

                        // The array token code comes from the index ResolveArgumentCount gives for
                        // ArrayPtg at this argument; ParseArray takes the array text from the
                        // current token.
                        int index = FormulaUtil.ResolveArgumentCount(typeof(ArrayPtg), 1, depths, argumentIndex, options);
                        FormulaToken code = ArrayPtg.CalculateSeria(index);
                        ptg = ParseArray(code, parameters);
                        tokenizer.ReadToken();
                        break;
                    }

                case FormulaToken.tFunction1:
                    // ParseFunction reads the name, the argument list and the closing parenthesis
                    // itself, so no ReadToken follows here.
                    ptg = ParseFunction(depths, argumentIndex, options, parameters);
                    break;

                case FormulaToken.CloseParenthesis:
                // An empty argument: the comma or parenthesis stays current for ParseExpression or
                // ParseArguments to consume.
                case FormulaToken.Comma:
                    if (spaces == null && dnh.Count > 0)
                    {
                        tokens.Add(dnh.Pop());
                    }

                    ptg = FormulaUtil.CreatePtg(FormulaToken.tMissingArgument);
                    break;

                case FormulaToken.ValueTrue:
                    ptg = new BooleanPtg(true);
                    tokenizer.ReadToken();
                    break;

                case FormulaToken.ValueFalse:
                    if (spaces == null && dnh.Count > 0)
                    {
                        tokens.Add(dnh.Pop());
                    }

                    ptg = new BooleanPtg(false);
                    tokenizer.ReadToken();
                    break;

                case FormulaToken.Space:
                    // Leading spaces become an attribute appended at once; readNext repeats the
                    // loop for the operand after them, and the non-null spaces variable stops
                    // later cases from also emitting a pending dnh attribute.
                    spaces = (AttrToken)FormulaUtil.CreatePtg(FormulaToken.tAttr, (ushort)SpaceAttrOptions, (ushort)SpaceAttrData);
                    spaces.HighByte = tokenizer.Output.Length;
                    tokens.Add(spaces);
                    tokenizer.ReadToken();
                    readNext = true;
                    break;

                case FormulaToken.Identifier:
                case FormulaToken.Identifier3D:
                    {
                        string name = tokenizer.Output;
                        if (tokenizer.Output == RecordTableEnumerator.b("", 16))
                        {
                            tokenizer.Token = FormulaToken.tError;
                        }

                        // ReadToken runs before ParseIdentifier, so PreviousToken is then the
                        // identifier's own kind, which ParseIdentifier checks to detect 3D
                        // identifiers; UpdateOperandOptions likewise sees the token after the
                        // identifier.
                        tokenizer.ReadToken();
                        UpdateOperandOptions(ref options);
                        ptg = ParseIdentifier(name, depths, argumentIndex, options, parameters);
                        break;
                    }

                case FormulaToken.DDELink:
                    ptg = ParseDdeLink(depths, argumentIndex, options, parameters);
                    break;
            }
        }
        while (readNext);

        return ptg;
    }

    /// <summary>
    /// Turns ParseOperand into ParseComplexOperand unless the current token ends the operand or
    /// continues it as a range: "A1" followed by a comma keeps ParseOperand, while "A1+1" switches
    /// at the +. Options without ParseOperand are left unchanged.
    /// </summary>
    private void UpdateOperandOptions(ref ParseFormulaOptions options)
    {
        if ((options & ParseFormulaOptions.ParseOperand) == 0)
        {
            return;
        }

        switch (tokenizer.Token)
        {
            case FormulaToken.Comma:
            case FormulaToken.EndOfFormula:
            case FormulaToken.CloseParenthesis:
            case FormulaToken.Space:
            case FormulaToken.tCellRange:
                return;
        }

        options = options & ~ParseFormulaOptions.ParseOperand | ParseFormulaOptions.ParseComplexOperand;
    }

    /// <summary>
    /// Takes application, topic and item from the text of three consecutive tokens, then sets the
    /// token to None before reading on; null parameters throw before any token is consumed.
    /// </summary>
    private Ptg ParseDdeLink(
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException("parameters");
        }

        string application = tokenizer.Output;
        tokenizer.ReadToken();
        string topic = tokenizer.Output;
        tokenizer.ReadToken();
        string item = tokenizer.Output;

        tokenizer.Token = FormulaToken.None;
        tokenizer.ReadToken();

        return CreateDdeLink(application, topic, item, depths, argumentIndex, options, parameters);
    }

    /// <summary>
    /// Finds or registers the DDE source as an extern book named by application, a separator from
    /// RecordTableEnumerator.b and topic, then finds or adds item as an extern name there and
    /// stamps DdeNameOptions on its record. The returned token stores the one-based name index, so
    /// a name at index 0 is written as 1, and the extern book index as its identifier; its code
    /// comes from the ArrayPtg argument index.
    /// </summary>
    private Ptg CreateDdeLink(
        string application,
        string topic,
        string item,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters)
    {
        string linkName = string.Concat(application, RecordTableEnumerator.b("", 4), topic);
        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        XlsExternBookCollection externBooks = book.ExternWorkbooks;
        XlsExternWorkbook externBook = externBooks[linkName];
        int bookIndex = -1;

        if (externBook != null)
        {
            bookIndex = externBook.Index;
        }
        else
        {
            // AddDDEFile returns the new book's index, which is then used to fetch the book
            // itself.
            bookIndex = externBooks.AddDDEFile(linkName);
            externBook = externBooks[bookIndex];
        }

        ExternNameCollection externNames = externBook.ExternNames;
        int nameIndex = externNames.GetIndexByName(item);
        if (nameIndex < 0)
        {
            nameIndex = externNames.AddExternName(item);
        }

        ExternName externName = externNames.GetEntryAt(nameIndex);
        externName.Record.SetOptions(DdeNameOptions);

        int tokenIndex = FormulaUtil.ResolveArgumentCount(typeof(ArrayPtg), 1, depths, argumentIndex, options);
        FormulaToken code = NameReferencePtg.GetTokenCode(tokenIndex);
        NameReferencePtg namePtg = (NameReferencePtg)FormulaUtil.CreatePtg(code);
        namePtg.NameIndex = (ushort)(nameIndex + 1);
        namePtg.Identifier = (ushort)bookIndex;
        return namePtg;
    }

    /// <summary>
    /// Resolves an identifier as an existing defined name, then as a cell or range reference, and
    /// otherwise as a newly created name reference. A 3D identifier splits at its last '!':
    /// "Sheet1!A1" gives sheet "Sheet1" and "A1". An empty sheet part, as in "!A1", keeps
    /// sheetReference at -1 and sets separatorIndex to 0, so a resulting RelativeRefPtg is flagged
    /// IsIER3D; plain identifiers keep separatorIndex at 1 and are never flagged.
    /// </summary>
    private Ptg ParseIdentifier(
        string identifier,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters)
    {
        if (identifier == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }

        if (identifier.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 15));
        }

        Ptg ptg = null;
        int sheetReference = -1;
        int separatorIndex = 1;

        if (tokenizer.PreviousToken == FormulaToken.Identifier3D)
        {
            separatorIndex = identifier.LastIndexOf('!');
            if (separatorIndex < 0)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
            }

            string sheetName = identifier.Substring(0, separatorIndex);
            identifier = identifier.Substring(separatorIndex + 1);
            if (sheetName != "")
            {
                sheetReference = GetSheetReference(sheetName, parameters);
            }
        }

        // Name lookup comes first, so a defined name that also reads as a cell address resolves to
        // the name.
        if (!TryParseName(identifier, parameters, depths, argumentIndex, options, sheetReference, out ptg) &&
            !TryParseReference(identifier, depths, argumentIndex, options, parameters, out ptg, sheetReference))
        {
            ptg = CreateNameReference(identifier, parameters, depths, argumentIndex, options, sheetReference);
        }

        if (separatorIndex == 0 && ptg is RelativeRefPtg)
        {
            ptg.IsIER3D = true;
        }

        return ptg;
    }

    /// <summary>
    /// Looks up an existing name without creating one. For a sheet reference into another book only
    /// that book's extern names are searched; for -1 the given worksheet's names are used, or the
    /// workbook's when there is no worksheet; for a local sheet reference the referenced sheet's
    /// names, or the workbook's when no sheet is found. Returns false with ptg null when nothing
    /// matches.
    /// </summary>
    private bool TryParseName(
        string name,
        ParseParameters parameters,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        int sheetReference,
        out Ptg ptg)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }

        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
        }

        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        ptg = null;

        if (sheetReference >= 0 && !book.IsLocalReference(sheetReference))
        {
            int bookIndex = book.GetBookIndex(sheetReference);
            XlsExternWorkbook externBook = book.ExternWorkbooks[bookIndex];
            ExternNameCollection externNames = externBook.ExternNames;
            int nameIndex = externNames.GetIndexByName(name);
            if (nameIndex >= 0)
            {
                ptg = CreateNamePtg(sheetReference, nameIndex, parameters, depths, argumentIndex, options);
            }

            return ptg != null;
        }

        IWorksheet sheet = parameters.Worksheet;
        INamedRange namedRange;

        if (sheetReference == -1)
        {
            if (sheet != null)
            {
                namedRange = sheet.Names[name];
            }
            else
            {
                namedRange = book.Names[name];
            }
        }
        else
        {
            IWorksheet referenced = book.GetSheetByReference(sheetReference, false);
            INameRanges names;
            if (referenced != null)
            {
                names = referenced.Names;
            }
            else
            {
                names = book.Names;
            }

            namedRange = names[name];
        }

        if (namedRange != null)
        {
            ptg = CreateNamePtg(sheetReference, namedRange.Index, parameters, depths, argumentIndex, options);
        }

        return ptg != null;
    }

    /// <summary>
    /// Turns sheet text of the form path[book]sheet into a sheet reference index after stripping
    /// surrounding quotes. Without brackets the name is a local sheet added through
    /// AddSheetReference. While the workbook is loading and there is no path, a numeric book part
    /// is a one-based extern book number: "[1]Sheet1" uses ExternWorkbooks[0], and "[0]" first
    /// inserts the self book. Otherwise the book is found by its bracket text and path. Callers
    /// pass non-empty text; an empty sheet part gets sheet index 65534.
    /// </summary>
    private int GetSheetReference(string sheetName, ParseParameters parameters)
    {
        int length = sheetName.Length;
        if (sheetName[0] == '\'' && sheetName[length - 1] == '\'')
        {
            sheetName = sheetName.Substring(1, length - 2);
        }

        string bookIndexText = null;
        string bookPath = null;
        int openBracket = sheetName.IndexOf('[');
        int closeBracket = sheetName.IndexOf(']');
        int nameStart = closeBracket > 0 ? closeBracket + 1 : 0;

        if (openBracket > 0)
        {
            bookPath = sheetName.Substring(0, openBracket);
        }

        if (closeBracket > 0)
        {
            // For "dir[Book.xls]Sheet1", brackets at 3 and 12 give path "dir", book "Book.xls" and
            // sheet name "Sheet1"; a bracket at index 0 leaves the path null.
            bookIndexText = sheetName.Substring(openBracket + 1, closeBracket - openBracket - 1);
        }

        string name = sheetName.Substring(nameStart);
        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        int bookNumber = -1;

        if (bookIndexText == null)
        {
            return book.AddSheetReference(name);
        }

        XlsExternWorkbook externBook;
        if (book.Loading && bookPath == null && int.TryParse(bookIndexText, out bookNumber))
        {
            if (bookNumber == 0)
            {
                bookNumber = book.ExternWorkbooks.InsertSelfSupbook() + 1;
            }

            externBook = book.ExternWorkbooks[bookNumber - 1];
        }
        else
        {
            externBook = book.ExternWorkbooks.FindWorkbook(bookIndexText, bookPath);
        }

        int sheetIndex;
        if (name != null && name.Length > 0)
        {
            sheetIndex = externBook.GetSheetIndex(name);
        }
        else
        {
            sheetIndex = 65534;
        }

        return workbook.AddSheetReference(externBook.Index, sheetIndex, sheetIndex);
    }

    /// <summary>
    /// Parses a call named by the current token's text, upper-cased with an optional prefix
    /// removed. One name goes to ParseIfFunction; a known alias goes to ParseBuiltInFunction when
    /// IsFunctionSupported accepts it for the workbook version, and otherwise to
    /// ParseCustomFunction, which then adds the name. Any other name is parsed as a custom function
    /// when it resolves to a defined name; if it does not, an XLSX function is tried, and failing
    /// that ParseCustomFunction reports the unknown name.
    /// </summary>
    private Ptg ParseFunction(
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters)
    {
        Ptg ptg = null;
        AttrToken spaces = null;
        ExcelFunction function;
        int bookIndex;
        int nameIndex;

        // ParseComplexOperand set by a preceding sign or operator is replaced by ParseOperand
        // before the arguments and the function token are built.
        if ((options & ParseFormulaOptions.ParseComplexOperand) != 0)
        {
            options &= ~ParseFormulaOptions.ParseComplexOperand;
            options |= ParseFormulaOptions.ParseOperand;
        }

        string name = tokenizer.Output.ToUpper();
        if (name.StartsWith(RecordTableEnumerator.b("", 1)))
        {
            name = name.Replace(RecordTableEnumerator.b("", 1), string.Empty);
        }

        // Spaces right before the name were appended by ParseOperand; unless they are marked as
        // spaces after a group, they are lifted out and re-added after the arguments, so they sit
        // just before the function token that the caller appends.
        if (tokenizer.PreviousToken == FormulaToken.Space)
        {
            int lastIndex = tokens.Count - 1;
            AttrToken previous = (AttrToken)tokens[lastIndex];
            if (!previous.IsSpaceAfter)
            {
                spaces = previous;
                tokens.RemoveAt(lastIndex);
            }
        }

        if (name == RecordTableEnumerator.b("", 1))
        {
            ptg = ParseIfFunction(depths, argumentIndex, options, parameters, spaces);
            // ParseIfFunction places these spaces itself, so they are cleared here to keep a
            // second copy out of the list.
            spaces = null;
        }
        else if (FormulaUtil.FunctionAliasToId.TryGetValue(name, out function))
        {
            if (IsFunctionSupported(function, workbook.Version))
            {
                ptg = ParseBuiltInFunction(function, depths, argumentIndex, options, parameters);
            }
            else
            {
                ptg = ParseCustomFunction(depths, argumentIndex, options, parameters, true);
            }
        }
        else if (FormulaUtil.TryResolveName(tokenizer.Output, parameters.Workbook, out bookIndex, out nameIndex) ||
            !TryParseXlsxFunction(ref ptg, depths, argumentIndex, options, parameters))
        {
            ptg = ParseCustomFunction(depths, argumentIndex, options, parameters, false);
        }

        if (spaces != null)
        {
            tokens.Add(spaces);
        }
        else if (dnh.Count > 0)
        {
            spaces = dnh.Pop();
            spaces.LowByte = 4;
            tokens.Add(spaces);
        }

        return ptg;
    }

    /// <summary>
    /// Decides whether a known function is written as a built-in token for the workbook version:
    /// from 2016 every function is accepted, reference functions need 2016, array functions need
    /// 2013, and the rest pass. E.g. an array function in a 2007 workbook returns false and is
    /// parsed as a custom call.
    /// </summary>
    private bool IsFunctionSupported(ExcelFunction function, ExcelVersion version)
    {
        // ExcelFunction numbers from 400 are our own, not the file format's: a version that writes function numbers
        // into its formula tokens takes such a function in the custom-function form (its name, then CustomFunction).
        if (version < ExcelVersion.Version2007 && (int)function >= 400)
        {
            return false;
        }

        if (version >= ExcelVersion.Version2016)
        {
            return true;
        }

        if (FormulaUtil.IsReferenceFunction(function))
        {
            return false;
        }

        if (version >= ExcelVersion.Version2013)
        {
            return true;
        }

        if (FormulaUtil.IsArrayFunction(function))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Accepts a name only for workbooks newer than 97-2003, and only when the upper-cased text is
    /// exactly the name of an XLSXFunction member; it then parses the arguments as a built-in call
    /// and sets ptg. On false, ptg and the token list are left untouched.
    /// </summary>
    private bool TryParseXlsxFunction(
        ref Ptg ptg,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters)
    {
        string name = tokenizer.Output;
        name = name.ToUpper();

        if (parameters.Workbook.Version == ExcelVersion.Version97to2003)
        {
            return false;
        }

        if (!Enum.IsDefined(typeof(XLSXFunction), name))
        {
            return false;
        }

        XLSXFunction function = (XLSXFunction)Enum.Parse(typeof(XLSXFunction), name, false);
        ptg = ParseBuiltInFunction(function, depths, argumentIndex, options, parameters);
        return true;
    }

    /// <summary>
    /// Tries the identifier as a cell range, then as a single cell, in the style parameters.IsR1C1
    /// selects and relative to parameters.CellRow and CellColumn. Returns false with ptg null when
    /// neither matches; a match under a sheet reference is converted to its 3D form.
    /// </summary>
    private bool TryParseReference(
        string reference,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters,
        out Ptg ptg,
        int sheetReference)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        if (reference == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        FormulaToken code;
        string row;
        string column;
        string lastRow;
        string lastColumn;
        bool parsed = true;
        bool isDataValidation = false;
        ptg = null;

        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        bool isR1C1 = parameters.IsR1C1;
        int cellRow = parameters.CellRow;
        int cellColumn = parameters.CellColumn;

        if ((options & ParseFormulaOptions.DataValidation) != 0)
        {
            isDataValidation = true;
        }

        if (workbook.FormulaUtil.ParseCellRange(reference, isR1C1, out row, out column, out lastRow, out lastColumn))
        {
            code = AreaPtg.TokenFromAreaIndex(FormulaUtil.ResolveArgumentCount(typeof(AreaPtg), 0, depths, argumentIndex, options));
            ptg = FormulaUtil.CreatePtg(code, cellRow, cellColumn, row, column, lastRow, lastColumn, isR1C1, book);
        }
        else if (FormulaUtil.IsCell(reference, isR1C1, out row, out column))
        {
            int index;
            bool isAbsolute = false;
            if (column != null)
            {
                isAbsolute = column.Contains(AbsoluteMarker.ToString());
            }

            // A relative cell uses RelativeReferenceToken only when the depth table has an entry
            // for it, at its resolved index plus one; absolute cells, and relative ones without
            // that entry, use RelativeRefPtg.
            if (!isAbsolute && depths != null && depths.ContainsKey(typeof(RelativeReferenceToken)))
            {
                index = FormulaUtil.ResolveArgumentCount(typeof(RelativeReferenceToken), 0, depths, argumentIndex, options) + 1;
                code = RelativeReferenceToken.ConvertToken(index);
            }
            else
            {
                index = FormulaUtil.ResolveArgumentCount(typeof(RelativeRefPtg), 0, depths, argumentIndex, options);
                code = RelativeRefPtg.GetPtgType(index);
            }

            ptg = FormulaUtil.CreatePtg(code, cellRow, cellColumn, row, column, isR1C1);

            // In data validation the first reference of the formula fixes the base cell, e.g. "B3"
            // gives baseRow 2; the row and column parts marked relative are then replaced by their
            // absolute distance from that base.
            if (isDataValidation && ptg is RelativeReferenceToken)
            {
                if (tokens.Count == 0)
                {
                    baseColumn = CellKeyHelper.GetColumn(column) - 1;
                    baseRow = int.Parse(row) - 1;
                }

                RelativeRefPtg relative = ptg as RelativeRefPtg;
                if (relative.IsRowRelative)
                {
                    relative.Row = Math.Abs(relative.Row - baseRow);
                }

                if (relative.ColumnRelative)
                {
                    relative.Column = Math.Abs(relative.Column - baseColumn);
                }
            }
        }
        else
        {
            parsed = false;
        }

        if (parsed && sheetReference != -1)
        {
            ptg = (ptg as IFormulaCopyable).ConvertTo3D(sheetReference);
        }

        return parsed;
    }

    /// <summary>
    /// Builds a token for a name that no lookup found: no sheet reference or a local one goes to
    /// CreateLocalName, a reference into another book to CreateExternName.
    /// </summary>
    private Ptg CreateNameReference(
        string name,
        ParseParameters parameters,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        int sheetReference)
    {
        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        if (sheetReference < 0 || book.IsLocalReference(sheetReference))
        {
            return CreateLocalName(sheetReference, name, parameters, depths, argumentIndex, options);
        }

        return CreateExternName(sheetReference, name, parameters, depths, argumentIndex, options);
    }

    /// <summary>
    /// Finds the name in the extern book behind the sheet reference and adds it when absent, so
    /// repeated uses share one entry; a negative sheet reference throws.
    /// </summary>
    private Ptg CreateExternName(
        int sheetReference,
        string name,
        ParseParameters parameters,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        if (sheetReference < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12));
        }

        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        int bookIndex = book.GetBookIndex(sheetReference);
        XlsExternWorkbook externBook = book.ExternWorkbooks[bookIndex];
        ExternNameCollection externNames = externBook.ExternNames;
        int nameIndex = externNames.GetIndexByName(name);
        if (nameIndex < 0)
        {
            nameIndex = externNames.AddExternName(name);
        }

        return CreateNamePtg(sheetReference, nameIndex, parameters, depths, argumentIndex, options);
    }

    /// <summary>
    /// Without a sheet reference the worksheet's names are searched before the workbook's; with
    /// one, the referenced sheet's names, or the workbook's when no sheet is found, through the
    /// indexer and then GetByName. A miss throws FormulaArgumentException when ThrowOnUnknownNames
    /// is set; otherwise the name is added to the collection searched last, so an undefined "Total"
    /// with no sheet reference becomes a new workbook-level name.
    /// </summary>
    private Ptg CreateLocalName(
        int sheetReference,
        string name,
        ParseParameters parameters,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }

        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));
        }

        XlsWorkbook book = (XlsWorkbook)parameters.Workbook;
        XlsWorksheet sheet = parameters.Worksheet as XlsWorksheet;
        INameRanges names = null;
        INamedRange namedRange;

        if (sheetReference == -1)
        {
            if (sheet != null)
            {
                namedRange = sheet.Names[name];
            }
            else
            {
                namedRange = null;
            }

            names = book.Names;
            if (namedRange == null)
            {
                namedRange = names[name];
            }
        }
        else
        {
            IWorksheet referenced = book.GetSheetByReference(sheetReference, false);
            if (referenced != null)
            {
                names = (referenced as XlsWorksheet).Names;
            }
            else
            {
                names = book.Names;
            }

            namedRange = names[name];
            if (namedRange == null)
            {
                namedRange = names.GetByName(name);
            }
        }

        if (namedRange == null)
        {
            if (book.ThrowOnUnknownNames)
            {
                throw new FormulaArgumentException(name + RecordTableEnumerator.b("", 14));
            }

            namedRange = names.Add(name);
        }

        return CreateNamePtg(sheetReference, namedRange.Index, parameters, depths, argumentIndex, options);
    }

    /// <summary>
    /// A sheet reference of 0 or more gives a NameReferencePtg holding the reference and the name
    /// index; -1 gives a NameToken holding the index alone. Each code comes from the index
    /// ResolveArgumentCount returns for that token type.
    /// </summary>
    private Ptg CreateNamePtg(
        int sheetReference,
        int nameIndex,
        ParseParameters parameters,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options)
    {
        Ptg ptg = null;

        if (sheetReference >= 0)
        {
            FormulaToken code = NameReferencePtg.GetTokenCode(
                FormulaUtil.ResolveArgumentCount(typeof(NameReferencePtg), 0, depths, argumentIndex, options));
            ptg = FormulaUtil.CreatePtg(code, new object[] { sheetReference, nameIndex });
        }
        else
        {
            FormulaToken code = NameToken.GetNameToken(
                FormulaUtil.ResolveArgumentCount(typeof(NameToken), 0, depths, argumentIndex, options));
            ptg = FormulaUtil.CreatePtg(code, new object[] { nameIndex });
        }

        return ptg;
    }

    /// <summary>
    /// Looks up name on the worksheet called sheetName, or on the parameters' worksheet when
    /// sheetName is empty, then among the workbook's names; returns null rather than creating a
    /// name when none matches.
    /// </summary>
    private Ptg CreateSheetNamePtg(
        string sheetName,
        string name,
        ParseParameters parameters,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options)
    {
        IWorkbook book = parameters.Workbook;
        IWorksheet sheet = parameters.Worksheet;
        INamedRange namedRange;
        Ptg ptg = null;

        if (sheetName != null && sheetName.Length > 0)
        {
            sheet = book.Worksheets[sheetName];
        }

        if (sheet != null)
        {
            namedRange = ((XlsWorksheet)sheet).Names[name];
        }
        else
        {
            namedRange = null;
        }

        if (namedRange == null)
        {
            namedRange = book.Names[name];
        }

        if (namedRange != null)
        {
            int nameIndex = namedRange.Index;
            FormulaToken code = NameToken.GetNameToken(
                FormulaUtil.ResolveArgumentCount(typeof(NameToken), 0, depths, argumentIndex, options));
            ptg = FormulaUtil.CreatePtg(code, new object[] { nameIndex });
        }

        return ptg;
    }

    /// <summary>
    /// True only for a non-empty sheet name that is not among the workbook's worksheets.
    /// </summary>
    private bool IsNewSheetName(IWorkbook book, string sheetName)
    {
        if (sheetName == null)
        {
            return false;
        }

        if (sheetName.Length == 0)
        {
            return false;
        }

        if (book.Worksheets[sheetName] == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Parses the arguments and builds the function token. A function listed in
    /// FunctionIdToParamCount must get exactly that many arguments: an entry of 1 with three
    /// offsets, meaning two arguments, is reported through ThrowParseError. Any other function
    /// becomes a variable-argument token holding the parsed count.
    /// </summary>
    private Ptg ParseBuiltInFunction(
        ExcelFunction function,
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters)
    {
        FunctionToken functionToken = null;
        List<int> offsets = ParseArguments(options, depths, parameters, function);
        int paramCount;

        if (FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out paramCount))
        {
            if (paramCount != offsets.Count - 1)
            {
                tokenizer.ThrowParseError(RecordTableEnumerator.b("", 18) + function, null);
            }

            int index = FormulaUtil.ResolveArgumentCount(typeof(FunctionToken), 0, depths, argumentIndex, options);
            FormulaToken code = FunctionToken.FromIndex(index);
            functionToken = (FunctionToken)FormulaUtil.CreatePtg(code, function);
        }
        else
        {
            int index = FormulaUtil.ResolveArgumentCount(typeof(FunctionVarToken), 0, depths, argumentIndex, options);
            FormulaToken code = FunctionVarToken.FromIndex(index);
            functionToken = (FunctionToken)FormulaUtil.CreatePtg(code, function);
            functionToken.SetParamCount((byte)(offsets.Count - 1));
        }

        return functionToken;
    }

    /// <summary>
    /// Builds IF with jump attributes around its branches, after ParseArguments has appended the
    /// condition, the true value and the optional false value in order. The attribute placed after
    /// the condition holds the true branch size plus 4; the one after the true branch holds the
    /// false branch size plus 4, plus any spaces, plus 3. E.g. a 9-byte true branch gives 13, and a
    /// 9-byte false branch with no spaces gives 9 + 4 + 3 = 16.
    /// </summary>
    private Ptg ParseIfFunction(
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters,
        AttrToken spaces)
    {
        List<int> offsets = ParseArguments(options, depths, parameters, ExcelFunction.IF);
        int argumentCount = offsets.Count - 1;

        // Only 2 or 3 arguments are accepted; four offsets mean three arguments.
        if (argumentCount > 3 || argumentCount < 2)
        {
            tokenizer.ThrowParseError(RecordTableEnumerator.b("", 15), null);
        }

        // offsets[1] is where the condition ends and offsets[2] where the true branch ends; every
        // argument adds at least one token, so GetTokensSize always gets a non-empty range.
        int conditionEnd = offsets[1];
        int trueEnd = offsets[2];
        int ifSize = GetTokensSize(conditionEnd, offsets[2], parameters) + 4;
        int gotoSize;
        if (argumentCount == 3)
        {
            gotoSize = GetTokensSize(trueEnd, offsets[3], parameters) + 4;
        }
        else
        {
            gotoSize = 0;
        }

        AttrToken pending = null;
        // A pending attribute is placed after the false branch, so its size is counted into the
        // jump past that branch.
        if (dnh.Count > 0)
        {
            pending = dnh.Pop();
            pending.LowByte = 4;
            gotoSize += pending.GetSize(parameters.Version);
        }

        if (spaces != null)
        {
            gotoSize += spaces.GetSize(parameters.Version);
        }

        Ptg attr = FormulaUtil.CreatePtg(FormulaToken.tAttr, new object[] { 2, ifSize });
        tokens.Insert(conditionEnd, attr);
        // Inserting at conditionEnd shifts the true branch one place right, so its end moves to
        // trueEnd plus one and the second attribute lands directly after it; all sizes were
        // measured before either insertion.
        trueEnd++;

        // The jump attribute's first value is 8 outside array formulas and 0 when InArray is set.
        int gotoType = (options & ParseFormulaOptions.InArray) == 0 ? 8 : 0;
        attr = FormulaUtil.CreatePtg(FormulaToken.tAttr, new object[] { gotoType, gotoSize + 3 });
        tokens.Insert(trueEnd, attr);

        if (spaces != null)
        {
            tokens.Add(spaces);
        }

        if (pending != null)
        {
            tokens.Add(pending);
        }

        // With a false branch, a last attribute holding 3 follows it, directly before the function
        // token that the caller appends.
        if (argumentCount == 3)
        {
            attr = FormulaUtil.CreatePtg(FormulaToken.tAttr, new object[] { gotoType, 3 });
            tokens.Add(attr);
        }

        // The IF token's code comes from the FunctionVarToken index for this argument, and it
        // counts offsets.Count - 1 arguments, the same as argumentCount.
        int index = FormulaUtil.ResolveArgumentCount(typeof(FunctionVarToken), 1, depths, argumentIndex, options);
        FormulaToken code = FunctionVarToken.FromIndex(index);
        FunctionToken function = (FunctionToken)FormulaUtil.CreatePtg(code, ExcelFunction.IF);
        function.SetParamCount((byte)(offsets.Count - 1));
        return function;
    }

    /// <summary>
    /// Emits a name token for the function, then its arguments, then a CustomFunction
    /// variable-argument token. An unresolved name is added as a workbook name marked IsFunction
    /// when addName is true, and otherwise reported through ThrowParseError. A book index other
    /// than -1 gives tNameX with book and name index, else tName with the name index alone.
    /// </summary>
    private Ptg ParseCustomFunction(
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        ParseParameters parameters,
        bool addName)
    {
        int bookIndex;
        int nameIndex;
        Ptg namePtg;

        if (!FormulaUtil.TryResolveName(tokenizer.Output, parameters.Workbook, out bookIndex, out nameIndex))
        {
            if (addName)
            {
                INamedRange name = workbook.Names.Add(tokenizer.Output);
                (name as XlsName).IsFunction = true;
                nameIndex = name.Index;
                bookIndex = -1;
            }
            else
            {
                tokenizer.ThrowParseError(tokenizer.Output + RecordTableEnumerator.b("", 3), null);
            }
        }

        if (bookIndex != -1)
        {
            namePtg = FormulaUtil.CreatePtg(FormulaToken.tNameX, new object[] { bookIndex, nameIndex });
        }
        else
        {
            namePtg = FormulaUtil.CreatePtg(FormulaToken.tName, new object[] { nameIndex });
        }

        tokens.Add(namePtg);

        List<int> offsets = ParseArguments(options, depths, parameters, ExcelFunction.CustomFunction);
        int index = FormulaUtil.ResolveArgumentCount(typeof(FunctionVarToken), 1, depths, argumentIndex, options);
        FormulaToken code = FunctionVarToken.FromIndex(index);
        FunctionVarToken function = (FunctionVarToken)FormulaUtil.CreatePtg(code, ExcelFunction.CustomFunction);
        // offsets.Count is one more than the number of arguments parsed.
        function.SetParamCount((byte)offsets.Count);
        return function;
    }

    /// <summary>
    /// Sums GetSize for the parameters' version over tokens from start up to but not including end;
    /// a negative or empty range throws.
    /// </summary>
    private int GetTokensSize(int start, int end, ParseParameters parameters)
    {
        if (start < 0 || start >= end)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 16));
        }

        int size = 0;
        for (int i = start; i < end; i++)
        {
            size += tokens[i].GetSize(parameters.Version);
        }

        return size;
    }

    /// <summary>
    /// Reads "(", the comma-separated arguments and ")", with the function name current on entry
    /// and the token after ")" current on return. Returns token-list positions: the first marks
    /// where the arguments start and one follows each argument, so the argument count is one less
    /// than the list size: "F(A1,B1)" gives three positions and "F()" one. A comma right before ")"
    /// adds tMissingArgument, so "F(A1,)" has two arguments.
    /// </summary>
    private List<int> ParseArguments(
        ParseFormulaOptions options,
        Dictionary<Type, DepthAttribute> depths,
        ParseParameters parameters,
        ExcelFunction function)
    {
        Dictionary<Type, DepthAttribute> argumentDepths = null;
        // The function's argument depth table is read under a lock on FormulaUtil.bayi; in data
        // validation the caller's table replaces it.
        lock (FormulaUtil.bayi)
        {
            argumentDepths = FormulaUtil.bayi[function];
        }

        ParseFormulaOptions argumentOptions = options;
        if ((options & ParseFormulaOptions.DataValidation) != 0)
        {
            argumentDepths = depths;
        }

        if ((options & ParseFormulaOptions.RootLevel) != 0)
        {
            argumentOptions &= ~ParseFormulaOptions.RootLevel;
        }

        // Each argument starts as ParseOperand, so a comma ends its expression and
        // UpdateOperandOptions marks it complex once an operator follows; RootLevel is dropped for
        // the arguments.
        argumentOptions |= ParseFormulaOptions.ParseOperand;

        // Functions listed in FormulaUtil.bayo get an attribute token with values 1 and 0 ahead of
        // their arguments, before the parenthesis is checked.
        if (FormulaUtil.IndexOf(FormulaUtil.bayo, function) != -1)
        {
            tokens.Add(FormulaUtil.CreatePtg(FormulaToken.tAttr, (ushort)1, (ushort)0));
        }

        tokenizer.ReadToken();
        // The token after the name must be an opening parenthesis, otherwise
        // ArgumentOutOfRangeException is thrown.
        if (tokenizer.Token != FormulaToken.tParentheses)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));
        }

        tokenizer.ReadToken();
        int index = 0;
        List<int> offsets = new List<int>();
        offsets.Add(tokens.Count);

        while (tokenizer.Token != FormulaToken.CloseParenthesis)
        {
            // index counts arguments from 0 and is passed as the argument position for the
            // ResolveArgumentCount calls made while that argument is parsed.
            ParseExpression(Priority.None, argumentDepths, index, argumentOptions, parameters);

            // Spaces pushed at the end of an argument are emitted there, marked IsSpaceAfter,
            // before the argument's end offset is recorded.
            if (dnh.Count > 0)
            {
                AttrToken attr = dnh.Pop();
                attr.IsSpaceAfter = true;
                tokens.Add(attr);
            }

            offsets.Add(tokens.Count);

            if (tokenizer.Token == FormulaToken.Comma)
            {
                tokenizer.ReadToken();
            }

            if (tokenizer.Token == FormulaToken.CloseParenthesis &&
                tokenizer.PreviousToken == FormulaToken.Comma)
            {
                Ptg missing = FormulaUtil.CreatePtg(FormulaToken.tMissingArgument);
                tokens.Add(missing);
                offsets.Add(tokens.Count);
            }

            index++;
        }

        tokenizer.ReadToken();
        return offsets;
    }

    /// <summary>
    /// The array constant's text and the parameters' FormulaUtility go to CreatePtg; the caller
    /// reads past the token.
    /// </summary>
    private Ptg ParseArray(FormulaToken code, ParseParameters parameters)
    {
        string text = tokenizer.Output;
        return FormulaUtil.CreatePtg(code, new object[] { text, parameters.FormulaUtility });
    }

    /// <summary>
    /// Builds an error token from the current token text. The '!' search skips the last character,
    /// so the trailing '!' of "#REF!" is ignored and only a sheet prefix splits: "Sheet1!#REF!"
    /// gives sheet "Sheet1", quotes trimmed, and a 3D reference error whose identifier is the new
    /// sheet reference. Without a prefix, text ending in '#' gives a reference error, 2D when a
    /// worksheet is given and 3D otherwise; other text goes through the constructor registered for
    /// that error name.
    /// </summary>
    private Ptg ParseError(
        Dictionary<Type, DepthAttribute> depths,
        int argumentIndex,
        ParseFormulaOptions options,
        IWorksheet sheet)
    {
        Ptg ptg = null;
        string text = tokenizer.Output;
        int codeIndex;
        FormulaToken code;

        // "#NULL!" is swapped for a string from RecordTableEnumerator.b before the '!' search; the
        // constructor lookup below still uses the tokenizer's own text.
        if (text == "#NULL!")
        {
            text = RecordTableEnumerator.b("", 18);
        }

        int separator = text.LastIndexOf('!', text.Length - 2);
        if (separator == -1)
        {
            if (text.EndsWith("#"))
            {
                codeIndex = FormulaUtil.ResolveArgumentCount(typeof(RefErrorPtg), 1, depths, argumentIndex, options);
                if (sheet != null)
                {
                    code = RefErrorPtg.GetErrorToken(codeIndex);
                }
                else
                {
                    code = ReferenceError3dToken.ConvertToken(codeIndex);
                }

                ptg = FormulaUtil.CreatePtg(code);
            }
            else
            {
                string errorName = tokenizer.Output;
                ConstructorInfo constructor = FormulaUtil.ErrorNameToConstructor[errorName];
                ptg = (Ptg)constructor.Invoke(new object[] { errorName });
            }

            // Only a token that is an ExternalReferencePtg gets identifier 65535; other tokens are
            // returned as built.
            ExternalReferencePtg externalReference = ptg as ExternalReferencePtg;
            if (externalReference != null)
            {
                externalReference.Identifier = 65535;
            }
        }
        else
        {
            text = text.Substring(0, separator);
            text = text.Trim('\'');
            int sheetIndex = workbook.AddSheetReference(text);
            codeIndex = FormulaUtil.ResolveArgumentCount(typeof(ReferenceError3dToken), 1, depths, argumentIndex, options);
            code = ReferenceError3dToken.ConvertToken(codeIndex);
            ptg = FormulaUtil.CreatePtg(code);
            ((Reference3dToken)ptg).Identifier = (ushort)sheetIndex;
        }

        return ptg;
    }
}
