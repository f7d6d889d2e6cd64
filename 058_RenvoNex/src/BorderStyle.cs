/// <summary>
/// Implicit values Style0 to Style4 run 0 to 4.
/// </summary>
internal enum BorderStyle
{
    Style0,
    Style1,
    Style2,
    Style3,
    Style4,
}
