/// <summary>
/// Holds one OmlverticalJustificationType and turns it into output in two ways: GetAttributes
/// reports it as a single attribute with no children, and Write appends one key/value entry for it
/// to a ContentBuilder. Both methods take their names from PdfNamedAction.b with key 3.
/// </summary>
internal class VerticalJustificationElement : ContentElement2 {
    private VerticalJustificationElement.OmlverticalJustificationType justificationType;
    internal VerticalJustificationElement(VerticalJustificationElement.OmlverticalJustificationType justificationType) {
        this.justificationType = justificationType;
    }
    public ActionEntry2[] GetAttributes() {
        int key = 3;
        // The entry pairs the name with the enum value itself, not with its Description text.
        return new ActionEntry2[]{new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", key), justificationType)};
    }
    public ActionEntry[] GetChildren() {
        // Returns an empty array, not null.
        return new ActionEntry[0];
    }
    internal void Write(ContentBuilder builder, Document2 document) {
        int key = 3;
        // Only Top, Center and Bottom have their own cases, so Both, NullValue and any int outside
        // the enum reach default, and every path appends exactly one entry.
        switch (justificationType) {
        case VerticalJustificationElement.OmlverticalJustificationType.Top:
            builder.Append(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key)));
            break;
        case VerticalJustificationElement.OmlverticalJustificationType.Center:
            builder.Append(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key)));
            break;
        case VerticalJustificationElement.OmlverticalJustificationType.Bottom:
            builder.Append(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key)));
            break;
        default:
            builder.Append(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key)));
            break;
        }
    }
    /// <summary>
    /// The members have fixed values 0 to 4, so an int cast to this enum keeps its meaning, and
    /// each Description attribute holds the member's text form.
    /// </summary>
    internal enum OmlverticalJustificationType : int {
        [System.ComponentModel.Description("top")]
        Top = 0,
        [System.ComponentModel.Description("center")]
        Center = 1,
        [System.ComponentModel.Description("both")]
        Both = 2,
        [System.ComponentModel.Description("bottom")]
        Bottom = 3,
        [System.ComponentModel.Description("null value")]
        NullValue = 4,
    }
}
