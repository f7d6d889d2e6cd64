/*
 * Turns a positive number into text in one of several styles: plain digits, Latin letters or Roman
 * numerals, with the lettered styles in upper or lower case. FormatNumber picks the style. Roman
 * numerals come from greedy subtraction over a fixed value table. Letters come from a bijective
 * base-26 split into digits 1 to 26; ToValueStack pushes these least significant first, so ToLatin
 * pops them most significant first and WriteCharacter maps each to a capital letter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex;

    internal class NumberFormatter
    {
        private const float ValuePerGlyph = 26;

        private const int MaxAlphaBaseValueLen = 64;
        
        /// <summary>
        /// None and any unlisted style give an empty string. The lower-case styles are the
        /// upper-case result passed through ToLower, which uses the current culture.
        /// </summary>
        public static string FormatNumber(int value, PdfNumberStyle format)
        {
            switch (format)
            {
                case PdfNumberStyle.None:
                    return String.Empty;
                case PdfNumberStyle.Numeric:
                    return value.ToString();
                case PdfNumberStyle.UpperLatin:
                    return ToLatin(value);
                case PdfNumberStyle.LowerLatin:
                    return ToLatin(value).ToLower();
                case PdfNumberStyle.UpperRoman:
                    return ToRoman(value);
                case PdfNumberStyle.LowerRoman:
                    return ToRoman(value).ToLower();
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// RomanDigit takes value by ref and leaves the remainder for the next, smaller pair, so
        /// the calls must run from 1000 down. For example, 1994 yields M, CM, XC, IV, giving
        /// "MCMXCIV". Zero or a negative value gives an empty string, and values of 4000 and up
        /// repeat M.
        /// </summary>
        private static string ToRoman(int value)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(RomanDigit(ref value, 1000, "M"));
            builder.Append(RomanDigit(ref value, 900, "CM"));
            builder.Append(RomanDigit(ref value, 500, "D"));
            builder.Append(RomanDigit(ref value, 400, "CD"));
            builder.Append(RomanDigit(ref value, 100, "C"));
            builder.Append(RomanDigit(ref value, 90, "XC"));
            builder.Append(RomanDigit(ref value, 50, "L"));
            builder.Append(RomanDigit(ref value, 40, "XL"));
            builder.Append(RomanDigit(ref value, 10, "X"));
            builder.Append(RomanDigit(ref value, 9, "IX"));
            builder.Append(RomanDigit(ref value, 5, "V"));
            builder.Append(RomanDigit(ref value, 4, "IV"));
            builder.Append(RomanDigit(ref value, 1, "I"));
            return builder.ToString();

        }

        private static string RomanDigit(ref int value, int baseValue, string baseLetter)
        {
            StringBuilder result = new StringBuilder();
            while (value >= baseValue)
            {
                value -= baseValue;
                result.Append(baseLetter);
            }

            return result.ToString();
        }

        private static string ToLatin(int value)
        {
            var valueStacke = ToValueStack(value);
            var alphaBuilder = new StringBuilder();

            while (valueStacke.Count > 0)
            {
                var curValue = valueStacke.Pop();
                WriteCharacter(alphaBuilder, curValue);
            }

            return alphaBuilder.ToString();
        }

        /// <summary>
        /// The work is done in float arithmetic. A remainder of 0 means the digit is 26 (Z) with
        /// one borrowed from the next place. For example, 27 leaves remainder 1 and num about 1.04,
        /// then 1 is pushed, giving "AA". 52 leaves remainder 0, so num becomes 52/26 - 1 = 1 and
        /// 26 is pushed, then 1, giving "AZ". 26 never enters the loop and gives "Z". Zero or a
        /// negative value throws, unlike ToRoman.
        /// </summary>
        private static Stack<int> ToValueStack(float num)
        {
            if (num <= 0)
            {
                throw new ArgumentOutOfRangeException("num", "Only values above zero can be converted to latin letters.");
            }

            float remainder = 0;
            Stack<int> result = new Stack<int>();

            while ((int)num > ValuePerGlyph)
            {
                remainder = num % ValuePerGlyph;
                if (remainder != 0)
                {
                    num /= ValuePerGlyph;
                }
                else
                {
                    num = num / ValuePerGlyph - 1;
                    remainder = ValuePerGlyph;
                }
                result.Push((int)remainder);
            }

            if (num > 0)
            {
                result.Push((int)num);
            }

            return result;
        }

        /// <summary>
        /// 64 + 1 is 'A' and 64 + 26 is 'Z'. Anything outside 1 to 26 throws.
        /// </summary>
        private static void WriteCharacter(StringBuilder alphaBuilder, int curValue)
        {
            if (alphaBuilder == null)
            {
                throw new ArgumentNullException("alphaBuilder");
            }

            if (curValue <= 0 || curValue > 26)
            {
                throw new ArgumentOutOfRangeException("curValue", "Only values from 1 to 26 can be written.");
            }

            var character = (char)(64 + curValue);
            alphaBuilder.Append(character);
        }

        public NumberFormatter()
        {
        }
    }
