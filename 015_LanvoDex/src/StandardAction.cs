/// <summary>
/// Provides five shared actions: next, previous, first and last page, and print. The static
/// constructor creates each one once from key and value strings returned by PdfNamedAction.b with
/// seed 2, except that print gets an empty value. The getters return these same objects on every
/// call, and the readonly fields cannot be replaced. The private parameterless constructor leaves
/// key and value null, and the protected one lets subclasses supply their own pair.
/// </summary>
class StandardAction
{
    static readonly StandardAction nextPage;
    static readonly StandardAction previousPage;
    static readonly StandardAction firstPage;
    static readonly StandardAction lastPage;
    static readonly StandardAction print;
    readonly string key = null;
    readonly string value = null;

    StandardAction() 
    {
    }
    protected StandardAction(string key, string value)
    {
        this.key = key;
        this.value = value;
    }
    internal static StandardAction GetNextPage()
    {
        return nextPage;
    }
    internal static StandardAction GetPreviousPage()
    {
        return previousPage;
    }
    internal static StandardAction GetFirstPage()
    {
        return firstPage;
    }
    internal static StandardAction GetLastPage()
    {
        return lastPage;
    }
    internal static StandardAction GetPrint()
    {
        return print;
    }
    internal string GetKey()
    {
        return key;
    }
    internal string GetValue()
    {
        return value;
    }
    static StandardAction()
    {
        int seed = 2;
        nextPage = new StandardAction(LanvoDex.Actions.PdfNamedAction.b("", seed), LanvoDex.Actions.PdfNamedAction.b("", seed));
        previousPage = new StandardAction(LanvoDex.Actions.PdfNamedAction.b("", seed), LanvoDex.Actions.PdfNamedAction.b("", seed));
        firstPage = new StandardAction(LanvoDex.Actions.PdfNamedAction.b("", seed), LanvoDex.Actions.PdfNamedAction.b("", seed));
        lastPage = new StandardAction(LanvoDex.Actions.PdfNamedAction.b("", seed), LanvoDex.Actions.PdfNamedAction.b("", seed));
        print = new StandardAction(LanvoDex.Actions.PdfNamedAction.b("", seed), string.Empty);
    }
}
