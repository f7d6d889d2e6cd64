/// <summary>
/// Version numbers in three clusters: 101 to 106, 192 to 217, and 257 to 274.
/// </summary>
internal enum ProtocolVersion
{
	Version101 = 101,
	Version103 = 103,
	Version104 = 104,
	Version106 = 106,

	Version192 = 192,
	Version193 = 193,
	Version194 = 194,
	Version217 = 217,

	Version257 = 257,

	Version268 = 268,

	Version274 = 274
}
