/// <summary>
/// Adds no members, so it behaves exactly as Bounds under another type.
/// </summary>
internal class ExtendedBounds
	: Bounds {
}
