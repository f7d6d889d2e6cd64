using System;
using System.IO;

internal class BitStream : IDisposable
{
	#region Fields
	private const int BitsInByte = 8;
	
	private int bitOffset;
	private int bitLength;
	
	/// <summary>
	/// Flag: Has Dispose already been called?
	/// </summary>
	bool disposed = false;
	
	System.IO.Stream stream;
	#endregion
	
	/// <summary>
	/// Initializes a new instance over an empty stream.
	/// </summary>
	public BitStream() 
	{
		stream = new MemoryStream();
	}
	
	/// <summary>
	/// Initializes BitCount of the class.
	/// </summary>
	/// <param name="bytes">This value represents bytes stream for this class.</param>
	public BitStream(byte[] bytes)
	{
		if (bytes == null)
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(@"⣔䔖ⵘ啚䍜⽞捠男ㅤ偦㉨ㅪㅬ偮䡰楲㥴'㕶扸≺㭼⁾灀㵂㱄㹆", 14));
		
		stream = new MemoryStream(bytes);
		bitLength = GetLengthInBits();
	}
	
	#region IDisposable Members
	
	/// <summary>
	/// Implements IDisposable.
	/// Do not make this method virtual.
	/// A derived class should not be able to override this method.
	/// </summary>
	public void Dispose()
	{
		// Dispose(bool disposing) executes in two distinct scenarios.
		// If disposing equals true, the method has been called directly
		// or indirectly by a user's code. Managed and unmanaged resources
		// can be disposed.
		// If disposing equals false, the method has been called by the
		// runtime from inside the finalizer and you should not reference
		// other objects. Only unmanaged resources can be disposed.
		DisposeResources(true);
		
		// Take yourself off of the finalization queue
		// to prevent finalization code for this object
		// from executing a second time.
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Dispose(bool disposing) executes in two distinct scenarios.
	/// If disposing equals true, the method has been called directly
	/// or indirectly by a user's code. Managed and unmanaged resources
	/// can be disposed.
	/// If disposing equals false, the method has been called by the
	/// runtime from inside the finalizer and you should not reference
	/// other objects. Only unmanaged resources can be disposed.
	/// </summary>
	/// <param name="disposing">
	/// If disposing equals true, the method has been called directly
	/// or indirectly by a user's code. Managed and unmanaged resources
	/// can be disposed.
	/// If disposing equals false, the method has been called by the
	/// runtime from inside the finalizer and you should not reference
	/// other objects. Only unmanaged resources can be disposed.
	/// </param>
	protected virtual void DisposeResources(bool disposing)
	{
		// Check to see if Dispose has already been called.
		if(!this.disposed)
		{
			// If disposing equals true, dispose all managed
			// and unmanaged resources.
			if (disposing)
			{
				if (stream != null) 
				{
		            stream.Dispose();
				}
			}
			// Release unmanaged resources. If disposing is false,
			// only the following code is executed.
			stream = null;
		}
		
		disposed = true;
	}
	#endregion

	/// <summary>
	/// This method support for the .NET framework and is not intended to be used directly from your code.
	/// </summary>
	/// <returns>Count in bits</returns>
	public int GetEndPosition()
	{
		return bitLength;
	}

	#region Properties

	/// <summary>
	/// Gets the underlying stream.
	/// </summary>
	public System.IO.Stream BaseStream
	{
		get
		{
			return stream;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// This method support for the .NET framework and is not intended to be used directly from your code.
	/// </summary>
	/// <param name="count">Count of bits to read</param>
	public virtual int ReadBits(int count)
	{
		if (BitPosition() + count > GetLengthInBits())
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(@"⣔䔖ⵘ啚䍜⽞捠楢㹤搦㵨㵪楬畮搰≲㱴㹶彸ⅺ敼", 7));
		
		return ReadBitsCore(count);
	}

	/// <summary>
	/// This method support for the .NET framework and is not intended to be used directly from your code.
	/// </summary>
	/// <param name="value">Value to write</param>
	/// <param name="count">Count of bits to write</param>
	/// <returns>Count of bits written</returns>
	public int ReadValue(int value, int count)
	{
		if (count == 0)
			return 0;
		
		if (count > 32)
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		
		int pos = 0;
		while (pos < count)
		{
			byte b = (byte)(((int)value << (32 - (count - pos)) >> 31) & 1);
			if (WriteBit(b))
			{
				++pos;
				continue;
			}
			else
			{
				return pos;//косяк записи в поток
			}
		}
		
		return count;
	}

	/// <summary>
	/// This method support for the .NET framework and is not intended to be used directly from your code.
	/// </summary>
	/// <param name="offset">Offset in bits</param>
	/// <param name="origin">Reference point of the offset</param>
	public void Seek(int offset, System.IO.SeekOrigin origin)
	{
		switch (origin)
		{
				case System.IO.SeekOrigin.Begin:
				{
					SetPosition(offset);
					break;
				}
			case System.IO.SeekOrigin.Current:
			{
				SeekRelative(offset);
				break;
			}
			case System.IO.SeekOrigin.End:
			{
				SetPosition(GetEndPosition() + offset);
				break;
			}
		}
	}

	/// <summary>
	/// This method support for the .NET framework and is not intended to be used directly from your code.
	/// </summary>
	/// <returns>int</returns>
	public int BitPosition()
	{
		return (int)stream.Position * BitsInByte + (int)bitOffset;
	}

	/// <summary>
	/// This method support for the .NET framework and is not intended to be used directly from your code.
	/// </summary>
	/// <returns>int</returns>
	private int GetLengthInBits()
	{
		return (int)stream.Length * BitsInByte;
	}

	/// <summary>
	/// This method support for the .NET framework and is not intended to be used directly from your code.
	/// </summary>
	/// <param name="count">Count of bits to read</param>
	private int ReadBitsCore(int count)
	{
		if (count < 0 || count > 32)
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(@"⣔䔖ⵘ啚䍜⽞捠牢눤㱦楨敪㡬㡮Ɒᕲ湴īĽ㉸≺㭼灾I", 4));
		
		if (count == 0)
			return 0;
		
		int lastReadByteCount = 0;
		
		int b = 0;
		byte[] buffer = new byte[1];
		while (lastReadByteCount == 0 || lastReadByteCount - bitOffset < count)
		{
			stream.Read(buffer, 0, 1);
			b <<= BitsInByte;
			b += buffer[0];
			lastReadByteCount += BitsInByte;
		}
		
		bitOffset = (bitOffset + count) % BitsInByte;
		if (bitOffset != 0)
		{
			b >>= BitsInByte - bitOffset;
			stream.Seek(-1, System.IO.SeekOrigin.Current);
		}
		
		if (count < 32)
		{
			int mask;
			
			mask = (1 << count) - 1;
			
			b &= mask;
		}
		
		return b;
	}

	/// <summary>
	/// This method support for the .NET framework and is not intended to be used directly from your code.
	/// </summary>
	/// <param name="bit">Bit to write</param>
	private bool WriteBit(byte bit)
	{
		byte[] singleByteBufferAnd;
		
		if (stream.Position == stream.Length)
		{
			byte[] newArray = new byte[1];
			newArray[0] = (byte)(bit << (BitsInByte - 1));
			singleByteBufferAnd = newArray;
			stream.Write(singleByteBufferAnd, 0, 1);
			stream.Seek(-1, System.IO.SeekOrigin.Current);
		}
		else
		{
			byte[] newArray = new byte[1];
			singleByteBufferAnd = newArray;
			stream.Read(singleByteBufferAnd, 0, 1);
			stream.Seek(-1, System.IO.SeekOrigin.Current);
			
			int biFS = (BitsInByte - bitOffset - 1) % BitsInByte;
			byte bitAdd = (byte)(bit << biFS);
			singleByteBufferAnd[0] |= bitAdd;
			
			stream.Write(singleByteBufferAnd, 0, 1);
			stream.Seek(-1, System.IO.SeekOrigin.Current);
		}
		
		Seek(1, System.IO.SeekOrigin.Current);
		int endByte = BitPosition();
		
		if (endByte > bitLength)
		{
			bitLength = endByte;
		}
		
		return true;
	}

	/// <summary>
	/// This method support for the .NET framework and is not intended to be used directly from your code.
	/// </summary>
	/// <param name="position">Position in bits</param>
	private void SetPosition(int position)
	{
		if (position < 0)
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(@"⣔䔖ⵘ啚䍜⽞捠牢え甤畦敨〪愬愮湰順渴$ⱶ塸牺㙼B", 6));
		
		int inBytes = position / BitsInByte;
		stream.Seek(inBytes, System.IO.SeekOrigin.Begin);
		
		int pos = position - inBytes * BitsInByte;
		bitOffset = pos;
	}

	/// <summary>
	/// This method support for the .NET framework and is not intended to be used directly from your code.
	/// </summary>
	/// <param name="offset">Offset in bits from the current position</param>
	private void SeekRelative(int offset)
	{
		int seekCount = BitPosition();
		seekCount = seekCount + offset;
		
		if (seekCount < 0 || seekCount > GetLengthInBits())
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(@"⣔䔖ⵘ啚唜⁞桠ᩢᵤ年敦椨㉪㱬㹮彰", 18));
		
		SetPosition(seekCount);
	}
	#endregion
}
