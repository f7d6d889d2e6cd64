/*
 * Sets up a one-dimensional barcode type in which every instance fills the inherited
 * BarcodeSymbols dictionary with one CodeEntry per accepted character, and sets the start and stop
 * characters and a validation pattern, before any text is assigned. The only computation here is
 * the check character. CalculateCheckDigit walks ExtendedText, or Text when ExtendedText is empty,
 * and multiplies each character's Width() value by its 1-based position. It adds the start
 * symbol's table value, reduces the sum modulo 103, and maps the remainder back to a character
 * through GetCharBySymbolPosition. Both steps read the same table, so an entry's Width() value
 * acts as the key for the reverse lookup.
 */
using System;

namespace LanvoDex.Barcode
{
    /// <summary>
    /// Represents Code 128 B barcode.
    /// </summary>

    public
    class PdfCode128BBarcode
    :
    PdfUnidimensionalBarcode
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PdfCode128BBarcode"/> class.
        /// </summary>
        public
            PdfCode128BBarcode
            ()
        {
            // Both constructors reach this body, so every instance gets its symbol table, start
            // and stop characters and pattern here, including an instance created without text.
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfCode128BBarcode"/> class
        /// with a certain barcode text.
        /// </summary>
        /// <param name="text">Barcode text.</param>
        public
            PdfCode128BBarcode
            (
            string
            text
            )
            :
            this()
        {
            // Because this constructor chains to this(), Initialize has already filled the table
            // and set the pattern when Text is assigned, so whatever the Text setter does with
            // them sees the finished setup; assigning Text first would run against an empty
            // configuration.
            this.Text =
                text;
        }

        #region PdfUnidimensionalBarcode Overrides

        /// <summary>
        /// Returns a one-element array holding the check character, or null when check digits are
        /// turned off, and throws PdfBarcodeException at the first character that has no CodeEntry.
        /// For an empty source string the loop never runs, so the sum is just 104, 104 % 103 = 1,
        /// and the result is the character whose Width() equals 1.
        /// </summary>
        protected
            internal
            override
            char[]
            CalculateCheckDigit
            ()
        {
            // Weighted sum that is not reduced until after the loop and the start value are added,
            // so every character's term goes in at full size.
            int
                checksum
                =
                0;

            // Position weight; it is pre-incremented inside the loop, so the first character gets
            // weight 1, the second weight 2, and so on.
            int
                count
                =
                0;

            CodeEntry
                symbol;

            // The string whose characters are weighted, picked from ExtendedText or Text below.
            string
                barcode;

            // When check digits are disabled nothing is read and no exception can be thrown, so an
            // invalid character in the text is not reported by this method in that case; callers
            // must treat null as "no check character".
            if
                (
                    !this.EnableCheckDigit
                )
                return
                    null;

            // ExtendedText takes priority whenever it is non-empty, and Text is summed only when
            // ExtendedText equals String.Empty; content set in ExtendedText therefore fully
            // replaces Text for the check calculation.
            if
                (
                    this.ExtendedText.Equals
                    (
                        String.Empty
                    )
                )
                barcode =
                    this.Text;
            else
                barcode =
                    this.ExtendedText;

            // Strings are immutable, so barcodeEx refers to the same characters as barcode and the
            // loop reads exactly the text chosen above.
            string
                barcodeEx =
                barcode;

            // Order matters because the weight grows with position: for two characters whose
            // Width() values are 33 and 34 the loop adds 33 × 1 + 34 × 2 = 101, while the same two
            // in the opposite order give 34 × 1 + 33 × 2 = 100.
            foreach
                (
                    char
                    ch
                    in
                    barcodeEx
                )
            {
                // The character itself is the dictionary key; the 'as' cast yields null both when
                // the lookup returns null and when the stored value is not a CodeEntry, and both
                // cases lead to the exception below.
                symbol =
                    this.BarcodeSymbols
                    [
                     ch]
                    as
                    CodeEntry;

                // Stops at the first unusable character and names it in the message; no partial
                // check character is returned, and characters after it are not examined.
                if
                    (
                        symbol == null
                    )

                    throw
                        new
                        PdfBarcodeException
                        (
                        @"Symbol '" +
                        ch +
                        @"' in barcode text is not valid."
                        );

                // count is incremented before the multiplication, so the weight of this character
                // equals its 1-based position in the string.
                checksum +=
                        symbol.Width() *
                        (
                        ++count
                        );
            }

            // 104 is the same number Initialize passes for the start symbol 'ý', so the start
            // symbol enters the sum once, unweighted, without being part of the summed string;
            // changing that entry without changing this constant breaks their agreement.
            // Continuing the earlier example, 101 + 104 = 205.
            checksum +=
                104;

            // For a non-negative sum the remainder lies in 0 to 102; in the example 205 % 103 =
            // 102. No entry in the table is given 103, and the remainder can never reach it.
            checksum %=
                103;

            // Exactly one check character is produced. If no entry's Width() equals the remainder,
            // the array holds '\x0' from GetCharBySymbolPosition rather than an exception being
            // raised here.
            return
                new
                char[]
                    {
                     this.GetCharBySymbolPosition
                        (
                        checksum
                        )
                    };
        }

        #endregion


        #region Methods

        /// <summary>
        /// Writes all per-instance settings; only the parameterless constructor calls it, and every
        /// constructor reaches that one. Each entry is stored through the dictionary indexer under
        /// its own character, so registering a key twice would replace the earlier entry rather
        /// than add a second one; in every entry below, the key and the CodeEntry's first argument
        /// are the same character.
        /// </summary>
        void
            Initialize
            ()
        {
            // 'ý' is also registered near the end of the table with 104, the number
            // CalculateCheckDigit adds for the start, so these two places have to change together.
            this.StartSymbol =
                'ý';

            // 'ÿ' is registered in the table as well, with -1 as its second argument and a
            // seven-element array, unlike every other entry, which has six.
            this.StopSymbol =
                'ÿ';

            // Anchored at both ends with '+', the pattern matches only non-empty strings made
            // wholly of characters from \x20 to \x7F and the extra characters listed in the class.
            // The table below and this pattern each decide what is accepted, so editing one
            // without the other lets them disagree: a character passing the pattern but missing
            // from the table makes CalculateCheckDigit throw.
            this.ValidatorExpression =
                @"^[\x20-\x7F|ò|ñ|ô|ð|ó|ú|ü|û| | | | | | | ]+$";

            #region Setup Symbols

            this.BarcodeSymbols
                [
                 ' '
                ] =
                new
                CodeEntry
                    (
                     ' ',
                     0,
                     new byte[]
                    {
                     2, 1, 2, 2, 2, 2 }
                     );

            // '!' is 0x21, so by the run's rule it gets 1.
            this.BarcodeSymbols
                [
                 '!'
                ] =
                new CodeEntry
                    (
                     '!',
                     1,
                     new byte[]
                    {
                     2, 2, 2, 1, 2, 2 }
                     );

            // The double quote needs escaping only as a C# character literal; its value 2 follows
            // the run.
            this.BarcodeSymbols
                [
                 '\"'
                ] =
                new CodeEntry
                    (
                     '\"',
                     2,
                     new byte[]
                    {
                     2, 2, 2, 2, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 '#'
                ] =
                new CodeEntry
                    (
                     '#',
                     3,
                     new byte[]
                    {
                     1, 2, 1, 2, 2, 3 }
                     );

            this.BarcodeSymbols
                [
                 '$'
                ] =
                new CodeEntry
                    (
                     '$',
                     4,
                     new byte[]
                    {
                     1, 2, 1, 3, 2, 2 }
                     );

            this.BarcodeSymbols
                [
                 '%'
                ] =
                new CodeEntry
                    (
                     '%',
                     5,
                     new byte[]
                    {
                     1, 3, 1, 2, 2, 2 }
                     );

            this.BarcodeSymbols
                [
                 '&'
                ] =
                new CodeEntry
                    (
                     '&',
                     6,
                     new byte[]
                    {
                     1, 2, 2, 2, 1, 3 }
                     );

            // The single quote is escaped as '\'' in both the key and the first argument, keeping
            // the key-equals-symbol rule.
            this.BarcodeSymbols
                [
                 '\''
                ] =
                new CodeEntry
                    (
                     '\'',
                     7,
                     new byte[]
                    {
                     1, 2, 2, 3, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 '('
                ] =
                new CodeEntry
                    (
                     '(',
                     8,
                     new byte[]
                    {
                     1, 3, 2, 2, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 ')'
                ] =
                new CodeEntry
                    (
                     ')',
                     9,
                     new byte[]
                    {
                     2, 2, 1, 2, 1, 3 }
                     );

            this.BarcodeSymbols
                [
                 '*'
                ] =
                new CodeEntry
                    (
                     '*',
                     10,
                     new byte[]
                    {
                     2, 2, 1, 3, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 '+'
                ] =
                new CodeEntry
                    (
                     '+',
                     11,
                     new byte[]
                    {
                     2, 3, 1, 2, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 ','
                ] =
                new CodeEntry
                    (
                     ',',
                     12,
                     new byte[]
                    {
                     1, 1, 2, 2, 3, 2 }
                     );

            this.BarcodeSymbols
                [
                 '-'
                ] =
                new CodeEntry
                    (
                     '-',
                     13,
                     new byte[]
                    {
                     1, 2, 2, 1, 3, 2 }
                     );

            this.BarcodeSymbols
                [
                 '.'
                ] =
                new CodeEntry
                    (
                     '.',
                     14,
                     new byte[]
                    {
                     1, 2, 2, 2, 3, 1 }
                     );

            this.BarcodeSymbols
                [
                 '/'
                ] =
                new CodeEntry
                    (
                     '/',
                     15,
                     new byte[]
                    {
                     1, 1, 3, 2, 2, 2 }
                     );

            // Digits '0' to '9' take 16 to 25. If Width() reports these second arguments, the text
            // "12" sums to 17 × 1 + 18 × 2 = 53, adding 104 gives 157, and 157 % 103 = 54, the
            // number given to 'V' further down.
            this.BarcodeSymbols
                [
                 '0'
                ] =
                new CodeEntry
                    (
                     '0',
                     16,
                     new byte[]
                    {
                     1, 2, 3, 1, 2, 2 }
                     );

            this.BarcodeSymbols
                [
                 '1'
                ] =
                new CodeEntry
                    (
                     '1',
                     17,
                     new byte[]
                    {
                     1, 2, 3, 2, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 '2'
                ] =
                new CodeEntry
                    (
                     '2',
                     18,
                     new byte[]
                    {
                     2, 2, 3, 2, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 '3'
                ] =
                new CodeEntry
                    (
                     '3',
                     19,
                     new byte[]
                    {
                     2, 2, 1, 1, 3, 2 }
                     );

            this.BarcodeSymbols
                [
                 '4'
                ] =
                new CodeEntry
                    (
                     '4',
                     20,
                     new byte[]
                    {
                     2, 2, 1, 2, 3, 1 }
                     );

            this.BarcodeSymbols
                [
                 '5'
                ] =
                new CodeEntry
                    (
                     '5',
                     21,
                     new byte[]
                    {
                     2, 1, 3, 2, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 '6'
                ] =
                new CodeEntry
                    (
                     '6',
                     22,
                     new byte[]
                    {
                     2, 2, 3, 1, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 '7'
                ] =
                new CodeEntry
                    (
                     '7',
                     23,
                     new byte[]
                    {
                     3, 1, 2, 1, 3, 1 }
                     );

            this.BarcodeSymbols
                [
                 '8'
                ] =
                new CodeEntry
                    (
                     '8',
                     24,
                     new byte[]
                    {
                     3, 1, 1, 2, 2, 2 }
                     );

            this.BarcodeSymbols
                [
                 '9'
                ] =
                new CodeEntry
                    (
                     '9',
                     25,
                     new byte[]
                    {
                     3, 2, 1, 1, 2, 2 }
                     );

            this.BarcodeSymbols
                [
                 ':'
                ] =
                new CodeEntry
                    (
                     ':',
                     26,
                     new byte[]
                    {
                     3, 2, 1, 2, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 ';'
                ] =
                new CodeEntry
                    (
                     ';',
                     27,
                     new byte[]
                    {
                     3, 1, 2, 2, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 '<'
                ] =
                new CodeEntry
                    (
                     '<',
                     28,
                     new byte[]
                    {
                     3, 2, 2, 1, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 '='
                ] =
                new CodeEntry
                    (
                     '=',
                     29,
                     new byte[]
                    {
                     3, 2, 2, 2, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 '>'
                ] =
                new CodeEntry
                    (
                     '>',
                     30,
                     new byte[]
                    {
                     2, 1, 2, 1, 2, 3 }
                     );

            this.BarcodeSymbols
                [
                 '?'
                ] =
                new CodeEntry
                    (
                     '?',
                     31,
                     new byte[]
                    {
                     2, 1, 2, 3, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 '@'
                ] =
                new CodeEntry
                    (
                     '@',
                     32,
                     new byte[]
                    {
                     2, 3, 2, 1, 2, 1 }
                     );

            // Uppercase letters run from 'A' at 33 (0x41 − 32) to 'Z' at 58, with no gaps, since
            // they are consecutive characters.
            this.BarcodeSymbols
                [
                 'A'
                ] =
                new CodeEntry
                    (
                     'A',
                     33,
                     new byte[]
                    {
                     1, 1, 1, 3, 2, 3 }
                     );

            this.BarcodeSymbols
                [
                 'B'
                ] =
                new CodeEntry
                    (
                     'B',
                     34,
                     new byte[]
                    {
                     1, 3, 1, 1, 2, 3 }
                     );

            this.BarcodeSymbols
                [
                 'C'
                ] =
                new CodeEntry
                    (
                     'C',
                     35,
                     new byte[]
                    {
                     1, 3, 1, 3, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 'D'
                ] =
                new CodeEntry
                    (
                     'D',
                     36,
                     new byte[]
                    {
                     1, 1, 2, 3, 1, 3 }
                     );

            this.BarcodeSymbols
                [
                 'E'
                ] =
                new CodeEntry
                    (
                     'E',
                     37,
                     new byte[]
                    {
                     1, 3, 2, 1, 1, 3 }
                     );

            this.BarcodeSymbols
                [
                 'F'
                ] =
                new CodeEntry
                    (
                     'F',
                     38,
                     new byte[]
                    {
                     1, 3, 2, 3, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 'G'
                ] =
                new CodeEntry
                    (
                     'G',
                     39,
                     new byte[]
                    {
                     2, 1, 1, 3, 1, 3 }
                     );

            this.BarcodeSymbols
                [
                 'H'
                ] =
                new CodeEntry
                    (
                     'H',
                     40,
                     new byte[]
                    {
                     2, 3, 1, 1, 1, 3 }
                     );

            this.BarcodeSymbols
                [
                 'I'
                ] =
                new CodeEntry
                    (
                     'I',
                     41,
                     new byte[]
                    {
                     2, 3, 1, 3, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 'J'
                ] =
                new CodeEntry
                    (
                     'J',
                     42,
                     new byte[]
                    {
                     1, 1, 2, 1, 3, 3 }
                     );

            this.BarcodeSymbols
                [
                 'K'
                ] =
                new CodeEntry
                    (
                     'K',
                     43,
                     new byte[]
                    {
                     1, 1, 2, 3, 3, 1 }
                     );

            this.BarcodeSymbols
                [
                 'L'
                ] =
                new CodeEntry
                    (
                     'L',
                     44,
                     new byte[]
                    {
                     1, 3, 2, 1, 3, 1 }
                     );

            this.BarcodeSymbols
                [
                 'M'
                ] =
                new CodeEntry
                    (
                     'M',
                     45,
                     new byte[]
                    {
                     1, 1, 3, 1, 2, 3 }
                     );

            this.BarcodeSymbols
                [
                 'N'
                ] =
                new CodeEntry
                    (
                     'N',
                     46,
                     new byte[]
                    {
                     1, 1, 3, 3, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 'O'
                ] =
                new CodeEntry
                    (
                     'O',
                     47,
                     new byte[]
                    {
                     1, 3, 3, 1, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 'P'
                ] =
                new CodeEntry
                    (
                     'P',
                     48,
                     new byte[]
                    {
                     3, 1, 3, 1, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 'Q'
                ] =
                new CodeEntry
                    (
                     'Q',
                     49,
                     new byte[]
                    {
                     2, 1, 1, 3, 3, 1 }
                     );

            this.BarcodeSymbols
                [
                 'R'
                ] =
                new CodeEntry
                    (
                     'R',
                     50,
                     new byte[]
                    {
                     2, 3, 1, 1, 3, 1 }
                     );

            this.BarcodeSymbols
                [
                 'S'
                ] =
                new CodeEntry
                    (
                     'S',
                     51,
                     new byte[]
                    {
                     2, 1, 3, 1, 1, 3 }
                     );

            this.BarcodeSymbols
                [
                 'T'
                ] =
                new CodeEntry
                    (
                     'T',
                     52,
                     new byte[]
                    {
                     2, 1, 3, 3, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 'U'
                ] =
                new CodeEntry
                    (
                     'U',
                     53,
                     new byte[]
                    {
                     2, 1, 3, 1, 3, 1 }
                     );

            // 'V' holds 54, the remainder reached in the "12" example above, so that example's
            // check character would be 'V'.
            this.BarcodeSymbols
                [
                 'V'
                ] =
                new CodeEntry
                    (
                     'V',
                     54,
                     new byte[]
                    {
                     3, 1, 1, 1, 2, 3 }
                     );

            this.BarcodeSymbols
                [
                 'W'
                ] =
                new CodeEntry
                    (
                     'W',
                     55,
                     new byte[]
                    {
                     3, 1, 1, 3, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 'X'
                ] =
                new CodeEntry
                    (
                     'X',
                     56,
                     new byte[]
                    {
                     3, 3, 1, 1, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 'Y'
                ] =
                new CodeEntry
                    (
                     'Y',
                     57,
                     new byte[]
                    {
                     3, 1, 2, 1, 1, 3 }
                     );

            this.BarcodeSymbols
                [
                 'Z'
                ] =
                new CodeEntry
                    (
                     'Z',
                     58,
                     new byte[]
                    {
                     3, 1, 2, 3, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 '['
                ] =
                new CodeEntry
                    (
                     '[',
                     59,
                     new byte[]
                    {
                     3, 3, 2, 1, 1, 1 }
                     );

            // The backslash must be written '\\' as a C# literal; its value 60 still follows the
            // code-minus-32 rule (0x5C − 32).
            this.BarcodeSymbols
                [
                 '\\'
                ] =
                new CodeEntry
                    (
                     '\\',
                     60,
                     new byte[]
                    {
                     3, 1, 4, 1, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 ']'
                ] =
                new CodeEntry
                    (
                     ']',
                     61,
                     new byte[]
                    {
                     2, 2, 1, 4, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 '^'
                ] =
                new CodeEntry
                    (
                     '^',
                     62,
                     new byte[]
                    {
                     4, 3, 1, 1, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 '_'
                ] =
                new CodeEntry
                    (
                     '_',
                     63,
                     new byte[]
                    {
                     1, 1, 1, 2, 2, 4 }
                     );

            this.BarcodeSymbols
                [
                 '`'
                ] =
                new CodeEntry
                    (
                     '`',
                     64,
                     new byte[]
                    {
                     1, 1, 1, 4, 2, 2 }
                     );

            // Lowercase letters continue the same run, from 'a' at 65 (0x61 − 32) to 'z' at 90.
            this.BarcodeSymbols
                [
                 'a'
                ] =
                new CodeEntry
                    (
                     'a',
                     65,
                     new byte[]
                    {
                     1, 2, 1, 1, 2, 4 }
                     );

            this.BarcodeSymbols
                [
                 'b'
                ] =
                new CodeEntry
                    (
                     'b',
                     66,
                     new byte[]
                    {
                     1, 2, 1, 4, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 'c'
                ] =
                new CodeEntry
                    (
                     'c',
                     67,
                     new byte[]
                    {
                     1, 4, 1, 1, 2, 2 }
                     );

            this.BarcodeSymbols
                [
                 'd'
                ] =
                new CodeEntry
                    (
                     'd',
                     68,
                     new byte[]
                    {
                     1, 4, 1, 2, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 'e'
                ] =
                new CodeEntry
                    (
                     'e',
                     69,
                     new byte[]
                    {
                     1, 1, 2, 2, 1, 4 }
                     );

            this.BarcodeSymbols
                [
                 'f'
                ] =
                new CodeEntry
                    (
                     'f',
                     70,
                     new byte[]
                    {
                     1, 1, 2, 4, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 'g'
                ] =
                new CodeEntry
                    (
                     'g',
                     71,
                     new byte[]
                    {
                     1, 2, 2, 1, 1, 4 }
                     );

            this.BarcodeSymbols
                [
                 'h'
                ] =
                new CodeEntry
                    (
                     'h',
                     72,
                     new byte[]
                    {
                     1, 2, 2, 4, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 'i'
                ] =
                new CodeEntry
                    (
                     'i',
                     73,
                     new byte[]
                    {
                     1, 4, 2, 1, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 'j'
                ] =
                new CodeEntry
                    (
                     'j',
                     74,
                     new byte[]
                    {
                     1, 4, 2, 2, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 'k'
                ] =
                new CodeEntry
                    (
                     'k',
                     75,
                     new byte[]
                    {
                     2, 4, 1, 2, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 'l'
                ] =
                new CodeEntry
                    (
                     'l',
                     76,
                     new byte[]
                    {
                     2, 2, 1, 1, 1, 4 }
                     );

            this.BarcodeSymbols
                [
                 'm'
                ] =
                new CodeEntry
                    (
                     'm',
                     77,
                     new byte[]
                    {
                     4, 1, 3, 1, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 'n'
                ] =
                new CodeEntry
                    (
                     'n',
                     78,
                     new byte[]
                    {
                     2, 4, 1, 1, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 'o'
                ] =
                new CodeEntry
                    (
                     'o',
                     79,
                     new byte[]
                    {
                     1, 3, 4, 1, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 'p'
                ] =
                new CodeEntry
                    (
                     'p',
                     80,
                     new byte[]
                    {
                     1, 1, 1, 2, 4, 2 }
                     );

            this.BarcodeSymbols
                [
                 'q'
                ] =
                new CodeEntry
                    (
                     'q',
                     81,
                     new byte[]
                    {
                     1, 2, 1, 1, 4, 2 }
                     );

            this.BarcodeSymbols
                [
                 'r'
                ] =
                new CodeEntry
                    (
                     'r',
                     82,
                     new byte[]
                    {
                     1, 2, 1, 2, 4, 1 }
                     );

            this.BarcodeSymbols
                [
                 's'
                ] =
                new CodeEntry
                    (
                     's',
                     83,
                     new byte[]
                    {
                     1, 1, 4, 2, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 't'
                ] =
                new CodeEntry
                    (
                     't',
                     84,
                     new byte[]
                    {
                     1, 2, 4, 1, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 'u'
                ] =
                new CodeEntry
                    (
                     'u',
                     85,
                     new byte[]
                    {
                     1, 2, 4, 2, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 'v'
                ] =
                new CodeEntry
                    (
                     'v',
                     86,
                     new byte[]
                    {
                     4, 1, 1, 2, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 'w'
                ] =
                new CodeEntry
                    (
                     'w',
                     87,
                     new byte[]
                    {
                     4, 2, 1, 1, 1, 2 }
                     );

            this.BarcodeSymbols
                [
                 'x'
                ] =
                new CodeEntry
                    (
                     'x',
                     88,
                     new byte[]
                    {
                     4, 2, 1, 2, 1, 1 }
                     );

            this.BarcodeSymbols
                [
                 'y'
                ] =
                new CodeEntry
                    (
                     'y',
                     89,
                     new byte[]
                    {
                     2, 1, 2, 1, 4, 1 }
                     );

            this.BarcodeSymbols
                [
                 'z'
                ] =
                new CodeEntry
                    (
                     'z',
                     90,
                     new byte[]
                    {
                     2, 1, 4, 1, 2, 1 }
                     );

            this.BarcodeSymbols
                [
                 '{'
                ] =
                new CodeEntry
                    (
                     '{',
                     91,
                     new byte[]
                    {
                     4, 1, 2, 1, 2, 1 }
                     );

            // '|' is registered as an ordinary character with 92; it also falls inside the
            // \x20-\x7F range of the pattern.
            this.BarcodeSymbols
                [
                 '|'
                ] =
                new CodeEntry
                    (
                     '|',
                     92,
                     new byte[]
                    {
                     1, 1, 1, 1, 4, 3 }
                     );

            this.BarcodeSymbols
                [
                 '}'
                ] =
                new CodeEntry
                    (
                     '}',
                     93,
                     new byte[]
                    {
                     1, 1, 1, 3, 4, 1 }
                     );

            this.BarcodeSymbols
                [
                 '~'
                ] =
                new CodeEntry
                    (
                     '~',
                     94,
                     new byte[]
                    {
                     1, 3, 1, 1, 4, 1 }
                     );

            this.BarcodeSymbols
                [
                 '\u007F'
                ] =
                new CodeEntry
                    (
                     '\u007F',
                     95,
                     new byte[]
                    {
                     1, 1, 4, 1, 1, 3 }
                     );

            // From here the keys lie above the ASCII range and take 96 to 102, assigned in an
            // order that does not follow the keys: 'ð' gets 102 while 'ò' gets 96.
            // GetCharBySymbolPosition compares values rather than relying on key order, so this
            // ordering does not affect its result.
            this.BarcodeSymbols
                [
                 'ð'
                ] =
                new CodeEntry
                    (
                     'ð',
                     102,
                     new byte[]
                    {
                     4, 1, 1, 1, 3, 1}
                     );

            // 'ñ' takes 97; together with the neighbouring entries, each of 96 through 102 is used
            // exactly once in this block.
            this.BarcodeSymbols
                [
                 'ñ'
                ] =
                new CodeEntry
                    (
                     'ñ',
                     97,
                     new byte[]
                    {
                     4, 1, 1, 1, 1, 3 }
                     );

            this.BarcodeSymbols
                [
                 'ò'
                ] =
                new CodeEntry
                    (
                     'ò',
                     96,
                     new byte[]
                    {
                     1, 1, 4, 3, 1, 1 }
                     );

            // 'ó' takes 100.
            this.BarcodeSymbols
                [
                 'ó'
                ] =
                new CodeEntry
                    (
                     'ó',
                     100,
                     new byte[]
                    {
                     1, 1, 4, 1, 3, 1 }
                     );

            // 'ô' takes 98.
            this.BarcodeSymbols
                [
                 'ô'
                ] =
                new CodeEntry
                    (
                     'ô',
                     98,
                     new byte[]
                    {
                     4, 1, 1, 3, 1, 1 }
                     );

            // 'ü' takes 99.
            this.BarcodeSymbols
                [
                 'ü'
                ] =
                new CodeEntry
                    (
                     'ü',
                     99,
                     new byte[]
                    {
                     1, 1, 3, 1, 4, 1 }
                     );

            // 'ú' takes 101, completing 96 to 102 together with 'ð' at 102.
            this.BarcodeSymbols
                [
                 'ú'
                ] =
                new CodeEntry
                    (
                     'ú',
                     101,
                     new byte[]
                    {
                     3, 1, 1, 1, 4, 1 }
                     );

            // 104 lies above the 0-to-102 range of a remainder from a non-negative sum, so
            // GetCharBySymbolPosition can never select this entry as a check character in that
            // case; it appears in the sum only through the constant 104 added in
            // CalculateCheckDigit.
            this.BarcodeSymbols
                [
                 'ý'
                ] =
                new CodeEntry
                    (
                     'ý',
                     104,
                     new byte[]
                    {
                     2, 1, 1, 2, 1, 4 }
                     );

            // As the stop symbol set at the top of Initialize, this entry uses -1 rather than a
            // number from the 0-to-104 range used elsewhere, and it is the only entry with seven
            // values in its array.
            this.BarcodeSymbols
                [
                 'ÿ'
                ] =
                new CodeEntry
                    (
                     'ÿ',
                     -1,
                     new byte[]
                    {
                     2, 3, 3, 1, 1, 1, 2 }
                     );

            #endregion

        }

        /// <summary>
        /// Reverse lookup from a number to a character: walks every dictionary entry and returns
        /// the Symbol() of the first one whose Width() equals position, or '\x0' when none does.
        /// The cost is a linear scan of about a hundred entries per call. This code does not fix
        /// the enumeration order, so if two entries ever shared a Width() value, the character
        /// returned would depend on that order.
        /// </summary>
        char GetCharBySymbolPosition(int position)
        {
            // Reused for each entry in turn; it only holds the entry under inspection.
            CodeEntry symbol;
            // Non-generic enumeration, so each item is a DictionaryEntry whose Value has to be
            // cast back to CodeEntry.
            foreach
                (
                    System.Collections.DictionaryEntry item
                    in
                    this.BarcodeSymbols
                  )
            {
                // A direct cast, unlike the 'as' in CalculateCheckDigit: any stored value that is
                // not a CodeEntry would throw InvalidCastException here instead of being skipped.
                symbol =
                    (CodeEntry)
                    item.Value;
                // The match is on Width(), the same value CalculateCheckDigit multiplies into the
                // sum, so the forward and reverse directions read the same number from each entry.
                if
                    (
                    symbol.Width() ==
                    position
                    )
                {
                    // Returns on the first match, so the remaining entries are not examined.
                    return
                        symbol.Symbol();
                }
            }

            // '\x0' is the no-match result; CalculateCheckDigit puts it into the returned array
            // unchanged rather than treating it as an error.
            return '\x0';
        }

        #endregion
    }
}
