/// <summary>
/// Callback signature that takes an spr3524 sender, a byte array, and a length given as an unsigned
/// 64-bit value.
/// </summary>
internal delegate void DataReceivedHandler(spr3524 sender, byte[] data, ulong length);
