using System;
using System.Globalization;

internal class CsvReader {

        /// <summary>
        /// <i>NumberFormatInfo</i> for the invariant culture.
        /// </summary>
        private static readonly IFormatProvider InvariantFormat;

        /// <summary>
        /// Flag indicating whether a separator character followed the current token.
        /// </summary>
        private bool separatorFound;

        /// <summary>
        /// Separator character.
        /// </summary>
        private char separator;

        /// <summary>
        /// The current character position.
        /// </summary>
        private int position;

        /// <summary>
        /// The start position of the token string being parsed.
        /// </summary>
        internal int tokenStart;

        /// <summary>
        /// The length of the token string being parsed.
        /// </summary>
        internal int tokenLength;

        /// <summary>
        /// Quote character.
        /// </summary>
        private char quote;

        /// <summary>
        /// The string being parsed.
        /// </summary>
        private string text;

        /// <summary>
        /// The <i>String</i> length.
        /// </summary>
        private int textLength;

        /// <summary>
        /// Returns the character currently pointed at by the cursor.
        /// </summary>
        /// <returns> Returns the character at the current position, or the
        /// character 'X' if the cursor is past the end of text.
        /// </returns>
        internal char Peek() {
                if (position >= textLength) {
                        return 'X';
                }

                return text[position];
        }

        /// <summary>
        /// Constructs a reader to parse the supplied <i>string</i> using the
        /// invariant culture. Token strings may be enclosed in single quotes.
        /// </summary>
        /// <param name="str"> The input <i>string</i> to parse.
        /// </param>
        public CsvReader(string str) : this(str, InvariantFormat) {
        }

        /// <summary>
        /// Constructs a reader to parse the supplied <i>string</i>
        /// with the specified <i>IFormatProvider</i>. Token strings may be
        /// enclosed in single quotes.
        /// </summary>
        /// <param name="str"> The input <i>string</i> to parse.
        /// </param>
        /// <param name="provider"> The <i>IFormatProvider</i> to use for determining
        /// the separator character depending on the numeric data type. If the
        /// provider is <i>null</i> or if no <i>NumberFormatInfo</i> can be constructed
        /// from it then the current culture is used.
        /// </param>
        public CsvReader(string str, IFormatProvider provider) : this(str, '\'', GetListSeparator(provider)) {
        }

        /// <summary>
        /// Constructs a reader to parse the supplied <i>string</i>
        /// with the specified quote and separator characters.
        /// </summary>
        /// <param name="str"> The input <i>string</i> to parse.
        /// </param>
        /// <param name="quote"> The quote character to apply. NOTE: A quote character
        /// in the input string any other position than at the start and end of a
        /// token string is considered normal text.
        /// </param>
        /// <param name="separator"> The character used throughout the input <i>string</i>
        /// to separate tokens.
        /// </param>
        public CsvReader(string str, char quote, char separator) {
                Reset(str, quote, separator);
        }

        /// <summary>
        /// Returns the current token string.
        /// </summary>
        /// <returns> A <i>String</i> containing the current token string.
        /// </returns>
        internal string CurrentToken() {
            if (tokenStart < 0) {
                return null;
            } else {
                return text.Substring(tokenStart, tokenLength);
            }
        }

        /// <summary>
        /// Returns the separator character to use on tokenization. The separator
        /// character is a comma, or a semicolon if the numeric decimal separator
        /// for the specified provider is a comma. The function throws no exceptions.
        /// </summary>
        /// <param name="provider"> The <i>IFormatProvider</i> used to derive the decimal
        /// separator character. If the format provider is <i>null</i> or if no
        /// <i>NumberFormatInfo</i> can be constructed, then the <i>IFormatProvider</i>
        /// for the current culture is used.
        /// </param>
        /// <returns> The character used to separate tokens.
        /// </returns>
        internal static char GetListSeparator(IFormatProvider provider) {

            char separator = ','; // invariant decimal-separator.

            NumberFormatInfo nfi = NumberFormatInfo.GetInstance(provider);

            if (nfi.NumberDecimalSeparator.Length > 0 &&
                separator == nfi.NumberDecimalSeparator[0]) {
                 separator = ';'; // we need a different separator character.
            }
            return separator;
        }

        /// <summary>
        /// Sets up the tokenization for the specified <i>string</i>.
        /// </summary>
        /// <param name="str"> The source <i>string</i>.
        /// </param>
        /// <param name="quote"> The quote character to apply.
        /// </param>
        /// <param name="separator"> The character used throughout the input <i>string</i>
        /// to separate tokens.
        /// </param>
        private void Reset(string str, char quote, char separator) {
            text = str;
            textLength = (str == null) ? 0 : str.Length;
            tokenStart = -1;
            this.quote = quote;
            this.separator = separator;

		while (position < textLength) {
                if (!char.IsWhiteSpace(text, position)) {
                    break;
                }
                position++;
            }
        }

