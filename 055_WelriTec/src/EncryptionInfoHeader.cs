/*
 * Holds the key-check record that GenerateKey fills and converts it to and from a stream. The
 * layout is a 4-byte KeyData length, the KeyData bytes, the Verifier, a 4-byte KeyLength, and then
 * Payload up to the end. Because Payload carries no length of its own, ReadFrom takes every byte
 * left in the stream, so this record must be the last thing in the stream it is read from.
 */
using System;
using System.IO;
using System.Web;
using WelriTec;

/// <summary>
/// 加密校验信息
/// </summary>
[CLSCompliant(false)]
internal class EncryptionInfoHeader
{
    #region 变量
    private byte[] keyData;
    /// <summary>
    /// The verifier array is preallocated to 16 bytes, and ReadFrom fills this existing array, so
    /// it reads exactly Verifier.Length bytes.
    /// </summary>
    private byte[] verifier = new byte[16];
    private byte[] payload;
    private Int32 keyLength;
    private CryptoHelper helper = new CryptoHelper();
    #endregion

    #region 属性
    internal byte[] KeyData
    {
        get { return this.keyData; }
        set { this.keyData = value; }
    }
    internal byte[] Verifier
    {
        get { return this.verifier; }
        set { this.verifier = value; }
    }
    internal byte[] Payload
    {
        get { return this.payload; }
        set { this.payload = value; }
    }
    internal int KeyLength
    {
        get { return this.keyLength; }
        set { this.keyLength = value; }
    }
    #endregion
    
    #region 公共方法
    internal EncryptionInfoHeader()
    {
    }
    /// <summary>
    /// 从流中初始化实例
    /// </summary>
    internal EncryptionInfoHeader(System.IO.Stream stream)
    {
        ReadFrom(stream);
    }

    internal void ReadFrom(System.IO.Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(BookmarkStart.DecodeString("", 17));
        }
        byte[] buffer = new byte[4];
        int size = this.helper.ReadInt32(stream,buffer);
        this.KeyData = new byte[size];
        stream.Read(this.KeyData, 0, size);
        stream.Read(this.Verifier, 0, this.Verifier.Length);
        this.KeyLength = this.helper.ReadInt32(stream,buffer);
        // Payload is sized from Length minus Position, so the stream must be seekable; KeyLength
        // is only stored and is not used to size Payload.
        int fill = (int)(stream.Length - stream.Position);
        this.Payload = new byte[fill];
        stream.Read(this.Payload, 0, fill);
    }
    /// <summary>
    /// 将实例写入流
    /// </summary>
    internal void WriteTo(System.IO.Stream stream)
    {
        int size = this.KeyData.Length;
        this.helper.WriteInt32(stream,size);
        stream.Write(this.KeyData, 0, size);
        stream.Write(this.Verifier, 0, this.Verifier.Length);
        this.helper.WriteInt32(stream,this.KeyLength);
        int payloadLength= this.Payload.Length;
        stream.Write(this.Payload, 0, payloadLength);
    }
    #endregion
}
