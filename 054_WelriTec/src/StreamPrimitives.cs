/*
 * Reads and writes fixed-size numbers and length-prefixed strings on a stream, using BitConverter,
 * so byte order follows the running machine. Each number reader fills the caller's buffer from
 * offset zero and throws when the stream returns fewer bytes than the value needs. The string
 * readers take a four-byte count, check it against the bytes left when the stream can seek, read
 * the data, and drop one trailing zero character. The writers return the number of bytes they
 * account for, so callers can add these up as a running position for WritePadding.
 */
using System;
using System.IO;
using System.Text;

using pdf_link = Spire.CompoundFile.Doc.ClipboardData;

  /// <summary>
  /// Provides a set of common methods to operate with the file formats.
  /// </summary>
  internal static class StreamPrimitives
  {
    /// <summary>
    /// Sizes in bytes, used both as read lengths and as the return values of the writers.
    /// </summary>
    public const int Int32Size = 4;
    const int Int16Size = 2;
    const int DoubleSize = 0x00000008;

    /// <summary>
    /// The buffer must hold at least two bytes; a short read throws instead of decoding stale
    /// buffer contents.
    /// </summary>
    public static short ReadInt16(Stream stream,byte[]buffer)
    {
      if(stream.Read(buffer,0,Int16Size)!=Int16Size)
      {
        throw new Exception(pdf_link.b("86YYDT[2d63_mW^0Oog}`c_Ûw_f}mlrÙfÇreŁÍfvœËfłLódvLVsÙf|Øfrœbfv~Łrur{Txdn|fyf{VWX}sds{DYrWzmfySy{gX}sds}{d",13));
      }

      return BitConverter.ToInt16(buffer,0);
    }

    public static int ReadInt32(Stream stream,byte[]buffer)
    {
      if(stream.Read(buffer,0,Int32Size)!=Int32Size)
      {
        throw new Exception(pdf_link.b("8ÇcYcpc2d63N^_o`cW_Ógqw}uÙfÇreŁÍfvœËbfbÙbgrfg~LqàŁÈłLórbf~",4));
      }

      return BitConverter.ToInt32(buffer,0);
    }

    public static double ReadDouble(Stream stream,byte[]buffer)
    {
      if(stream.Read(buffer,0,DoubleSize)!=DoubleSize)
      {
        throw new Exception(pdf_link.b("8ÇcYcpc2`__Nm_Ó{|è`rºzÙfÇreŁÍfvœËbfbÙbgrfg~LqàŁÉłLórbf~",5));
      }

      return BitConverter.ToDouble(buffer,0);
    }

    public static int WriteInt16(Stream stream,short value)
    {
      byte[] bytes=BitConverter.GetBytes(value);
      stream.Write(bytes,0,Int16Size);
      return Int16Size;
    }

    public static int WriteInt32(Stream stream,int value)
    {
      byte[] bytes=BitConverter.GetBytes(value);
      stream.Write(bytes,0,Int32Size);
      return Int32Size;
    }

    public static int WriteDouble(Stream stream,double value)
    {
      byte[] bytes=BitConverter.GetBytes(value);
      stream.Write(bytes,0,DoubleSize);
      return DoubleSize;
    }

    /// <summary>
    /// The prefix counts bytes, and the text is cut at the first zero byte when one is present.
    /// </summary>
    public static string ReadAnsiString(Stream stream,int length)
    {
      byte[] sizeBuffer=new byte[4];
      int size=ReadInt32(stream,sizeBuffer);

      // With a seekable stream, a size larger than the remaining bytes is rejected before the
      // array is allocated.
      if(size<0||(stream.CanSeek&&size>stream.Length-stream.Position))
      {
        throw new System.IO.IOException();
      }

      byte[] data=new byte[size];

      if(stream.Read(data,0,size)!=size)
      {
        throw new System.IO.IOException();
      }

      int index=0;
      while(index<size)
      {
        if(data[index]==0)
        {
          length=index;
          break;
        }

        index++;
      }

      // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET Core, so
      // the decoded text depends on the platform.
      Encoding encoding=Encoding.Default;
      string text=encoding.GetString(data,0,length);
      return TrimTrailingNull(text);
    }

    /// <summary>
    /// Here the prefix counts two-byte characters rather than bytes.
    /// </summary>
    public static string ReadUnicodeString(Stream stream,int length)
    {
      byte[] sizeBuffer=new byte[4];
      int count=ReadInt32(stream,sizeBuffer);

      // Capping count at int.MaxValue/2 keeps count*2 from overflowing.
      if(count<0||count>int.MaxValue/Int16Size||(stream.CanSeek&&count>(stream.Length-stream.Position)/Int16Size))
      {
        throw new System.IO.IOException();
      }

      int size=count*Int16Size;
      byte[] data=new byte[size];

      if(stream.Read(data,0,size)!=size)
      {
        throw new System.IO.IOException();
      }

      // Data is aligned to four bytes: 6 bytes gives a padding of 2 and a skip, while 8 bytes
      // gives 4, which means no skip.
      int padding=4-size%4;

      if(padding!=4)
      {
        stream.Position+=padding;
      }

      Encoding encoding=Encoding.Unicode;
      string text=encoding.GetString(data,0,size);
      text=TrimTrailingNull(text);
      return text;
    }

    public static int WriteAnsiString(Stream stream,string text)
    {
      Encoding encoding=Encoding.Default;
      return WriteString(stream,text,encoding);
    }

    public static int WriteUnicodeString(Stream stream,string text)
    {
      return WriteString(stream,text,Encoding.Unicode,true);
    }

    /// <summary>
    /// Writes a four-byte character count, then the encoded bytes, then zero bytes up to a
    /// four-byte boundary when pad is set.
    /// </summary>
    public static int WriteString(Stream stream,string text,Encoding encoding,bool pad=false)
    {
      if(string.IsNullOrEmpty(text))
        text=pdf_link.b("",14);
      else
      {
        if(text[text.Length-1]!=0)
          text=text+pdf_link.b("",14);
      }

      byte[] bytes=encoding.GetBytes(text);
      int byteCount=bytes.Length;
      int charCount=text.Length;
      // The prefix is the character count, so for UTF-16 it is half the byte count, which matches
      // what ReadUnicodeString expects.
      byte[] lengthBytes=BitConverter.GetBytes(charCount);
      stream.Write(lengthBytes,0,lengthBytes.Length);
      stream.Write(bytes,0,byteCount);
      if(pad)
      {
        int padding=4-byteCount%4;
        if(padding<4)
        {
          byte[] paddingBytes=new byte[padding];
          stream.Write(paddingBytes,0,paddingBytes.Length);
        }
      }
      // The total counts only the prefix and the text bytes, not any padding written above.
      return 4+byteCount;
    }

    /// <summary>
    /// Writes zero bytes until position is a multiple of four and advances it to match: 5 becomes 8
    /// after three zeros, while 8 stays as it is.
    /// </summary>
    public static void WritePadding(Stream stream,ref int position)
    {
      int remainder=position%4;
      if(remainder!=0)
      {
        int index=0;
        int count=4-remainder;
        while(index<count)
        {
          stream.WriteByte(0);
          index++;
          position+=1;
        }
      }
    }

    /// <summary>
    /// Removes at most one trailing zero character; empty or null input comes back unchanged.
    /// </summary>
    static string TrimTrailingNull(string text)
    {
      if(text==null)
        return null;

      int length=text.Length;
      if(length>0)
      {
        if(text[length-1]==0)
        {
          text=text.Substring(0,length-1);
        }
      }

      return text;
    }
  }
