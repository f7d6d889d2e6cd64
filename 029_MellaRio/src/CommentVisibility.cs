/// <summary>
/// This enum has three codes, 0 to 2.
/// </summary>
internal enum CommentVisibility : int
{
    Visibility0 = 0,
    Visibility1 = 1,
    Visibility2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Default = 3,
    Hidden = 4,
    Mask = 5,
    Overflow = 6,
    Visible = 7
}
