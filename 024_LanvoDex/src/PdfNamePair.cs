/// <summary>
/// An immutable pair of strings, plus five shared instances that the static getters return. No
/// member changes either name after construction. The private and protected constructors mean only
/// this class and its subclasses create pairs.
/// </summary>
internal class PdfNamePair {
    private string firstName;
    private string secondName;
    private static readonly PdfNamePair firstPair;
    private static readonly PdfNamePair secondPair;
    private static readonly PdfNamePair thirdPair;
    private static readonly PdfNamePair fourthPair;
    private static readonly PdfNamePair emptyPair;
    private PdfNamePair() {
    }
    protected PdfNamePair(string firstName, string secondName) {
        this.firstName = firstName;
        this.secondName = secondName;
    }
    internal static PdfNamePair GetFirstPair() {
        return firstPair;
    }
    internal static PdfNamePair GetSecondPair() {
        return secondPair;
    }
    internal static PdfNamePair GetThirdPair() {
        return thirdPair;
    }
    internal static PdfNamePair GetFourthPair() {
        return fourthPair;
    }
    internal static PdfNamePair GetEmptyPair() {
        return emptyPair;
    }
    internal string GetFirstName() {
        return firstName;
    }
    internal string GetSecondName() {
        return secondName;
    }
    /// <summary>
    /// Runs once, before the first static getter call, so each getter returns an instance built
    /// here. Every name comes from PdfNamedAction.b with key 18, except the empty pair's second
    /// name, which is string.Empty.
    /// </summary>
    static PdfNamePair() {
        int key = 18;
        firstPair = new PdfNamePair(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        secondPair = new PdfNamePair(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        thirdPair = new PdfNamePair(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        fourthPair = new PdfNamePair(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        emptyPair = new PdfNamePair(LanvoDex.Actions.PdfNamedAction.b("", key), string.Empty);
    }
}
