/// <summary>
/// Holds eight static strings, each set once during type initialization by calling PdfNamedAction.b
/// with the same two arguments, an empty string and 4. Callers read the fields directly, and
/// nothing in this class assigns them again.
/// </summary>
internal class NamedActionStrings {
    internal static string NamedAction1 = LanvoDex.Actions.PdfNamedAction.b("", 4);

    internal static string NamedAction2 = LanvoDex.Actions.PdfNamedAction.b("", 4);

    internal static string NamedAction3 = LanvoDex.Actions.PdfNamedAction.b("", 4);

    internal static string NamedAction4 = LanvoDex.Actions.PdfNamedAction.b("", 4);

    internal static string NamedAction5 = LanvoDex.Actions.PdfNamedAction.b("", 4);

    internal static string NamedAction6 = LanvoDex.Actions.PdfNamedAction.b("", 4);

    internal static string NamedAction7 = LanvoDex.Actions.PdfNamedAction.b("", 4);

    internal static string NamedAction8 = LanvoDex.Actions.PdfNamedAction.b("", 4);
}
