/// <summary>
/// Holds two small subclasses: PointScaler rebuilds a PdfColor after scaling a ScaleState value,
/// and NamedItemImpl resolves its name through PointParser.alux and clones by copying that name.
/// </summary>
internal class PointScaler : Prototype {
    public override PdfColor __n4e07408562bedb8b60ce05c1(PdfColor A_0) {
        ScaleState state = new ScaleState(A_0);
        // The current afyt value is multiplied by ibc().afge() and stored back, so 2 times 1.5
        // stores 3.
        state.afyt(state.afyt() * ibc().afge());
        return new PdfColor(A_0.yiw(), state.afyv());
    }

    protected override Prototype __n4e07408562bedb8b60ce05c1() {
        return new PointScaler();
    }
}

internal partial class NamedItemImpl : NamedItem {
    public NamedItemImpl() {
    }

    public NamedItemImpl(string A_0) {
        name = A_0;
    }

    public string Name {
        get {
            // A null name is replaced with an empty string, so Name never returns null.
            if (name == null) {
                name = string.Empty;
            }
            return name;
        }
        set {
            name = value;
        }
    }

    protected override PdfColor Resolve(Source A_0) {
        return PointParser.alux(Name);
    }

    public override Snapshot Clone() {
        NamedItemImpl copy = new NamedItemImpl();
        copy.Name = Name;
        __n3fdba35f04dc8c462986c992(copy);
        return copy;
    }
}
