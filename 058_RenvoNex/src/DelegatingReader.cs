internal partial class DelegatingReader : PartReaderBase
{
	internal DelegatingReader(Parser parser)
	{
		yhr = parser;
	}

	internal override ErrorCode3 GetPartMeta(int index)
	{
		return yhr.fyi(index);
	}

	internal override string GetName(int index)
	{
		return yhr.fyh(index);
	}

	internal override AttributeInfo GetAttribute(int index)
	{
		return yhr.fyj(index);
	}

	internal override string GetPartValue(int index)
	{
		return yhr.fyk(index);
	}

	internal override string ReadName()
	{
		// Codes above 6 take their name from the static name table, and only when the tag test
		// passes; lower codes read the name from the parser's text.
		if ((byte)hhh() > 6)
		{
			TagInfo tag = hhi();
			if (tag.isc())
			{
				return NameTable.oxa[(int)(byte)hhh()].oyf;
			}
			return string.Empty;
		}
		TagInfo span = hhi();
		if (!span.isg())
		{
			return string.Empty;
		}
		Codec.hm hm = yhr.fxs.ouv();
		// int.MaxValue reads the whole name with no length cap.
		return hm.owp(int.MaxValue);
	}

	internal override int CopyPart(int index, char[] buffer, int offset, int count)
	{
		return yhr.fxw(index, buffer, offset, count);
	}

	internal override void WritePart(int index, bool writeName, bool writeValue)
	{
		yhr.fxw(index, writeName, writeValue);
	}

	internal override void WriteAll(bool value)
	{
		yhr.fxx(value);
	}
}
