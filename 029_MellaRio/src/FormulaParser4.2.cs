/*
 * Turns formula text into a tree of FormulaNode2 objects. ParseFormula reads the characters once,
 * collecting operand text in a StringBuilder and passing it, with each operator it meets, to a
 * TokenList. Helper readers copy bracketed references, quoted strings, quoted names and error
 * literals into that buffer whole, so the characters inside them are not treated as operators.
 * Array constants and parenthesised calls become nodes of their own, and ParseFunctionCall
 * recurses for nested calls. Once a token sequence is complete, BuildNode or BuildBinaryTree
 * arranges it into a tree by splitting at the lowest-priority operator.
 */
using System.Collections;
using System.Text;

internal class FormulaParser4
{
    /// <summary>
    /// The workbook is used only by IsNameToken, to look up the text before a colon through rda().
    /// </summary>
    private Workbook2 workbook;
    /// <summary>
    /// Shared message for every InvalidFormula exception raised here, except the array-shape check
    /// in ParseArrayConstant, which passes its own value.
    /// </summary>
    private static string errorMessage;

    static FormulaParser4()
    {
        // Set once per type in the static constructor, so every parser instance uses the same
        // message.
        errorMessage = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
    }

    internal FormulaParser4(Workbook2 workbook)
    {
        this.workbook = workbook;
    }

