/// <summary>
/// Tiers ascending from None 0 through Basic, Standard and Advanced to Full 4.
/// </summary>
internal enum Tier : int {
    None = 0,
    Basic = 1,
    Standard = 2,
    Advanced = 3,
    Full = 4,
}
