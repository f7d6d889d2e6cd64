/*
 * Named string constants for typographic spaces, dashes, joiners, direction marks and other
 * special characters, plus four static strings set when the class is first used. The private
 * constructor keeps the class from being created.
 */
using LanvoDex.Actions;

internal class SpecialCharacters
{
    /// <summary>
    /// The four PrivateUse values lie in the Unicode Private Use Area, so what they show depends on
    /// the font that renders them.
    /// </summary>
    public const string PrivateUseF022 = "\uF022";
    public const string PrivateUseF021 = "\uF021";
    public const string PrivateUseF038 = "\uF038";
    public const string PrivateUseF02A = "\uF02A";
    public const string CurrencySign = "\u00A4";
    public const string PilcrowSign = "\u00B6";
    public const string NonBreakingHyphen = "\u2011";
    public const string UnitSeparator = "\u001F";
    public const string EmDash = "\u2014";
    public const string EnDash = "\u2013";
    public const string EmSpace = "\u2003";
    public const string EnSpace = "\u2002";
    public const string FourPerEmSpace = "\u2005";
    public const string IdeographicSpace = "\u3000";
    public const string HairSpace = "\u200A";
    public const string NoBreakSpace = "\u00A0";
    public const string ZeroWidthNonJoiner = "\u200C";
    public const string ZeroWidthJoiner = "\u200D";
    public const string LeftToRightMark = "\u200E";
    public const string RightToLeftMark = "\u200F";
    /// <summary>
    /// All four fields are set by the same DecryptString call with identical arguments.
    /// </summary>
    public static readonly string LocalizedTextFirst = PdfNamedAction.DecryptString("", 11);
    public static readonly string LocalizedTextSecond = PdfNamedAction.DecryptString("", 11);
    public static readonly string LocalizedTextThird = PdfNamedAction.DecryptString("", 11);
    public static readonly string LocalizedTextFourth = PdfNamedAction.DecryptString("", 11);

    private SpecialCharacters()
    {
    }
}
