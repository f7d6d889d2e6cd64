/*
 * Reads and writes a hyperlink-style record that holds three strings: a primary moniker text, a
 * secondary location text and a tertiary frame text. Reading checks a version of 2, then uses a
 * flags word to decide which optional fields follow. Writing emits a class id, the version and a
 * placeholder flags word, then the strings, and back-patches the flags at the end. Whatever
 * happens while reading, the stream ends up exactly at the entry's start plus its declared size.
 */
using WelriTec;
using System;
using System.IO;
using System.Text;

internal class RawEntry : ISerializableEntry
{
	private static readonly byte[] HyperlinkClassId = new byte[] { 208, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11 };

	private static readonly byte[] UrlMonikerClassId = new byte[] { 224, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11 };

	private static readonly byte[] FileMonikerClassId = new byte[] { 3, 3, 0, 0, 0, 0, 0, 0, 192, 0, 0, 0, 0, 0, 0, 70 };

	private string primaryText;

	private string secondaryText;

	private string tertiaryText;

	/// <summary>
	/// Used when reading: the caller supplies the size, and the strings stay null until Read fills
	/// them.
	/// </summary>
	internal RawEntry(int A_0, int A_1)
		: base(A_0, A_1)
	{
	}

	/// <summary>
	/// The size is found by running WriteEntry into a throwaway memory stream and taking the final
	/// position.
	/// </summary>
	internal RawEntry(int A_0, string A_1, string A_2, string A_3)
		: base(A_0, 0)
	{
		primaryText = A_1;
		secondaryText = A_2;
		tertiaryText = A_3;
		SetSize(CalculateLength());
	}

	private int CalculateLength()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(memoryStream);
		WriteEntry(writer);
		return (int)memoryStream.Position;
	}

	/// <summary>
	/// The finally block moves the stream to start plus GetSize even after an early return or an
	/// exception, so any unread trailing bytes never shift the next entry. The exception itself
	/// still propagates.
	/// </summary>
	internal override void Read(BinaryReader A_0)
	{
		int position = (int)A_0.BaseStream.Position;
		try
		{
			ReadContent(A_0);
		}
		finally
		{
			int pos = position + GetSize();
			A_0.BaseStream.Position = (long)pos;
		}
	}

	private void ReadContent(BinaryReader A_0)
	{
		// A zero-size entry has no content, so all three strings stay null.
		if (GetSize() == 0)
		{
			return;
		}
		// The leading 16-byte class id is skipped unchecked. Any version other than 2 stops the
		// read here, and the finally in Read skips the remainder.
		A_0.ReadBytes(16);
		int num = A_0.ReadInt32();
		if (num != 2)
		{
			return;
		}
		PropertyFlags2 flags = (PropertyFlags2)A_0.ReadInt32();
		if ((flags & PropertyFlags2.HasDisplayName) != 0)
		{
			// The display name is consumed only to advance the stream and is then discarded.
			StringCodec2.ReadUnicodeStringByCount(A_0);
		}
		if ((flags & PropertyFlags2.HasFrameName) != 0)
		{
			tertiaryText = StringCodec2.ReadUnicodeStringByCount(A_0);
		}
		if ((flags & PropertyFlags2.HasMoniker) != 0)
		{
			if ((flags & PropertyFlags2.MonikerSavedAsString) != 0)
			{
				primaryText = StringCodec2.ReadUnicodeStringByCount(A_0);
			}
			else
			{
				// The moniker's class id decides how its text is decoded, and an unknown id throws
				// with that id formatted as a Guid.
				byte[] classId = A_0.ReadBytes(16);
				if (ArrayComparer.AreEqual(classId, UrlMonikerClassId))
				{
					primaryText = ReadTerminatedString(A_0);
				}
				else if (ArrayComparer.AreEqual(classId, FileMonikerClassId))
				{
					primaryText = ReadFileMoniker(A_0);
				}
				else
				{
					string s = BookmarkStart.b("ßϡϧыө։૕়ফ\u0a64ଣఢನಚ\u0ccfල\u0dd7\u0e55졡\u17e6᠗Ỡᱭᱸᱷᱶᱸ\u1cfbငၕງᅾᄠᅠᄟᆲᆸᆸᇃᇵሉሉቅኵኵዶ", 6);
					Guid arg = new Guid(classId);
					throw new InvalidOperationException(string.Format(s, arg.ToString()));
				}
			}
		}
		if ((flags & PropertyFlags2.HasLocation) != 0)
		{
			secondaryText = StringCodec2.ReadUnicodeStringByCount(A_0);
		}
		// The guid and creation time are skipped by their fixed widths of 16 and 8 bytes.
		if ((flags & PropertyFlags2.HasGuid) != 0)
		{
			A_0.ReadBytes(16);
		}
		if ((flags & PropertyFlags2.HasCreationTime) != 0)
		{
			A_0.ReadBytes(8);
		}
	}

	private static string ReadTerminatedString(BinaryReader A_0)
	{
		string text = StringCodec2.ReadUnicodeString(A_0);
		// The text is cut at the first NUL, so "abc\0xyz" yields "abc".
		int num = text.IndexOf('\0');
		if (num >= 0)
		{
			return text.Substring(0, num);
		}
		return text;
	}

	private static string ReadFileMoniker(BinaryReader A_0)
	{
		A_0.ReadUInt16();
		string text = StringCodec2.ReadCountedAnsi(A_0);
		A_0.ReadUInt16();
		A_0.ReadUInt16();
		// Five int32 values are skipped first. A following count of zero or less returns the ANSI
		// path; otherwise a UTF-16 string of that many bytes replaces it.
		int num = 0;
		while (true)
		{
			if (num >= 5)
			{
				int num2 = A_0.ReadInt32();
				if (num2 <= 0)
				{
					return text;
				}
				int count = A_0.ReadInt32();
				A_0.ReadInt16();
				byte[] bytes = A_0.ReadBytes(count);
				string result = Encoding.Unicode.GetString(bytes);
				return result;
			}
			A_0.ReadInt32();
			num++;
		}
	}

	internal override void Write(BinaryWriter A_0)
	{
		A_0.Write(HyperlinkClassId);
		A_0.Write(2);
		int position = (int)A_0.BaseStream.Position;
		int num = 0;
		// A zero flags word is a placeholder, since the bits are known only after the optional
		// strings have been written.
		A_0.Write(num);
		if (StringHelper.HasValue(tertiaryText))
		{
			StringCodec2.WriteUnicodeStringWithLength(tertiaryText, A_0);
			num |= 128;
		}
		if (StringHelper.HasValue(primaryText))
		{
			// The primary text is always written in URL-moniker form.
			A_0.Write(UrlMonikerClassId);
			StringCodec2.WriteCountedUnicode(primaryText, A_0);
			num |= 1;
			num |= 2;
		}
		if (StringHelper.HasValue(secondaryText))
		{
			StringCodec2.WriteUnicodeStringWithLength(secondaryText, A_0);
			num |= 8;
		}
		int num3 = (int)A_0.BaseStream.Position;
		// The writer seeks back to patch the flags, then returns to the end so that later writes
		// continue after this entry.
		A_0.BaseStream.Position = (long)position;
		A_0.Write(num);
		A_0.BaseStream.Position = (long)num3;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string get_PrimaryText()
	{
		return primaryText;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string get_SecondaryText()
	{
		return secondaryText;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string get_TertiaryText()
	{
		return tertiaryText;
	}
}
