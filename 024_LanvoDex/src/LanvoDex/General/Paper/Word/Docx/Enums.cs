/*
 * Token sets for several WordprocessingML-style properties: frame anchor, vertical and horizontal
 * alignment, font hint, number format and height rule. Every member carries a
 * System.ComponentModel.Description that holds its literal token string. A member's name is not
 * its token (Upper_roman, but "upper-roman"), so converting a member to its string, or back, means
 * reading that attribute by reflection. Each enum ends with NullValue, described as "null value",
 * after all of its real tokens.
 */
using System;
using System.ComponentModel;

namespace LanvoDex.General.Paper.Word.Docx
{
    // align type
    internal enum WAnchorValue
    {
        /// <summary>
        /// Values start at 0, so default(WAnchorValue) is Text, not NullValue. A field that is
        /// never assigned therefore reads as the "text" anchor.
        /// </summary>
        [global::System.ComponentModel.Description("text")]
        Text = 0,
        [global::System.ComponentModel.Description("margin")]
        Margin = 1,
        [global::System.ComponentModel.Description("page")]
        Page = 2,
        [global::System.ComponentModel.Description("null value")]
        NullValue = 3
    }

    /// <summary>
    /// Inline takes 0 and so is the default. The tokens top through outside follow as 1 to 5, and
    /// NullValue is 6.
    /// </summary>
    internal enum WyAlignType
    {
        [global::System.ComponentModel.Description("inline")]
        Inline = 0,
        [global::System.ComponentModel.Description("top")]
        Top = 1,
        [global::System.ComponentModel.Description("center")]
        Center = 2,
        [global::System.ComponentModel.Description("bottom")]
        Bottom = 3,
        [global::System.ComponentModel.Description("inside")]
        Inside = 4,
        [global::System.ComponentModel.Description("outside")]
        Outside = 5,
        [global::System.ComponentModel.Description("null value")]
        NullValue = 6
    }

    /// <summary>
    /// This enum covers the horizontal axis. Left and right take the place of inline, top and
    /// bottom, so a shared name has a different number in each enum. For example, Center is 1 here
    /// but 2 in WyAlignType, so casting between the two enums mislabels the value.
    /// </summary>
    internal enum WxAlignType
    {
        [global::System.ComponentModel.Description("left")]
        Left = 0,
        [global::System.ComponentModel.Description("center")]
        Center = 1,
        [global::System.ComponentModel.Description("right")]
        Right = 2,
        [global::System.ComponentModel.Description("inside")]
        Inside = 3,
        [global::System.ComponentModel.Description("outside")]
        Outside = 4,
        [global::System.ComponentModel.Description("null value")]
        NullValue = 5
    }
    /// <summary>
    /// There are three real tokens, default, fareast and cs, at 0 to 2, with NullValue at 3.
    /// Default is the value of an unassigned field.
    /// </summary>
    internal enum WhintType
    {
        [global::System.ComponentModel.Description("default")]
        Default = 0,
        [global::System.ComponentModel.Description("fareast")]
        Fareast = 1,
        [global::System.ComponentModel.Description("cs")]
        Cs = 2,
        [global::System.ComponentModel.Description("null value")]
        NullValue = 3
    }

