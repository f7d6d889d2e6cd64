/*
 * Turns a byte array into an OperatorCollection by reading tokens from PdfTokenizer and attaching
 * operand tokens, kept as strings, to the operator that follows them. Parse drives ParseUntil to
 * the end of the input. Each operator token flushes the pending operands through AddOperation,
 * which records only names found in the static operatorNames table. One operator name hands
 * control to ReadInlineImage, which consumes raw characters until lookahead accepts an 'E','I'
 * pair as the end marker; token parsing then resumes. The operands list is reused across
 * operations and is cleared after every operator.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Exporting;

/// <summary>
/// Parses a content stream into a collection of operations with their operands.
/// </summary>
internal class ContentStreamParser
{
    private PdfTokenizer tokenizer;
    private StringBuilder buffer;
    private OperatorCollection operations;
    private static string[] operatorNames;
    /// <summary>
    /// Pending operands for the next operator; AddOperation copies them with ToArray, so clearing
    /// the list afterwards leaves recorded operations intact.
    /// </summary>
    private List<string> operands = new List<string>();

    public ContentStreamParser(byte[] data)
    {
        tokenizer = new PdfTokenizer(data);
        buffer = tokenizer.Buffer();
        operations = new OperatorCollection();
    }

    public OperatorCollection Parse()
    {
        // Eof is also the loop's exit condition, so this reads every token to the end of the data.
        ParseUntil(TokenType.Eof);
        return operations;
    }

    private void ParseUntil(TokenType stopToken)
    {
        int stringKey = 1;
        TokenType token;
        while ((token = NextToken()) != TokenType.Eof)
        {
            if (token == stopToken)
            {
                return;
            }

            // Token types not named below fall through the switch and are dropped without effect.
            switch (token)
            {
                case TokenType.Integer:
                case TokenType.Real:
                case TokenType.String:
                case TokenType.HexString:
                case TokenType.UnicodeString:
                case TokenType.UnicodeHexString:
                case TokenType.Name:
                    operands.Add(buffer.ToString());
                    break;
                case TokenType.Operator:
                    // One operator name marks the start of raw inline data. Its operation is
                    // recorded with the preceding operands first, then ReadInlineImage takes over
                    // the character stream.
                    if (buffer.ToString() == PdfNamedAction.b("", stringKey))
                    {
                        AddOperation();
                        operands.Clear();
                        ReadInlineImage();
                    }
                    else
                    {
                        // Clear runs even when AddOperation skips an unknown operator, so that
                        // operator's operands are discarded rather than carried over to the next
                        // one.
                        AddOperation();
                        operands.Clear();
                    }
                    break;
                case TokenType.EndArray:
                    // An array-end token at this level aborts parsing with
                    // InvalidOperationException.
                    throw new InvalidOperationException(PdfNamedAction.b("", stringKey));
            }
        }
    }

    private TokenType NextToken()
    {
        return tokenizer.NextToken();
    }

    private void ReadInlineImage()
    {
        int stringKey = 10;
        string content = "";
        int endIndex = -1;
        while (true)
        {
            // Each character that cannot start the end marker is kept as its own one-character
            // operand.
            char first = tokenizer.Advance();
            if (first != 'E')
            {
                operands.Add(first.ToString());
                continue;
            }

            char second = tokenizer.Advance();
            char savedCurrent = second;
            if (second != 'I')
            {
                // An 'E' not followed by 'I' keeps both characters as data, and scanning goes on.
                operands.Add(first.ToString());
                operands.Add(second.ToString());
                continue;
            }

            // The whole input is decoded to text only once, on the first 'E','I' pair. endIndex is
            // the last occurrence of a marker string in that text.
            if (string.IsNullOrEmpty(content))
            {
                content = Encoding.ASCII.GetString(tokenizer.Data());
                endIndex = content.LastIndexOf(PdfNamedAction.b("", stringKey));
            }

            // Tokenizer state is saved so that the probing reads below can be undone whatever they
            // find.
            char savedLookahead = tokenizer.LookaheadChar();
            int savedPosition = tokenizer.Position();
            tokenizer.Advance();
            bool isEnd = true;
            // A candidate at or past endIndex is accepted without probing. An earlier one must be
            // followed by three tokens, none of which is the enum's default value or an operator
            // missing from operatorNames.
            if (savedPosition < endIndex)
            {
                int checks = 3;
                for (int i = 0; i < checks; i++)
                {
                    TokenType token = NextToken();
                    if (token == default(TokenType)
                        || (token == TokenType.Operator && Array.IndexOf(operatorNames, tokenizer.Buffer().ToString()) < 0))
                    {
                        isEnd = false;
                        break;
                    }
                }
            }

            // Restoring the current char, lookahead and position rewinds to just after the 'I'. A
            // rejected candidate is then read on as data, and an accepted one continues from the
            // same spot.
            tokenizer.CurrentChar(savedCurrent);
            tokenizer.LookaheadChar(savedLookahead);
            tokenizer.Position(savedPosition);
            if (!isEnd)
            {
                operands.Add(first.ToString());
                operands.Add(second.ToString());
                continue;
            }

            // The two marker characters become the operator name, so the collected data characters
            // are recorded as its operands if that name is in operatorNames.
            buffer.Length = 0;
            buffer.Append(first);
            buffer.Append(second);
            AddOperation();
            operands.Clear();
            // Consumes one more character before ParseUntil resumes tokenizing.
            tokenizer.Advance();
            return;
        }
    }

    private void AddOperation()
    {
        string name = buffer.ToString();
        // A name absent from operatorNames is dropped silently and no operation is added.
        int index = Array.IndexOf(operatorNames, name);
        if (index < 0)
        {
            return;
        }

        ContentOperation operation = new ContentOperation(name, operands.ToArray());
        operations.Add(operation);
    }

    /// <summary>
    /// Fills the operator table once for the type, from PdfNamedAction.b, before any parser is
    /// built. AddOperation and the inline-data probe both check names against this table.
    /// </summary>
    static ContentStreamParser()
    {
        int stringKey = 1;
        operatorNames = new string[]
        {
            PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey)
        };
    }
}
