/*
 * Keeps an 8-byte payload for tag 4102 whose methods overwrite fixed slots. Bytes 0–1 become 255,
 * 16-bit values go at 2 and 4, and bit 1 of byte 6 is set. Byte 4 also serves as a mode byte of 1,
 * 2 or 253, so call order decides which write survives.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class WindowRecord : PacketBase
{
	internal WindowRecord()
	{
		base.Tag(4102);
		this.Size(8);
		this.data = new byte[8];
	}

	internal void SetFlagTwo()
	{
		this.data[4] = 2;
	}

	/// <summary>
	/// The second value fills bytes 4–5, so a later SetFlagTwo or WriteRowIndex overwrites its low
	/// byte.
	/// </summary>
	internal void WriteWindowBounds(int first, int second)
	{
		this.data[0] = byte.MaxValue;
		this.data[1] = byte.MaxValue;
		Array.Copy(BitConverter.GetBytes((ushort)first), 0, this.data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)second), 0, this.data, 4, 2);
	}

	internal void WriteRowIndex(int row)
	{
		this.data[0] = byte.MaxValue;
		this.data[1] = byte.MaxValue;
		Array.Copy(BitConverter.GetBytes((ushort)row), 0, this.data, 2, 2);
		this.data[4] = 1;
	}

	internal void SetEnabledFlag(bool enabled)
	{
		if (enabled)
		{
			this.data[6] |= 1;
		}
	}

	/// <summary>
	/// Listed kinds throw. Any other kind sets bytes 4–5 to 253 and 255, replacing earlier values.
	/// </summary>
	internal void ApplyNumberFormat(TokenKind3 kind)
	{
		switch (kind)
		{
		case TokenKind3.Kind0:
		case TokenKind3.Kind1:
		case TokenKind3.Kind2:
		case TokenKind3.Kind3:
		case TokenKind3.Kind4:
		case TokenKind3.Kind5:
		case TokenKind3.Kind6:
		case TokenKind3.Kind7:
		case TokenKind3.Kind8:
		case TokenKind3.Kind9:
		case TokenKind3.Kind10:
		case TokenKind3.Kind11:
		case TokenKind3.Kind14:
		case TokenKind3.Kind15:
		case TokenKind3.Kind16:
		case TokenKind3.Kind17:
		case TokenKind3.Kind18:
		case TokenKind3.Kind19:
		case TokenKind3.Kind20:
		case TokenKind3.Kind69:
		case TokenKind3.Kind70:
		case TokenKind3.Kind71:
		case TokenKind3.Kind72:
			throw new Exception(RecordTableEnumerator.b("", 5));
		}
		this.data[4] = 253;
		this.data[5] = byte.MaxValue;
	}
}
