using System;
using System.Text;

internal class BigEndianWriter
{
    #region Fields

    internal const int Int32Size = 4;
    internal const int Int16Size = 2;
    internal const int Int64Size = 8;

    private const float BlockSize = 0x400 * 0x10;
    private byte[] buffer; // 缓冲区
    private int position; // 下一操作起始位置
    private readonly Encoding encoding;

    #endregion

    #region Properties
    public byte[] Buffer
    {
        get 
        {
            return buffer;
        }
    }

    public int Position
    {
        get 
        {
            return position;
        }
    }
    #endregion

    #region Constructors
    public BigEndianWriter(int capacity /* 缓冲区大小 */)
    {
        int key = 5;
        encoding = Encoding.GetEncoding(LanvoDex.Actions.PdfNamedAction.b("", key));
        buffer = new byte[capacity];
    }
    #endregion

    #region Methods

    /// <summary>
    /// 写入 short 到缓冲清单
    /// </summary>
    /// <param name="n">short 值</param>
    public void Write(short n)
    {
        byte[] bytes = BitConverter.GetBytes(n);
        Array.Reverse(bytes);
        WriteBytes(bytes); // 缓冲 bytes
    }

    /// <summary>
    /// 写入 ushort 到缓冲清单
    /// </summary>
    /// <param name="n">ushort 值</param>
    public void Write(ushort n)
    {
        byte[] bytes = BitConverter.GetBytes(n);
        Array.Reverse(bytes);
        WriteBytes(bytes);
    }

    /// <summary>
    /// 写入 int 到缓冲清单
    /// </summary>
    /// <param name="n">int 值</param>
    public void Write(int n)
    {
        byte[] bytes = BitConverter.GetBytes(n);
        Array.Reverse(bytes);
        WriteBytes(bytes);
    }

    /// <summary>
    /// 写入 uint 值到缓冲清单
    /// </summary>
    /// <param name="n">uint 值</param>
    public void Write(uint n)
    {
        byte[] bytes = BitConverter.GetBytes(n);
        Array.Reverse(bytes);
        WriteBytes(bytes);
    }

    /// <summary>
    /// 写入字符串到缓冲清单
    /// </summary>
    /// <param name="s">字符串</param>
    public void Write(string s)
    {
        int key = 13;
        if(s == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        byte[] bytes = encoding.GetBytes(s);
        WriteBytes(bytes); // 缓冲 bytes
    }

    /// <summary>
    /// 写入字节数组到缓冲清单
    /// </summary>
    /// <param name="bytes">字节数组</param>
    public void WriteBuffer(byte[] bytes)
    {
        WriteBytes(bytes);
    }

    /// <summary>
    /// 写入字节数组到缓冲清单
    /// </summary>
    /// <param name="bytes">字节数组</param>
    private void WriteBytes(byte[] bytes)
    {
        int key = 12;
        if(bytes == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        Array.Copy(bytes, 0, buffer, position, bytes.Length);
        position += bytes.Length;
    }

    #endregion
}
