/*
 * Gathers named integer record identifiers as compile-time constants, so other code can refer to
 * them by name instead of by number. Constants are substituted at each use, so changing a value
 * here takes effect only where the using code is rebuilt.
 */
using System;

internal class RecordIds
{
	internal const Int32 Record320     = 320;
	internal const Int32 Record321     = 321;
	internal const Int32 Record322     = 322;
	internal const Int32 Record323     = 323;
	internal const Int32 Record327     = 327;
	internal const Int32 Record328     = 328;
	internal const Int32 Record329     = 329;
	internal const Int32 Record330     = 330;
	internal const Int32 Record331     = 331;
	internal const Int32 Record332     = 332;
	internal const Int32 Record333     = 333;
	internal const Int32 Record334     = 334;
	internal const Int32 Record339     = 339;
	internal const Int32 Record340     = 340;
	internal const Int32 Record508     = 508;
	internal const Int32 Record1024    = 1024;
	internal const Int32 Record1151    = 1151;
	internal const Int32 Record1271    = 1271;
	internal const Int32 Record1272    = 1272;
	internal const Int32 Record1273    = 1273;
	internal const Int32 Record1276    = 1276;
	internal const Int32 Record1277    = 1277;
	internal const Int32 Record1278    = 1278;
	internal const Int32 Record1279    = 1279;

	/// <summary>
	/// The private constructor keeps the class from being created; it is used only for its
	/// constants.
	/// </summary>
	private RecordIds() { }
}
