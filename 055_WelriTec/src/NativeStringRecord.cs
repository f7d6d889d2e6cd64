/*
 * A native-marshallable record: two 16-bit fields, a 32-bit id and text marshalled as a UTF-16
 * string pointer.
 */
using System.Runtime.InteropServices;

#pragma warning disable 0109
internal struct NativeStringRecord
{
	private ushort _kind;

	private ushort _flags;

	private uint _id;

	[MarshalAs(UnmanagedType.LPWStr)]
	private string _text;

}
