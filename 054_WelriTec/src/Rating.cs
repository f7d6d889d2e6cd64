/// <summary>
/// Ratings ordered from None 0 through Excellent 4, so they compare numerically.
/// </summary>
internal enum Rating : int {
    None = 0,
    Poor = 1,
    Fair = 2,
    Good = 3,
    Excellent = 4,
}
