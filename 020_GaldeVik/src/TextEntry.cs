/// <summary>
/// Passes its string straight to the sprᠦ base constructor and adds nothing.
/// </summary>
class TextEntry : sprᠦ
{
    public TextEntry(string A_0)
        : base(A_0) { }
}
