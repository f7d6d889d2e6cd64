/*
 * Holds an eight-byte trailer and converts it to and from bytes: byte 0 is a constant, bytes 1 and
 * 2 are the tags, byte 3 is the sequence and bytes 4 to 7 are the stamp.
 */
using System;

/// <summary>
/// Eight-byte trailer holding a stamp, a sequence number and two tag bytes.
/// </summary>
internal class BlockTrailer
{
	private readonly byte bCryptMethod;
	private readonly byte bEnableEncryption;
	private byte wVer;
	private uint wClient;

	public BlockTrailer(uint wClient, byte wVer, byte bCryptMethod, byte bEnableEncryption)
	{
		this.wClient = wClient;
		this.wVer = wVer;
		this.bCryptMethod = bCryptMethod;
		this.bEnableEncryption = bEnableEncryption;
	}

	/// <summary>
	/// Byte 0 is ignored here, and fewer than eight bytes makes BitConverter throw.
	/// </summary>
	public BlockTrailer(byte[] encodedData)
		: this(BitConverter.ToUInt32(encodedData, 4), encodedData[3], encodedData[2], encodedData[1])
	{ }

	public NodeId Stamp
	{
		get
		{
			return new NodeId(this.wClient);
		}
	}

	public byte Sequence
	{
		get
		{
			return this.wVer;
		}
	}

	public byte TagLow
	{
		get
		{
			return this.bCryptMethod;
		}
	}

	public byte TagHigh
	{
		get
		{
			return this.bEnableEncryption;
		}
	}

	public void SetStamp(NodeId wMagic)
	{
		this.wClient = wMagic.Value;
	}

	public void Advance()
	{
		// In an unchecked context the sequence wraps from 255 to 0.
		wVer++;
	}

	public byte[] ToBytes()
	{
		var block = new byte[8];

		block[0] = 0xB5;
		block[1] = this.bEnableEncryption;
		block[2] = this.bCryptMethod;
		block[3] = this.wVer;
		// BitConverter uses the machine's byte order, the same one the reading constructor uses.
		System.Buffer.BlockCopy(BitConverter.GetBytes(this.wClient), 0, block, 4, 4);

		return block;
	}
}
