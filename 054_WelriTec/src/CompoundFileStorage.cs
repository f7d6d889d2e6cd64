/*
 * Wraps a COM structured-storage (compound file) root and exposes it as a StorageDirectory.
 * Storage is backed either by an in-memory HGlobal lock-bytes buffer (new empty storage, or a copy
 * of a stream or file) or, with STGM_CREATE, directly by a file on disk. Changes are committed by
 * Flush, and Save copies the lock-bytes buffer out to a stream. Only the memory-backed forms can
 * be saved. Dispose releases the storage and then the lock-bytes COM object.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;

internal class CompoundFileStorage : ICompoundFileStorage
{
	public StorageEntry GetEntry()
	{
		return this.entry;
	}

	StorageEntry ICompoundFileStorage.GetEntry()
	{
		return this.GetEntry();
	}

	public CompoundFileStorage()
	{
		this.CreateInMemory();
	}

	public CompoundFileStorage(Stream stream)
	{
		this.LoadFromStream(stream);
	}

	public CompoundFileStorage(string filename, STGM grfMode)
	{
		if (filename == null || filename.Length == 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 19));
		}
		// With STGM_CREATE the storage lives in the named file and lockBytes stays null, so Save
		// on this instance throws; otherwise the file is opened read-only, copied into memory and
		// closed at once.
		if ((grfMode & STGM.STGM_CREATE) != 0)
		{
			Guid iidStorage = new Guid("0000000B-0000-0000-C000-000000000046");
			INativeStorage nativeStorage;
			int num2 = NativeMethods.StgCreateStorageEx(filename, grfMode, STGFMT.STGFMT_DOCFILE, 0, IntPtr.Zero, IntPtr.Zero, ref iidStorage, out nativeStorage);
			// These two result codes are reported as FileLockedException; any other non-zero code
			// becomes an ExternalException carrying that code.
			if (num2 == -2147287007 || num2 == -2147287008)
			{
				throw new FileLockedException();
			}
			if (num2 != 0)
			{
				throw new ExternalException(WelriTec.BookmarkStart.b("", 19) + filename, num2);
			}
			this.storage = new StorageDirectory(nativeStorage);
		}
		else
		{
			using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				this.LoadFromStream(fileStream);
			}
		}
	}

	/// <summary>
	/// Commit must come first so pending storage changes reach the lock-bytes buffer before that
	/// buffer is flushed.
	/// </summary>
	public void Flush()
	{
		this.storage.Commit();
		if (this.lockBytes != null)
		{
			this.lockBytes.Flush();
		}
	}

	void ICompoundFileStorage.Flush()
	{
		this.Flush();
	}

	private void CreateInMemory()
	{
		INativeStorage nativeStorage;
		int num3 = NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out this.lockBytes);
		if (num3 != 0)
		{
			throw new ExternalException(WelriTec.BookmarkStart.b("", 2), num3);
		}
		num3 = NativeMethods.StgCreateDocfileOnILockBytes(this.lockBytes, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE, 0, out nativeStorage);
		if (num3 != 0)
		{
			throw new ExternalException(WelriTec.BookmarkStart.b("", 2), num3);
		}
		this.storage = new StorageDirectory(nativeStorage);
	}

	public void CopyTo(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 15));
		}
		if (this.lockBytes == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 15));
		}
		// Copies the buffer in 32768-byte chunks from offset 0 and stops after the first short
		// read: 70000 bytes take reads of 32768, 32768 and 4464; exactly 65536 bytes take a third
		// read that returns and writes 0 bytes.
		byte[] array = new byte[32768];
		long num2 = 0L;
		uint num;
		do
		{
			int num6 = this.lockBytes.ReadAt((ulong)num2, array, 32768u, out num);
			if (num6 != 0)
			{
				throw new ExternalException(WelriTec.BookmarkStart.b("", 15), num6);
			}
			stream.Write(array, 0, (int)num);
			num2 += 32768L;
		}
		while (num >= 32768u);
	}

	private void LoadFromStream(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 10));
		}
		NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out this.lockBytes);
		// Only the bytes from the current position to the end are loaded, and the count must fit
		// in an int; the loop stops early if Read returns 0.
		int num = (int)(stream.Length - stream.Position);
		byte[] array = new byte[num];
		int read = 0;
		while (read < num)
		{
			int count = stream.Read(array, read, num - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		uint num2;
		// The bytes are placed at offset 0 of a fresh in-memory buffer, and the storage is then
		// opened on that buffer, so the source stream is no longer needed afterwards.
		this.lockBytes.WriteAt(0UL, array, (uint)array.Length, out num2);
		this.lockBytes.Flush();
		INativeStorage nativeStorage;
		NativeMethods.StgOpenStorageOnILockBytes(this.lockBytes, null, STGM.STGM_SHARE_DENY_NONE | STGM.STGM_DIRECT_SWMR, 0, 0, out nativeStorage);
		this.storage = new StorageDirectory(nativeStorage);
	}

	public IStorageDirectory GetStorage()
	{
		return this.storage;
	}

	IStorageDirectory ICompoundFileStorage.GetStorage()
	{
		return this.GetStorage();
	}

	public void Save(Stream stream)
	{
		// Flushing first makes the copied bytes include all committed changes.
		this.Flush();
		if (this.lockBytes != null)
		{
			this.CopyTo(stream);
			return;
		}
		throw new Exception(WelriTec.BookmarkStart.b("", 1));
	}

	void ICompoundFileStorage.Save(Stream A_0)
	{
		this.Save(A_0);
	}

	public void Save(string A_0)
	{
		using (FileStream fileStream = new FileStream(A_0, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
		{
			this.Save(fileStream);
		}
	}

	public void Dispose()
	{
		// A null storage marks an instance already disposed, which makes repeated calls no-ops.
		if (this.storage == null)
		{
			return;
		}
		this.storage.Dispose();
		this.storage = null;
		if (this.lockBytes != null)
		{
			Marshal.FinalReleaseComObject(this.lockBytes);
			GC.SuppressFinalize(this.lockBytes);
			this.lockBytes = null;
		}
		GC.SuppressFinalize(this);
	}

	private StorageDirectory storage;

	private INativeLockBytes lockBytes;

	private StorageEntry entry;
}
