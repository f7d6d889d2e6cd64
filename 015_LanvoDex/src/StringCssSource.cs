/// <summary>
/// Its Load adds the given text as a single StringStyleSource.
/// </summary>
internal class StringCssSource : CssSourceBase {
    public StringCssSource(string text) : base(text) {
    }
    protected override void Load(string text) {
        AddSource(new StringStyleSource(text));
    }
}
