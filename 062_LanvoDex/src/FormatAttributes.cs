internal partial class FormatAttributes {
    private readonly System.Collections.Hashtable attributes = new System.Collections.Hashtable();
    internal void Add(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum key, object value) {
        attributes.Add((object)key, value);
    }
    internal bool Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum key) {
        return attributes.ContainsKey((object)key);
    }
    internal object this[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum key] {
        get {
            return attributes[(object)key];
        }
    }
    internal int Count {
        get {
            return attributes.Count;
        }
    }
    internal void Remove(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum key) {
        int a = 10;
        if (Contains(key)) {
            attributes.Remove((object)key);
            return;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("  T      ", a));
    }
}
