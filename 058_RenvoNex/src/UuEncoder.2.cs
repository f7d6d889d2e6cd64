using System;
using System.Text;

/// <summary>
/// Encodes bytes as uuencoded text lines, a line of up to 45 input bytes at a time, built in a
/// 63-byte buffer and drained into the caller's output across as many Convert calls as needed. When
/// a file name is set, the body is wrapped in a "begin" line carrying the name and an "end" line.
/// The stage field is 0 only before the first call or after a flushed stream has been fully
/// written, which triggers re-initialisation.
/// </summary>
internal class UuEncoder : TransformBase
{
	byte[] enc_buf = new byte[63];
	/// <summary>
	/// Holds up to 3 input bytes until a full group is available, so groups can span Convert calls.
	/// </summary>
	private byte[] partial_lump = new byte[3];
	private byte[] file_name;
	private int copy_pos;
	private int enc_buf_length;
	private int partial_lump_count;
	private int line_byte_count;
	private int stage;
	private bool output_pending;
	private static byte[] end_line;
	private static byte[] begin_line;

	public UuEncoder()
		{

		}

	public UuEncoder(string file_name)
		{
		this.FileName = file_name;
		}
	internal sealed override TransformBase Clone()
        {
		UuEncoder rhs;

		// MemberwiseClone shares arrays, so both buffers are copied to keep the clone's encoding
		// state independent.
		rhs = this.MemberwiseClone() as UuEncoder;
		rhs.enc_buf = this.enc_buf.Clone() as byte[];
		rhs.partial_lump = this.partial_lump.Clone() as byte[];

		if (this.file_name != null)
			rhs.file_name = this.file_name.Clone() as byte[];

		return rhs;
		}

	internal sealed override void Convert(byte[] input, int offset, int input_length,
		byte[] output, int output_offset, int output_length, bool flush, ParseOptions status)
		{
		int copy_len;
		int lump_len;

		TransformBase.frn(input, offset, input_length, output, output_offset, output_length);

		if (0 == this.stage)
			{
			this.output_pending = false;
			this.enc_buf_length = 0;
			Array.Clear(this.partial_lump, 0, this.partial_lump.Length);
			this.partial_lump_count = 0;

			if (null != this.file_name)
				{
				// Queue the "begin" line carrying the file name.
				TransformBase.frn(begin_line, 0, this.enc_buf, 0, begin_line.Length);
				this.enc_buf_length = begin_line.Length;

				TransformBase.frn(this.file_name, 0, this.enc_buf, this.enc_buf_length, this.file_name.Length);
				this.enc_buf_length += this.file_name.Length;

				TransformBase.frn(TransformBase.frl, 0, this.enc_buf, this.enc_buf_length, TransformBase.frl.Length);
				this.enc_buf_length += TransformBase.frl.Length;

				this.copy_pos = 0;
				this.output_pending = true;
				this.stage++;
				}
			}

		// Start positions are recorded here and turned into consumed and produced counts at each
		// return.
		status.StartOffset = offset;
		status.EndOffset = output_offset;

		while (true)
			{
			if (this.output_pending)
				{
				// Copies only what fits; the rest stays in enc_buf from copy_pos and is resumed on
				// the next call.
				copy_len = Math.Min (this.enc_buf_length, output_length);
				TransformBase.frn(this.enc_buf, this.copy_pos, output, output_offset, copy_len);

				output_length -= copy_len;
				output_offset += copy_len;
				this.enc_buf_length -= copy_len;
				this.copy_pos += copy_len;

				if (0 != this.enc_buf_length)
					{
					// The caller's buffer is full.
					status.StartOffset = offset - status.StartOffset;
					status.EndOffset = output_offset - status.EndOffset;
					status.IsClosed = input_length == 0 && (false == flush || 0 == this.enc_buf_length);
					if (true == flush && status.IsClosed)
						{
						// done with output stream
						this.stage = 0;
						}
					return;
					}

				this.output_pending = false;

				// copy_pos now equals the length of the line just sent; 3 means only the length
				// character plus CR LF, which is the empty line written once input is exhausted
				// under flush.
				if (3 == this.copy_pos)
					{
					// The empty line closing the body has been sent.
					if (null == this.file_name)
						{
						status.StartOffset = offset - status.StartOffset;
						status.EndOffset = output_offset - status.EndOffset;
						status.IsClosed = input_length == 0 && (false == flush || 0 == this.enc_buf_length);
						if (true == flush && status.IsClosed)
							{
							// done with output stream
							this.stage = 0;
							}
						return;
						}

					TransformBase.frn(end_line, 0, this.enc_buf, 0, end_line.Length);
					this.enc_buf_length = end_line.Length;
					this.copy_pos = 0;
					this.output_pending = true;
					continue;
					}

				// A 5-byte sent line starting with 'e' is the end line, which ends the stream.
				if (5 == this.copy_pos && null != this.file_name && (byte)'e' == this.enc_buf[0])
					{
					// The "end" line has been sent.
					status.StartOffset = offset - status.StartOffset;
					status.EndOffset = output_offset - status.EndOffset;
					status.IsClosed = input_length == 0 && (false == flush || 0 == this.enc_buf_length);
					if (true == flush && status.IsClosed)
						{
						// done with output stream
						this.stage = 0;
						}
					return;
					}

				this.copy_pos = 0;
				}

			// Starts a new encoded line once the previous one has been fully written out.
			if (0 == this.enc_buf_length)
				{
				// Reserve the first byte for the line's length character.
				this.enc_buf[this.enc_buf_length++] = 0;
				this.copy_pos = 0;
				this.line_byte_count = 0;
				this.stage++;
				}

			while (true)
				{
				if (0 == input_length && false == flush)
					{
					status.StartOffset = offset - status.StartOffset;
					status.EndOffset = output_offset - status.EndOffset;
					status.IsClosed = input_length == 0 && (false == flush || 0 == this.enc_buf_length);
					if (true == flush && status.IsClosed)
						{
						// done with output stream
						this.stage = 0;
						}
					return;
					}

				if (0 != input_length)
					{
					// Takes just enough bytes to complete the group; bit 2 copies two bytes and
					// bit 1 one. Example: 1 byte buffered and 5 available gives lump_len 2,
					// filling the group to 3.
					lump_len = Math.Min(3 - this.partial_lump_count, input_length);
					if (0 != (lump_len & 2))
						{
						this.partial_lump[this.partial_lump_count++] = input[offset++];
						this.partial_lump[this.partial_lump_count++] = input[offset++];
						}
					if (0 != (lump_len & 1))
						{
						this.partial_lump[this.partial_lump_count++] = input[offset++];
						}
					input_length -= lump_len;

					if (3 != this.partial_lump_count)
						continue;
					}

				// On flush a short final group is zero-padded, while line_byte_count adds only the
				// real bytes so the length character stays exact.
				if (0 != this.partial_lump_count)
					{
					if (3 != this.partial_lump_count)
						Array.Clear(this.partial_lump, this.partial_lump_count, 3 - this.partial_lump_count);

					// Each group becomes four 6-bit values; EncodeChar masks to 0x3f, so bits
					// shifted above the low six are dropped.
					this.enc_buf[this.enc_buf_length++] = EncodeChar(this.partial_lump[0] >> 2);
					this.enc_buf[this.enc_buf_length++] = EncodeChar(this.partial_lump[0] << 4 | this.partial_lump[1] >> 4);
					this.enc_buf[this.enc_buf_length++] = EncodeChar(this.partial_lump[1] << 2 | this.partial_lump[2] >> 6);
					this.enc_buf[this.enc_buf_length++] = EncodeChar(this.partial_lump[2]);
					this.line_byte_count += this.partial_lump_count;
					this.partial_lump_count = 0;
					}

				// 61 is the length character plus 15 four-character groups, i.e. 45 input bytes;
				// adding CR LF gives 63, the buffer size.
				if (61 == this.enc_buf_length || (true == flush && 0 == input_length))
					{
					// Line complete: set its length character and terminate it.
					this.enc_buf[0] = EncodeChar(this.line_byte_count);
					this.enc_buf[this.enc_buf_length++] = 13;
					this.enc_buf[this.enc_buf_length++] = 10;
					this.output_pending = true;
					break;
					}
				}
			}
	}

