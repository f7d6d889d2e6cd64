using System;

namespace WelriTec
{
    /// <summary>
    /// Footnote number format type;
    /// </summary>
    public enum FootnoteNumberFormat
    {
            /// <summary>
            /// Arabic numeral format.
            /// </summary>
            Arabic = 0,
            /// <summary>
            /// Double byte number format.
            /// </summary>
            DecimalFullWidth = 14,
            /// <summary>
            /// Hebrew letter format.
            /// </summary>
            Hebrew1 = 45,
            /// <summary>
            /// Hebrew letter format.
            /// </summary>
            Hebrew2 = 47,
            /// <summary>
            /// Arabic letter format.
            /// </summary>
            ArabicAlpha = 46,
            /// <summary>
            /// Arabic letter format
            /// </summary>
            ArabicAbjad = 48,
            /// <summary>
            /// UpperCaseRoman format.
            /// </summary>
            UpperCaseRoman = 1,
            /// <summary>
            /// lower case roman.
            /// </summary>
            LowerCaseRoman = 2,
            /// <summary>
            /// Upper case letter format.
            /// </summary>
            UpperCaseLetter = 3,
            /// <summary>
            /// Lower case letter format.
            /// </summary>
            LowerCaseLetter = 4,
            /// <summary>
            /// Number footnote of the document
            /// </summary>
            Chicago = 9,
            /// <summary>
            /// The Chinese Simplified number format.
            /// </summary>
            ChineseLegalSimplified = 38,
            /// <summary>
            /// Chinese counting-thousand number format. Members here carry explicit codes that do
            /// not follow declaration order (39 sits between 38 and 30, and 14 and 45 to 48 are
            /// scattered). The numbers, not the positions, identify each format, so a new member
            /// needs an unused number and existing values must not be renumbered.
            /// </summary>
            ChineseCountingThousand = 39,
            /// <summary>
            /// The Chinese Ideograph Traditional number format.
            /// </summary>
            IdeographTraditional = 30,
            /// <summary>
            /// The Chinese Zodiac number format.
            /// </summary>
            IdeographZodiac = 31,
            /// <summary>
            /// circled chinese numeral.
            /// </summary>
            DecimalEnclosedCircleChinese = 28,
            /// <summary>
            /// The Chinese Ideograph Enclosed Circle number format
            /// </summary>
            IdeographEnclosedCircle = 29,
            /// <summary>
            /// None format.
            /// </summary>
            None = 255,
    }
}
