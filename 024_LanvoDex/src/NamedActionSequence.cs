/*
 * Fills a collection of named-action pairs inherited from DefaultNamedActionPairs. The constructor
 * builds both members of each pair with PdfNamedAction.b, calls Add fourteen times, then Remove
 * once, then Add once more.
 */
using LanvoDex.Actions;

internal class NamedActionSequence : DefaultNamedActionPairs
{
    public NamedActionSequence()
    {
        // The same local value of 15 is passed as the second argument to every PdfNamedAction.b
        // call, so changing it here affects all thirty-two calls.
        int Prefix = 15;
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        // The Remove runs after the fourteen Adds and before the final Add, so moving it can
        // change which pairs remain once the constructor finishes.
        Remove(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
        Add(PdfNamedAction.b("", Prefix), PdfNamedAction.b("", Prefix));
    }
}
