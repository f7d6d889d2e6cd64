/// <summary>
/// Delegate that maps one string to another string.
/// </summary>
internal delegate string StringTransform(string value);
