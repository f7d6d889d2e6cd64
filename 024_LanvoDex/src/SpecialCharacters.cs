/*
 * Holds fixed Unicode characters as string constants, plus four strings computed once when the
 * class is first used. The constants are compile-time values. The NamedAction fields come from a
 * method call in the static constructor, so they have to be static readonly rather than const.
 */
using LanvoDex.Actions;

internal class SpecialCharacters
{
    public const string SpacerGlyphA = "\uF022";
    public const string SpacerGlyphB = "\uF021";
    public const string SpacerGlyphC = "\uF038";
    public const string SpacerGlyphD = "\uF02A";
    public const string CurrencyMarkSign = "\u00A4";
    public const string ParagraphSign = "\u00B6";
    public const string NonBreakingHyphen = "\u2011";
    public const string UnitSeparator = "\u001f";
    public const string EmDash = "\u2014";
    public const string EnDash = "\u2013";
    public const string EmSpace = "\u2003";
    public const string EnSpace = "\u2002";
    public const string ThreePerEmSpace = "\u2005";
    public const string IdeographicSpace = "\u3000";
    public const string HairSpace = "\u200A";
    public const string NoBreakSpace = "\u00A0";
    public const string ZeroWidthNonJoiner = "\u200c";
    public const string ZeroWidthJoiner = "\u200D";
    public const string LeftToRightMark = "\u200E";
    public const string RightToLeftMark = "\u200F";
    public static readonly string NamedActionOne;
    public static readonly string NamedActionTwo;
    public static readonly string NamedActionThree;
    public static readonly string NamedActionFour;
    
    /// <summary>
    /// Private, so the class is used only through its static members and is never instantiated.
    /// </summary>
    private SpecialCharacters() {
    }
    
    static SpecialCharacters() {
        // Each of the four fields gets its value from the same call with the same arguments.
        SpecialCharacters.NamedActionOne = PdfNamedAction.b("", 4);
        SpecialCharacters.NamedActionTwo = PdfNamedAction.b("", 4);
        SpecialCharacters.NamedActionThree = PdfNamedAction.b("", 4);
        SpecialCharacters.NamedActionFour = PdfNamedAction.b("", 4);
    }
}
