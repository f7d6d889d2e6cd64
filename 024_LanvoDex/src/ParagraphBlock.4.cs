internal partial class ParagraphBlock : Node {
    /// <summary>
    /// The style, count and four BorderStyle objects are written and read as one fixed sequence, so
    /// their order must match in ReadFrom and WriteTo.
    /// </summary>
    internal ParagraphStyle GetStyle() {
        return style;
    }
    internal void SetStyle(ParagraphStyle value) {
        style = value;
    }
    internal int GetCount() {
        return count;
    }
    internal void SetCount(int value) {
        count = value;
    }
    /// <summary>
    /// This parameterless SetStyle returns the border field, which SetBorder assigns. ReadFrom and
    /// WriteTo use it as the border accessor.
    /// </summary>
    internal BorderStyle SetStyle() {
        return border;
    }
    internal void SetBorder(BorderStyle value) {
        border = value;
    }
    internal BorderStyle GetFirstRun() {
        return firstRun;
    }
    internal void SetFirstRun(BorderStyle value) {
        firstRun = value;
    }
    internal BorderStyle GetSecondRun() {
        return secondRun;
    }
    internal void SetSecondRun(BorderStyle value) {
        secondRun = value;
    }
    internal BorderStyle GetThirdRun() {
        return thirdRun;
    }
    internal void SetThirdRun(BorderStyle value) {
        thirdRun = value;
    }
    /// <summary>
    /// Discards the current objects and creates a new ParagraphStyle and four new BorderStyle
    /// objects. Each one reads itself from the reader in the order style, count, border, first,
    /// second, third.
    /// </summary>
    protected override void ReadFrom(System.IO.BinaryReader reader) {
        SetStyle(new ParagraphStyle());
        GetStyle().__n5feceb66ffc86f38d952786c(reader);
        // The count sits between the style and the border in the stream; WriteTo writes it at the
        // same point with hxg.
        SetCount(BinaryHelper.hxi(reader));
        SetBorder(new BorderStyle());
        SetStyle().__n5feceb66ffc86f38d952786c(reader);
        SetFirstRun(new BorderStyle());
        GetFirstRun().__n5feceb66ffc86f38d952786c(reader);
        SetSecondRun(new BorderStyle());
        GetSecondRun().__n5feceb66ffc86f38d952786c(reader);
        SetThirdRun(new BorderStyle());
        GetThirdRun().__n5feceb66ffc86f38d952786c(reader);
    }
    /// <summary>
    /// Mirrors ReadFrom field for field. It expects every object to have been assigned, either by
    /// ReadFrom or through the setters.
    /// </summary>
    protected override void WriteTo(System.IO.BinaryWriter writer) {
        GetStyle().__n06de973bb45531d52cdbd483(writer);
        BinaryHelper.hxg(writer, GetCount());
        SetStyle().__n06de973bb45531d52cdbd483(writer);
        GetFirstRun().__n06de973bb45531d52cdbd483(writer);
        GetSecondRun().__n06de973bb45531d52cdbd483(writer);
        GetThirdRun().__n06de973bb45531d52cdbd483(writer);
    }
    /// <summary>
    /// Leaves the style and border objects for ReadFrom or the setters to assign before WriteTo is
    /// called.
    /// </summary>
    public ParagraphBlock() {
    }
}
