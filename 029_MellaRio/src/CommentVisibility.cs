/// <summary>
/// This enum has three codes, 0 to 2.
/// </summary>
internal enum CommentVisibility : int
{
    Visibility0 = 0,
    Visibility1 = 1,
    Visibility2 = 2
}
