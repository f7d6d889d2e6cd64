/// <summary>
/// Holds the operation, flags and offsets of a shape.
/// </summary>
internal class ShapeFlags
{
	internal WelriTec.Fields.Shape.Operation ShapeOperation;

	internal int OptionFlags;

	internal int SecondaryFlags;

	internal int LeftOffset;

	internal int TopOffset;

	/// <summary>
	/// Gets a value indicating whether bit 0x20 of the option flags is set.
	/// </summary>
	internal bool HasBit32 => (OptionFlags & 0x20) != 0;

	/// <summary>
	/// Gets a value indicating whether bit 0x40 of the option flags is set.
	/// </summary>
	internal bool HasBit64 => (OptionFlags & 0x40) != 0;

	/// <summary>
	/// Gets a value indicating whether bit 0x80 of the option flags is set.
	/// </summary>
	internal bool HasBit128 => (OptionFlags & 0x80) != 0;
}
