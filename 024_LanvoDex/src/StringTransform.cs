/// <summary>
/// Delegate mapping one string to another string.
/// </summary>
internal delegate string StringTransform(string value);
