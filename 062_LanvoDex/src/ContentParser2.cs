/*
 * Turns a PDF content stream into a list of ContentOperator entries. parse pulls tokens from
 * PdfLexer and collects operand texts in _operands. At each operator it hands them to pase_common,
 * which keeps the operator only if its name is in AbbreviationFilter, and then the operands are
 * cleared. After a BI operator, pase_inlineIamge reads raw characters as operands until it accepts
 * an EI as the end of the image.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LanvoDex.Exporting;
using TokenType = LanvoDex.Exporting.TokenType;

class ContentParser2
{
    private PdfLexer _lexer;
    private StringBuilder _token;
    private ElementList _operators;
    /// <summary>
    /// Operator names that get recorded; any other operator is dropped along with its operands. The
    /// same list decides whether the tokens after a candidate EI look like ordinary content.
    /// </summary>
    private static string[] AbbreviationFilter =
    {
        "BI",
        "BMC",
        "BDC",
        "EMC",
        "MP",
        "DP",
        "BX",
        "EX",
        "sh",
        "TAB",
        "TS",
        "TJ",
        "Tm"
    };
    /// <summary>
    /// Operand texts gathered since the last operator; cleared after every operator.
    /// </summary>
    List<string> _operands = new List<string>();
    public ContentParser2(byte[] data)
    {
        _lexer = new PdfLexer(data);
        _token = _lexer.TokenText;
        _operators = new ElementList();
    }

    public ElementList ParseContent()
    {
        parse(TokenType.Eof);
        return _operators;
    }

    /// <summary>
    /// Returns on endType or at Eof. Comments and array brackets add nothing, so array elements
    /// land flat among the operands; a stray EndArray throws.
    /// </summary>
    private void parse(TokenType endType)
    {
        TokenType type;

        while ((type = Next()) != TokenType.Eof)
        {
            if (type == endType)
            {
                return;
            }

            switch (type)
            {
                case TokenType.Comment:
                    break;
                case TokenType.Integer:
                    _operands.Add(_token.ToString());
                    break;
                case TokenType.Real:
                    _operands.Add(_token.ToString());
                    break;
                case TokenType.String:
                case TokenType.HexString:
                case TokenType.UnicodeString:
                case TokenType.UnicodeHexString:
                    _operands.Add(_token.ToString());
                    break;
                case TokenType.Name:
                    _operands.Add(_token.ToString());
                    break;
                case TokenType.Operator:
                    // BI is recorded first with its operands, then the inline image body is
                    // consumed so its bytes are not lexed as tokens.
                    if (_token.ToString() == "BI")
                    {
                        pase_common();
                        _operands.Clear();
                        pase_inlineIamge();
                    }
                    else
                    {
                        pase_common();
                        _operands.Clear();
                    }
                    break;
                case TokenType.BeginArray:
                    break;
                case TokenType.EndArray:
                    throw new InvalidOperationException("unexpected end of array");
            }
        }
    }

    private TokenType Next()
    {
        return _lexer.NextToken();
    }

    /// <summary>
    /// Reads one character at a time, adding each as an operand, until an "EI" pair is accepted as
    /// the end of the image.
    /// </summary>
    private void pase_inlineIamge()
    {
        char ch1;
        char ch2;
        char savedChar;
        char savedNextChar;
        int savedPosition;
        bool isEnd;
        string data = "";
        int width = -1;

        while (true)
        {
            ch1 = _lexer.Advance();
            if (ch1 != 'E')
            {
                _operands.Add(ch1.ToString());
                continue;
            }

            ch2 = _lexer.Advance();
            savedChar = ch2;
            if (ch2 != 'I')
            {
                _operands.Add(ch1.ToString());
                _operands.Add(ch2.ToString());
                continue;
            }

            // The whole data is decoded once, on the first EI, to find the last "Width"; width
            // stays -1 if none, and then every EI is accepted without lookahead.
            if (string.IsNullOrEmpty(data))
            {
                data = Encoding.ASCII.GetString(_lexer.Data);
                width = data.LastIndexOf("Width");
            }

            // Lexer state is saved so that the lookahead tokens can be undone.
            savedNextChar = _lexer.NextChar;
            savedPosition = _lexer.Position;
            _lexer.Advance();
            isEnd = true;

            // Example: with the last "Width" at 500 and EI at 120, up to three tokens are read;
            // None or an operator outside AbbreviationFilter marks this EI as image data.
            if (savedPosition < width)
            {
                for (int i = 0; i < 3; i++)
                {
                    TokenType t = Next();

                    if (t == TokenType.None)
                    {
                        isEnd = false;
                        break;
                    }

                    if (t == TokenType.Operator
                        && Array.IndexOf(AbbreviationFilter, _lexer.TokenText.ToString()) < 0)
                    {
                        isEnd = false;
                        break;
                    }
                }
            }

            // Rewinds to just after the E and I, whether or not the EI was accepted.
            _lexer.CurrentChar = savedChar;
            _lexer.NextChar = savedNextChar;
            _lexer.Position = savedPosition;

            if (isEnd)
            {
                // _token is rewritten to "EI" so pase_common sees that operator name.
                _token.Length = 0;
                _token.Append(ch1);
                _token.Append(ch2);
                pase_common();
                _operands.Clear();
                // Steps past the accepted EI before returning to parse.
                _lexer.Advance();
                return;
            }

            // A rejected EI is kept as two data characters.
            _operands.Add(ch1.ToString());
            _operands.Add(ch2.ToString());
        }
    }
    /// <summary>
    /// Builds a ContentOperator from the current token text and an array of the operands, only when
    /// the name is in AbbreviationFilter; the caller clears the operands either way.
    /// </summary>
    private void pase_common()
    {
        string operString = _token.ToString();
        int idx = Array.IndexOf(AbbreviationFilter, operString);
        if (idx < 0)
        {
            return;
        }
        ContentOperator contentOperator = new ContentOperator(operString, _operands.ToArray());
        _operators.Add(contentOperator);
    }
}
