/*
 * String constants for single Unicode characters (dashes, spaces, joiners, direction marks,
 * private-use code points), plus four strings computed at class initialization. The private
 * constructor blocks instances, so callers use the static members only.
 */
using LanvoDex.Actions;

internal class SpecialCharacters
{
    /// <summary>
    /// A const value is compiled into the code that uses it, so changing one means rebuilding every
    /// caller.
    /// </summary>
    public const string PrivateUseF022 = "\uF022";
    public const string PrivateUseF021 = "\uF021";
    public const string PrivateUseF038 = "\uF038";
    public const string PrivateUseF02A = "\uF02A";
    public const string CurrencySign = "¤";
    public const string ParagraphMark = "¶";
    public const string NonBreakingHyphen = "‑";
    public const string UnitSeparator = "\u001F";
    public const string EmDash = "—";
    public const string EnDash = "–";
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
    public static readonly string NamedActionOne;
    public static readonly string NamedActionTwo;
    public static readonly string NamedActionThree;
    public static readonly string NamedActionFour;

    private SpecialCharacters()
    {
    }

    /// <summary>
    /// This runs once, before the first access to any NamedAction field. Each value comes from
    /// PdfNamedAction.b with a literal and the same num, 7, which is why those fields are readonly
    /// rather than const.
    /// </summary>
    static SpecialCharacters()
    {
        int num = 7;
        NamedActionOne = PdfNamedAction.b("\u000b:80502;\v8973?", num);
        NamedActionTwo = PdfNamedAction.b("\u000b1;70578;", num);
        NamedActionThree = PdfNamedAction.b("\u000b?706;", num);
        NamedActionFour = PdfNamedAction.b("\u000b43<?=?;:;4", num);
    }
}
