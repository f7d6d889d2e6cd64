// Written from its callers (CompoundFileStream's constructors, CreateFile and CreateInMemory): the structured storage entry
// points of ole32.dll (public Windows SDK: StgOpenStorage, StgCreateDocfile, CreateILockBytesOnHGlobal, StgOpenStorageOnILockBytes,
// StgCreateDocfileOnILockBytes), over the COM declarations IStructuredStorage (IStorage) and IRawByteStore (ILockBytes).
// ole32 is Windows only: under Mono these calls throw DllNotFoundException/EntryPointNotFoundException.
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;

internal sealed partial class NativeMethods
{
	[DllImport("ole32.dll")]
	internal static extern int StgOpenStorage([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr priority, STGM mode, IntPtr exclude, uint reserved, out IStructuredStorage storage);

	[DllImport("ole32.dll")]
	internal static extern int StgCreateDocfile([MarshalAs(UnmanagedType.LPWStr)] string name, STGM mode, uint reserved, out IStructuredStorage storage);

	[DllImport("ole32.dll")]
	internal static extern int CreateILockBytesOnHGlobal(IntPtr global, [MarshalAs(UnmanagedType.Bool)] bool deleteOnRelease, out IRawByteStore lockBytes);

	[DllImport("ole32.dll")]
	internal static extern int StgOpenStorageOnILockBytes(IRawByteStore lockBytes, IStructuredStorage priority, STGM mode, IntPtr exclude, uint reserved, out IStructuredStorage storage);

	[DllImport("ole32.dll")]
	internal static extern int StgCreateDocfileOnILockBytes(IRawByteStore lockBytes, STGM mode, uint reserved, out IStructuredStorage storage);
}
