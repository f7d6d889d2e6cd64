using System;
using System.Runtime.InteropServices;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Unmanaged memory buffer.
/// </summary>
internal class UnmanagedBuffer2 : IDisposable
{
	#region Fields

		private int capacity;		// memory size

		private IntPtr buffer = IntPtr.Zero;	// pointer to unmanaged memory

	#endregion

	#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public UnmanagedBuffer2()
		{}

		/// <summary>
		/// Construct and allocate a specified size (in bytes) of memory.
		/// </summary>
		/// <param name="size"></param>
		/// <param name="zeroMemory"></param>
		public UnmanagedBuffer2(int size, bool zeroMemory)
		{
			Allocate(size, zeroMemory);
		}
	
	#endregion
	#region Methods

	    /// <summary>
	    /// Destroys the instance of the <see cref="UnmanagedBuffer2"/> class, by releasing all unmanaged resources of this instance.
	    /// </summary>
	    ~UnmanagedBuffer2()
	    {
	        Dispose();
        }
	
		/// <summary>
		/// Release Unmanaged Resource.
		/// </summary>
		public void Dispose()
		{
			if (buffer != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(buffer);
				buffer = IntPtr.Zero;
				capacity = 0;
				GC.SuppressFinalize(this);
			}
		}
	
		/// <summary>
		/// Read a 32 bit integer from the specified memory address.
		/// </summary>
		/// <param name="address">Start address of memory.</param>
		/// <returns></returns>		
		public int ReadInt32(int address)
		{
			int realaddress = 4 * address;
			if ((realaddress+4) > capacity)
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));

			return Marshal.ReadInt32(buffer, realaddress);
		}			

		/// <summary>
		/// Read a 16 bit integer from the specified memory address.
		/// </summary>
		/// <param name="address">Start address of memory.</param>
		/// <returns></returns>		
		public int ReadInt16(int address)
		{
			int realaddress = 2 * address;
			if ((realaddress+2) > capacity)
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7));

			return Marshal.ReadInt16(buffer, realaddress);
		}			

		/// <summary>
		/// Read a 8 bit integer(byte) from the specified memory address.
		/// </summary>
		/// <param name="address">Start address of memory.</param>
		/// <returns></returns>		
		public byte ReadByte(int address)
		{
			if (address > capacity)
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));

			return Marshal.ReadByte(buffer, address);
		}			

		/// <summary>
		/// Write a 32 bit integer to the specified memory address.
		/// </summary>
		/// <param name="address">Start address of memory.</param>
		/// <param name="value"></param>
		public void WriteInt32(int address, int value)
		{
			int realaddress = 4 * address;
			if ((realaddress+4) > capacity)
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));

			Marshal.WriteInt32(buffer, realaddress, value);
		}

		/// <summary>
		/// Write a 16 bit integer to the specified memory address.
		/// </summary>
		/// <param name="address">Start address of memory.</param>
		/// <param name="value"></param>
		public void WriteInt16(int address, short value)
		{
			int realaddress = 2 * address;
			if ((realaddress+2) > capacity)
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 11));

			Marshal.WriteInt16(buffer, realaddress, value);
		}			

		/// <summary>
		/// Write a 8 bit integer(byte) to the specified memory address.
		/// </summary>
		/// <param name="address">Start address of memory.</param>
		/// <param name="value"></param>
		public void WriteByte(int address, byte value)
		{
			if ((address+1) > capacity)
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 3));

			Marshal.WriteByte(buffer, address, value);
		}

		/// <summary>
		/// Allocate or reallocate a specified size (in bytes) of memory.
		/// </summary>
		/// <param name="size">Size of memory in bytes.</param>
		/// <param name="zeroMemory">Whether the newly added memory is zeroed.</param>
		public void Allocate(int size, bool zeroMemory)
		{
			if (size <= 0)
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1));

			IntPtr newPtr;
			if (buffer == IntPtr.Zero)
			{
				buffer = newPtr = Marshal.AllocHGlobal(size);
			}
			else
			{
				newPtr = Marshal.ReAllocHGlobal(buffer, (IntPtr)size);
			}

			buffer = newPtr;

			if (zeroMemory && size > capacity)
			{
				IntPtr tail = (IntPtr)(buffer.ToInt64() + capacity);
				Memory.RtlZeroMemory(tail, size - capacity);
			}

			capacity = size;
		}
		

		/// <summary>
		/// Copy from another buffer.
		/// </summary>
		/// <param name="nd"></param>
		public void CopyFrom(UnmanagedBuffer2 nd)
		{
			{
				if (nd == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
				Memory.CopyMemory(buffer, nd.buffer, capacity);
			}
		}

		/// <summary>
		/// Zero memory.
		/// </summary>
		public void Clear()
		{
			{
				Memory.RtlZeroMemory(buffer, capacity);
			}
		}			
	#endregion
}
