// Reserved 16-byte block of the chart record layouts in XLSLibCore (the tick-mark record keeps
// 16 reserved bytes); no folder holds it.
using System.Runtime.InteropServices;

namespace Spire.DataExport.XLS
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct ReservedBytes
	{
		public uint Reserved1;
		public uint Reserved2;
		public uint Reserved3;
		public uint Reserved4;
	}
}
