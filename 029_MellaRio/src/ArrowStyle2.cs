/// <summary>
/// Three members, 0 to 2. default(ArrowStyle2) is Style0.
/// </summary>
internal enum ArrowStyle2
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
}
