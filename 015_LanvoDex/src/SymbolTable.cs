/*
 * Reads and writes a big-endian table whose first 32-bit value selects its layout. Values 65536
 * and 196608 have only the nine fixed header fields. Value 131072 adds a list of 16-bit codes and
 * a list of length-prefixed ASCII names. Any other value throws InvalidOperationException. The
 * serializer writes fields in the same order the constructor reads them. Prepare zeroes four
 * header values and, for the 131072 layout, renumbers codes and names for a new glyph order given
 * as a sorted list.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Text;

internal class SymbolTable : ContentSerializer
{
	internal const int SectionTypeHeader = 65536;

	internal const int SectionTypeData = 131072;

	internal const int SectionTypeStrings = 151552;

	internal const int SectionTypeEnd = 196608;

	private const int StandardNameCount = 258;

	/// <summary>
	/// Codes from 258 to 32767 refer to Strings at index code minus 258, and other codes are kept
	/// as plain values.
	/// </summary>
	internal int[] CodeValues;

	internal int Ascent;

	internal int Kind;

	internal int XHeight;

	internal int LineGap;

	internal int CapHeight;

	internal int Descent;

	internal ArrayList Strings;

	internal int CodeCount;

	internal short Left;

	internal short Right;

	internal int TotalSize;

	internal SymbolTable(BigEndianReader3 reader)
	{
		TotalSize = reader.ReadBigEndianInt32();
		Kind = reader.ReadBigEndianInt32();
		Left = reader.ReadBigEndianInt16();
		Right = reader.ReadBigEndianInt16();
		Ascent = reader.ReadBigEndianInt32();
		Descent = reader.ReadBigEndianInt32();
		LineGap = reader.ReadBigEndianInt32();
		CapHeight = reader.ReadBigEndianInt32();
		XHeight = reader.ReadBigEndianInt32();
		int version = TotalSize;
		if (version == SectionTypeHeader)
		{
			return;
		}
		if (version == SectionTypeData)
		{
			CodeCount = reader.ReadBigEndianUInt16();
			CodeValues = new int[CodeCount];
			int maxCode = 0;
			for (int i = 0; i < CodeValues.Length; i++)
			{
				ushort code = reader.ReadBigEndianUInt16();
				CodeValues[i] = code;
				// Codes above 32767 are left out of the maximum, so they never add names to read.
				if (code <= 32767)
				{
					maxCode = Math.Max((int)code, maxCode);
				}
			}
			// One name is read for each code from 258 up to the largest code. For codes {3, 258,
			// 260}, the maximum 260 gives 3 names, and a maximum below 258 gives none.
			int count = maxCode - StandardNameCount + 1;
			if (count < 0)
			{
				count = 0;
			}
			Strings = new ArrayList(count);
			for (int i = 0; i < count; i++)
			{
				Strings.Add(ReadName(reader));
			}
			return;
		}
		if (version != SectionTypeEnd)
		{
			throw new InvalidOperationException(PdfNamedAction.b("\ufe10\ue53b\u09c9\ueeff\uc30b\uf6cf\uf553\uf5c9\u1ef2\u190d\uca5a\ue58e\ue413\ud6a2\ud58b\u6ca0\ub356\u0942\u0ca0\uca07\uce17" + "Қ\u066c\ud6af\ua9ac\ud608\u6876\u9e84\u786d\ud6b1\u66f5\uccf4\ud51c\u7051\u32a9\ue66c\u6cd3" + "\u6eac\ue5e0Л\u0de7\u07bb\u007fҧ၌\ue4ca\u6c10\u9ef8\u3582\uf9c4٫Ǿ폟뿣\ufbfd抑\uf354両\uff41ૼ\ufd0c\ud394" + "㲍펃Ꜽؿྨꑻ핺⼩⢧|\ue515䲏㸑ﲫ᫕\ue818\u0310\ue468ꩊ熣\uc86aƥ\ufc0b\ueab4𱙀衇\ua4b4\ue281꙯\u05ed\u2ad1\u23a1꽲\ue3e5㱂柘\\undef24ፈ䲊直ࣷỀ袈\ud93b\uebc3䵜\udcfb墨㴺୎℅\u52f3" + "\u50a7\u0cd9\u6aac\uc6e9\ubf42\u3be1⊦\u376e\u3221䟐\u19fc䟸綛䃒ೕ冼₣\uc13f⦾\u3fd3𶫏\u0913\"𲠩\u574b셰ጙ\u60cf\ua056\u972f\udc77䱲滫ቧ&ቹ昘\u7658첾灯ឱེᇫศ" + "\u0efc႖䡩鶐\ue74eб\ue466كᝋ\u1ad0瑆䒖M䐏徤\ue24f\ua2da\ufc24\udbf8蘵쌶\ued2a\u14d30\u16b53䀵穾㊧뚔\u1a33㨺\uf422甯\ue196𱠈ኾᴐ圄/\uebc0ᑠ䞢\u07a2觶ካð\u1835ᐵ뫬\u1f18𬨎" + "㹍\ue100eⵈ𣞭ᫀ╉\ue447\uad0b㫀\uc4b0㖩\ueaee㖒䔣灌髎\ub905𸰻飐\u08b3\u2eb4䮐譓₵\ue03a祀誟斨ٍⲌ鄬\ueb02愯䠻\ud992ⷌៅ润\ua2d0́櫙\ue59b\uc953𱧴礂𪬳\u0c70㲒ꢊ뭒\uc8d4냌ク⡈\ue22a" + "籶ꑨ㢎\u3aed婤扙䵜䲢Ꙃ囪ଌ晎ꜭؔ厨ꏳ\ub9c2핻讷䶫㱹娊褅Ⲥꈩ\ue579\ua505騍탤嵌\udac7剕䳁烻쓁帾靚䂹۟橵Ķℇ늀၀෴ƣ㞀㑨藌탶뜀ĸ鄣悍☾仁ɍ⃠ꉴ", 14));
		}
	}

	internal override void __nef2d127de37b942baad06145(BigEndianWriter2 writer)
	{
		writer.WriteBigEndianInt32(TotalSize);
		writer.WriteBigEndianInt32(Kind);
		writer.WriteBigEndianInt16(Left);
		writer.WriteBigEndianInt16(Right);
		writer.WriteBigEndianInt32(Ascent);
		writer.WriteBigEndianInt32(Descent);
		writer.WriteBigEndianInt32(LineGap);
		writer.WriteBigEndianInt32(CapHeight);
		writer.WriteBigEndianInt32(XHeight);
		int version = TotalSize;
		if (version == SectionTypeHeader)
		{
			return;
		}
		if (version == SectionTypeData)
		{
			writer.WriteBigEndianInt16(CodeCount);
			int[] codes = CodeValues;
			for (int i = 0; i < codes.Length; i++)
			{
				writer.WriteBigEndianInt16(codes[i]);
			}
			// Names follow the codes with no count of their own, because a reader derives the
			// count from the largest code.
			for (int i = 0; i < Strings.Count; i++)
			{
				WriteName((string)Strings[i], writer);
			}
			return;
		}
		if (version != SectionTypeEnd)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 19));
		}
	}

	internal void Prepare(IntKeyedSortedList glyphs)
	{
		Descent = 0;
		LineGap = 0;
		CapHeight = 0;
		XHeight = 0;
		int version = TotalSize;
		if (version == SectionTypeHeader)
		{
			return;
		}
		if (version == SectionTypeData)
		{
			RebuildNames(glyphs);
			return;
		}
		if (version != SectionTypeEnd)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 17));
		}
	}

	/// <summary>
	/// Each key of the sorted list is an old glyph index, and its value is the new index. Codes and
	/// names are rebuilt in list order, so names are renumbered densely from 258 in the order their
	/// glyphs appear.
	/// </summary>
	private void RebuildNames(IntKeyedSortedList glyphs)
	{
		// Every value must be below the list's count, and any slot that no value fills keeps code
		// 0.
		int[] codes = new int[glyphs.Count()];
		ArrayList names = new ArrayList();
		for (int i = 0; i < glyphs.Count(); i++)
		{
			int oldIndex = glyphs.GetKeyAt(i);
			int newIndex = (int)glyphs.GetValueAt(i);
			int code = CodeValues[oldIndex];
			if (code >= StandardNameCount && code <= 32767)
			{
				string name = (string)Strings[code - StandardNameCount];
				int position = names.Add(name);
				// For example, if the first custom-named glyph has code 260, its name becomes
				// entry 0 and its new code is 258.
				codes[newIndex] = (ushort)(position + StandardNameCount);
			}
			else
			{
				codes[newIndex] = (ushort)code;
			}
		}
		CodeCount = (ushort)glyphs.Count();
		CodeValues = codes;
		Strings = names;
	}

	private static string ReadName(BigEndianReader3 reader)
	{
		int length = reader.ReadUInt8();
		byte[] bytes = reader.ReadBytes(length);
		Encoding encoding = Encoding.ASCII;
		return encoding.GetString(bytes);
	}

	private static void WriteName(string name, BigEndianWriter2 writer)
	{
		// The limit comes from the single length byte written below. Encoding.ASCII gives one byte
		// per character, so the byte count equals the string length.
		if (name.Length > 255)
		{
			throw new InvalidOperationException(PdfNamedAction.b("\ufe10\ue552\u09c4\ueeeb\uc344\uf6b2\uf522\uf5c8\u1efc\u1934\ud7e9\uc28c\u65e5\u10d4\ufbb3\u63fa\u6672\u040f\u64aa\u5905\u89b7\u6c94\ucf6e亶查⛐漗\u66a8\uc727䚑㬶\u57f3\u4b74锢蔗\ud866҃\u0e96" + "\u080b\u0628\u0d42\u6852\u0d89\u0550\u7e60\u7026\u0a43\u6283\u70b9嬥\ua65a\u6503\u99a4࣪Ⲱꮗ\ua7b9톂ꠥⵄ啁\uddda\u6dd2\u077d鵤佯㭏\u70d1昀䯫崩蜅ᔪ\u483b殙Ⳓﾐ㳲\u3044錆욞\ud950돝\ufcf8\udca9㣪勺挕孥燳Ⲍ料벘\u8499\udf0d\ue3aa藑\u04ec9仈埼䞗鍆⋸\udd95ﭐ蝿⳶箂", 5));
		}
		Encoding encoding = Encoding.ASCII;
		byte[] bytes = encoding.GetBytes(name);
		writer.WriteByte((byte)bytes.Length);
		writer.WriteBytes(bytes, 0, bytes.Length);
	}
}
