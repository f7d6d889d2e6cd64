/// <summary>
/// Holds eight internal static strings, each assigned from its own call to PdfNamedAction.b("", 1)
/// in the static constructor. The runtime runs that constructor once, before the first access to
/// any of the fields, so every read sees the assigned values; nothing in this class changes them
/// later.
/// </summary>
internal class ActionNameCache
{
    internal static string NamedActionOne;
    internal static string NamedActionTwo;
    internal static string NamedActionThree;
    internal static string NamedActionFour;
    internal static string NamedActionFive;
    internal static string NamedActionSix;
    internal static string NamedActionSeven;
    internal static string NamedActionEight;

    static ActionNameCache()
    {
        NamedActionOne = LanvoDex.Actions.PdfNamedAction.b("", 1);
        NamedActionTwo = LanvoDex.Actions.PdfNamedAction.b("", 1);
        NamedActionThree = LanvoDex.Actions.PdfNamedAction.b("", 1);
        NamedActionFour = LanvoDex.Actions.PdfNamedAction.b("", 1);
        NamedActionFive = LanvoDex.Actions.PdfNamedAction.b("", 1);
        NamedActionSix = LanvoDex.Actions.PdfNamedAction.b("", 1);
        NamedActionSeven = LanvoDex.Actions.PdfNamedAction.b("", 1);
        NamedActionEight = LanvoDex.Actions.PdfNamedAction.b("", 1);
    }
}
