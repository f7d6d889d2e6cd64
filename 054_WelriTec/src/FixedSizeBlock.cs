using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Fixed size block of 512 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal class FixedSizeBlock : BinaryBlock
{
	/// <summary>
	/// Create a pr8byteUNC instance to its default value.
	/// </summary>
	internal FixedSizeBlock()
	{
		this.payload = new byte[511];
	}

	/// <summary>
	/// Create a pr8byteUNC instance from byte[512].
	/// </summary>
	internal FixedSizeBlock(Stream stream)
	{
		this.payload = new byte[511];
		stream.Read(this.payload, 0, 511);
		this.flag = (byte)stream.ReadByte();
	}

	/// <summary>
	/// Adjacent to properties and 512 file path UMC names.
    /// 旁边属性和512个文件路径UNC名称。
	/// </summary>
	internal byte[] GetPayload()
	{
		return this.payload;
	}

	internal byte GetFlag()
	{
		return this.flag;
	}

	/// <summary>
	/// Set the root properties for the directory.
    /// 设置目录的根属性。
	/// </summary>
	/// <param name="prop"></param>
	internal void SetFlag(byte prop)
	{
		if (this.flag != prop)
		{
			this.flag = prop;
		}
	}

    /// <summary>
    /// To get array length.
    /// </summary>
	internal override int GetSize()
	{
		return 512;
	}

    /// <summary>
    /// Fill the object from the buffer used within the array.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
	internal override void ReadBytes(byte[] data, int offset)
	{
		payload = __n5feceb66ffc86f38d952786c(data, payload.Length, ref offset);

		//Root directory properties
		flag = data[offset];
		offset += 1;
	}

    /// <summary>
    /// Converts the specified value into a byte array.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    internal override int WriteBytes(byte[] data, int offset)
    {
        if (data == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("潔牧赩璪ꨩ碮駰", 6));

        if (offset < 0 || data.Length < offset + 512)
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("潔牧赩璪ꨩ碮駰", 6));

        payload.CopyTo(data, offset);
        offset += payload.Length;
        data[offset] = flag;
        return ++offset;
    }

    /// <summary>
    /// Writes the binary representation of current instance to the Stream from the current position.
	/// 从当前位置将当前实例的二进制表示形式写入到流中。
    /// </summary>
    /// <param name="output"></param>
    internal int WriteToStream(Stream output)
	{
		if (output == null)
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("潔牧赩璪ꨩ碮駰", 19));

		output.Write(payload, 0, payload.Length);
		output.WriteByte(flag);

		return Convert.ToInt32(output.Position);
	}

	private byte[] payload;
	private byte flag;
}
