/*
 * Fills a table of string pairs when the object is built: the constructor makes sixteen calls on
 * inherited NamedActionPairWriter members, and each call passes two strings returned by
 * PdfNamedAction.DecryptString. The class holds no state of its own, so all entries live in the
 * base type and are in place once construction ends.
 */
using LanvoDex.Actions;

internal class NamedActionPairTable: NamedActionPairWriter
{
    public NamedActionPairTable()
    {
        // Every DecryptString call below gets this same value as its second argument, so changing
        // it affects all thirty-two results at once.
        int num = 9;
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        // This is the only entry written with SetOctalEntry rather than AddOctalEntry, and it runs
        // after fourteen AddOctalEntry calls and before the last one.
        this.SetOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
        this.AddOctalEntry(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
    }
}
