/// <summary>
/// Three members, 0 to 2. default(BorderStyle6) is Style0.
/// </summary>
internal enum BorderStyle6
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
}
