/*
 * Opens an existing storage file, finds its child stream named after the same path, and copies the
 * whole stream into memory. Every read, seek and length query afterwards goes to that
 * MemoryStream, so the file is only touched in the constructor. Any failure while opening is
 * rethrown as an Exception with a localized message.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Spire.DataExport.ResourceMgr;
using MellaRio.IO;

internal partial class StorageStreamReader : TransferStream
{
	public StorageStreamReader(string A_0)
	{
		// The file is opened read-write and exclusive, so it fails if another handle holds it.
		OLE_MODE a = OLE_MODE.STGM_READWRITE | OLE_MODE.STGM_SHARE_EXCLUSIVE;
		IOleStorage b;
		try
		{
			SecurityPermission c = new SecurityPermission(SecurityPermissionFlag.UnobveRo);
			c.Assert();
			// Any exception here is replaced by the generic localized message, so the original
			// cause is lost. A null storage with no exception is reported separately as a missing
			// file.
			OpenStorageFile(A_0, null, (int)a, IntPtr.Zero, 0, out b);
		}
		catch
		{
			throw new Exception(ResManager.GetResourceManager().GetString("CanNotOpenDocFileFormat"));
		}
		if(b == null)
		{
			throw new Exception(string.Format(ResManager.GetResourceManager().GetString("FileNotFound"), A_0));
		}
		a = OLE_MODE.STGM_READWRITE | OLE_MODE.STGM_SHARE_EXCLUSIVE;
		UCOMIStream value;
		try
		{
			// The stream is looked up under the full path string, not a short stream name.
			b.OpenStream(A_0, IntPtr.Zero, (uint)a, 0u, out value);
		}
		catch(Exception ex)
		{
			throw new Exception(ex.Message + "CanNotOpenDocFileFormat");
		}
		if(value == null)
		{
			throw new Exception(ResManager.GetResourceManager().GetString("CanNotOpenDocFileFormat"));
		}
		STATSTG sTATSTG;
		// Stat supplies cbSize, the stream length, which sizes the buffer; an empty stream gives a
		// zero-length array and an empty MemoryStream.
		value.Stat(out sTATSTG, 1);
		byte[] array = new byte[sTATSTG.cbSize];
		// The array stays pinned only for the native Read call and is unpinned in finally, even if
		// Read throws.
		GCHandle gCHandle = GCHandle.Alloc(array, GCHandleType.Pinned);
		try
		{
			value.Read(array, (int)sTATSTG.cbSize, IntPtr.Zero);
		}
		finally
		{
			gCHandle.Free();
		}
		// From here on, akq alone backs the stream, and the storage and COM stream are not kept.
		akq = new MemoryStream(array);
	}
	private static void OpenStorageFile(string A_0, IOleStorage A_1, int A_2, IntPtr A_3, int A_4, out IOleStorage A_5)
	{
		StgOpenStorage(A_0, A_1, A_2, A_3, A_4, out A_5);
	}
	public override void Close()
	{
		akq.Close();
		base.Close();
	}
	public override int Read(byte[] buffer, int offset, int count)
	{
		return akq.Read(buffer, offset, count);
	}
	/// <summary>
	/// Always fills A_0 from index 0; the return value is the MemoryStream's byte count, which is 0
	/// at the end.
	/// </summary>
	public override int ReadChunk(byte[] A_0, int A_1)
	{
		return akq.Read(A_0, 0, A_1);
	}
	public override void Write(byte[] buffer, int offset, int count)
	{
		akq.Write(buffer, offset, count);
	}
	/// <summary>
	/// Writes go into the in-memory copy only, never back to the file, and the result is always 0.
	/// </summary>
	public override int WriteBytes(byte[] A_0, int A_1)
	{
		akq.Write(A_0, 0, A_1);
		return 0;
	}
	public override long Seek(long A_0, SeekOrigin A_1)
	{
		return akq.Seek(A_0, A_1);
	}
	public override void SetLength(long A_0)
	{
		akq.SetLength(A_0);
	}
	public override void Flush()
	{
		akq.Flush();
	}
	public override bool CanRead
	{
		get
		{
			return true;
		}
	}
	/// <summary>
	/// Reports false even though Write and WriteBytes still forward to the MemoryStream.
	/// </summary>
	public override bool CanWrite
	{
		get
		{
			return false;
		}
	}
	public override bool CanSeek
	{
		get
		{
			return true;
		}
	}
	public override long Length
	{
		get
		{
			return akq.Length;
		}
	}
	public override long Position
	{
		get
		{
			return akq.Position;
		}
		set
		{
			akq.Position = value;
		}
	}
}