    /// <summary>
    /// Sixty-one real format tokens sit at 0 to 60 in declaration order, followed by NullValue at
    /// 61. Member names swap each hyphen for an underscore and capitalise the first letter, for
    /// example Japanese_digital_ten_thousand for "japanese-digital-ten-thousand". The Description
    /// holds the exact string.
    /// </summary>
    internal enum OmlnumberFormatValue
    {
        [global::System.ComponentModel.Description("decimal")]
        Decimal = 0,
        [global::System.ComponentModel.Description("upper-roman")]
        Upper_roman = 1,
        [global::System.ComponentModel.Description("lower-roman")]
        Lower_roman = 2,
        [global::System.ComponentModel.Description("upper-letter")]
        Upper_letter = 3,
        [global::System.ComponentModel.Description("lower-letter")]
        Lower_letter = 4,
        [global::System.ComponentModel.Description("ordinal")]
        Ordinal = 5,
        [global::System.ComponentModel.Description("cardinal-text")]
        Cardinal_text = 6,
        [global::System.ComponentModel.Description("ordinal-text")]
        Ordinal_text = 7,
        [global::System.ComponentModel.Description("hex")]
        Hex = 8,
        [global::System.ComponentModel.Description("chicago")]
        Chicago = 9,
        [global::System.ComponentModel.Description("ideograph-digital")]
        Ideograph_digital = 10,
        [global::System.ComponentModel.Description("japanese-counting")]
        Japanese_counting = 11,
        [global::System.ComponentModel.Description("aiueo")]
        Aiueo = 12,
        [global::System.ComponentModel.Description("iroha")]
        Iroha = 13,
        [global::System.ComponentModel.Description("decimal-full-width")]
        Decimal_full_width = 14,
        [global::System.ComponentModel.Description("decimal-half-width")]
        Decimal_half_width = 15,
        [global::System.ComponentModel.Description("japanese-legal")]
        Japanese_legal = 16,
        [global::System.ComponentModel.Description("japanese-digital-ten-thousand")]
        Japanese_digital_ten_thousand = 17,
        [global::System.ComponentModel.Description("decimal-enclosed-circle")]
        Decimal_enclosed_circle = 18,
        /// <summary>
        /// Its token "decimal-full-width2" differs from Decimal_full_width's "decimal-full-width"
        /// (14) only by the trailing 2. A token lookup must therefore match the whole string, not a
        /// prefix. Korean_digital2 at 44 works the same way.
        /// </summary>
        [global::System.ComponentModel.Description("decimal-full-width2")]
        Decimal_full_width2 = 19,
        [global::System.ComponentModel.Description("aiueo-full-width")]
        Aiueo_full_width = 20,
        [global::System.ComponentModel.Description("iroha-full-width")]
        Iroha_full_width = 21,
        [global::System.ComponentModel.Description("decimal-zero")]
        Decimal_zero = 22,
        [global::System.ComponentModel.Description("bullet")]
        Bullet = 23,
        [global::System.ComponentModel.Description("ganada")]
        Ganada = 24,
        [global::System.ComponentModel.Description("chosung")]
        Chosung = 25,
        [global::System.ComponentModel.Description("decimal-enclosed-fullstop")]
        Decimal_enclosed_fullstop = 26,
        [global::System.ComponentModel.Description("decimal-enclosed-paren")]
        Decimal_enclosed_paren = 27,
        [global::System.ComponentModel.Description("decimal-enclosed-circle-chinese")]
        Decimal_enclosed_circle_chinese = 28,
        [global::System.ComponentModel.Description("ideograph-enclosed-circle")]
        Ideograph_enclosed_circle = 29,
        [global::System.ComponentModel.Description("ideograph-traditional")]
        Ideograph_traditional = 30,
        [global::System.ComponentModel.Description("ideograph-zodiac")]
        Ideograph_zodiac = 31,
        [global::System.ComponentModel.Description("ideograph-zodiac-traditional")]
        Ideograph_zodiac_traditional = 32,
        [global::System.ComponentModel.Description("taiwanese-counting")]
        Taiwanese_counting = 33,
        [global::System.ComponentModel.Description("ideograph-legal-traditional")]
        Ideograph_legal_traditional = 34,
        [global::System.ComponentModel.Description("taiwanese-counting-thousand")]
        Taiwanese_counting_thousand = 35,
        [global::System.ComponentModel.Description("taiwanese-digital")]
        Taiwanese_digital = 36,
        [global::System.ComponentModel.Description("chinese-counting")]
        Chinese_counting = 37,
        [global::System.ComponentModel.Description("chinese-legal-simplified")]
        Chinese_legal_simplified = 38,
        [global::System.ComponentModel.Description("chinese-counting-thousand")]
        Chinese_counting_thousand = 39,
        [global::System.ComponentModel.Description("chinese-not-impl")]
        Chinese_not_impl = 40,
        [global::System.ComponentModel.Description("korean-digital")]
        Korean_digital = 41,
        [global::System.ComponentModel.Description("korean-counting")]
        Korean_counting = 42,
        [global::System.ComponentModel.Description("korean-legal")]
        Korean_legal = 43,
        [global::System.ComponentModel.Description("korean-digital2")]
        Korean_digital2 = 44,
        [global::System.ComponentModel.Description("vietnamese-counting")]
        Vietnamese_counting = 45,
        [global::System.ComponentModel.Description("russian-lower")]
        Russian_lower = 46,
        [global::System.ComponentModel.Description("russian-upper")]
        Russian_upper = 47,
        /// <summary>
        /// None is a real token ("none") at 48 and is a separate member from NullValue at 61. The
        /// two must not be conflated when mapping tokens.
        /// </summary>
        [global::System.ComponentModel.Description("none")]
        None = 48,
        [global::System.ComponentModel.Description("number-in-dash")]
        Number_in_dash = 49,
        [global::System.ComponentModel.Description("hebrew-1")]
        Hebrew_1 = 50,
        [global::System.ComponentModel.Description("hebrew-2")]
        Hebrew_2 = 51,
        [global::System.ComponentModel.Description("arabic-alpha")]
        Arabic_alpha = 52,
        [global::System.ComponentModel.Description("arabic-abjad")]
        Arabic_abjad = 53,
        [global::System.ComponentModel.Description("hindi-vowels")]
        Hindi_vowels = 54,
        [global::System.ComponentModel.Description("hindi-consonants")]
        Hindi_consonants = 55,
        [global::System.ComponentModel.Description("hindi-numbers")]
        Hindi_numbers = 56,
        [global::System.ComponentModel.Description("hindi-counting")]
        Hindi_counting = 57,
        [global::System.ComponentModel.Description("thai-letters")]
        Thai_letters = 58,
        [global::System.ComponentModel.Description("thai-numbers")]
        Thai_numbers = 59,
        [global::System.ComponentModel.Description("thai-counting")]
        Thai_counting = 60,
        /// <summary>
        /// NullValue is 61, one past Thai_counting. Inserting a token before it shifts this number,
        /// so any stored 61 would change meaning.
        /// </summary>
        [global::System.ComponentModel.Description("null value")]
        NullValue = 61
    }

    /// <summary>
    /// The height rule tokens are auto (0, also the default), exact (1) and at-least (2). The
    /// member name At_least replaces the hyphen in its token with an underscore.
    /// </summary>
    internal enum WheightRuleType
    {
        [global::System.ComponentModel.Description("auto")]
        Auto = 0,
        [global::System.ComponentModel.Description("exact")]
        Exact = 1,
        [global::System.ComponentModel.Description("at-least")]
        At_least = 2,
        [global::System.ComponentModel.Description("null value")]
        NullValue = 3
    }
}
