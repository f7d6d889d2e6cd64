internal partial class ElementCollection : Node {
    internal System.Collections.ArrayList GetItems() {
        return items;
    }
    internal void SetItems(System.Collections.ArrayList value) {
        items = value;
    }
    /// <summary>
    /// Wraps the element in a new TextRun2 and returns the index that ArrayList.Add assigned to it,
    /// which is the item count before the call.
    /// </summary>
    internal int AddElement(IFlowElement element) {
        return GetItems().Add(new TextRun2(element));
    }
    /// <summary>
    /// Replaces the current contents. The layout is a 16-bit run count, then a 16-bit word that
    /// must be zero or an exception is thrown, then that many runs. A zero or negative count leaves
    /// the list empty.
    /// </summary>
    protected override void ReadFrom(System.IO.BinaryReader reader) {
        GetItems().Clear();
        short count = reader.ReadInt16();
        if (reader.ReadInt16() != 0) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        for (int i = 0; i < count; i++) {
            TextRun2 run = new TextRun2();
            run.__n5feceb66ffc86f38d952786c(reader);
            GetItems().Add(run);
        }
    }
    /// <summary>
    /// Writes the count, a zero word and each run in the same order ReadFrom expects.
    /// </summary>
    protected override void WriteTo(System.IO.BinaryWriter writer) {
        BinaryHelper.hxg(writer, GetItems().Count);
        BinaryHelper.hxg(writer, 0);
        foreach (TextRun2 run in GetItems()) {
            run.__n06de973bb45531d52cdbd483(writer);
        }
    }
    /// <summary>
    /// Returns the position of the first run whose agad or agae equals the name, or -1 if no run
    /// matches.
    /// </summary>
    internal int IndexOfElement(string name) {
        foreach (TextRun2 run in GetItems()) {
            if (run.agad() == name || run.agae() == name) {
                return GetItems().IndexOf(run);
            }
        }
        return -1;
    }
    public ElementCollection() {
        // Starting with an empty list keeps GetItems from returning null unless SetItems passes
        // null.
        items = new System.Collections.ArrayList();
    }
}
