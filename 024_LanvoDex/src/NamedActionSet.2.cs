/// <summary>
/// Subclasses NamedActionSetup and does all of its work in its constructor, which makes sixteen
/// calls in a fixed order. Each call passes two strings produced by PdfNamedAction.b with the key
/// 5. Fifteen of the calls go to valbemex and one goes to swe, both reached through the base type.
/// Changing the order or the number of calls changes what the base type receives.
/// </summary>
internal class NamedActionSet : NamedActionSetup
{
    public NamedActionSet()
    {
        // One key is shared by every string produced in this constructor.
        int key = 5;

        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        // This is the only call routed to swe. It stays at fifteenth position because the calls
        // run strictly in sequence.
        this.swe(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        valbemex(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
    }
}
