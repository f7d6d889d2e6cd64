/// <summary>
/// Visibility where Hidden is 0 and Visible is 1.
/// </summary>
internal enum VisibilityMode : int {
    Hidden = 0,
    Visible = 1,
}
