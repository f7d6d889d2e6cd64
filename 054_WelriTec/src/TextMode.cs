/// <summary>
/// Text modes Normal 0, Raw 1 and Formatted 2; Normal is the zero value.
/// </summary>
internal enum TextMode : int {
    Normal = 0,
    Raw = 1,
    Formatted = 2,
}
