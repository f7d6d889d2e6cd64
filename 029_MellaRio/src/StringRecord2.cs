/*
 * Builds the payload as a length byte, an encoding byte and the name's characters. Names that fit
 * in one byte per character are stored narrow; all others are stored as UTF-16LE. WriteTo then
 * emits the tag, size, position and options ahead of that payload.
 */
using System;
using System.Text;

/// <summary>
/// Record holding a sheet name with its options and stream position.
/// </summary>
internal class StringRecord2 : PacketBase
{
	private int m_position;
	private short m_options;

	#region Constructors

	internal StringRecord2(short options, string name, Session session)
	{
		Tag(133);
		m_position = 0;
		m_options = options;
		kind = session;

		// These are UTF-16LE bytes. Any nonzero high byte, or any low byte above 127, switches to
		// two bytes per character.
		byte[] unicode = Encoding.Unicode.GetBytes(name);
		bool isWide = false;
		for (int i = 0; i < unicode.Length; i++)
		{
			if (i % 2 != 0)
			{
				if (unicode[i] != 0)
				{
					isWide = true;
					break;
				}
			}
			else if (unicode[i] > 127)
			{
				isWide = true;
				break;
			}
		}

		if (isWide)
		{
			data = new byte[2 * name.Length + 2];
			// The cast keeps only the low 8 bits of the length, so a 300-character name records
			// 44. An encoding byte of 1 marks two-byte characters.
			data[0] = (byte)name.Length;
			data[1] = 1;
			Array.Copy(unicode, 0, data, 2, unicode.Length);
			// 8 counts the 4-byte position, the 2-byte options and the two header bytes. "Sheet1"
			// stored narrow therefore gives 8 + 6 = 14.
			Size((short)(8 + 2 * name.Length));
			return;
		}

		// compressed form: one byte per character
		data = new byte[name.Length + 2];
		data[0] = (byte)name.Length;
		byte[] compressed = new byte[name.Length];
		data[1] = 0;
		for (int i = 0; i < compressed.Length; i++)
		{
			// Takes the low byte of each UTF-16 unit.
			compressed[i] = unicode[2 * i];
		}
		Array.Copy(compressed, 0, data, 2, compressed.Length);
		Size((short)(8 + name.Length));
	}

	#endregion

	#region Override methods

	/// <summary>
	/// Save record to the stream
	/// </summary>
	/// <param name="writer">stream writer</param>
	internal override void WriteTo(BinaryStreamWriter writer)
	{
		// Size covers everything written after the tag and size fields themselves.
		writer.Write(Tag());
		writer.Write(Size());
		writer.Write(m_position);
		writer.Write(m_options);
		writer.Write(data);
	}

	#endregion
}
