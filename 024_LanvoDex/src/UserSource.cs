/// <summary>
///     Style text given by the user.
/// </summary>
internal class UserSource : ITextSource2
{
    private string text;

    public UserSource(string text)
        : base(string.Empty)
    {
        this.text = text;
    }

    public override string GetSourceText()
    {
        return text;
    }

    public override ITextSource2.SourceType GetSourceType()
    {
        return ITextSource2.SourceType.User;
    }
}