    /// <summary>
    /// Reads from the given start index to the end of the text; each reader helper returns the
    /// index of the last character it used, so the loop's own increment moves to the next unread
    /// character. Returns null for text with no tokens, the token itself when there is only one,
    /// and otherwise a tree from BuildBinaryTree.
    /// </summary>
    internal FormulaNode2 ParseFormula(string formula, int index)
    {
        TokenList tokens = new TokenList();
        char[] chars = formula.ToCharArray();
        StringBuilder buffer = new StringBuilder();
        for (; index < chars.Length; index++)
        {
            char ch = chars[index];
            switch (ch)
            {
                // Line breaks are skipped entirely, so a formula split across lines lexes as if it
                // were on one line.
                case '\n':
                case '\r':
                    break;
                case '[':
                    // The whole bracketed reference, including any nested brackets, is copied into
                    // the buffer as operand text.
                    index = ReadBracketedReference(buffer, chars, index);
                    break;
                case '^':
                    // Each operator character passes the pending buffer to aoel with a numeric
                    // argument: '^' uses 5, '*' and '/' use 4, '&' uses 2, all six comparisons use
                    // 1, ',' uses 9, the space operator 15 and ':' 17.
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 5, ConstantTags.ConstantTag7);
                    break;
                case '{':
                    // An array constant may not follow operand text directly; for example "A{1}"
                    // throws here.
                    if (buffer.Length != 0)
                    {
                        throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                    }
                    FormulaNode2 arrayNode = new FormulaNode2();
                    index = ParseArrayConstant(arrayNode, chars, index);
                    tokens.aoel(arrayNode);
                    break;
                case ' ':
                {
                    // Finds the end of a run of spaces so that the whole run is treated as one
                    // separator.
                    int next = index + 1;
                    while (next < chars.Length && chars[next] == ' ')
                    {
                        next++;
                    }
                    // A space counts as an operator in its own right only when neither the
                    // character before the run nor the one after it is an operator or a space; in
                    // "A1 B1" it is, and in "A1 + B1" the spaces are skipped. The short-circuit on
                    // index 0 keeps index - 1 from being read.
                    bool isOperatorNear = index == 0 || " %&()*+,-/:<=>^".IndexOf(chars[index - 1]) >= 0;
                    if (!isOperatorNear)
                    {
                        isOperatorNear = next == chars.Length || " %&()*+,-/:<=>^".IndexOf(chars[next]) >= 0;
                    }
                    if (!isOperatorNear)
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 15, (byte[])null);
                    }
                    // Leaves index on the last space so that the loop increment lands on the first
                    // character after the run.
                    index = next - 1;
                    break;
                }
                case '"':
                    index = ReadStringLiteral(chars, buffer, index);
                    break;
                case '#':
                    // A '#' inside operand text is kept as a plain character; only a '#' that
                    // starts a token is read as an error literal.
                    if (buffer.Length != 0)
                    {
                        buffer.Append(chars[index]);
                    }
                    else
                    {
                        index = ReadErrorLiteral(buffer, chars, index);
                    }
                    break;
                case '%':
                    // This aoel overload reports failure through its return value, for example
                    // when there is no operand for the percent sign; that case is raised as an
                    // invalid formula.
                    if (!tokens.aoel(buffer))
                    {
                        throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                    }
                    break;
                case '&':
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 2, ConstantTags.ConstantTag8);
                    break;
                case '\'':
                    index = ReadEscapedName(chars, buffer, index);
                    break;
                case '(':
                    FormulaNode2 callNode = new FormulaNode2();
                    index = ParseFunctionCall(callNode, buffer, chars, index);
                    tokens.aoel(callNode);
                    break;
                case '*':
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 4, ConstantTags.ConstantTag5);
                    break;
                case '+':
                    // In "1E+5" the plus is treated as part of the number and is not copied, so
                    // the buffer holds "1E5"; in "1E-5" the minus is kept.
                    if (!IsExponentSign(chars, index))
                    {
                        // Plus and minus use the boolean overload of aoel (true for '+', false for
                        // '-') rather than a numeric argument.
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), true);
                    }
                    break;
                case ',':
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 9, (byte[])null);
                    break;
                case '-':
                    if (!IsExponentSign(chars, index))
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), false);
                    }
                    else
                    {
                        buffer.Append(chars[index]);
                    }
                    break;
                case '/':
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 4, ConstantTags.ConstantTag6);
                    break;
                case ':':
                    // In "A1:B2" IsNameToken sees only the end of the text and returns false, so
                    // the colon stays inside the operand and "A1:B2" remains one token; when it
                    // returns true, or the buffer is empty, the colon is emitted separately.
                    if (buffer.Length != 0 && !IsNameToken(chars, index, buffer))
                    {
                        buffer.Append(chars[index]);
                    }
                    else
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 17, (byte[])null);
                    }
                    break;
                case '<':
                    // A '<' as the very last character ends the case without emitting anything,
                    // since no second character is left to check.
                    if (index + 1 == chars.Length)
                    {
                        break;
                    }
                    char following = chars[index + 1];
                    if (following == '=')
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1, ConstantTags.ConstantTag10);
                        // Two-character operators ("<=", "<>", ">=") step past their second
                        // character here.
                        index++;
                    }
                    else if (following == '>')
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1, ConstantTags.ConstantTag14);
                        index++;
                    }
                    else
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1, ConstantTags.ConstantTag9);
                    }
                    break;
                case '=':
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1, ConstantTags.ConstantTag11);
                    break;
                case '>':
                    if (index + 1 != chars.Length && chars[index + 1] == '=')
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1, ConstantTags.ConstantTag12);
                        index++;
                    }
                    else
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1, ConstantTags.ConstantTag13);
                    }
                    break;
                default:
                    buffer.Append(chars[index]);
                    break;
            }
        }
        // Operand text still pending when the input ends becomes the final token.
        if (buffer.Length != 0)
        {
            tokens.aoem(buffer);
        }
        // The same result as BuildNode would give for this token list.
        switch (tokens.Count)
        {
            case 0:
                return null;
            case 1:
                return tokens[0];
        }
        FormulaNode2[] nodes = new FormulaNode2[tokens.Count];
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i] = tokens[i];
        }
        return BuildBinaryTree(nodes, 0, nodes.Length - 1, 1);
    }

    /// <summary>
    /// Returns true when the sign directly follows an 'E' or 'e' that itself follows a digit, as in
    /// "2e-3": at the '-' (index 2), chars[1] is 'e' and chars[0] is '2'.
    /// </summary>
    private static bool IsExponentSign(char[] chars, int index)
    {
        // Requires index to be at least 2 so that chars[index - 2] exists; a sign at position 0 or
        // 1 is never an exponent sign.
        if (index - 1 <= 0)
        {
            return false;
        }
        char previous = chars[index - 1];
        if (previous != 'E' && previous != 'e')
        {
            return false;
        }
        return char.IsDigit(chars[index - 2]);
    }

    /// <summary>
    /// Copies from the opening '[' through its matching ']', counting depth so that "[a[b]c]" goes
    /// 1, 2, 1, 0 and stops at the last bracket.
    /// </summary>
    private int ReadBracketedReference(StringBuilder buffer, char[] chars, int index)
    {
        int depth = 1;
        buffer.Append(chars[index]);
        index++;
        while (index < chars.Length)
        {
            char ch = chars[index];
            // Quoted strings and quoted names are copied whole, so a bracket inside quotes does
            // not change the depth.
            if (ch == '"')
            {
                index = ReadStringLiteral(chars, buffer, index);
            }
            else if (ch == '\'')
            {
                index = ReadEscapedName(chars, buffer, index);
            }
            else
            {
                buffer.Append(ch);
                if (ch == '[')
                {
                    depth++;
                }
                else if (ch == ']')
                {
                    depth--;
                    if (depth == 0)
                    {
                        // Returns the index of the matching ']' so that the caller continues after
                        // it.
                        return index;
                    }
                }
            }
            index++;
        }
        // With no matching bracket the result is chars.Length, which ends the caller's loop.
        return index;
    }

    /// <summary>
    /// Matches exactly the upper-case spellings #REF!, #VALUE!, #DIV/0!, #N/A, #NAME?, #NULL! and
    /// #NUM!, and returns the index of the literal's last character; for "#N/A" at index 0 that is
    /// 3.
    /// </summary>
    private int ReadErrorLiteral(StringBuilder buffer, char[] chars, int index)
    {
        char second = chars[index + 1];
        if (second == 'R')
        {
            if (chars[index + 2] == 'E' && chars[index + 3] == 'F' && chars[index + 4] == '!')
            {
                // Every recognised literal appends the same value to the buffer rather than its
                // own spelling.
                buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                return index + 4;
            }
        }
        else if (second == 'V')
        {
            if (chars[index + 2] == 'A' && chars[index + 3] == 'L' && chars[index + 4] == 'U' && chars[index + 5] == 'E' && chars[index + 6] == '!')
            {
                buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                return index + 6;
            }
        }
        else if (second == 'D')
        {
            if (chars[index + 2] == 'I' && chars[index + 3] == 'V' && chars[index + 4] == '/' && chars[index + 5] == '0' && chars[index + 6] == '!')
            {
                buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                return index + 6;
            }
        }
        else if (second == 'N')
        {
            char third = chars[index + 2];
            if (third == '/')
            {
                if (chars[index + 3] == 'A')
                {
                    buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                    return index + 3;
                }
            }
            else if (third == 'A')
            {
                if (chars[index + 3] == 'M' && chars[index + 4] == 'E' && chars[index + 5] == '?')
                {
                    buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                    return index + 5;
                }
            }
            else if (third == 'U')
            {
                if (chars[index + 3] == 'L' && chars[index + 4] == 'L' && chars[index + 5] == '!')
                {
                    buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                    return index + 5;
                }
                if (chars[index + 3] == 'M' && chars[index + 4] == '!')
                {
                    buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                    return index + 4;
                }
            }
        }
        // Any other text after '#', including lower-case spellings, is rejected.
        throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
    }

    /// <summary>
    /// ReadArrayRows splits the braces into rows of raw cell strings. Every row must have as many
    /// cells as the first: "{1,2;3,4}" passes with two columns, while "{1,2;3}" throws.
    /// </summary>
    private int ParseArrayConstant(FormulaNode2 node, char[] chars, int index)
    {
        ArrayList rows = new ArrayList();
        index = ReadArrayRows(rows, chars, index);
        int columnCount = -1;
        for (int row = 0; row < rows.Count; row++)
        {
            ArrayList cells = (ArrayList)rows[row];
            // The first row fixes the expected column count, so the initial -1 is replaced before
            // any comparison is made.
            if (columnCount == -1)
            {
                columnCount = cells.Count;
            }
            else if (cells.Count != columnCount)
            {
                throw new RecordException(ErrorCode.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }
        }
        // The array node takes the Array kind and holds a jagged grid of Operand nodes, one per
        // cell, passed in through pdg.
        node.pdh(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        node.pdg(NodeKind.Array);
        FormulaNode2[][] items = new FormulaNode2[rows.Count][];
        for (int row = 0; row < items.Length; row++)
        {
            ArrayList cells = (ArrayList)rows[row];
            items[row] = new FormulaNode2[cells.Count];
            for (int column = 0; column < cells.Count; column++)
            {
                string value = (string)cells[column];
                FormulaNode2 item = new FormulaNode2();
                // Each cell node is handed the array node through pdg before its text and kind are
                // set.
                item.pdg(node);
                item.pdh(value);
                item.pdg(NodeKind.Operand);
                items[row][column] = item;
            }
        }
        node.pdg(items);
        // Returns the index of the closing '}' reported by ReadArrayRows.
        return index;
    }

    /// <summary>
    /// Starts just after the '{'. A ',' ends a cell, a ';' ends both the cell and the row, and '}'
    /// ends the last cell and returns its own index. Spaces stay in the cell text, and quoted parts
    /// are copied with their quotes.
    /// </summary>
    private int ReadArrayRows(ArrayList rows, char[] chars, int index)
    {
        ArrayList row = new ArrayList();
        rows.Add(row);
        StringBuilder buffer = new StringBuilder();
        // The first row is added to the list before any character is read, so the outer list is
        // never empty.
        for (index++; index < chars.Length; index++)
        {
            char ch = chars[index];
            switch (ch)
            {
                case '\n':
                case '\r':
                    break;
                case '"':
                    index = ReadStringLiteral(chars, buffer, index);
                    break;
                case '\'':
                    index = ReadEscapedName(chars, buffer, index);
                    break;
                case ',':
                    row.Add(buffer.ToString());
                    buffer.Remove(0, buffer.Length);
                    break;
                case ';':
                    row.Add(buffer.ToString());
                    buffer.Remove(0, buffer.Length);
                    row = new ArrayList();
                    rows.Add(row);
                    break;
                case '}':
                    row.Add(buffer.ToString());
                    buffer.Remove(0, buffer.Length);
                    return index;
                default:
                    buffer.Append(chars[index]);
                    break;
            }
        }
        return index;
    }

    /// <summary>
    /// Parses from an opening '(' to its matching ')'. With a name pending in the caller's buffer,
    /// the node becomes a Function node; without one it becomes a Group. Each argument is collected
    /// as a token list and added to the node through BuildNode. Returns the index of the ')' so
    /// that the caller continues after it.
    /// </summary>
    private int ParseFunctionCall(FormulaNode2 node, StringBuilder name, char[] chars, int index)
    {
        if (name.Length != 0)
        {
            node.pdg(NodeKind.Function);
            // The upper-cased name goes through pdh and the spelling as written is kept in pcz.
            node.pdh(name.ToString().ToUpper());
            node.pcz = name.ToString();
            // Clears the caller's buffer so that the function name is not also treated as an
            // operand after the call.
            name.Remove(0, name.Length);
        }
        else
        {
            node.pdh(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            node.pdg(NodeKind.Group);
        }
        TokenList tokens = new TokenList();
        StringBuilder buffer = new StringBuilder();
        // argumentStart holds the index of the '(' or of the last ','; skipped counts the
        // whitespace consumed since then. Together they detect an argument with nothing in it: in
        // "F(1,,2)" the second comma is at 4 and argumentStart is 3, so 3 + 0 + 1 == 4.
        int skipped = 0;
        int argumentStart = index;
        for (index++; index < chars.Length; index++)
        {
            char ch = chars[index];
            switch (ch)
            {
                case '\n':
                case '\r':
                    break;
                case '[':
                    index = ReadBracketedReference(buffer, chars, index);
                    break;
                case '^':
                    // Operators inside a call pass a different first argument to aoel than the
                    // top-level loop does, but use the same numeric arguments for each operator.
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 5, ConstantTags.ConstantTag7);
                    break;
                case '{':
                    if (buffer.Length != 0)
                    {
                        throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                    }
                    FormulaNode2 arrayNode = new FormulaNode2();
                    index = ParseArrayConstant(arrayNode, chars, index);
                    tokens.aoel(arrayNode);
                    break;
                case ' ':
                {
                    int spacePosition = index;
                    // Unlike the top level, line breaks just before a space are counted with it:
                    // index moves back over them, so both the operator check and skipped see the
                    // whole stretch of whitespace.
                    int scan = index - 1;
                    while (scan >= 0 && (chars[scan] == '\r' || chars[scan] == '\n'))
                    {
                        index--;
                        scan--;
                    }
                    scan = spacePosition + 1;
                    while (scan < chars.Length && (chars[scan] == ' ' || chars[scan] == '\r' || chars[scan] == '\n'))
                    {
                        scan++;
                    }
                    // Adds the length of the whitespace stretch, from the first line break before
                    // it to the character after it, so that empty-argument detection still works
                    // in "F(1, ,2)".
                    skipped += scan - index;
                    bool isOperatorNear = index == 0 || " %&()*+,-/:<=>^".IndexOf(chars[index - 1]) >= 0;
                    if (!isOperatorNear)
                    {
                        isOperatorNear = scan == chars.Length || " %&()*+,-/:<=>^".IndexOf(chars[scan]) >= 0;
                    }
                    if (!isOperatorNear)
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 15, (byte[])null);
                    }
                    index = scan - 1;
                    break;
                }
                case '"':
                    index = ReadStringLiteral(chars, buffer, index);
                    break;
                case '#':
                    if (buffer.Length != 0)
                    {
                        buffer.Append(chars[index]);
                    }
                    else
                    {
                        index = ReadErrorLiteral(buffer, chars, index);
                    }
                    break;
                case '%':
                    if (!tokens.aoel(buffer))
                    {
                        throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                    }
                    break;
                case '&':
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 2, ConstantTags.ConstantTag8);
                    break;
                case '\'':
                    index = ReadEscapedName(chars, buffer, index);
                    break;
                case '(':
                    FormulaNode2 callNode = new FormulaNode2();
                    index = ParseFunctionCall(callNode, buffer, chars, index);
                    tokens.aoel(callNode);
                    break;
                case ')':
                    if (buffer.Length != 0)
                    {
                        tokens.aoem(buffer);
                    }
                    else if (argumentStart + skipped + 1 == index && chars[argumentStart] == ',')
                    {
                        FormulaNode2 emptyArgument = new FormulaNode2();
                        emptyArgument.pdg(NodeKind.Operand);
                        node.pdh(emptyArgument);
                        // A parenthesised group holding exactly one entry becomes an Operand, so
                        // "(A1)" acts as a plain value; the same conversion is done on every exit
                        // path.
                        if (node.pdk() == NodeKind.Group && node.pdj().Count == 1)
                        {
                            node.pdg(NodeKind.Operand);
                        }
                        return index;
                    }
                    // Pending tokens form the last argument; an empty call such as "F()" adds
                    // nothing.
                    if (tokens.Count != 0)
                    {
                        node.pdh(BuildNode(tokens));
                    }
                    if (node.pdk() == NodeKind.Group && node.pdj().Count == 1)
                    {
                        node.pdg(NodeKind.Operand);
                    }
                    return index;
                case '*':
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 4, ConstantTags.ConstantTag5);
                    break;
                case '+':
                    if (!IsExponentSign(chars, index))
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), true);
                    }
                    break;
                case ',':
                    // Two separators with nothing between them add an empty Operand argument and
                    // start a new argument without building anything.
                    if (buffer.Length == 0 && argumentStart + skipped + 1 == index)
                    {
                        FormulaNode2 emptyArgument = new FormulaNode2();
                        emptyArgument.pdg(NodeKind.Operand);
                        node.pdh(emptyArgument);
                        argumentStart = index;
                        skipped = 0;
                        break;
                    }
                    if (buffer.Length != 0)
                    {
                        tokens.aoem(buffer);
                    }
                    // Resets the argument tracking before the finished argument's tokens are built
                    // and cleared, so that the next argument starts from this comma.
                    argumentStart = index;
                    skipped = 0;
                    if (tokens.Count != 0)
                    {
                        node.pdh(BuildNode(tokens));
                        tokens.Clear();
                    }
                    break;
                case '-':
                    if (!IsExponentSign(chars, index))
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), false);
                    }
                    else
                    {
                        buffer.Append(chars[index]);
                    }
                    break;
                case '/':
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 4, ConstantTags.ConstantTag6);
                    break;
                case ':':
                    if (buffer.Length != 0 && !IsNameToken(chars, index, buffer))
                    {
                        buffer.Append(chars[index]);
                    }
                    else
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 17, (byte[])null);
                    }
                    break;
                case '<':
                    if (index + 1 == chars.Length)
                    {
                        break;
                    }
                    char following = chars[index + 1];
                    if (following == '=')
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 1, ConstantTags.ConstantTag10);
                        index++;
                    }
                    else if (following == '>')
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 1, ConstantTags.ConstantTag14);
                        index++;
                    }
                    else
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 1, ConstantTags.ConstantTag9);
                    }
                    break;
                case '=':
                    tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 1, ConstantTags.ConstantTag11);
                    break;
                case '>':
                    if (index + 1 != chars.Length && chars[index + 1] == '=')
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 1, ConstantTags.ConstantTag12);
                        index++;
                    }
                    else
                    {
                        tokens.aoel(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 1, ConstantTags.ConstantTag13);
                    }
                    break;
                default:
                    buffer.Append(chars[index]);
                    break;
            }
        }
        // Reached only when the text ends with no closing ')'; the result is then chars.Length,
        // which also ends the caller's loop.
        if (node.pdk() == NodeKind.Group && node.pdj().Count == 1)
        {
            node.pdg(NodeKind.Operand);
        }
        return index;
    }

    /// <summary>
    /// Scans forward from just after a colon to decide whether the colon should be a separate
    /// token. An operator, space or brace comes first: false. A quote, '(' or another ':' comes
    /// first: true. Nothing comes first: false. A '!' or a single quote comes first: the text
    /// before the colon decides.
    /// </summary>
    internal bool IsNameToken(char[] chars, int index, StringBuilder buffer)
    {
        for (index++; index < chars.Length; index++)
        {
            switch (chars[index])
            {
                case ' ':
                case '%':
                case '&':
                case ')':
                case '*':
                case '+':
                case ',':
                case '-':
                case '/':
                case '<':
                case '=':
                case '>':
                case '^':
                case '{':
                case '}':
                    return false;
                case '!':
                case '\'':
                    // Returns true only when rda(), indexed by the upper-cased buffer text, yields
                    // null; with "Sheet1:Sheet2!A1" the lookup is made for "SHEET1".
                    return workbook.rda()[buffer.ToString().ToUpper()] == null;
                case '"':
                case '(':
                case ':':
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies a single-quoted name from its opening quote to its closing quote. A doubled quote
    /// counts as one escaped quote and both characters are copied, so "'It''s'" is read whole.
    /// Returns the index of the closing quote, or chars.Length if there is none.
    /// </summary>
    internal int ReadEscapedName(char[] chars, StringBuilder buffer, int index)
    {
        // A quote followed by '#' is read as a name only when "REF" follows. Otherwise the index
        // comes back unchanged and nothing is copied, so the caller goes on with the '#'.
        if (chars[index + 1] == '#')
        {
            if (chars[index + 2] != 'R' || chars[index + 3] != 'E' || chars[index + 4] != 'F')
            {
                return index;
            }
        }
        buffer.Append(chars[index]);
        index++;
        while (index < chars.Length)
        {
            buffer.Append(chars[index]);
            if (chars[index] == '\'')
            {
                // A quote that ends the text, or is not followed by a second quote, closes the
                // name.
                if (index + 1 == chars.Length || chars[index + 1] != '\'')
                {
                    return index;
                }
                index++;
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// Copies a double-quoted string, with a doubled "" read as an escaped quote, and returns the
    /// index of the closing quote.
    /// </summary>
    internal int ReadStringLiteral(char[] chars, StringBuilder buffer, int index)
    {
        buffer.Append(chars[index]);
        index++;
        while (index < chars.Length)
        {
            buffer.Append(chars[index]);
            if (chars[index] == '"')
            {
                if (index + 1 == chars.Length || chars[index + 1] != '"')
                {
                    break;
                }
                index++;
            }
            index++;
        }
        // Only a string with no closing quote reaches the end of the text. A closing quote in the
        // last position still succeeds, because the loop breaks before index moves past it.
        if (index == chars.Length)
        {
            throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
        }
        return index;
    }

    /// <summary>
    /// Returns null for no tokens and the token itself for one; with more, they are copied into an
    /// array and passed to BuildBinaryTree with a starting priority of 1.
    /// </summary>
    internal FormulaNode2 BuildNode(TokenList tokens)
    {
        switch (tokens.Count)
        {
            case 0:
                return null;
            case 1:
                return tokens[0];
        }
        FormulaNode2[] nodes = new FormulaNode2[tokens.Count];
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i] = tokens[i];
        }
        return BuildBinaryTree(nodes, 0, nodes.Length - 1, 1);
    }

    /// <summary>
    /// Builds a tree over nodes[start..end] by making the chosen operator the root and recursing on
    /// each side. Among the operators in the range, the one with the lowest pde becomes the root,
    /// so it binds loosest: with pde values 2 and 4, the operator with 2 is the root. The priority
    /// argument lets the search stop early at the rightmost operator whose pde equals it.
    /// </summary>
    internal FormulaNode2 BuildBinaryTree(FormulaNode2[] nodes, int start, int end, int priority)
    {
        int lowestPriority = 255;
        int splitIndex = -1;
        // Scanning from right to left, the strict less-than test keeps the rightmost of
        // equal-lowest operators. For "1 - 2 - 3" the root is the second '-', and its left side
        // [0..2] splits at the first one, giving (1 - 2) - 3.
        for (int i = end; i >= start; i--)
        {
            FormulaNode2 candidate = nodes[i];
            if (candidate.pdk() != NodeKind.Operator)
            {
                continue;
            }
            // Subranges are called with the parent's priority, so a matching operator is taken at
            // once without scanning the rest of the range.
            if (candidate.pde == priority)
            {
                lowestPriority = priority;
                splitIndex = i;
                break;
            }
            if (candidate.pde < lowestPriority)
            {
                lowestPriority = candidate.pde;
                splitIndex = i;
            }
        }
        // A range without operators collapses to its first node.
        if (splitIndex == -1)
        {
            return nodes[start];
        }
        FormulaNode2 root = nodes[splitIndex];
        // A side of exactly one node is attached directly; a longer side is built recursively.
        if (splitIndex - 1 != start)
        {
            root.pdh(BuildBinaryTree(nodes, start, splitIndex - 1, lowestPriority));
        }
        else
        {
            root.pdh(nodes[splitIndex - 1]);
        }
        if (splitIndex + 1 != end)
        {
            root.pdh(BuildBinaryTree(nodes, splitIndex + 1, end, lowestPriority));
        }
        else
        {
            root.pdh(nodes[splitIndex + 1]);
        }
        return root;
    }
}
