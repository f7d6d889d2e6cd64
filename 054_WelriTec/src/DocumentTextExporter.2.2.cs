internal partial class DocumentTextExporter
{
    /// <summary>
    /// Each named position maps to its own fixed token. Any other value falls through to the
    /// default, which appends offset scaled by 20 by string concatenation, so 36 gives 720.
    /// </summary>
    private string SerializeHorizontalPosition(WelriTec.HorizontalPosition position, float offset)
    {
        switch (position)
        {
            case WelriTec.HorizontalPosition.Left:
                return this.separator + WelriTec.BookmarkStart.b("\u0004$83&:.=09", 11);
            case WelriTec.HorizontalPosition.Center:
                return this.separator + WelriTec.BookmarkStart.b("4$:5<0", 11);
            case WelriTec.HorizontalPosition.Right:
                return this.separator + WelriTec.BookmarkStart.b("4$:<09?", 11);
            case WelriTec.HorizontalPosition.Inside:
                return this.separator + WelriTec.BookmarkStart.b("<+904!4'38", 11);
            case WelriTec.HorizontalPosition.Outside:
                return this.separator + WelriTec.BookmarkStart.b("4$:=4+.?", 11);
            default:
                return this.separator + WelriTec.BookmarkStart.b("\u001c&#,*0?\u001f0", 11) +  offset * 20.0f;
        }
    }
    /// <summary>
    /// Page and Margin each have a token of their own, and every other relation value shares the
    /// default token.
    /// </summary>
    private string SerializeHorizontalRelation(WelriTec.HorizontalRelation relation)
    {
        switch (relation)
        {
            case WelriTec.HorizontalRelation.Page:
                return this.separator + WelriTec.BookmarkStart.b("4?.04?$*", 7);
            case WelriTec.HorizontalRelation.Margin:
                return this.separator + WelriTec.BookmarkStart.b("9'!(*6,-", 7);
            default:
                return this.separator + WelriTec.BookmarkStart.b("9''0.4", 7);
        }
    }
}
