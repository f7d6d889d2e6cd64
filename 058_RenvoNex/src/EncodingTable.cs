// plainest working form: the original per-code-page range data is in no folder; the tables are made from the framework's encodings.
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The per-code-page character coverage RangeLookup walks (the RTF/HTML writers ask it whether a character must be
/// escaped because the output code page cannot take it). CodePages lists every code page the framework knows (Unicode
/// ones left out: everything is encodable there, which RangeLookup reports for a code page without a table); the Ranges of
/// a code page are made on first use from the framework's encoder: the runs of characters the code page encodes, in
/// order, each with MaskOffset 65535 (the whole run encodable - RangeLookup reads no mask then, so Masks stays empty).
/// A character in a gap between runs, or past the last, is one the code page cannot encode.
/// </summary>
internal class EncodingTable
{
	internal struct EncodingRange
	{
		internal char First;
		internal char Last;
		internal int MaskOffset;
		internal byte Mask;
	}

	internal struct CodePageRanges
	{
		internal int CodePage;

		internal EncodingRange[] Ranges
		{
			get { return GetRanges(CodePage); }
		}
	}

	internal static readonly byte[] Masks = new byte[0];
	internal static readonly CodePageRanges[] CodePages = ListCodePages();
	private static readonly Dictionary<int, EncodingRange[]> cache = new Dictionary<int, EncodingRange[]>();

	private static CodePageRanges[] ListCodePages()
	{
		List<CodePageRanges> list = new List<CodePageRanges>();
		foreach (System.Text.EncodingInfo info in Encoding.GetEncodings())
		{
			switch (info.CodePage)
			{
				case 1200:
				case 1201:
				case 12000:
				case 12001:
				case 65000:
				case 65001:
					continue;
			}
			CodePageRanges entry = default(CodePageRanges);
			entry.CodePage = info.CodePage;
			list.Add(entry);
		}
		return list.ToArray();
	}

	private static EncodingRange[] GetRanges(int codePage)
	{
		lock (cache)
		{
			EncodingRange[] ranges;
			if (!cache.TryGetValue(codePage, out ranges))
			{
				ranges = BuildRanges(codePage);
				cache[codePage] = ranges;
			}
			return ranges;
		}
	}

	private static EncodingRange[] BuildRanges(int codePage)
	{
		List<EncodingRange> ranges = new List<EncodingRange>();
		Encoding encoding;
		try
		{
			encoding = Encoding.GetEncoding(codePage, new EncoderReplacementFallback(string.Empty), DecoderFallback.ReplacementFallback);
		}
		catch (System.Exception)
		{
			return ranges.ToArray();
		}
		char[] one = new char[1];
		int start = -1;
		for (int c = 0; c <= 0xFFFF; c++)
		{
			bool encodable = false;
			if (c < 0xD800 || c > 0xDFFF)
			{
				one[0] = (char)c;
				encodable = encoding.GetByteCount(one, 0, 1) != 0;
			}
			if (encodable && start < 0)
			{
				start = c;
			}
			else if (!encodable && start >= 0)
			{
				ranges.Add(NewRange(start, c - 1));
				start = -1;
			}
		}
		if (start >= 0)
		{
			ranges.Add(NewRange(start, 0xFFFF));
		}
		return ranges.ToArray();
	}

	private static EncodingRange NewRange(int first, int last)
	{
		EncodingRange range = default(EncodingRange);
		range.First = (char)first;
		range.Last = (char)last;
		range.MaskOffset = 65535;
		return range;
	}
}