        /// <summary>
        /// Throws an exception if the cursor has not yet been positioned to the
        /// end of the text.
        /// </summary>
        internal void EnsureEnd() {
            if (position != textLength) {
                throw new InvalidOperationException("Unexpected data after the last token.");
            }
        }

        /// <summary>
        /// Returns <i>true</i> if the next token is available to parse, otherwise
        /// <i>false</i> if the cursor has passed the end of the text.
        /// Quoted tokens are not recognized.
        /// </summary>
        /// <returns> <i>true</i> if the next token is available, <i>false</i> if not.
        /// </returns>
        internal bool TryReadField() {
            return TryReadField(false);
        }

        /// <summary>
        /// Reads the next token using the separator character of this reader.
        /// </summary>
        /// <param name="allowQuoted"> if <i>true</i>, a token starting with the quote
        /// character is read up to the closing quote.
        /// </param>
        /// <returns> <i>true</i> if token was found, otherwise <i>false</i>
        /// </returns>
        internal bool TryReadField(bool allowQuoted) {
            return TryReadFieldCore(allowQuoted, separator);
        }

        /// <summary>
        /// Reads the next token, ended by whitespace or by the separator character.
        /// Positions the start index and length of the current token; the start
        /// index is -1 if no token was found. Throws an exception if a quote was
        /// not closed or if the token is empty.
        /// </summary>
        /// <param name="allowQuoted"> if <i>true</i>, a token starting with the quote
        /// character is read up to the closing quote.
        /// </param>
        /// <param name="separator"> the separator character
        /// </param>
        /// <returns> <i>true</i> if token was found, otherwise <i>false</i>
        /// </returns>
        internal bool TryReadFieldCore(bool allowQuoted, char separator) {
            tokenStart = -1;
            separatorFound = false;

            if (position >= textLength) {
                return false;
            }

            char c = text[position];
            int openQuotes = 0;
            if (allowQuoted && c == quote) {
                openQuotes++;
                position++;
            }

            int start = position;
            int length = 0;

            while (position < textLength) {
                c = text[position];
                if (openQuotes > 0) {
                    if (c == quote) {
                        openQuotes--;
                        if (openQuotes == 0) {
                            position++;
                            break;
                        }
                    }
                } else if (char.IsWhiteSpace(c) || c == separator) {
                    if (c == separator) {
                        separatorFound = true;
                    }
                    break;
                }
                position++;
                length++;
            }

            if (openQuotes > 0) {
                throw new InvalidOperationException("Problem with the CGATS token: last quote expected");
            }

            SkipToSeparator(separator);
            tokenStart = start;
            tokenLength = length;

            if (tokenLength >= 1) {
                return true;
            }
            throw new InvalidOperationException("Problem with the CGATS token: last quote expected");
        }

        /// <summary>
        /// Returns the next token.
        /// </summary>
        /// <returns> the next token
        /// </returns>
        public string ReadField() {
		    if (!TryReadField(false)) {

			  throw new InvalidOperationException("No more tokens to read.");
            }

		    return CurrentToken();
        }

        /// <summary>
        /// Returns the next token.
        /// </summary>
        /// <param name="allowQuoted"> if <i>true</i>, a token starting with the quote
        /// character is read up to the closing quote.
        /// </param>
        /// <returns> the token
        /// </returns>
        public string ReadField(bool allowQuoted) {
            if (!TryReadField(allowQuoted)) {
               throw new InvalidOperationException("No more tokens to read.");
            }
            return CurrentToken();
        }

        /// <summary>
        /// Skips whitespace and at most one separator character after a token.
        /// Throws an exception if an unexpected character follows the token, if
        /// more than one separator is found, or if the text ends after a separator.
        /// </summary>
        /// <param name="separator"> The separator character.
        /// </param>
        private void SkipToSeparator(char separator) {
            if (position >= textLength) {
                return;
            }

            char c = text[position];
            if (c != separator && !char.IsWhiteSpace(c)) {
                throw new InvalidOperationException("Invalid token separator.");
            }

            int separators = 0;
            while (position < textLength) {
                c = text[position];
                if (c == separator) {
                    separatorFound = true;
                    separators++;
                    position++;
                    if (separators > 1) {
                        throw new InvalidOperationException("Invalid token separator.");
                    }
                } else if (char.IsWhiteSpace(c)) {
                    position++;
                } else {
                    break;
                }
            }

            if (separators > 0 && position >= textLength) {
                throw new InvalidOperationException("Invalid token separator.");
            }
	}

        /// <summary>
        /// Returns <i>true</i> if a separator character followed the current token.
        /// </summary>
        /// <returns> <i>true</i> if a separator was found, otherwise <i>false</i>
        /// </returns>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsQuoted() {
            return separatorFound;
        }

        /// <summary>
        /// Initializes class attributes.
        /// </summary>
        static CsvReader() {
            InvariantFormat = CultureInfo.InvariantCulture;
        }
}
