/// <summary>
/// Wraps one ulong in a struct field set by the constructor.
/// </summary>
internal struct UInt64Holder {
 public ulong Value;
 public UInt64Holder(ulong value) {
	Value = value;
 }
}
