// Code list held by no folder: the reserved property ids of a property set, under the names the compound file
// classes use; the values are those of the property set format.
namespace Spire.CompoundFile.Doc.Native
{
	internal enum PID : uint
	{
		PID_FIRST_USABLE = 2
	}
}
