// The property-set statistics record that the COM property-set interfaces hand out, under the name the
// built IObjectEnumerator.Next (IEnumSTATPROPSETSTG, IID 0000013b) gives it; IComStorageAccess.Stat (IPropertyStorage, Interfaces.2.cs)
// takes the same record (its twin INativeView in global.cs names it ICookie). No built file reads its fields; they are the layout of
// the public COM STATPROPSETSTG structure, which the native side fills: format id, class id, flags, modified/created/accessed times,
// OS version.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

[StructLayout(LayoutKind.Sequential)]
internal struct IStatStorage
{
	public Guid FormatId;
	public Guid ClassId;
	public uint Flags;
	public FILETIME Modified;
	public FILETIME Created;
	public FILETIME Accessed;
	public uint OSVersion;
}
