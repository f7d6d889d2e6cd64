/*
 * Fills the NamedActionPairs base at construction with sixteen two-argument calls in source order:
 * fifteen through SetByOctalCode and one through ReplaceByOctalCode, with both arguments of every
 * call taken from PdfNamedAction.b given the same inputs.
 */
using LanvoDex.Actions;

internal class NamedActionSamples : NamedActionPairs
{
    public NamedActionSamples()
    {
        // Every PdfNamedAction.b call below receives this 19 as its second argument, so changing
        // it affects all thirty-two calls.
        int a = 19;
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        // This is the only ReplaceByOctalCode call; it runs after the fourteen SetByOctalCode
        // calls above it and before the final one.
        this.ReplaceByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        SetByOctalCode(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
    }
}
