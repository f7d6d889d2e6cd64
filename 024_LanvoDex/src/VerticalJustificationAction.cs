/// <summary>
/// Wraps one vertical justification value, fixed at construction, and emits it two ways: as a
/// single child node carrying the enum value, and as one key/value pair handed to the writer in
/// WriteTo. It creates no entries.
/// </summary>
internal class VerticalJustificationAction : ElementBase {
    private VerticalJustificationAction.OmlverticalJustificationType justification;

    internal VerticalJustificationAction(VerticalJustificationAction.OmlverticalJustificationType justification) {
        this.justification = justification;
    }

    public ChildNode[] CreateNodes() {
        // The value is boxed as System.Enum, so the node receives the enum member itself.
        return new ChildNode[1] { new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", (byte)8), (System.Enum)justification) };
    }

    public ActionItem[] CreateEntries() {
        return new ActionItem[0];
    }

    internal void WriteTo(ActionWriter writer, WriteContext context) {
        // Each named case and the default write exactly one pair; the default handles NullValue
        // and any other integer cast to the enum.
        switch (justification) {
            case OmlverticalJustificationType.Top:
                writer.akff(new ActionPair(LanvoDex.Actions.PdfNamedAction.b("", (byte)2), LanvoDex.Actions.PdfNamedAction.b("", (byte)2)));
                break;
            case OmlverticalJustificationType.Center:
                writer.akff(new ActionPair(LanvoDex.Actions.PdfNamedAction.b("", (byte)2), LanvoDex.Actions.PdfNamedAction.b("", (byte)2)));
                break;
            case OmlverticalJustificationType.Both:
                writer.akff(new ActionPair(LanvoDex.Actions.PdfNamedAction.b("", (byte)2), LanvoDex.Actions.PdfNamedAction.b("", (byte)2)));
                break;
            case OmlverticalJustificationType.Bottom:
                writer.akff(new ActionPair(LanvoDex.Actions.PdfNamedAction.b("", (byte)2), LanvoDex.Actions.PdfNamedAction.b("", (byte)2)));
                break;
            default:
                writer.akff(new ActionPair(LanvoDex.Actions.PdfNamedAction.b("", (byte)2), LanvoDex.Actions.PdfNamedAction.b("", (byte)2)));
                break;
        }
    }

    /// <summary>
    /// The Description attributes give each member a lowercase text name; NullValue has no case of
    /// its own in WriteTo and reaches the default branch.
    /// </summary>
    internal enum OmlverticalJustificationType {
        [System.ComponentModel.Description("top")]
        Top = 0,
        [System.ComponentModel.Description("center")]
        Center = 1,
        [System.ComponentModel.Description("both")]
        Both = 2,
        [System.ComponentModel.Description("bottom")]
        Bottom = 3,
        [System.ComponentModel.Description("null value")]
        NullValue = 4
    }
}
