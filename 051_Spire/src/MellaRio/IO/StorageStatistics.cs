/*
 * Describes one stored element by name, size, class id, three timestamps, and its mode, lock,
 * state and type codes.
 */
using System;
using System.Runtime.InteropServices;

namespace MellaRio.IO
{
	internal struct StorageStatistics
	{
		public FileTime atime;
		public UnsignedLargeInt cbSize;
		public Guid clsid;
		public FileTime ctime;
		public uint grfLocksSupported;
		public uint grfMode;
		public uint grfStateBits;
		public FileTime mtime;
		public string pwcsName;
		public uint reserved;
		public uint Type;
	}
}
