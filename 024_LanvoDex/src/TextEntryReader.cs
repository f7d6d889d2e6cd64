internal partial class TextEntryReader : LineList {
  public TextEntryReader(ConverterContext context)
      : base(context) {
  }

  public override string GetText(int index) {
    if (this.GetContext().GetEntries().Count == 0)
      return string.Empty;
    string text = this.GetContext().GetEntries()[this.nextIndex];
    this.nextIndex++;
    // Entries are returned in a repeating order: with three entries, successive calls return
    // entries 0, 1, 2, 0, and so on. An empty list returns an empty string.
    if (this.nextIndex == this.GetContext().GetEntries().Count)
      this.nextIndex = 0;
    return text;
  }
}
