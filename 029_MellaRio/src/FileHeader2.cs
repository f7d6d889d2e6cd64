/*
 * Reads and writes a 16-byte header made of a four-character signature and three 32-bit integers
 * for version, length and checksum. ComputeChecksum derives a checksum by summing bytes as
 * big-endian 4-byte words.
 */
using System;
/// <summary>
/// 文件头记录.
/// </summary>
internal class FileHeader2
{
	/// <summary>
	/// 记录的长度.
	/// </summary>
	internal const int BlockSize = 16;
	/// <summary>
	/// 结构的标识.
	/// </summary>
	internal string Signature;
	internal int Version;
	internal int Length;
	internal int Checksum;
	/// <summary>
	/// 构造函数.
	/// </summary>
	/// <param name="stream">与此实例相关联的流.</param>
	internal FileHeader2(BinaryStreamReader2 stream)
	{
		this.Signature = new string(stream.ReadChars(4));
		this.Version = stream.ReadInt();
		this.Length = stream.ReadInt();
		this.Checksum = stream.ReadInt();
	}
	/// <summary>
	/// 将记录存储到流的方法.
	/// </summary>
	/// <param name="bw">要保存到的流.</param>
	internal void Write(EndianWriter bw)
	{
		// 保存名称.
		for (int i = 0; i < this.Signature.Length; i++)
		{
			// Each char is narrowed to one byte, which keeps only its low 8 bits, so the signature
			// takes as many bytes as it has chars.
			bw.WriteByte((Byte)this.Signature[i]);
		}
		bw.WriteInt32(this.Version);
		bw.WriteInt32(this.Length);
		bw.WriteInt32(this.Checksum);
	}
	/// <summary>
	/// 计算校验和的方法.
	/// </summary>
	/// <param name="bytes">字节流.</param>
	/// <param name="offset">从指定字节开始.</param>
	/// <param name="count">要计算的字节数.</param>
	/// <returns>返回一个整数,表示按4字节累加的校验和.</returns>
	internal static int ComputeChecksum(byte[] bytes, int offset, int count)
	{
		int retval = 0;
		int i = offset;
		// For example, count 10 gives two full words here and leaves two bytes for the tail step
		// below.
		int n = count / 4;
		int j = 0;
		byte b1;
		byte b2;
		byte b3;
		byte b4;
		for (; j < n; j++)
		{
			b1 = bytes[i++];
			b2 = bytes[i++];
			b3 = bytes[i++];
			b4 = bytes[i++];
			// The first byte is the most significant. A first byte of 0x80 or more makes the word
			// negative, and sums that overflow wrap in unchecked arithmetic.
			retval += (int)(b1 << 24 | b2 << 16 | b3 << 8 | b4);
		}
		// Up to three leftover bytes go into the high positions and are tested against count, not
		// offset plus count. A fourth leftover byte never occurs, because count / 4 has already
		// taken every full word.
		b1 = i < count ? bytes[i++] : (byte)0;
		b2 = i < count ? bytes[i++] : (byte)0;
		b3 = i < count ? bytes[i++] : (byte)0;
		retval += (int)(b1 << 24 | b2 << 16 | b3 << 8);
		return retval;
	}
}
