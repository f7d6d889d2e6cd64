/// <summary>
/// Holds a byte weight, zero when built with the parameterless constructor, and exposes it only as
/// a single item whose value is the weight formatted into text; it has no child nodes.
/// </summary>
internal class WeightedValue : ElementBase, DestinationBase {
    private byte weight;

    public byte Weight {
        get { return weight; }
        set { weight = value; }
    }

    internal WeightedValue() { }

    internal WeightedValue(byte weight) {
        this.weight = weight;
    }

    public string GetValueText() {
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", (byte)18), (object)weight);
    }

    public ChildNode[] CreateNodes() {
        return new ChildNode[0];
    }

    public ActionItem[] CreateItems() {
        return new ActionItem[1] {
            new ActionItem(LanvoDex.Actions.PdfNamedAction.b("", (byte)17), GetValueText())
        };
    }
}
