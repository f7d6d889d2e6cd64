/*
 * Holds one highlight color and hands it out in several forms. The value lives in kMain, set by
 * the constructor or by the one-argument setter, and read by each output method. ᜀ() pairs the
 * color with a string from PdfNamedAction.b in a one-element array. ᜂ(), which the explicit ct.ᜁ
 * forwards to, always yields an empty array. ᜀ(bnv) builds an sprḜ, passes it a string picked by a
 * switch on the color, and hands the result to the given bnv.
 */
using System.ComponentModel;
using LanvoDex.Actions;

internal class spr᩿ : ct
{
    internal enum WhighlightColorValues
    {
        /// <summary>
        /// Each member carries a lowercase, hyphenated text form in its Description attribute. The
        /// numeric values run from 0 to 17 in declaration order, with None and NullValue last.
        /// </summary>
        [Description("black")]
        Black = 0,
        [Description("blue")]
        Blue = 1,
        [Description("cyan")]
        Cyan = 2,
        [Description("green")]
        Green = 3,
        [Description("magenta")]
        Magenta = 4,
        [Description("red")]
        Red = 5,
        [Description("yellow")]
        Yellow = 6,
        [Description("white")]
        White = 7,
        [Description("dark-blue")]
        Dark_blue = 8,
        [Description("dark-cyan")]
        Dark_cyan = 9,
        [Description("dark-green")]
        Dark_green = 10,
        [Description("dark-magenta")]
        Dark_magenta = 11,
        [Description("dark-red")]
        Dark_red = 12,
        [Description("dark-yellow")]
        Dark_yellow = 13,
        [Description("dark-gray")]
        Dark_gray = 14,
        [Description("light-gray")]
        Light_gray = 15,
        [Description("none")]
        None = 16,
        [Description("null value")]
        NullValue = 17
    }

    /// <summary>
    /// The NullValue default is replaced at construction, because the only constructor assigns
    /// pvar.
    /// </summary>
    private WhighlightColorValues kMain = WhighlightColorValues.NullValue;

    internal spr᩿(WhighlightColorValues pvar)
    {
        kMain = pvar;
    }

    /// <summary>
    /// ᜁ reads the color and ᜀ(value) replaces it. The ᜀ overloads are told apart only by their
    /// parameter lists.
    /// </summary>
    public WhighlightColorValues ᜁ()
    {
        return kMain;
    }
    public void ᜀ(WhighlightColorValues value)
    {
        kMain = value;
    }

    /// <summary>
    /// A new array is built on each call. The enum is copied by value into the sprṀ, so a later
    /// setter call does not change arrays already returned.
    /// </summary>
    public sprṀ[] ᜀ()
    {
        string namespaceURI = string.Empty;
        return new sprṀ[] {
            new sprṀ( (PdfNamedAction.b(namespaceURI, 13)) ,    kMain)
        };
    }

    /// <summary>
    /// The array has no elements, so callers that loop over the result do nothing.
    /// </summary>
    public spr᷏[] ᜂ()
    {
        return new spr᷏[] { };
    }

    /// <summary>
    /// Calls made through the ct interface get the same empty result as ᜂ().
    /// </summary>
    spr᷏[] ct.ᜁ()
    {
        return this.ᜂ();
    }

    internal void ᜀ(bnv p0)
    {
        // A new sprḜ is made on each call, so nothing carries over between calls.
        sprḜ sprlast = new sprḜ((PdfNamedAction.b(string.Empty, 12)));

        WhighlightColorValues lkMain = this.kMain;
        switch (lkMain)
        {
            case WhighlightColorValues.Black:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Blue:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Cyan:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Green:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Magenta:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Red:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Yellow:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.White:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Dark_blue:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Dark_cyan:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Dark_green:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Dark_magenta:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Dark_red:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Dark_yellow:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Dark_gray:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            case WhighlightColorValues.Light_gray:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
            // This branch is taken for None (16), for NullValue (17) and for any integer cast
            // outside 0 to 17.
            default:
                sprlast.ᜃ((PdfNamedAction.b(string.Empty, 12)));
                break;
        }

        // The handoff comes after the switch, so p0 only ever receives an sprḜ that ᜃ has already
        // been called on.
        p0.ᜀ(sprlast);
    }
}
