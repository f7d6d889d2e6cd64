/// <summary>
/// Stores two uint values, First and Second, exactly as given.
/// </summary>
internal struct UIntPair2 {
 public uint First;
 public uint Second;
 public UIntPair2(uint first, uint second) {
	First = first;
	Second = second;
 }
}
