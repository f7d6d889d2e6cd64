/// <summary>
/// A direction of movement: None (zero), Forward or Backward.
/// </summary>
internal enum ScrollDirection
{
    None,
    Forward,
    Backward,
}
