/*
 * Decodes uuencoded text incrementally: Transform collects input into inbuf one line at a time,
 * DecodeLine checks each line's length and sets remaining, and Transform then turns each four
 * characters into three bytes. Decoded bytes that do not fit the output are held in overflow and
 * written first on the next call, so input and output can be split at any point. In Prologue the
 * decoder looks for a "begin" line and keeps its file name, and in Ending it ignores every line
 * after a zero-length line or "end".
 */
using System;

/// <summary>
/// An incremental uuencode decoder.
/// </summary>
internal class UuDecoder : Base64Transform {
	/// <summary>
	/// Numbering starts at 1 so that the default 0 marks a decoder Transform has never initialized.
	/// </summary>
	enum State {
		Prologue = 1,
		Starting,
		Ending,
		Data
	}

	static readonly byte[] gBegin;
	static readonly byte[] gEnd;

	byte[] inbuf;
	int inlen;
	int inindex;

	State state;

	/// <summary>
	/// Holds up to three bytes decoded from a line's last group; overflowIndex is the next byte to
	/// emit and overlen how many are still pending.
	/// </summary>
	byte[] overflow;
	int overflowIndex;
	int overlen;

	byte[] saved;

	bool newline;
	int remaining;

	public UuDecoder ()
	{
		overflow = new byte[3];
		inbuf = new byte[130];
	}

	static UuDecoder ()
	{
		gEnd = System.Text.Encoding.ASCII.GetBytes ("end");
		gBegin = System.Text.Encoding.ASCII.GetBytes ("begin ");
	}

	/// <summary>
	/// Gets the file information that followed the "begin " marker.
	/// </summary>
	public string DecodedText {
		get {
			if (saved == null)
				return "";

			return System.Text.Encoding.ASCII.GetString (saved);
		}
	}

	/// <summary>
	/// The arrays are copied so the clone does not share this instance's buffered line or pending
	/// bytes.
	/// </summary>
	internal sealed override Base64Transform Clone ()
	{
		UuDecoder decoder = MemberwiseClone () as UuDecoder;

		decoder.overflow = overflow.Clone () as byte[];
		decoder.inbuf = inbuf.Clone () as byte[];

		if (saved != null)
			decoder.saved = saved.Clone () as byte[];

		return decoder;
	}

	protected override void Dispose (bool disposing)
	{
		base.Dispose (disposing);
	}

	/// <summary>
	/// Assumes 63-byte lines with three bytes of overhead each; for 126 input bytes, 2 lines leave
	/// 120, and (120 + 4) / 4 * 3 gives 93.
	/// </summary>
	internal sealed override int EstimateOutputLength (int inputLength)
	{
		int lines = inputLength / 63;

		inputLength -= lines * 3;

		return (inputLength + 4) / 4 * 3;
	}

	internal sealed override void Reset ()
	{
		state = State.Starting;
		saved = null;
		newline = false;
		inlen = 0;
		inindex = 0;
		remaining = 0;
		overlen = 0;
		overflowIndex = 0;
	}

	/// <summary>
	/// Both a backtick and a space decode to zero; other characters have 0x20 subtracted and keep
	/// six bits.
	/// </summary>
	static byte Base64DecodeByte (byte c)
	{
		if (c == 0x60)
			return 0x00;

		return (byte) ((c - 0x20) & 0x3f);
	}

	/// <summary>
	/// Returns false only for a line that fits no data length and is not "end"; every other line
	/// returns true, and remaining is nonzero only for a data line.
	/// </summary>
	bool DecodeLine ()
	{
		int original = inlen;

		remaining = 0;

		while (inlen > 0 && Base64Transform.IsWhiteSpace (inbuf[inlen - 1]))
			inlen--;

		if (inlen == 0)
			return true;

		if (state == State.Prologue) {
			// The mode must be octal digits set off by whitespace, and the rest of the line is
			// kept as the file name if it is at most 128 bytes; a malformed begin line is skipped.
			if (Base64Transform.StartsWith (inbuf, 0, gBegin, inlen)) {
				// "begin <mode> <filename>"
				int count = inlen - 6;
				int index = 6;

				while (count != 0 && Base64Transform.IsWhiteSpace (inbuf[index])) {
					index++;
					count--;
				}

				if (count == 0 || inbuf[index] < '0' || inbuf[index] > '7')
					return true;

				do {
					index++;
					count--;
				} while (count != 0 && inbuf[index] >= '0' && inbuf[index] <= '7');

				if (count == 0 || !Base64Transform.IsWhiteSpace (inbuf[index]))
					return true;

				do {
					index++;
					count--;
				} while (count != 0 && Base64Transform.IsWhiteSpace (inbuf[index]));

				if (count > 128)
					return true;

				saved = new byte[count];
				Base64Transform.CopyBytes (inbuf, index, saved, 0, count);

				return true;
			}
		} else if (state == State.Ending) {
			return true;
		} else if (Base64Transform.StartsWith (inbuf, 0, gBegin, inlen)) {
			return true;
		}

		int length = Base64DecodeByte (inbuf[0]);
		int padding = 0;
		int extra = length % 3;

		if (extra != 0) {
			extra++;
			padding = 4 - extra;
		}

		// The first character gives the byte count; for a count of 2, extra becomes 3, padding 1
		// and expected 4, counting the count character.
		int expected = 4 * (length / 3) + extra + 1;
		bool matched;

		// Trimming may have removed trailing spaces that encode zeros, so inlen is set back to
		// expected when the untrimmed line was long enough; one extra trailing character is
		// dropped.
		if (inlen < expected && original < expected) {
			matched = false;
		} else {
			if (inlen < expected)
				inlen = expected;

			if (inlen == expected || inlen == expected + padding) {
				matched = true;
			} else if (inlen == expected + 1 || inlen == expected + padding + 1) {
				inlen--;
				matched = true;
			} else {
				matched = false;
			}
		}

		if (!matched) {
			if (!Base64Transform.StartsWith (inbuf, 0, gEnd, inlen))
				return false;

			state = State.Ending;
			return true;
		}

		remaining = length;

		// Spaces are appended so the last group has four characters, each decoding to zero.
		if (padding != 0 && inlen == expected) {
			inbuf[expected] = (byte) ' ';
			if (padding > 1)
				inbuf[expected + 1] = (byte) ' ';
			inlen += padding;
		}

		inlen--;
		inindex = 1;

		state = remaining != 0 ? State.Data : State.Ending;

		return true;
	}