	protected override void frn(bool value)
		{
		base.frn(value);
		}

	internal sealed override int GetMaxOutputLength(int input_length)
		{
		int need_length = 0;
		int group_length;
		int line_count;

		// Example: 45 input bytes give group_length 48 / 3 * 4 = 64, line_count (64 + 60) / 60 =
		// 2, and 126 bytes, allowing for the final empty line.
		group_length = (input_length + 3) / 3 * 4;
		line_count = (group_length + 60) / 60;
		need_length = line_count * 63;

		if (null != file_name)
			{
			need_length += begin_line.Length + TransformBase.frl.Length;
			need_length += file_name.Length;
			need_length += end_line.Length;
			}

		return need_length;
		}

	/// <summary>
	/// Clears only counters; the buffer contents are overwritten on the next stage-0 start.
	/// </summary>
	internal sealed override void Reset()
		{
		this.stage = 0;
		this.copy_pos = 0;
		this.enc_buf_length = 0;
		this.line_byte_count = 0;
		this.partial_lump_count = 0;
		}

	/// <summary>
	/// Maps a 6-bit value to a printable character by adding 32, except 0, which becomes a
	/// backquote instead of a space.
	/// </summary>
	private static byte EncodeChar(int ch)
		{
		if (0 == (ch & 0x3f))
			return (byte)'`';
		return (byte)((ch & 0x3f) + 32);
		}

	public string FileName
		{
		get
			{
			if (null != this.file_name)
				return Encoding.ASCII.GetString (this.file_name);
			else
				return "";
			}
		set
			{
			// Longer names are rejected; an empty name means no begin and end lines are written.
			if (null != value && value.Length > 48)
				throw new ArgumentOutOfRangeException("FileName");
			if (null == value || 0 == value.Length)
				this.file_name = null;
			else
				this.file_name = Encoding.ASCII.GetBytes (value);
			}
		}

	static UuEncoder()
		{
		end_line = Encoding.ASCII.GetBytes ("end\r\n");
		begin_line = Encoding.ASCII.GetBytes ("begin 600 ");
		}
}
