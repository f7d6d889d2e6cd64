/*
 * Reads a byte array of content-stream data and builds an OperatorList of operations, each an
 * operator name with the operand texts before it. The tokenizer writes each token's text into a
 * StringBuilder it shares with this class. Operand tokens are collected in operands, and each
 * operator token turns them into a ContentOperation, provided the operator name is in the static
 * operators table. After one particular operator, the parser stops reading tokens and scans raw
 * characters until it accepts an 'E','I' pair as the end. It confirms that end by reading up to
 * three tokens ahead and then rewinding the tokenizer.
 */
using System;
using System.Text;
using LanvoDex;
using System.Collections.Generic;
using LanvoDex.Exporting;
using TokenType = LanvoDex.Exporting.TokenType;

internal class ContentStreamParser2
{
    /// <summary>
    /// Supplies both tokens and raw characters; ParseInlineImage saves and restores its Current,
    /// Lookahead and Position around a probe.
    /// </summary>
    private PdfTokenizer2 tokenizer;
    /// <summary>
    /// Same instance as tokenizer.Buffer, so after each NextToken it holds that token's text;
    /// ParseInlineImage overwrites it before calling AddOperation.
    /// </summary>
    private System.Text.StringBuilder buffer;
    private OperatorList operations;
    /// <summary>
    /// Operator names that get recorded: AddOperation drops any name not found here, and
    /// ParseInlineImage rejects an end marker when a following operator is not listed.
    /// </summary>
    private static string[] operators = new string[] { LanvoDex.Actions.PdfNamedAction.b("큗", 9), LanvoDex.Actions.PdfNamedAction.b("큆", 9), LanvoDex.Actions.PdfNamedAction.b("큋", 9), LanvoDex.Actions.PdfNamedAction.b("큔", 9), LanvoDex.Actions.PdfNamedAction.b("큍", 9), LanvoDex.Actions.PdfNamedAction.b("큎", 9), LanvoDex.Actions.PdfNamedAction.b("큉", 9), LanvoDex.Actions.PdfNamedAction.b("큀", 9), LanvoDex.Actions.PdfNamedAction.b("큏", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("औ", 9), LanvoDex.Actions.PdfNamedAction.b("स", 9),
        LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9),
        LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9),
        LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9),
        LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9),
        LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9),
        LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9),
        LanvoDex.Actions.PdfNamedAction.b("ँ", 9), LanvoDex.Actions.PdfNamedAction.b("ँ", 9) };
    /// <summary>
    /// Texts of the operand tokens seen since the last operator; it is cleared after every
    /// operator, whether or not that operator was recorded.
    /// </summary>
    private System.Collections.Generic.List<string> operands = new System.Collections.Generic.List<string>();
    public ContentStreamParser2(byte[] data)
    {
        tokenizer = new PdfTokenizer2(data);
        buffer = tokenizer.Buffer;
        operations = new OperatorList();
    }
    /// <summary>
    /// Eof is passed as the terminator, so parsing only stops at the end of the data; the returned
    /// list is the instance that was filled.
    /// </summary>
    public OperatorList Parse()
    {
        ParseObjects(LanvoDex.Exporting.TokenType.Eof);
        return operations;
    }
    /// <summary>
    /// Comments and opening brackets are skipped without tracking nesting, so array elements become
    /// flat operands. For example, tokens 10, 20 and then a listed operator give one operation with
    /// the operands "10" and "20".
    /// </summary>
    private void ParseObjects(LanvoDex.Exporting.TokenType terminator)
    {
        TokenType token;
        while ((token = NextToken()) != LanvoDex.Exporting.TokenType.Eof)
        {
            if (token == terminator)
            {
                return;
            }
            switch (token)
            {
                case TokenType.Comment:
                case TokenType.BeginArray:
                    break;
                case TokenType.Integer:
                case TokenType.Real:
                case TokenType.String:
                case TokenType.HexString:
                case TokenType.UnicodeString:
                case TokenType.UnicodeHexString:
                case TokenType.Name:
                    // The text must be copied now because the next NextToken call overwrites the
                    // shared buffer.
                    operands.Add(buffer.ToString());
                    break;
                case TokenType.Operator:
                    // The operation for this operator is recorded with its own operands before the
                    // raw scan starts, so the scan begins with an empty operand list.
                    if (buffer.ToString() == LanvoDex.Actions.PdfNamedAction.b("츟", 17))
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
                case TokenType.EndArray:
                    // Because opening brackets are never tracked, any closing bracket makes the
                    // parse fail.
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
            }
        }
    }
    private LanvoDex.Exporting.TokenType NextToken()
    {
        return tokenizer.NextToken();
    }
    /// <summary>
    /// Each raw character becomes a one-character operand, so the image body ends up as the
    /// operands of the end-marker operation.
    /// </summary>
    private void ParseInlineImage()
    {
        string text = "";
        int endIndex = -1;
        while (true)
        {
            char first = tokenizer.Advance();
            if (first != 'E')
            {
                operands.Add(first.ToString());
                continue;
            }
            char second = tokenizer.Advance();
            char savedCurrent = second;
            // The character after an unmatched 'E' is consumed with it and is not checked again.
            // In "EEI", 'E' and 'E' are added as a pair, and then 'I' is added on its own.
            if (second != 'I')
            {
                operands.Add(first.ToString());
                operands.Add(second.ToString());
                continue;
            }
            // The whole data is decoded as ASCII only once per call. Candidates at or beyond
            // endIndex skip the token probe and are accepted directly.
            if (string.IsNullOrEmpty(text))
            {
                text = System.Text.Encoding.ASCII.GetString(tokenizer.Data);
                endIndex = text.LastIndexOf(LanvoDex.Actions.PdfNamedAction.b("振", 13));
            }
            // NextToken moves the tokenizer forward, so its state is saved here and restored after
            // the probe whatever the outcome.
            char savedLookahead = tokenizer.Lookahead;
            int savedPosition = tokenizer.Position;
            tokenizer.Advance();
            bool isEnd = true;
            if (savedPosition < endIndex)
            {
                // The probe reads up to three tokens. Reaching Eof, or finding an operator that is
                // not listed, rejects the candidate; otherwise it stays accepted. For example, a
                // number, a number and then a listed operator keep isEnd true.
                for (int count = 0; count < 3; count++)
                {
                    TokenType token = NextToken();
                    if (savedPosition >= endIndex)
                    {
                        break;
                    }
                    if (token == TokenType.Eof)
                    {
                        isEnd = false;
                        break;
                    }
                    if (token == TokenType.Operator && System.Array.IndexOf<string>(operators, tokenizer.Buffer.ToString()) < 0)
                    {
                        isEnd = false;
                        break;
                    }
                }
            }
            // Current is set back to the 'I', so reading resumes as if the pair had just been
            // read.
            tokenizer.Current = savedCurrent;
            tokenizer.Lookahead = savedLookahead;
            tokenizer.Position = savedPosition;
            if (isEnd)
            {
                // The buffer is rewritten to the two marker characters so that AddOperation
                // records it under that name, with the collected characters as operands, provided
                // the name is listed.
                buffer.Length = 0;
                buffer.Append(first);
                buffer.Append(second);
                AddOperation();
                operands.Clear();
                tokenizer.Advance();
                return;
            }
            // A rejected pair is treated as image data, and the scan goes on.
            operands.Add(first.ToString());
            operands.Add(second.ToString());
        }
    }
    /// <summary>
    /// Unlisted names are ignored without error. ToArray copies the operands, so the Clear that
    /// follows does not empty the stored operation.
    /// </summary>
    private void AddOperation()
    {
        string name = buffer.ToString();
        int index = System.Array.IndexOf<string>(operators, name);
        if (index < 0)
        {
            return;
        }
        ContentOperation operation = new ContentOperation(name, operands.ToArray());
        operations.Add(operation);
    }
}