	internal sealed override void Transform (byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, int outputCount, bool flush, ValidationOptions options)
	{
		Base64Transform.ValidateArguments (input, inputOffset, inputCount, output, outputOffset, outputCount);

		if (state == 0) {
			newline = false;
			inlen = 0;
			remaining = 0;
			overlen = 0;
			state = State.Prologue;
		}

		int inend = inputOffset + inputCount;

		// Starting offsets are stored here and replaced at the end with the number of bytes
		// consumed and produced.
		options.SetDepth (inputOffset);
		options.SetLimit (outputOffset);

		if (overlen != 0) {
			int count = Math.Min (outputCount, overlen);

			if ((count & 2) != 0) {
				output[outputOffset++] = overflow[overflowIndex++];
				output[outputOffset++] = overflow[overflowIndex++];
			}

			if ((count & 1) != 0)
				output[outputOffset++] = overflow[overflowIndex++];

			outputCount -= count;
			overlen -= count;

			if (overlen != 0) {
				options.SetDepth (0);
				options.SetLimit (count);
				options.SetStrict (false);
				return;
			}

			overflowIndex = 0;
		}

		byte[] quad = new byte[4];

		while (true) {
			if (newline) {
				// Whole groups decode straight into output; a shorter final group, or one that
				// does not fit, goes through overflow.
				int triplets = Math.Min (outputCount / 3, remaining / 3);

				for (int i = 0; i < triplets; i++) {
					// convert 4 input bytes into 3 output bytes
					quad[0] = Base64DecodeByte (inbuf[inindex]);
					quad[1] = Base64DecodeByte (inbuf[inindex + 1]);
					quad[2] = Base64DecodeByte (inbuf[inindex + 2]);
					quad[3] = Base64DecodeByte (inbuf[inindex + 3]);

					output[outputOffset] = (byte) ((quad[0] << 2) | (quad[1] >> 4));
					output[outputOffset + 1] = (byte) ((quad[1] << 4) | (quad[2] >> 2));
					output[outputOffset + 2] = (byte) ((quad[2] << 6) | quad[3]);

					inindex += 4;
					outputOffset += 3;
				}

				remaining -= 3 * triplets;
				outputCount -= 3 * triplets;
				overlen = 0;

				if (outputCount > 0 && remaining > 0) {
					quad[0] = Base64DecodeByte (inbuf[inindex]);
					quad[1] = Base64DecodeByte (inbuf[inindex + 1]);
					quad[2] = Base64DecodeByte (inbuf[inindex + 2]);
					quad[3] = Base64DecodeByte (inbuf[inindex + 3]);

					overlen = Math.Min (remaining, 3);
					overflowIndex = 0;

					overflow[0] = (byte) ((quad[0] << 2) | (quad[1] >> 4));
					overflow[1] = (byte) ((quad[1] << 4) | (quad[2] >> 2));
					overflow[2] = (byte) ((quad[2] << 6) | quad[3]);

					remaining -= overlen;
					inindex += 4;

					int count = Math.Min (outputCount, overlen);

					if ((count & 2) != 0) {
						output[outputOffset++] = overflow[overflowIndex++];
						output[outputOffset++] = overflow[overflowIndex++];
					}

					if ((count & 1) != 0)
						output[outputOffset++] = overflow[overflowIndex++];

					outputCount -= count;
					overlen -= count;
				}

				if (remaining == 0) {
					inindex = 0;
					inlen = 0;
					newline = false;
				}

				if (outputCount == 0)
					break;
			}

			// When flushing, a last line with no newline is ended by a synthetic newline.
			while (!newline && (inputOffset != inend || (flush && inlen != 0))) {
				byte c = inputOffset != inend ? input[inputOffset++] : (byte) '\n';

				if (c == '\n') {
					if (!DecodeLine ())
						throw new DecodeException ("Invalid data");

					if (remaining == 0)
						inlen = 0;
					else
						newline = true;
				} else {
					// A line longer than inbuf's 130 bytes cannot be buffered and is rejected.
					if (inlen == inbuf.Length)
						throw new DecodeException ("Invalid data");

					inbuf[inlen++] = c;
				}
			}

			if (!newline)
				break;
		}

		options.SetDepth (inputOffset - options.GetDepth ());
		options.SetLimit (outputOffset - options.GetLimit ());

		bool complete;

		// Complete requires all input consumed; when flushing, it also requires no pending
		// overflow bytes and no partly decoded line.
		if (inend != inputOffset)
			complete = false;
		else if (!flush)
			complete = true;
		else if (overlen != 0)
			complete = false;
		else
			complete = !newline;

		options.SetStrict (complete);

		// A completed flush returns to Starting, so the next stream decodes data lines without
		// looking for a begin line.
		if (flush && options.GetStrict ())
			state = State.Starting;
	}
}
