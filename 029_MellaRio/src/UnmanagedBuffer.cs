using System;
using System.Runtime.InteropServices;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Block of unmanaged memory used to marshal data and structures.
/// </summary>
internal class UnmanagedBuffer
{
	/// <summary>
	/// The intial size of block
	/// </summary>
	private const int _cInitSize = 1024 + 7204;
	private const int _cMaxIntialSize = 1024;
	private const int _cMaxSize = Int32.MaxValue;
	private const string _error_OutOfMemory = "Application was unable to allocate memory block";

	/// <summary>
	/// Handle of the allocated memory block
	/// </summary>
	private IntPtr _nativeHandle;
	private int _nativeSize;

	/// <summary>
	/// Initializes the instance, allocates some unmanaged memory
	/// </summary>
	public UnmanagedBuffer()
		: this(_cInitSize)
	{
	}

	/// <summary>
	/// Initializes instance, allocates specified number of bytes from unmanaged memory
	/// </summary>
	/// <param name="size">Size of memory to allocate</param>
	public UnmanagedBuffer(int size)
	{
		const int paramError = (int)ParamErrors.NativeHandleImpl;

		if (size < _cMaxIntialSize)
		{
			size = _cMaxIntialSize;
		}

		if (size > _cMaxSize)
		{
		    const int maxSize = _cMaxSize;
		    throw new ArgumentOutOfRangeException(ExceptionsInResource.Instance.GetErrorMessage(paramError),
                                                  ExceptionsInResource.Instance.GetErrorMessage(paramError) + maxSize);
		}

		_nativeHandle = Marshal.AllocCoTaskMem(size);
		_nativeSize = size;

		if (_nativeHandle.ToInt64() == 0)
			throw new OutOfMemoryException(ExceptionsInResource.Instance.GetErrorMessage(paramError));
	}

	/// <summary>
	/// Resizes allocated memory
	/// </summary>
	/// <param name="size">New size</param>
	public void Resize(int size)
	{
		const int paramError = (int)ParamErrors.NativeHandleImpl;

		if (size <= _nativeSize)
			return;

		if (size > _cMaxSize)
		{
            const int maxSize = _cMaxSize;
			throw new ArgumentOutOfRangeException(ExceptionsInResource.Instance.GetErrorMessage(paramError), 
			    ExceptionsInResource.Instance.GetErrorMessage(paramError) + maxSize);
		}

		_nativeHandle = Marshal.ReAllocCoTaskMem(_nativeHandle, size);
		_nativeSize = size;

		if (_nativeHandle.ToInt64() == 0)
			throw new OutOfMemoryException(ExceptionsInResource.Instance.GetErrorMessage(paramError));
	}

	/// <summary>
	/// Copies data from array to allocated memory
	/// </summary>
	/// <param name="arr"></param>
	public void Write(byte[] arr)
	{
		const int paramError = (int)ParamErrors.NativeHandleImpl;

		if (arr == null)
			throw new ArgumentNullException(ExceptionsInResource.Instance.GetErrorMessage(paramError));

		int size = arr.Length;

		if (size == 0)
			return;

		Resize(size);

		Marshal.Copy(arr, 0, _nativeHandle, size);
	}

	/// <summary>
	/// Copies data from array to allocated memory
	/// </summary>
	/// <param name="arr"></param>
	/// <param name="offset"></param>
	public void Write(byte[] arr, int offset)
	{
		if (arr == null)
			throw new ArgumentNullException(ExceptionsInResource.Instance.GetErrorMessage((int)ParamErrors.NativeHandleImpl));

		if (offset < 0)
			throw new ArgumentOutOfRangeException(ExceptionsInResource.Instance.GetErrorMessage((int)ParamErrors.NativeHandleImpl));

		int size = arr.Length - offset;

		if (size <= 0)
			return;

		Resize(size);

		Marshal.Copy(arr, offset, _nativeHandle, size);
	}

