/*
 * Turns spreadsheet formula text into a tree of FormulaNode objects and then checks that tree.
 * Parse either splits the text at an operator chosen by FindOperator and its helpers, treats a
 * name followed by a closing group as a function call whose arguments SplitArguments cuts at
 * top-level commas, or stores the text as a leaf token. Each failure clears isValid on the node
 * where it happens. ResolveChildren must run after Parse: it visits children before their parent,
 * and CheckFunction checks argument counts for known function tokens and sends every other token
 * through CheckOperand and the range and reference checks.
 */
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaNode
{
    /// <summary>
    /// Handed to every child node this node creates, so the whole tree shares one workbook.
    /// </summary>
    private Workbook2 workbook;
    /// <summary>
    /// Content of the children.
    /// </summary>
    private ArrayList children;
    /// <summary>
    /// Token type.
    /// </summary>
    private NodeKind kind = NodeKind.Operand;
    /// <summary>
    /// Token content.
    /// </summary>
    private string token = null;
    /// <summary>
    /// Cleared by any parse or check failure on this node; once false, Parse, FindOperator,
    /// ResolveChildren and the check methods return early. Each node keeps its own flag.
    /// </summary>
    internal bool isValid = true;

    /// <summary>
    /// Constructor.
    /// </summary>
    internal FormulaNode(Workbook2 workbook)
    {
        this.workbook = workbook;
    }

    /// <summary>
    /// Add a child.
    /// </summary>
    /// <param name="child">Child node.</param>
    private void AddChild(FormulaNode child)
    {
        // Created on the first child, so leaf nodes keep a null list; the count checks treat null
        // as having no arguments.
        if (children == null)
            children = new ArrayList();
        children.Add(child);
    }

    /// <summary>
    /// Parse specified formula.
    /// </summary>
    /// <param name="formula">Formula text.</param>
    internal void Parse(string formula)
    {
        if (!isValid) return;

        // kind becomes Function only at the function-call step further down, which then calls
        // Parse again on the text between the parentheses, so this branch receives the bare
        // argument list.
        if (kind == NodeKind.Function)
        {
            #region RULE: Parse the arguments of a function
            // An empty argument list such as SUM() leaves the function node with no children.
            if (formula == null || formula == "") return;
            string[] arguments = SplitArguments(formula);
            for (int index = 0; index < arguments.Length; index++)
            {
                string argument = arguments[index];
                // An argument with no quote, or with two or more quotes, is complete. One lone
                // quote means the comma split cut a text literal apart: CONCATENATE("a,b",C1)
                // splits into "a and b" and C1.
                if (argument.IndexOf('"') == -1 || argument.IndexOf('"') != argument.LastIndexOf('"'))
                {
                    FormulaNode child = new FormulaNode(workbook);
                    AddChild(child);
                    child.Parse(argument);
                    continue;
                }

                // A text with a single quote mark was cut at a ',' inside the text: join the following parts.
                if (index > arguments.Length - 2)
                {
                    // A lone quote in the last argument has no later part that could close it.
                    isValid = false;
                    return;
                }
                string joined = argument + ",";
                bool closed = false;
                // Appends each following part with its comma restored until a part holding a quote
                // is found. index moves to that part, so the outer loop resumes after it; in the
                // example, "a and b" join back into "a,b".
                for (int next = index + 1; next < arguments.Length; next++)
                {
                    joined += arguments[next];
                    if (arguments[next].IndexOf('"') != -1)
                    {
                        closed = true;
                        index = next;
                        break;
                    }
                    joined = joined + ',';
                }
                if (!closed)
                {
                    isValid = false;
                    return;
                }
                FormulaNode textChild = new FormulaNode(workbook);
                AddChild(textChild);
                textChild.Parse(joined);
            }
            #endregion
            // A function node's own token is the name; it is not parsed again as an operand.
            return;
        }

        if (formula == null || formula == "")
        {
            // An empty operand gets an empty token, which CheckFunction skips.
            token = "";
            return;
        }
        if (formula[0] == '"' && formula[formula.Length - 1] == '"')
        {
            // Quoted text is kept with its quotes. CheckOperand recognises it by the same
            // first-and-last test.
            token = formula;
            return;
        }

        int position;
        // The position of the first '(' decides which of the paths below handles the text.
        int open = formula.IndexOf('(');
        if (open == -1)
        {
            #region RULE: Parse operators
            position = FindOperator(formula, 0, formula.Length);
            if (position != -1)
            {
                SplitAtOperator(formula, position);
                return;
            }
            // FindOperator also returns -1 after clearing isValid, for example on two operators in
            // a row.
            if (!isValid) return;
            // FindOperator never looks at '%', so "50%" arrives here and becomes an operator node
            // with token "%" and one child, "50".
            if (formula[formula.Length - 1] == '%') // RULE: A trailing % is an operator
            {
                SplitAtOperator(formula, formula.Length - 1);
                return;
            }
            // A plain operand is upper-cased, so "a1" is stored as "A1".
            token = formula.ToUpper();
            return;
            #endregion
        }

        #region RULE: Find the matching ')'
        // Counts nested levels after the first '(' to find the ')' that matches it. In "(1+(2))*3"
        // the inner pair raises and lowers depth at indexes 3 and 5, so close is 6.
        int close = -1;
        int depth = 0;
        for (int index = open + 1; index < formula.Length; index++)
        {
            if (formula[index] == '(')
                depth++;
            if (formula[index] == ')')
            {
                if (depth == 0)
                {
                    close = index;
                    break;
                }
                depth--;
            }
        }
        // A depth above zero at the end means some '(' is never closed.
        if (depth != 0)
        {
            isValid = false;
            return;
        }
        #endregion

        if (open == 0)
        {
            // For "(1+2)" this node becomes an operator node with a single child that parses
            // "1+2".
            if (close == formula.Length - 1)
            {
                // The whole expression is in parentheses.
                token = RecordTableEnumerator.b("", 11);
                kind = NodeKind.Operator;
                FormulaNode inner = new FormulaNode(workbook);
                AddChild(inner);
                inner.Parse(formula.Substring(1, formula.Length - 2));
                return;
            }
            // A leading group followed by more text is split only after the group. In "(1+2)*3"
            // the '*' at index 5 is found, giving the operands "(1+2)" and "3".
            position = FindOperator(formula, close + 1, formula.Length);
            if (position == -1)
            {
                isValid = false;
                return;
            }
            SplitAtOperator(formula, position);
            return;
        }

        // The text before the first '(' is treated as a possible function name.
        string name = formula.Substring(0, open);
        // The name part is searched for an operator only when it contains a character of the same
        // string used as the token for whole-expression parentheses. A split found there happens
        // before any call is considered.
        if (name.IndexOfAny(RecordTableEnumerator.b("", 11).ToCharArray()) == -1)
            position = -1;
        else
            position = FindOperator(formula, 0, open);
        if (position != -1)
        {
            SplitAtOperator(formula, position);
            return;
        }

        // A name whose group runs to the end of the text is a call. "SUM(A1,B1)" gets the token
        // "SUM", and the recursive Parse enters the argument branch with "A1,B1".
        if (close == formula.Length - 1)
        {
            // Function call
            token = name.ToUpper();
            kind = NodeKind.Function;
            Parse(formula.Substring(open + 1, close - open - 1));
            return;
        }
        // Text after the ')' must hold at least an operator and an operand. "F(x)+" has only one
        // character after ')' and is rejected.
        if (close >= formula.Length - 2)
        {
            isValid = false;
            return;
        }
        // A call followed by more text, such as "SUM(A1)*2", is split at the '*' after the group.
        position = FindOperator(formula, close + 1, formula.Length);
        if (position == -1)
        {
            isValid = false;
            return;
        }
        SplitAtOperator(formula, position);
    }

    /// <summary>
    /// Search for the operator at which the expression is split.
    /// </summary>
    /// <param name="text">String to search in</param>
    /// <param name="start">Begin index</param>
    /// <param name="end">End index</param>
    /// <returns>Index of the operator, or -1</returns>
    private int FindOperator(string text, int start, int end)
    {
        // Returning -1 on an invalid node keeps callers from splitting.
        if (!isValid) return -1;
        // Scans left to right; the first operator met decides which rule picks the split point,
        // and that point may lie further right.
        for (int index = start; index < end; index++)
        {
            char current = text[index];
            // A quoted name such as 'My Sheet' is skipped up to its closing quote, so operators
            // inside it are ignored.
            if (current == '\'')
            {
                // Skip a quoted name
                int quote = text.IndexOf('\'', index + 1);
                if (quote == -1)
                {
                    isValid = false;
                    return -1;
                }
                index = quote;
            }
            else if (current == '<' || current == '>' || current == '=' || current == '&')
            {
                // A comparison or '&' splits at once. SplitAtOperator widens "<>", "<=" and ">="
                // to two characters.
                return index;
            }
            else if (current == '+' || current == '-')
            {
                #region Rule: Parse '+' and '-'
                // Two arithmetic operators in a row, as in "1+-2", make the node invalid.
                if (index < text.Length - 1 && IsArithmeticOperator(text[index + 1]))
                {
                    isValid = false;
                    return -1;
                }
                if (text[index + 1] == '(')
                    return index;
                // Searches backwards for the rightmost additive or comparison operator, so the
                // left operand holds the earlier terms. In "1-2-3" the scan from index 4 finds '-'
                // at 3, giving "1-2" and "3". In "A1+1=B1" it finds '=' at 4.
                for (int last = end - 1; last > index + 1; last--)
                {
                    switch (text[last])
                    {
                        case '+':
                        case '-':
                        case '<':
                            return last;
                        case '=':
                            // When '=' follows '<' or '>', the index of that first character is
                            // returned so "<=" and ">=" stay whole; '>' after '<' does the same
                            // for "<>".
                            if (text[last - 1] == '<' || text[last - 1] == '>')
                                return last - 1;
                            return last;
                        case '>':
                            if (text[last - 1] == '<')
                                return last - 1;
                            return last;
                    }
                }
                // When nothing lies further right, the operator first met is the split point:
                // "1+2" returns 1.
                return index;
                #endregion
            }
            else if (current == '*' || current == '/')
            {
                #region Rule: Parse '*' and '/'
                if (index < text.Length - 1 && IsArithmeticOperator(text[index + 1]))
                {
                    isValid = false;
                    return -1;
                }
                // A lower-precedence '+' or '-' further right becomes the root instead. For
                // "2*3+4" the '+' at 3 is returned, giving "2*3" and "4"; for "2*3*4" the first
                // '*' is returned.
                return FindAdditiveOperator(text, index, end);
                #endregion
            }
            else if (current == '^')
            {
                #region Rule: Parse '^'
                if (index < text.Length - 1 && IsArithmeticOperator(text[index + 1]))
                {
                    isValid = false;
                    return -1;
                }
                // After '^', a later + - * or / is preferred as the split point. For "2^3*4" the
                // '*' at 3 is found, and no additive operator follows it, so the split is "2^3"
                // and "4".
                for (int next = index + 2; next < end; next++)
                {
                    if (text[next] == '+')
                        return AcceptOperator(text, next, end);
                    if (text[next] == '-')
                    {
                        if (AcceptOperator(text, next, end) == -1)
                            return -1;
                        return FindLastAdditiveOperator(text, next, end);
                    }
                    if (text[next] == '*' || text[next] == '/')
                    {
                        if (AcceptOperator(text, next, end) == -1)
                            return -1;
                        return FindAdditiveOperator(text, next, end);
                    }
                }
                return index;
                #endregion
            }
        }
        // No operator was found; Parse treats the text as a leaf, or as invalid on the parenthesis
        // paths.
        return -1;
    }

    /// <summary>
    /// Search for a '+' or '-' after the operator at the given position.
    /// </summary>
    private int FindAdditiveOperator(string text, int position, int end)
    {
        // Starts two places on, because the character right after the operator was already
        // checked. A '+' is accepted as it stands. A '-' sends the search to the rightmost
        // additive operator: in "2*3-4-5" it returns the '-' at 5, leaving "2*3-4" on the left.
        for (int next = position + 2; next < end; next++)
        {
            if (text[next] == '+')
                return AcceptOperator(text, next, end);
            if (text[next] == '-')
            {
                if (AcceptOperator(text, next, end) == -1)
                    return -1;
                return FindLastAdditiveOperator(text, next, end);
            }
        }
        // With no additive operator to the right, the given operator itself is the split point.
        return position;
    }

    /// <summary>
    /// Search backwards for the last '+' or '-' after the given position.
    /// </summary>
    private int FindLastAdditiveOperator(string text, int position, int end)
    {
        // Stops before position+1; when none is found, the '-' passed in is returned.
        for (int last = end - 1; last > position + 1; last--)
        {
            if (text[last] == '+' || text[last] == '-')
                return AcceptOperator(text, last, end);
        }
        return position;
    }

    /// <summary>
    /// An operator must be followed by a character that is no arithmetic operator.
    /// </summary>
    private int AcceptOperator(string text, int position, int end)
    {
        // An operator at the end of the range, or one followed by another arithmetic character, is
        // invalid. For "2*3+" the '+' at 3 fails because 4 is not below end 4.
        if (position + 1 >= end || IsArithmeticOperator(text[position + 1]))
        {
            isValid = false;
            return -1;
        }
        return position;
    }

    /// <summary>
    /// Only + - * and / count here; '^', comparisons and '&amp;' do not.
    /// </summary>
    private static bool IsArithmeticOperator(char value)
    {
        return value == '+' || value == '-' || value == '*' || value == '/';
    }

    /// <summary>
    /// Split the arguments at each ',' outside parentheses.
    /// </summary>
    /// <param name="text">String to split</param>
    /// <returns>Trimmed arguments</returns>
    private string[] SplitArguments(string text)
    {
        string[] result;
        int index;

        // depth keeps commas inside nested calls: "A1,SUM(B1,C1)" yields "A1" and "SUM(B1,C1)".
        // Quotes are not tracked, which is why Parse joins cut text back together.
        ArrayList parts = new ArrayList();
        int depth = 0, start = 0, position = 0;
        while (position < text.Length)
        {
            if (text[position] == '(')
                depth++;
            else if (text[position] == ')')
                depth--;
            else if (text[position] == ',')
                if (depth == 0)
                {
                    parts.Add(text.Substring(start, (position - start)));
                    start = position + 1;
                }
            position++;
        }
        // The part after the last comma is always added, so n top-level commas give n+1 parts. A
        // trailing comma gives an empty last part, which becomes a child with an empty token.
        parts.Add(text.Substring(start));

        result = new string[parts.Count];
        #region Trim
        for (index = 0; index < result.Length; index++)
        {
            result[index] = ((string)parts[index]).Trim();
        }
        #endregion
        return result;
    }

    /// <summary>
    /// Make this node the operator at the given position and parse both operands.
    /// </summary>
    /// <param name="expression">Expression to split</param>
    /// <param name="position">Index of the operator</param>
    private void SplitAtOperator(string expression, int position)
    {
        // "<>", "<=" and ">=" take two characters; every other operator takes one. In "A1<=B1" the
        // token is "<=", with operands "A1" and "B1".
        int length = 1;
        if (expression[position] == '<')
        {
            if (expression[position + 1] == '>' || expression[position + 1] == '=')
                length = 2;
        }
        else if (expression[position] == '>')
        {
            if (expression[position + 1] == '=')
                length = 2;
        }

        token = expression.Substring(position, length);
        kind = NodeKind.Operator;
        string left = expression.Substring(0, position).Trim();
        // Both operands are trimmed. An empty side gets no child, so "-5" gives an operator node
        // whose only child is "5".
        string right = expression.Substring(position + length, expression.Length - position - length).Trim();

        if (left != null && left != "")
        {
            FormulaNode leftNode = new FormulaNode(workbook);
            AddChild(leftNode);
            leftNode.Parse(left);
        }
        if (right != null && right != "")
        {
            FormulaNode rightNode = new FormulaNode(workbook);
            AddChild(rightNode);
            rightNode.Parse(right);
        }
    }

    /// <summary>
    /// Check the children first, then the current token.
    /// </summary>
    internal void ResolveChildren()
    {
        // Children are checked before their parent, so each operand and argument is checked before
        // the node that holds it.
        int index;
        if (!isValid) return;
        if (children != null && children.Count != 0)
        {
            for (index = 0; index < children.Count; index++)
            {
                FormulaNode child = (FormulaNode)children[index];
                child.ResolveChildren();
                // This tests this node's own flag. A child's call changes only the child's flag.
                if (!isValid) break;
            }
        }

        if (isValid)
            CheckFunction();
    }

    /// <summary>
    /// Check the argument count of a function token; other tokens are checked as operands.
    /// </summary>
    private void CheckFunction()
    {
        // Empty tokens come from empty operands and empty arguments; they are not checked.
        if (token == null || token == "") return;
        // Matches exact strings. Parse upper-cases function names, so a name written in lower case
        // still matches an upper-case case.
        switch (token)
        {
            case "ABSREF":
            case "ACOS":
                {
                    // One or two arguments.
                    if (children == null || children.Count == 0 || children.Count > 2)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "ACOSH":
            case "ADDRESS":
            case "AND":
            case "ARGUMENT":
            case "ASIN":
            case "ASINH":
            case "ATAN":
            case "ATAN2":
            case "ATANH":
            case "BEEP":
            case "BREAK":
            case "CALL":
            case "CANCEL.COPY":
            case "CANCEL.KEY":
            case "CELL":
                {
                    // Exactly two arguments.
                    if (children == null || children.Count != 2)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            // No argument-count check for these two names.
            case "CHAR":
            case "CHECK":
                break;
            case "CHI_YEAR":
            case "CODE":
            case "COLOR":
            case "COLUMN":
            case "COLUMNS":
            case "COLUMN.WIDTH":
            case "CONCATENATE":
            case "COS":
            case "COSH":
            case "COUNT":
            case "CREATE.OBJECT":
            case "CREATE.OBJECT.FROM.FILE":
            case "DATA":
            case "DATA.DELETE":
            case "DATE":
            case "DAY":
                {
                    // Exactly one argument.
                    if (children == null || children.Count != 1)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "DCOUNT":
            case "DDE.ENABLED":
            case "DDE.EXECUTE":
            case "DDE.REQUEST":
            case "DEFINE.NAME":
            case "DELETE.FORMAT":
            case "DELETE.MENU":
            case "DELETE.NAME":
            case "DIALOG.BOX":
            case "DIRECTORY":
                {
                    // From one to thirty arguments.
                    if (children == null || children.Count == 0 || children.Count > 30)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "DIRECTORY.NAMES":
            case "DISABLE.INPUT":
                {
                    // At least one argument, with no upper limit.
                    if (children == null || children.Count == 0)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "DMAX":
            case "DMIN":
                {
                    // At most one argument; a null list counts as none.
                    if (children != null && children.Count > 1)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "DO":
            case "DOCUMENTS":
            case "DSUM":
            case "EDIT.COLOR":
            case "EDIT.DELETE":
            case "EDIT.OBJECT":
            case "ENABLE.COMMAND":
            case "ENABLE.TOOL":
            case "END.IF":
            case "EOMONTH":
            case "ERROR":
            case "ERROR.TYPE":
            case "EVALUATE":
            case "EXEC":
            case "EXP":
                {
                    // Exactly three arguments.
                    if (children == null || children.Count != 3)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "Excel3":
            case "Excel4":
            case "FACT":
            case "FALSE":
                {
                    // No arguments.
                    if (children != null && children.Count != 0)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "FCLOSE":
            case "FIND.FILE":
            case "FOLDER":
            case "FOPEN":
                {
                    // From three to five arguments.
                    if (children == null || children.Count < 3 || children.Count > 5)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "FPOS":
            case "FREAD":
                {
                    // Three or four arguments.
                    if (children == null || children.Count < 3 || children.Count > 4)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "FREADLN":
            case "FSIZE":
            case "FWRITE":
                {
                    // Two or three arguments.
                    if (children == null || (children.Count != 2 && children.Count != 3))
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "FWRITELN":
            case "FTEST":
                {
                    // From two to thirty arguments.
                    if (children == null || children.Count < 2 || children.Count > 30)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "FULL":
                {
                    // Exactly four arguments.
                    if (children == null || children.Count != 4)
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            case "G_DEVIATION_AND_MEDIAN":
                {
                    // One or two arguments.
                    if (children == null || (children.Count != 1 && children.Count != 2))
                    {
                        isValid = false;
                        return;
                    }
                    break;
                }
            default:
                // Every other token goes on to the operand checks, including operator symbols such
                // as "+" and the "(" token's node.
                CheckOperand();
                break;
        }
    }

    /// <summary>
    /// Check an operand token: text, number, range or single reference.
    /// </summary>
    private void CheckOperand()
    {
        if (!isValid) return;
        // CheckFunction has already returned on an empty token, so the first and last characters
        // exist here.
        if (token[0] == '"' && token[token.Length - 1] == '"')
            return;

        // Digits with at most one dot form a number: "3.14" passes, "1.2.3" fails at its second
        // dot, and "A1" leaves the loop as not a number.
        bool isNumber = true;
        int dots = 0;
        for (int index = 0; index < token.Length; index++)
        {
            if (token[index] >= '0' && token[index] <= '9')
                continue;
            if (token[index] != '.')
            {
                isNumber = false;
                break;
            }
            dots++;
            if (dots > 1)
            {
                isValid = false;
                return;
            }
        }
        if (isNumber) return;

        // A token with no colon is passed to ayac as one piece; a token with a colon is checked as
        // a range.
        if (token.IndexOf(':') == -1)
            ayac(token);
        else
            CheckRange();
    }

    /// <summary>
    /// Check both ends of a range.
    /// </summary>
    private void CheckRange()
    {
        if (!isValid) return;
        // A range needs exactly one colon: "A1:B2" checks "A1" and then "B2", and "A1:B2:C3" is
        // rejected. The second end is skipped when the first one fails.
        string[] parts = token.Split(new char[] { ':' });
        if (parts.Length != 2)
        {
            isValid = false;
            return;
        }
        ayac(parts[0]);
        if (!isValid) return;
        ayac(parts[1]);
    }

    /// <summary>
    /// Accept a number; anything else is checked as a reference.
    /// </summary>
    /// <param name="text">String to check.</param>
    private void CheckNumber(string text)
    {
        // Uses the same digit-and-dot scan as CheckOperand: "12" passes, "1.2.3" fails, and "B7"
        // goes on to CheckReference.
        bool isNumber = true;
        int dots = 0;
        for (int index = 0; index < text.Length; index++)
        {
            if (text[index] >= '0' && text[index] <= '9')
                continue;
            if (text[index] != '.')
            {
                isNumber = false;
                break;
            }
            dots++;
            if (dots > 1)
            {
                isValid = false;
                return;
            }
        }
        if (!isNumber)
            CheckReference(text);
    }

    /// <summary>
    /// Determine whether the token is a valid reference.
    /// </summary>
    /// <param name="reference">String to check.</param>
    private void CheckReference(string reference)
    {
        if (!isValid) return;
        // When the reference contains the string RecordTableEnumerator.b returns for 16, it must
        // also match letters followed by a row number with no leading zero. Every occurrence of
        // that string is then removed before the checks below.
        if (reference.IndexOf(RecordTableEnumerator.b("", 16)) != -1)
        {
            Match match = Regex.Match(reference, @"^([A-Z]+)([1-9][0-9]*)$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                isValid = false;
                return;
            }
            reference = reference.Replace(RecordTableEnumerator.b("", 16), null);
        }

        // A reference must start with a letter, so "1A" fails. A single letter such as "A" is
        // accepted as it stands.
        if (!char.IsLetter(reference[0]))
        {
            isValid = false;
            return;
        }
        if (reference.Length == 1) return;

        // Two leading letters: the rest must be all digits, and "AB" on its own is accepted.
        if (char.IsLetter(reference, 1))
        {
            if (reference.Length == 2) return;
            for (int index = 2; index < reference.Length; index++)
            {
                if (!char.IsDigit(reference, index))
                {
                    isValid = false;
                    return;
                }
            }
            // Computes the column from character codes with unsigned arithmetic. "AB" gives
            // (65-64)*26+66-65 = 27, and "IV" gives 9*26+21 = 255, the highest accepted. "IW"
            // gives 256 and fails, and lower-case letters give values far above 255.
            uint column = (reference[0] - 64u) * 26u + reference[1] - 65u;
            if (column == 0u || column > 255u)
            {
                isValid = false;
                return;
            }
            #region Range Error Handle
            try
            {
                // The row must be from 1 to 65536, so "AB0" fails. A row too large for int makes
                // int.Parse throw, and the catch clears isValid.
                int row = int.Parse(reference.Substring(2));
                if (row < 1 || row > 65536)
                    isValid = false;
            }
            catch
            {
                isValid = false;
            }
            #endregion
        }
        else
        {
            // One letter must be followed by a digit, as in "A1".
            if (!char.IsDigit(reference, 1))
            {
                isValid = false;
                return;
            }
            // 'A' gives 0 and 'Z' gives 25. Any character code below 65 would wrap the unsigned
            // result far above 255.
            uint column = reference[0] - 65u;
            if (column > 255u)
            {
                isValid = false;
                return;
            }
            #region Range Error Handle
            try
            {
                // Only the second character was checked as a digit, so "A1X" reaches int.Parse,
                // which throws, and the catch clears isValid. An accepted row must be from 1 to
                // 65536.
                int row = int.Parse(reference.Substring(1));
                if (row < 1 || row > 65536)
                    isValid = false;
            }
            catch
            {
                isValid = false;
            }
            #endregion
        }
    }
}
