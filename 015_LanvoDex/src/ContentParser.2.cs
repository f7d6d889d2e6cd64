using System;
using System.Text;
using System.Collections.Generic;
using LanvoDex.Exporting;

internal class ContentParser
{
    private ContentLexer lexer;

    /// <summary>
    /// This builder is obtained from the lexer once, in the constructor. Every operand and operator
    /// text is read from it, and ParseInlineImage writes into it.
    /// </summary>
    private StringBuilder tokenText;

    /// <summary>
    /// Holds the operands seen since the last operator; it is cleared after every operator, whether
    /// or not that operator was recorded.
    /// </summary>
    private List<string> operands = new List<string>();

    private OperationCollection operations;

    private static string[] Operators;

    public ContentParser(byte[] A_0)
    {
        lexer = new ContentLexer(A_0);
        tokenText = lexer.ᜎ();
        operations = new OperationCollection();
    }

    public OperationCollection ParseContent()
    {
        // Eof is also the loop's own stop condition, so every token is parsed.
        ParseUntil(TokenType.Eof);
        return operations;
    }

    private void ParseUntil(TokenType endToken)
    {
        TokenType tokenType;

        while ((tokenType = NextToken()) != TokenType.Eof)
        {
            if (tokenType == endToken)
            {
                return;
            }

            switch (tokenType)
            {
                case TokenType.Comment:
                    break;
                // Array brackets add nothing, so array items become flat operands of the next
                // operator, in arrival order.
                case TokenType.Integer:
                case TokenType.Real:
                case TokenType.String:
                case TokenType.HexString:
                case TokenType.UnicodeString:
                case TokenType.UnicodeHexString:
                case TokenType.Name:
                    operands.Add(tokenText.ToString());
                    break;
                case TokenType.Operator:
                    if (tokenText.ToString() == LanvoDex.Actions.PdfNamedAction.b("佗䷄㨷䶕尸䵺㭼䳾襀", 11))
                    {
                        AddOperation();
                        operands.Clear();
                        ParseInlineImage();
                    }
                    else
                    {
                        AddOperation();
                        operands.Clear();
                    }
                    break;
                case TokenType.BeginArray:
                    break;
                case TokenType.EndArray:
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("佗䷄㨷䶕尸䵺㭼䳾襀", 11));
            }
        }
    }

    private TokenType NextToken()
    {
        return lexer.ᜊ();
    }

    private void ParseInlineImage()
    {
        char current = default(char);
        char next = default(char);
        char savedNext = default(char);
        char savedChar = default(char);
        int position = default(int);
        bool isEnd = default(bool);
        string text = "";
        int lastIndex = -1;

        while (true)
        {
            current = lexer.ᜑ();
            if (current != 'E')
            {
                operands.Add(current.ToString());
                continue;
            }

            next = lexer.ᜑ();
            savedNext = next;
            if (next != 'I')
            {
                operands.Add(current.ToString());
                operands.Add(next.ToString());
                continue;
            }

            if (string.IsNullOrEmpty(text))
            {
                text = Encoding.ASCII.GetString(lexer.ᜌ());
                lastIndex = text.LastIndexOf(LanvoDex.Actions.PdfNamedAction.b("", 17));
            }

            savedChar = lexer.ᜋ();
            position = lexer.ᜏ();
            lexer.ᜑ();
            isEnd = true;

            // position is read once, so up to three tokens are checked, and the pair is rejected
            // on Eof or on an operator outside Operators. If position is not below lastIndex, the
            // pair is accepted unchecked.
            if (position < lastIndex)
            {
                int count = 3;
                for (int i = 0; i < count && position < lastIndex; i++)
                {
                    TokenType tokenType = NextToken();
                    if (tokenType == TokenType.Eof)
                    {
                        isEnd = false;
                        break;
                    }

                    if (tokenType == TokenType.Operator && Array.IndexOf(Operators, lexer.ᜎ().ToString()) < 0)
                    {
                        isEnd = false;
                        break;
                    }
                }
            }

            lexer.ᜄ(savedNext);
            lexer.ᜅ(savedChar);
            lexer.ᜀ(position);

            // An accepted pair is recorded as the operator E I, with the collected characters as
            // its operands.
            if (isEnd)
            {
                tokenText.Length = 0;
                tokenText.Append(current);
                tokenText.Append(next);
                AddOperation();
                operands.Clear();
                next = lexer.ᜑ();
                return;
            }

            // A rejected pair becomes two operands and scanning continues.
            operands.Add(current.ToString());
            operands.Add(next.ToString());
        }
    }

    private void AddOperation()
    {
        string name = tokenText.ToString();
        // Names must match exactly and are case-sensitive, so f and F are distinct. An unknown
        // name such as Xy yields no operation, but the caller still clears its operands.
        int index = Array.IndexOf(Operators, name);
        if (index < 0)
        {
            return;
        }

        ContentOperation operation = new ContentOperation(name, operands.ToArray());
        operations.ᜀ(operation);
    }

    static ContentParser()
    {
        Operators = new string[]
        {
            "BI", "BT", "BDC", "BMC", "B*", "B",
            "CS", "cs", "d0", "d1", "DP", "Do",
            "DP", "EI", "ET", "EMC", "EX", "f*",
            "F", "f", "G", "g", "gs", "h", "i",
            "ID", "j", "J", "k", "K", "l", "m",
            "MP", "n", "q", "Q", "re", "rg", "RG",
            "ri", "s", "S", "SC", "sc", "SCN",
            "scn", "sh", "T*", "Tc", "Td", "TD",
            "Tf", "Tj", "TJ", "TL", "Tm", "Tr", "Ts",
            "Tw", "Tz", "v", "w", "W", "W*", "y", "'",
            "\""
        };
    }
}
