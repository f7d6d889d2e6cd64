/*
 * Turns the bytes of a PDF content stream into an ordered list of Instruction objects. Parse
 * drives ParseUntil, which pulls tokens from a PdfLexer and reads each token's text from the
 * lexer's shared StringBuilder. Operand tokens pile up in the operands list until an operator
 * token turns them into one Instruction and clears the list. After one fixed operator name,
 * parsing switches to raw character reading up to an 'E' followed by an 'I'. Each operator name
 * must appear in the static operators table, and a token that throws is dropped while parsing goes
 * on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;

internal class ContentStreamParser {
    private PdfLexer lexer;
    private string operatorText;
    /// <summary>
    /// Same StringBuilder the lexer fills; after each NextToken it holds that token's text, and the
    /// inline readers overwrite it with the two terminator characters before adding an instruction.
    /// </summary>
    private StringBuilder buffer;
    private OperationCollection operations;
    /// <summary>
    /// Allowed operator names, filled once by the static constructor; AddInstruction rejects any
    /// name not found here.
    /// </summary>
    private static string[] operators;
    /// <summary>
    /// Operands gathered for the instruction being built; cleared after each instruction is added
    /// and after each key/value pair of an inline image dictionary.
    /// </summary>
    private List<string> operands = new List<string>();

    /// <summary>
    /// Takes the lexer's own buffer, so later reads of buffer see the text of the token just read.
    /// </summary>
    public ContentStreamParser(byte[] data) {
        lexer = new PdfLexer(data);
        buffer = lexer.Buffer();
        operations = new OperationCollection();
    }

    private void ReadInlineImageData() {
        while (true) {
            char first = lexer.Advance();
            if (first != 'E') {
                operands.Add(first.ToString());
                continue;
            }
            char second = lexer.Advance();
            if (second != 'I') {
                operands.Add(first.ToString());
                operands.Add(second.ToString());
                continue;
            }
            buffer.Length = 0;
            buffer.Append(first);
            buffer.Append(second);
            this.AddInstruction();
            operands.Clear();
            lexer.Advance();
            return;
        }
    }

    /// <summary>
    /// Reads inline image data with the same 'E' then 'I' stop rule, casting each char to a byte
    /// instead of storing strings.
    /// </summary>
    private byte[] ReadImageBytes() {
        List<byte> bytes = new List<byte>();
        while (true) {
            char first = lexer.Advance();
            if (first != 'E') {
                bytes.Add((byte)first);
                continue;
            }
            char second = lexer.Advance();
            if (second != 'I') {
                bytes.Add((byte)first);
                bytes.Add((byte)second);
                continue;
            }
            buffer.Length = 0;
            buffer.Append(first);
            buffer.Append(second);
            // Consumes the character after the terminator, as ReadInlineImageData does.
            lexer.Advance();
            if (CharClassifier.IsWhiteSpace((int)bytes[bytes.Count - 1])) {
                bytes.RemoveAt(bytes.Count - 1);
            }
            return bytes.ToArray();
        }
    }

    /// <summary>
    /// Builds an Instruction from buffer's text and a copy of the operands; ToArray makes a new
    /// array, so the caller's later Clear leaves the instruction intact. A name not in operators
    /// throws, and ParseUntil catches it.
    /// </summary>
    private void AddInstruction() {
        string name = buffer.ToString();
        if (Array.IndexOf<string>(operators, name) < 0) {
            throw new InvalidOperationException(LookUpTableFPInterp.b("", 1));
        }
        Instruction instruction = new Instruction(name, operands.ToArray());
        operations.Add(instruction);
    }

    /// <summary>
    /// Same name check and operand copy, but the image stream from ReadInlineImage is also attached
    /// to the instruction.
    /// </summary>
    private void AddInstruction(string name, PdfStream image) {
        if (Array.IndexOf<string>(operators, name) < 0) {
            throw new InvalidOperationException(LookUpTableFPInterp.b("", 0));
        }
        Instruction instruction = new Instruction(name, operands.ToArray(), image);
        operations.Add(instruction);
    }

    private TokenType NextToken() {
        return lexer.NextToken();
    }

    /// <summary>
    /// Loops until the lexer returns Eof or endToken. Value tokens append their text to operands,
    /// and an operator token adds an instruction and clears operands. Any exception while handling
    /// one token is caught, so that token is skipped and the loop moves on to the next.
    /// </summary>
    private void ParseUntil(TokenType endToken) {
        TokenType token;
        while ((token = this.NextToken()) != TokenType.Eof) {
            try {
                if (token == endToken) {
                    return;
                }
                switch (token) {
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
                    string name = buffer.ToString();
                    // For this operator name the instruction is added first, and the raw
                    // characters up to 'E','I' are then read as a separate instruction.
                    if (name == LookUpTableFPInterp.b("", 12)) {
                        this.AddInstruction();
                        operands.Clear();
                        ReadInlineImageData();
                    }
                    else if (name == LookUpTableFPInterp.b("", 12)) {
                        this.AddInstruction(name, this.ReadInlineImage());
                        operands.Clear();
                    }
                    else {
                        this.AddInstruction();
                        operands.Clear();
                    }
                    break;
                // An EndArray token throws into the catch below, so it is skipped like any other
                // bad token.
                case TokenType.EndArray:
                    throw new InvalidOperationException(LookUpTableFPInterp.b("", 12));
                }
            }
            catch (Exception) {
                // a malformed instruction is skipped
            }
        }
    }

    /// <summary>
    /// Reads one token as an inline-image value. Value and operator tokens add their text to
    /// operands, while other tokens add nothing. The token type is returned so the caller can
    /// choose how to store the text.
    /// </summary>
    private TokenType ReadOperand() {
        TokenType token = this.NextToken();
        switch (token) {
        case TokenType.Integer:
        case TokenType.Real:
        case TokenType.String:
        case TokenType.HexString:
        case TokenType.UnicodeString:
        case TokenType.UnicodeHexString:
        case TokenType.Name:
        case TokenType.Operator:
            operands.Add(buffer.ToString());
            break;
        case TokenType.EndArray:
            throw new InvalidOperationException(LookUpTableFPInterp.b("", 8));
        }
        return token;
    }

    /// <summary>
    /// Builds an inline image's dictionary from alternating key and value tokens until it meets an
    /// operator token with one fixed text, then reads the raw image bytes into it. The object is
    /// created as a PdfStream, so the later casts to PdfStream succeed.
    /// </summary>
    private PdfStream ReadInlineImage() {
        PdfDictionary dictionary = new PdfStream();
        while (true) {
            TokenType token = this.NextToken();
            if (token == TokenType.Operator && buffer.ToString().Equals(LookUpTableFPInterp.b("", 19))) {
                PdfName entry = dictionary.GetName(LookUpTableFPInterp.b("", 19));
                bool flag;
                // Only whether the entry parses as a boolean is checked; the parsed value is not
                // used. A two-number array is then stored under a fixed key: 0 and 1 by default,
                // or the first two numbers of an existing array under that key.
                if (entry != null && bool.TryParse(entry.GetValue(), out flag)) {
                    double[] range = new double[2];
                    range[1] = 1d;
                    PdfObject rangeObject = dictionary.GetItem(LookUpTableFPInterp.b("", 19));
                    if (rangeObject != null && rangeObject is PdfArray) {
                        range[0] = ((rangeObject as PdfArray).GetItem(0) as PdfNumber).ToDouble();
                        range[1] = ((rangeObject as PdfArray).GetItem(1) as PdfNumber).ToDouble();
                    }
                    PdfArray rangeArray = new PdfArray(range);
                    dictionary.SetItem(LookUpTableFPInterp.b("", 19), new PdfObject[] { rangeArray });
                }
                byte[] data = ReadImageBytes();
                // Empty data leaves the stream without any data set.
                if (data.Length > 0) {
                    (dictionary as PdfStream).SetData(data);
                }
                return dictionary as PdfStream;
            }

            // The key is the token text with one fixed substring removed, then passed through a
            // chain of fixed comparisons that may replace it.
            string key = buffer.ToString().Replace(LookUpTableFPInterp.b("", 19), string.Empty);
            if (key.Equals(LookUpTableFPInterp.b("", 19))) {
                key = LookUpTableFPInterp.b("", 19);
            }
            else if (key.Equals(LookUpTableFPInterp.b("", 19))) {
                key = LookUpTableFPInterp.b("", 19);
            }
            else if (key.Equals(LookUpTableFPInterp.b("", 19))) {
                key = LookUpTableFPInterp.b("", 19);
            }
            else if (key.Equals(LookUpTableFPInterp.b("", 19))) {
                key = LookUpTableFPInterp.b("", 19);
            }
            else if (key.Equals(LookUpTableFPInterp.b("", 19))) {
                key = LookUpTableFPInterp.b("", 19);
            }
            else if (key.Equals(LookUpTableFPInterp.b("", 19))) {
                key = LookUpTableFPInterp.b("", 19);
            }
            else if (key.Equals(LookUpTableFPInterp.b("", 19))) {
                key = LookUpTableFPInterp.b("", 19);
            }
            else if (key.Equals(LookUpTableFPInterp.b("", 19))) {
                key = LookUpTableFPInterp.b("", 19);
            }
            else if (key.Equals(LookUpTableFPInterp.b("", 19))) {
                key = LookUpTableFPInterp.b("", 19);
            }

            // The value type decides how it is stored. Integer goes through int.Parse, and Real
            // goes through float.Parse under the invariant culture, so a '.' decimal point works
            // in any locale. String and every other type are stored as text. If ReadOperand added
            // nothing, the key is left unset.
            TokenType valueType = this.ReadOperand();
            if (operands.Count > 0) {
                if (valueType == TokenType.String) {
                    dictionary.SetString(key, operands[0]);
                }
                else if (valueType == TokenType.Integer) {
                    dictionary.SetItem(key, int.Parse(operands[0]));
                }
                else if (valueType == TokenType.Real) {
                    dictionary.SetItem(key, float.Parse(operands[0], CultureInfo.InvariantCulture));
                }
                else {
                    dictionary.SetString(key, operands[0]);
                }
            }
            operands.Clear();
        }
    }

    /// <summary>
    /// Runs the parser over the rest of the stream and returns the collection filled so far. A
    /// second call continues from the lexer's current position and adds to that same collection.
    /// </summary>
    public OperationCollection Parse() {
        this.ParseUntil(TokenType.Eof);
        operatorText = "";
        return operations;
    }

    /// <summary>
    /// Runs once before the type is first used, so the operators table is filled before any
    /// AddInstruction check.
    /// </summary>
    static ContentStreamParser() {
        operators = new string[] {
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10),
            LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10), LookUpTableFPInterp.b("", 10)
        };
    }
}
