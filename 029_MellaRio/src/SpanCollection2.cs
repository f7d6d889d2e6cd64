/// <summary>
/// Holds a default value plus two ValueKind arrays, where an index past the end of either array
/// yields its last element. For example, with three primary values, GetPrimary(5) returns the one
/// at index 2. An empty array or a negative index throws.
/// </summary>
internal class SpanCollection2 : ItemHolderBase {
	private readonly ValueKind defaultValue;

	private readonly ValueKind[] primaryValues;

	private readonly ValueKind[] fallbackValues;

	public SpanCollection2(ValueKind defaultKind, ValueKind[] primaryKinds, ValueKind[] fallbackKinds) {
		defaultValue = defaultKind;
		primaryValues = primaryKinds;
		fallbackValues = fallbackKinds;
	}

	public ValueKind GetDefault() {
		return defaultValue;
	}

	public ValueKind GetPrimary(int index) {
		if (index >= primaryValues.Length) {
			return primaryValues[primaryValues.Length - 1];
		}
		return primaryValues[index];
	}

	public ValueKind GetFallback(int index) {
		if (index < fallbackValues.Length) {
			return fallbackValues[index];
		}
		return fallbackValues[fallbackValues.Length - 1];
	}
}
