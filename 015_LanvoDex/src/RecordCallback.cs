/// <summary>
/// Delegate receiving a short code with 64-bit offset and length.
/// </summary>
internal delegate void RecordCallback(short code, long offset, long length);
