/// <summary>
/// Finds a code page for a run of text, computes a bitwise CRC-16 with polynomial 0x1021 (most
/// significant bit first), and sends the SMTP data command. ChecksumState collects the candidate
/// bits that every added character shares and passes the surviving mask to CodePageProbe. The Crc16
/// helpers also read and write big-endian integers and return the number of bytes written.
/// ProtocolSender accepts only a 354 reply, either through Send or through BeginSend followed by
/// EndSend.
/// </summary>
internal struct ChecksumState {
	private uint flags;
	public void Add(char ch) {
		// OR-ing the complement makes ~flags in Finish equal the AND of each added character's
		// table entry, so a bit survives only if every character sets it. With nothing added, the
		// mask is all ones.
		flags |= ~CodePageTables.CharacterFlagTable[(int)CodePageTables.SecondaryCodeBytes[(int)ch]];
	}
	public void AddChars(char[] chars, int index, int count) {
		while (0 < count--) {
			flags |= ~CodePageTables.CharacterFlagTable[(int)CodePageTables.SecondaryCodeBytes[(int)chars[index]]];
			index++;
		}
	}
	public void AddString(string text, int index, int count) {
		while (0 < count--) {
			flags |= ~CodePageTables.CharacterFlagTable[(int)CodePageTables.SecondaryCodeBytes[(int)text[index]]];
			index++;
		}
	}
	public int Finish(int[] codePages, bool applyExclusions) {
		uint mask = ~flags;
		if (applyExclusions) {
			mask &= CodePageProbe.ExcludedMask;
		}
		return CodePageProbe.ExtractCodePage(ref mask, codePages);
	}
	public int FinishAndVerify(int[] codePages, bool applyExclusions) {
		uint mask = ~flags;
		// If no bit survives this fixed mask and the optional exclusions, 1252 is returned without
		// probing.
		mask &= 260038656u;
		if (applyExclusions) {
			mask &= CodePageProbe.ExcludedMask;
		}
		if (mask != 0u) {
			return CodePageProbe.ExtractCodePage(ref mask, codePages);
		}
		return 1252;
	}
}
internal class Crc16 {
	internal enum ProcessStep {
		Step0,
		Step1,
		Step2,
		Step3,
		Step4,
		Step5,
		Step6,
		Step7,
		Step8,
		Step9,
		Step10,
		Step11
	}
	private Crc16() {
	}
	/// <summary>
	/// Runs crc through two zero bytes, which is the same 16-bit augmentation ComputeCrc16 applies
	/// after its data.
	/// </summary>
	internal static ushort ComputeCrc16Word(ushort crc) {
		byte[] buffer = new byte[2];
		return UpdateCrc16Range(buffer, 0, buffer.Length, crc);
	}
	internal static ushort UpdateCrc16Byte(byte value, int count, ushort crc) {
		ushort result = crc;
		// The same byte is fed count times, and a count of zero or less returns crc unchanged.
		while (0 < count--) {
			byte current = value;
			for (int bit = 0; bit < 8; bit++) {
				ushort high = (ushort)(result & 32768);
				// The next message bit shifts in at the bottom, and 0x1021 is XORed in when the
				// bit shifted out was set. For example, 0x8000 with a zero bit becomes 0x1021.
				result = (ushort)(result << 1 | current >> 7);
				if (high != 0) {
					result ^= 4129;
				}
				current <<= 1;
			}
		}
		return result;
	}
	internal static ushort UpdateCrc16Range(byte[] data, int offset, int count, ushort crc) {
		ushort result = crc;
		for (int index = offset; index < offset + count; index++) {
			byte current = data[index];
			for (int bit = 0; bit < 8; bit++) {
				ushort high = (ushort)(result & 32768);
				result = (ushort)(result << 1 | current >> 7);
				if (high != 0) {
					result ^= 4129;
				}
				current <<= 1;
			}
		}
		return result;
	}
	internal static ushort ComputeCrc16(byte[] data, int length) {
		// Starting from zero and then shifting in 16 zero bits gives the augmented result, which
		// differs from UpdateCrc16Range(data, 0, length, 0) alone.
		ushort result = 0;
		for (int index = 0; index < length; index++) {
			byte current = data[index];
			for (int bit = 0; bit < 8; bit++) {
				ushort high = (ushort)(result & 32768);
				result = (ushort)(result << 1 | current >> 7);
				if (high != 0) {
					result ^= 4129;
				}
				current <<= 1;
			}
		}
		for (int pad = 0; pad < 2; pad++) {
			for (int bit = 0; bit < 8; bit++) {
				ushort high = (ushort)(result & 32768);
				result <<= 1;
				if (high != 0) {
					result ^= 4129;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Only the low 32 bits are stored, so 0x12345678 becomes 12 34 56 78.
	/// </summary>
	internal static int WriteUInt32BigEndian(byte[] buffer, int offset, long value) {
		buffer[offset] = (byte)((value & 4278190080L) >> 24);
		buffer[offset + 1] = (byte)((value & 16711680L) >> 16);
		buffer[offset + 2] = (byte)((value & 65280L) >> 8);
		buffer[offset + 3] = (byte)(value & 255L);
		return 4;
	}
	internal static int WriteUInt16BigEndian(byte[] buffer, int offset, ushort value) {
		buffer[offset] = (byte)((value & 65280) >> 8);
		buffer[offset + 1] = (byte)(value & 255);
		return 2;
	}
	internal static int ReadUInt32BigEndian(byte[] buffer, int offset) {
		uint value = buffer[offset];
		value = value << 8 | buffer[offset + 1];
		value = value << 8 | buffer[offset + 2];
		value = value << 8 | buffer[offset + 3];
		// Values from 0x80000000 upward come back negative.
		return (int)value;
	}
	internal static ushort ReadUInt16BigEndian(byte[] buffer, int offset) {
		uint value = buffer[offset];
		value = value << 8 | buffer[offset + 1];
		return (ushort)value;
	}
}
internal class ProtocolSender {
	internal ProtocolSender() {
	}
	private static void SendDataCommand(DataStream stream) {
		if (stream.gym()) {
			throw new System.InvalidOperationException("Data stream is not close.");
		}
		stream.gyk().xiz(SmtpCommands.DataCommand);
	}
	private static void CheckResponse(ReplyCode code, string response) {
		if (code == (ReplyCode)354) {
			return;
		}
		// Codes below 400 other than 354 are reported as a protocol violation, and codes of 400
		// and above are reported with their code.
		if ((int)code < 400) {
			throw new ProtocolError("The server committed a protocol violation.", response);
		}
		throw new ProtocolError(code, response, true);
	}
	internal System.IAsyncResult BeginSend(DataStream stream, System.AsyncCallback callback, object state) {
		SendDataCommand(stream);
		// EndSend must get the returned result to parse and check the reply.
		return SmtpCommands.ReplyParser.uao(stream, callback, state);
	}
	internal void EndSend(System.IAsyncResult result) {
		string response;
		ReplyCode code = SmtpCommands.ReplyParser.uao(result, out response);
		CheckResponse(code, response);
	}
	internal void Send(DataStream stream) {
		SendDataCommand(stream);
		string response;
		ReplyCode code = SmtpCommands.ReplyParser.uao(stream, out response);
		CheckResponse(code, response);
	}
}
