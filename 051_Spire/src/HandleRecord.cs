[System.Runtime.InteropServices.ComConversionLoss]
internal struct HandleRecord {
 [System.Runtime.InteropServices.ComConversionLoss]
 public System.IntPtr Handle;
 public uint Offset;
 public uint Length;
 public HandleRecord(System.IntPtr handle, uint offset, uint length) {
	Handle = handle;
	Offset = offset;
	Length = length;
 }
}
