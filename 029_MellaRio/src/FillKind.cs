/// <summary>
/// The six kinds are numbered 0 to 5 in declared order, so default(FillKind) is None.
/// </summary>
internal enum FillKind
{
    None,
    Solid,
    Pattern,
    Gradient,
    Texture,
    Picture
}
