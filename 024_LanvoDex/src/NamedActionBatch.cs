/// <summary>
/// Passes a fixed sequence of sixteen string pairs from its constructor, fifteen through suv and
/// one through suu. Every string in every pair comes from PdfNamedAction.b called with an empty
/// string and 4.
/// </summary>
internal class NamedActionBatch : NamedActionRunner
{
    /// <summary>
    /// Nothing here reads parameters or state, so every instance makes the same sixteen calls in
    /// the same source order.
    /// </summary>
    public NamedActionBatch()
    {
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        // This fifteenth pair is the only one sent to suu instead of suv. It sits between the
        // fourteenth and sixteenth suv calls, so moving it changes where it falls in the sequence.
        this.suu(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        suv(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
    }
}
