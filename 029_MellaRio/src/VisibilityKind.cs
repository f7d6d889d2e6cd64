/// <summary>
/// Two visibility values, 0 and 1; the default is Visibility0.
/// </summary>
internal enum VisibilityKind : int
{
    Visibility0 = 0,

    Visibility1 = 1
}
