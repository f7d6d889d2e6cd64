/*
 * Stream with two back ends chosen at construction: it either wraps a managed Stream or creates a
 * new storage file containing one child stream. The flag apg selects the path in every member;
 * when it is true all calls go to apf, otherwise to the COM stream ape. Native reads, writes and
 * seeks pin the buffer or take the address of a local so the COM call can write a byte count or
 * position into it. Close must be called in COM mode, since only it commits and releases the
 * stream and storage.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Spire.DataExport.ResourceMgr;
using MellaRio.IO;

internal partial class StorageStreamWriter : TransferStream
{
	public StorageStreamWriter(Stream A_0)
	{
		// Managed mode: apd and ape stay unset, so no COM member may be reached while apg is true.
		apg = true;
		apf = A_0;
		Path.GetTempFileName();
	}
	public StorageStreamWriter(string A_0)
	{
		// STGM_CREATE lets an existing file at the path be replaced rather than cause failure.
		OLE_MODE a = OLE_MODE.STGM_READWRITE | OLE_MODE.STGM_SHARE_EXCLUSIVE | OLE_MODE.STGM_CREATE;
		apg = false;
		try
		{
			SecurityPermission securityPermission = new SecurityPermission(SecurityPermissionFlag.UnobveRo);
			securityPermission.Assert();
			CreateStorageFile(A_0, (int)a, 0, out apd);
		}
		catch
		{
			throw new Exception(ResManager.GetResourceManager().GetString("CanNotCreateDocFileFormat"));
		}
		if(apd == null)
		{
			throw new Exception(ResManager.GetResourceManager().GetString("CannotSaveToDocFileFormat"));
		}
		a = OLE_MODE.STGM_READWRITE | OLE_MODE.STGM_SHARE_EXCLUSIVE;
		// The child stream gets the file path as its name; StorageStreamReader opens it by the
		// same string.
		apd.CreateStream(A_0, (uint)a, 0u, 0u, out ape);
		if(ape == null)
		{
			throw new Exception(ResManager.GetResourceManager().GetString("CannotSaveToDocFileFormat"));
		}
	}
	public override void Close()
	{
		if(!apg)
		{
			// The stream is committed before its parent storage, then both COM objects are
			// released. In managed mode none of this runs and apf is left open.
			ape.Commit(0);
			apd.Commit(0u);
			Marshal.ReleaseComObject(ape);
			Marshal.ReleaseComObject(apd);
		}
		base.Close();
	}
	private static void CreateStorageFile(string A_0, int A_1, int A_2, out IOleStorage A_3)
	{
		StgCreateDocfile(A_0, A_1, A_2, out A_3);
	}
	public UCOMIStream GetComStream()
	{
		return ape;
	}
	public override unsafe int Read(byte[] buffer, int offset, int count)
	{
		// COM path: the local result receives the native count of bytes read through its pointer.
		// The offset argument is not passed on, so data always lands from index 0.
		if(!apg)
		{
			int result = 0;
			int* mod = &result;
			GCHandle gCHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			try
			{
				ape.Read(buffer, count, (IntPtr)mod);
			}
			finally
			{
				gCHandle.Free();
			}
			// Returns the count the COM Read wrote, or 0 if it wrote nothing.
			return *mod;
		}
		return apf.Read(buffer, offset, count);
	}
	public override int ReadChunk(byte[] A_0, int A_1)
	{
		if(apg)
		{
			return apf.Read(A_0, 0, A_1);
		}
		// In COM mode this goes through Read above, which ignores the offset anyway.
		return Read(A_0, 0, A_1);
	}
	public override void Write(byte[] buffer, int offset, int count)
	{
		if(apg)
		{
			apf.Write(buffer, 0, count);
			return;
		}
		GCHandle gCHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
		try
		{
			ape.Write(buffer, count, IntPtr.Zero);
		}
		finally
		{
			gCHandle.Free();
		}
	}
	/// <summary>
	/// Returns the number of bytes written. In managed mode it is assumed to be A_1. In COM mode it
	/// is the count ape reports.
	/// </summary>
	public override unsafe int WriteCounted(byte[] A_0, int A_1)
	{
		if(apg)
		{
			apf.Write(A_0, 0, A_1);
			return A_1;
		}
		int result = 0;
		int* mod = &result;
		GCHandle gCHandle = GCHandle.Alloc(A_0, GCHandleType.Pinned);
		try
		{
			ape.Write(A_0, A_1, (IntPtr)mod);
		}
		finally
		{
			gCHandle.Free();
		}
		return *mod;
	}
	public override unsafe long Seek(long A_0, SeekOrigin A_1)
	{
		if(apg)
		{
			return apf.Seek(A_0, A_1);
		}
		long result = 0L;
		long* b = &result;
		int origin = 0;
		// Maps SeekOrigin onto the COM origin codes 0, 1 and 2. For example, Seek(10,
		// SeekOrigin.Current) passes 1 and returns the new absolute position written into result.
		switch(A_1)
		{
			case SeekOrigin.Begin:
				origin = 0;
				break;
			case SeekOrigin.Current:
				origin = 1;
				break;
			case SeekOrigin.End:
				origin = 2;
				break;
		}
		ape.Seek(A_0, origin, (IntPtr)b);
		return *b;
	}
	public override void Flush()
	{
		if(apg)
		{
			apf.Flush();
			return;
		}
		// In COM mode Flush commits the stream but not the storage, which is committed only in
		// Close.
		ape.Commit(0);
	}
	public override void SetLength(long A_0)
	{
		if(apg)
		{
			apf.SetLength(A_0);
			return;
		}
		ape.SetSize(A_0);
	}
	public override bool CanRead
	{
		get
		{
			if(apg)
			{
				return apf.CanRead;
			}
			return true;
		}
	}
	public override bool CanWrite
	{
		get
		{
			if(apg)
			{
				return apf.CanWrite;
			}
			return true;
		}
	}
	public override bool CanSeek
	{
		get
		{
			if(apg)
			{
				return apf.CanSeek;
			}
			return true;
		}
	}
	public override long Length
	{
		get
		{
			if(apg)
			{
				return apf.Length;
			}
			STATSTG pstatstg;
			// Length comes from the COM stream's reported size, cbSize, at the time of the call.
			ape.Stat(out pstatstg, 0);
			return pstatstg.cbSize;
		}
	}
	public override long Position
	{
		get
		{
			if(apg)
			{
				return apf.Position;
			}
			// Seeking 0 bytes from Current leaves the position unchanged and returns it.
			return Seek(0L, SeekOrigin.Current);
		}
		set
		{
			if(apg)
			{
				apf.Position = value;
			}
			else
			{
				Seek(value, SeekOrigin.Begin);
			}
		}
	}
}
