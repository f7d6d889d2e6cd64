/*
 * Reads big-endian integers and raw bytes from a stream opened from a StreamSource, treating a
 * fixed offset as position zero. Seek adds the offset, but Position, Length and IsAtEnd report the
 * underlying stream's own values. Each integer and byte read throws EndOfStreamException when too
 * few bytes arrive. ReadBytes instead returns whatever it got. Disposing closes the stream only
 * when the source owns it.
 */
using System.IO;

	internal class SubStreamReader : System.IDisposable
	{
	  private Stream m_stream;
	  private StreamSource m_source;
	  private long m_offset; 

	  public SubStreamReader(StreamSource source, long offset)
	  {
		m_stream=source.OpenStream();
		m_source=source;
		m_offset=offset;
		Seek(0); 
	  }

	  public Stream Stream
	  {
		get
		{
		  return m_stream;
		}
	  }

	  #region utility_functions
	  public long Position
	  {
		get
		{
		  return m_stream.Position;
		}
	  }

	  public long Length
	  {
		get
		{
		  return m_stream.Length;
		}
	  }

	  public bool IsAtEnd
	  {
		get
		{
		  return Position>Length-1;
		}
	  }

	  public void Seek(long position)
	  {
		m_stream.Seek(position+m_offset,SeekOrigin.Begin);
	  } 	// end method Seek

	  public byte ReadByte()
	  {
		int val=m_stream.ReadByte();
		if(val==-1)
		  throw new System.IO.EndOfStreamException();
		return (byte)val;
	  }	// end method ReadByte

	  public ushort ReadUInt16()
	  {
		byte []temp = new byte[2];
		int numread;

		numread = m_stream.Read(temp,0,2);
		if(numread==0)
		{
		  throw new System.IO.EndOfStreamException();
		}

		if(numread<2)
		{
		  throw new System.IO.EndOfStreamException();
		}

		// Big-endian: bytes 0x01 then 0x02 give 0x0102, which is 258.
		return (ushort)((temp[0]<<8)+temp[1]);
	  } // end method ReadUInt16

	  public ushort ReadUInt16Strict()
	  {
		byte []temp = new byte[2];
		int numread;

		numread = m_stream.Read(temp,0,2);
		if(numread==0)
		{
		  throw new System.IO.EndOfStreamException();
		}

		if(numread<2)
		{
		  throw new System.IO.EndOfStreamException();
		}

		return (ushort)((temp[0]<<8)+temp[1]);
	  } // end method ReadUInt16Strict

	  public byte ReadByteChecked()
	  {
		int val=m_stream.ReadByte();
		if(val==-1)
		  throw new System.IO.EndOfStreamException();
		return (byte)val;
	  }	// end method ReadByteChecked

	  public int ReadBigEndianInt(int count)
	  {
		int rslt;
		int bytesleft;

		rslt =  0;
		// Reads count bytes, high byte first; three bytes 0x00 0x01 0x00 give 256, and a count of
		// zero returns 0.
		for(bytesleft=count;bytesleft-->0;)
		{
		  rslt<<=8;
		  rslt|=ReadByte();
		}
		return rslt;
	  }	// end method ReadBigEndianInt

	  public byte[] ReadBytes(int count)
	  {
		byte[] buffer=new byte[count];
		int total;

		total=Stream.Read(buffer,0,count);

		// A single Read can return fewer bytes than asked; the result is then trimmed to the bytes
		// actually read.
		if(total!=count)
		{
		  byte []temp=new byte[total];
		  System.Array.Copy(buffer,temp,total);
		  return temp;
		}
		return buffer;
	  }	// end method ReadBytes
	  #endregion utility_functions

	  #region overloaded_operators
	  void System.IDisposable.Dispose()
	  {
		if(m_source.OwnsStream)
		{
		  m_stream.Close();
		}
	  }
	  #endregion	overloaded_operators
	}	// end class SubStreamReader