	/// <summary>
	/// Copies data from array to allocated memory
	/// </summary>
	/// <param name="arr"></param>
	/// <param name="offset"></param>
	/// <param name="size"></param>
	public void Write(byte[] arr, int offset, int size)
	{
		const int paramError = (int)ParamErrors.NativeHandleImpl;

		if (arr == null)
			throw new ArgumentNullException(ExceptionsInResource.Instance.GetErrorMessage(paramError));

		if (offset < 0)
			throw new ArgumentOutOfRangeException(ExceptionsInResource.Instance.GetErrorMessage(paramError));

		if (size <= 0)
			return;

		if (arr.Length - offset < size)
			throw new ArgumentOutOfRangeException(ExceptionsInResource.Instance.GetErrorMessage(paramError));

		Resize(size);

		Marshal.Copy(arr, offset, _nativeHandle, size);
	}

	/// <summary>
	/// Copies data to .Net structure ( like MSG ) from allocated memory
	/// </summary>
	/// <param name="stype">Type of .Net structure</param>
	/// <returns>Structure</returns>
	public object ReadStructure(Type stype)
	{
		const int paramError = (int)ParamErrors.NativeHandleImpl;

		if (stype == null)
			throw new ArgumentNullException(ExceptionsInResource.Instance.GetErrorMessage(paramError));

		return Marshal.PtrToStructure(_nativeHandle, stype);
	}

	/// <summary>
	/// Copies data from allocated memory to .Net object
	/// </summary>
	/// <param name="o">Object to copy data to</param>
	public void ReadInto(object o)
	{
		const int paramError = (int)ParamErrors.NativeHandleImpl;

		if (o == null)
			throw new ArgumentNullException(ExceptionsInResource.Instance.GetErrorMessage(paramError));

	    Marshal.PtrToStructure(_nativeHandle, o);
	}

	/// <summary>
	/// Copies array of data to allocated memory and then to .Net object
	/// </summary>
	/// <param name="arr">Array with data</param>
	/// <param name="o">Object to copy data to</param>
	public void Write(byte[] arr, object o)
	{
		Write(arr);
		ReadInto(o);
	}

	/// <summary>
	/// Copies array of data to allocated memory and then to .Net object
	/// </summary>
	/// <param name="arr">Array with data</param>
	/// <param name="offset">Data offset</param>
	/// <param name="o">Object to copy data to</param>
	public void Write(byte[] arr, int offset, object o)
	{
		Write(arr, offset);
		ReadInto(o);
	}

	/// <summary>
	/// Copies array of data to allocated memory and then to .Net object
	/// </summary>
	/// <param name="arr">Array with data</param>
	/// <param name="offset">Data offset</param>
	/// <param name="size">Data size</param>
	/// <param name="o">Object to copy data to</param>
	public void Write(byte[] arr, int offset, int size, object o)
	{
		Write(arr, offset, size);
		ReadInto(o);
	}

	/// <summary>
	/// Copies .Net structure to allocated memory and then to byte array
	/// </summary>
	/// <param name="o">Structure to copy from</param>
	/// <param name="arr">Byte array to copy memory to</param>
	/// <param name="size">Number of bytes to copy to the start of the array</param>
	public void WriteStructure(object o, byte[] arr, int size)
	{
		const int paramError = (int)ParamErrors.NativeHandleImpl;

		if (o == null)
			throw new ArgumentNullException(ExceptionsInResource.Instance.GetErrorMessage(paramError));

		if (arr == null)
			throw new ArgumentNullException(ExceptionsInResource.Instance.GetErrorMessage(paramError));

		if (arr.Length < size)
			throw new ArgumentException(ExceptionsInResource.Instance.GetErrorMessage(paramError),
                ExceptionsInResource.Instance.GetErrorMessage(paramError));

		Resize(size);
		Marshal.StructureToPtr(o, _nativeHandle, false);
		Marshal.Copy(_nativeHandle, arr, 0, size);
		Marshal.DestroyStructure(_nativeHandle, o.GetType());
	}
}
