/*
 * Reads one-dimensional barcodes from the centre row of a document, where each row is a list of
 * bar and space widths. BuildSegments chooses which modes to try, and DecodeMode scans every path
 * for a start pattern, then data, shift and stop patterns, each matched against the symbology's
 * tables. MatchPattern turns a window of widths into a module-count signature, hashes it with
 * LookupSignature and binary-searches a sorted hash table. EstimateModule supplies the unit width
 * used both for matching and for the quiet-zone checks. The two static fields are shared by every
 * call.
 */
using System;
using System.Linq;
using System.Text;
using GaldeVik.WebUI;

internal class BarcodeEncoder
{
	internal const EncodingMode DefaultModes = EncodingMode.Standard | EncodingMode.Extended | EncodingMode.Default2 | EncodingMode.Full;

	/// <summary>
	/// When true and the document is a BoundsShape, DecodeMode also scans expanded copies of the
	/// row; the static constructor sets it to false.
	/// </summary>
	internal static bool UseFallback;

	/// <summary>
	/// The order in which BuildSegments tries modes when tryAllModes is true.
	/// </summary>
	internal static EncodingMode2[] ModeOrder;

	static BarcodeEncoder()
	{
		UseFallback = false;
		ModeOrder = new EncodingMode2[] { EncodingMode2.First, EncodingMode2.Second, EncodingMode2.Third, EncodingMode2.Fourth };
	}

	/// <summary>
	/// With tryAllModes false only the First mode is decoded. Otherwise the modes run in ModeOrder
	/// and the loop stops after the first mode that yields any item, so later modes never run after
	/// a hit. The result is empty, never null, when nothing is found.
	/// </summary>
	internal static PathBuilderList BuildSegments(Document2 document, bool tryAllModes, BarcodeTableBase symbology)
	{
		PathBuilderList result = new PathBuilderList();
		if (!tryAllModes)
		{
			PathBuilderList items = DecodeMode(document, EncodingMode2.First, symbology);
			if (items != null && items.Count > 0)
			{
				result.AddRange(items);
			}
			return result;
		}
		for (int i = 0; i < ModeOrder.Length && result.Count == 0; i++)
		{
			PathBuilderList items = DecodeMode(document, ModeOrder[i], symbology);
			if (items != null && items.Count > 0)
			{
				result.AddRange(items);
			}
		}
		return result;
	}

	private static PathBuilderList DecodeMode(Document2 document, EncodingMode2 mode, BarcodeTableBase symbology)
	{
		PathBuilderList result = new PathBuilderList();
		int centerRow = document.GetCenterRow();
		IntList row = document.GetRow(centerRow);
		// A row shorter than StartIndex cannot hold a symbol. The null return is treated by
		// BuildSegments as no items.
		if (row.Count < symbology.StartIndex())
		{
			return null;
		}
		PathList paths = new PathList();
		paths.Add(row);
		FloatList scales = new FloatList();
		if (UseFallback && document is BoundsShape && (41344L & (long)symbology.Orientation()) == (long)symbology.Orientation())
		{
			ElementList candidates = new ElementList();
			try
			{
				ElementList expanded = Encoder.Expand(new ScaledIntList(row), Encoder.EncodeMode.Normal, symbology);
				if (expanded != null)
				{
					candidates.AddRange(expanded);
				}
				expanded = Encoder.Expand(new ScaledIntList(row), Encoder.EncodeMode.Alternate, symbology);
				if (expanded != null)
				{
					candidates.AddRange(expanded);
				}
			}
			catch
			{
			}
			// Drops duplicate candidates and keeps the first copy; i-- re-checks the element that
			// shifts into slot i. Example: for candidates A, B, A, the pair i=2 and j=0 matches,
			// so the second A is removed.
			for (int i = 1; i < candidates.Count; i++)
			{
				for (int j = 0; j < i; j++)
				{
					if (candidates.Get(i).Items.ContentEquals(candidates.Get(j).Items))
					{
						candidates.RemoveAt(i);
						i--;
						break;
					}
				}
			}
			// Paths and scales are filled in the same order after the raw row, so paths[k+1] pairs
			// with scales[k], which is the offset used when each item is scaled.
			foreach (ScaledIntList candidate in candidates)
			{
				paths.Add(candidate.Items);
			}
			foreach (ScaledIntList candidate in candidates)
			{
				scales.Add(candidate.Scale);
			}
		}
		for (int pathIndex = 0; pathIndex < paths.Count; pathIndex++)
		{
			IntList path = paths.GetPath(pathIndex);
			int position = 0;
			while ((position = FindStart(path, position, symbology, symbology.RangeSet().GetTable(3))) >= 0)
			{
				// The index of the matched start pattern selects, through table 4, the code set
				// that later data and shift lookups use.
				char codeSet = (char)symbology.RangeSet().GetTable(4).Get(MatchPattern(path, position, symbology, symbology.RangeSet().GetTable(3), 1));
				char startChar = codeSet;
				if (position + symbology.StartIndex() > path.Count)
				{
					break;
				}
				bool found = false;
				// A start pattern is only accepted with a quiet zone before it; otherwise the scan
				// moves on one element.
				if (HasLeadingQuietZone(path, position, position + symbology.MeasureChar(codeSet) - 1, symbology))
				{
					char current = codeSet;
					int end = position;
					CharList chars = new CharList();
					bool shifted = false;
					// Each step jumps past the width of the last read character plus Revision(),
					// and the loop ends when it runs off the path.
					while ((end = end + (symbology.MeasureChar(current) + symbology.Revision())) < path.Count)
					{
						int stopIndex = MatchPattern(path, end, symbology, symbology.RangeSet().GetTable(5), 3);
						// A stop pattern inside the data (MSI data and the EAN centre guard can look like
						// a stop) with no quiet zone after it is read as data or guard.
						if (end + symbology.ModuleWidth() - position >= symbology.StartIndex() && stopIndex >= 0 && chars.Count > 0
							&& (HasTrailingQuietZone(path, end, end + symbology.ModuleWidth() - 1, symbology)
								|| MatchPattern(path, end, symbology, symbology.GetLeftData(codeSet), 2) < 0 && MatchPattern(path, end, symbology, symbology.GetShiftPatterns(codeSet), 4) < 0))
						{
							// A stop with no trailing quiet zone reports the characters read so
							// far as partial and abandons this start.
							if (!HasTrailingQuietZone(path, end, end + symbology.ModuleWidth() - 1, symbology))
							{
								BarcodeEncoder5.ProcessPartial((Element)symbology, mode, document, chars, BarCodeHtmlHelper.DecodeString("", 3));
								break;
							}
							current = (char)symbology.RangeSet().GetTable(6).Get(stopIndex);
							found = true;
							BarcodeItem item = new BarcodeItem(chars.AsCharArray(), position, end + symbology.MeasureChar(current) - 1, startChar, current, symbology.Orientation());
							// Items from the raw row (pathIndex 0) get scale 100; items from
							// expanded paths use their candidate's scale.
							float scale = pathIndex > 0 ? scales.Get(pathIndex - 1) : 100f;
							item.Scale(scale);
							if (document is BoundsShape)
							{
								item.Rank(((object)document as BoundsShape).Scale);
							}
							result.Add(item);
							// Scanning resumes just after the stop pattern, so the same symbol is
							// not read twice.
							position = end + symbology.MeasureChar(current);
							break;
						}
						int dataIndex = MatchPattern(path, end, symbology, symbology.GetLeftData(codeSet), 2);
						if (dataIndex >= 0)
						{
							current = (char)symbology.GetRightData(codeSet).Get(dataIndex);
							chars.Add(current);
							continue;
						}
						// A shift pattern changes the code set for the lookups that follow but
						// adds no character.
						int shiftIndex = MatchPattern(path, end, symbology, symbology.GetShiftPatterns(codeSet), 4);
						if (shiftIndex >= 0)
						{
							current = (char)symbology.GetShiftData(codeSet).Get(shiftIndex);
							codeSet = current;
							shifted = true;
							continue;
						}
						// An element matching no data or shift pattern ends this symbol, and any
						// characters read so far are reported as partial.
						if (chars.Count > 0)
						{
							BarcodeEncoder5.ProcessPartial((Element)symbology, mode, document, chars, BarCodeHtmlHelper.DecodeString("", 3));
						}
						break;
					}
				}
				// Without a decoded symbol, the search advances one element so FindStart cannot
				// return the same index again.
				if (!found)
				{
					position++;
				}
			}
		}
		return result;
	}

	private static int FindStart(IntList path, int start, BarcodeTableBase symbology, IntList patterns)
	{
		// The loop needs DefaultWidth widths plus at least one further element after the candidate
		// start.
		for (int i = start; i + symbology.DefaultWidth() < path.Count; i++)
		{
			if (MatchPattern(path, i, symbology, patterns, 1) >= 0)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// kind selects the window length and the wide and narrow counts: 1 start, 2 data, 3 stop, 4
	/// shift; any other value throws.
	/// </summary>
	private static int MatchPattern(IntList path, int start, BarcodeTableBase symbology, IntList patterns, int kind)
	{
		symbology.MarginLeft();
		float maxRatio = symbology.MarginRight();
		int count;
		int wideCount;
		int narrowCount;
		if (kind == 1)
		{
			count = symbology.DefaultWidth();
			wideCount = symbology.StartWideCount();
			narrowCount = symbology.StartNarrowCount();
		}
		else if (kind == 2)
		{
			count = symbology.BarWidth();
			wideCount = symbology.DataWideCount();
			narrowCount = symbology.DataNarrowCount();
		}
		else if (kind == 3)
		{
			count = symbology.ModuleWidth();
			wideCount = symbology.StopWideCount();
			narrowCount = symbology.StopNarrowCount();
		}
		else if (kind == 4)
		{
			count = symbology.ShiftWidth();
			wideCount = symbology.DataWideCount();
			narrowCount = symbology.DataNarrowCount();
		}
		else
		{
			throw new DecodeException(BarCodeHtmlHelper.DecodeString("", 14));
		}
		if (start + count > path.Count)
		{
			return -1;
		}
		int[] widths = new int[count];
		for (int i = 0; i < count; i++)
		{
			widths[i] = path.Get(start + i);
		}
		float module = EstimateModule(count, widths, narrowCount, wideCount);
		StringBuilder signature = new StringBuilder();
		for (int i = 0; i < count; i++)
		{
			int modules = 0;
			float width = widths[i];
			// A single element wider than maxRatio modules rejects the whole window.
			if (width > module * maxRatio)
			{
				return -1;
			}
			// Counts whole modules, then adds one more if the remainder is within half a module of
			// a full module. Example with module 2: width 5 goes 5, 3, 1, giving 2 modules, and
			// |1-2| < 1 fails, so the count stays 2; width 6 goes 6, 4, 2, giving 2 modules, then
			// |2-2| < 1 adds one for 3.
			while (width > module)
			{
				modules++;
				width -= module;
			}
			if (Math.Abs(width - module) < module * 0.5f)
			{
				modules++;
			}
			signature.Append((char)(113 + modules));
		}
		if (signature.Length <= 0)
		{
			return -1;
		}
		int index = LookupSignature(signature.ToString(), patterns);
		if (index < 0)
		{
			// Wide/narrow symbologies (Code 39, MSI, ...) store each element as 0 (narrow) or 1
			// (wide), split at the middle of the narrowest and widest element.
			int threshold = (widths.Min() + widths.Max()) / 2;
			// With an integer midpoint, the widths 2, 6, 2 give a threshold of 4 and the signature
			// characters 113, 114, 113.
			index = LookupSignature(string.Concat(widths.Select(w => (char)(w > threshold ? 114 : 113))), patterns);
		}
		return index;
	}

	/// <summary>
	/// Hashes the UTF-16 bytes of the signature as 32-bit words, two characters per word, into two
	/// running values that are combined at the end. The buffer is doubled so the reads at offset+4
	/// stay in range. Because BinarySearch is used, the table must be sorted ascending, and the
	/// returned index is the entry's position, which callers use to index the matching mapping
	/// tables.
	/// </summary>
	private static int LookupSignature(string signature, IntList patterns)
	{
		char[] signatureChars = signature.ToCharArray();
		byte[] bytes = Encoding.Unicode.GetBytes(signatureChars);
		byte[] padded = new byte[bytes.Length * 2];
		Array.Copy(bytes, padded, bytes.Length);
		bytes = padded;
		int offset = 0;
		int hash1 = 352654597;
		int hash2 = hash1;
		int remaining = signatureChars.Length;
		while (remaining > 0)
		{
			int word1 = BitConverter.ToInt32(bytes, offset);
			hash1 = (hash1 << 5) + hash1 + (hash1 >> 27) ^ word1;
			if (remaining <= 2)
			{
				break;
			}
			int word2 = BitConverter.ToInt32(bytes, offset + 4);
			hash2 = (hash2 << 5) + hash2 + (hash2 >> 27) ^ word2;
			offset += 8;
			remaining -= 4;
		}
		int hash = hash1 + hash2 * 1566083941;
		int index = patterns.BinarySearch(0, patterns.Count, hash, null);
		if (index < 0)
		{
			return -1;
		}
		return index;
	}

	/// <summary>
	/// Sorts the widths ascending while tracking their original indices, starts from the smallest
	/// width, and averages in each of the next narrowCount-1 smallest widths that are below 1.2
	/// times the running value. Example: for widths 10, 11, 30 with narrowCount 2, 11 &lt; 12, so
	/// the module is 10.5.
	/// </summary>
	private static float EstimateModule(int count, int[] widths, int narrowCount, int wideCount)
	{
		int[] order = new int[count];
		int[] sorted = new int[count];
		for (int i = 0; i < count; i++)
		{
			order[i] = i;
			sorted[i] = widths[i];
		}
		for (int i = 0; i < count; i++)
		{
			for (int j = i; j < count; j++)
			{
				if (sorted[j] < sorted[i])
				{
					int temp = sorted[i];
					sorted[i] = sorted[j];
					sorted[j] = temp;
					temp = order[i];
					order[i] = order[j];
					order[j] = temp;
				}
			}
		}
		float module = widths[order[0]];
		for (int i = 1; i < narrowCount && i < count; i++)
		{
			if (widths[order[i]] < module * 1.2f)
			{
				module = (module + widths[order[i]]) / 2f;
			}
		}
		if (wideCount == 0 && narrowCount == 0)
		{
			module *= 0.9f;
		}
		else if (narrowCount == count)
		{
			module *= 1.1f;
		}
		return module;
	}

	private static bool HasLeadingQuietZone(IntList path, int start, int end, BarcodeTableBase symbology)
	{
		// The neighbour for a leading zone is the element just before the start; for a trailing
		// zone it is the element just after the end.
		return HasQuietZone(path, start, end, start - 1, symbology, 1);
	}

	private static bool HasTrailingQuietZone(IntList path, int start, int end, BarcodeTableBase symbology)
	{
		return HasQuietZone(path, start, end, end + 1, symbology, 2);
	}

	private static bool HasQuietZone(IntList path, int start, int end, int neighbour, BarcodeTableBase symbology, int kind)
	{
		float factor = symbology.ScaleFactor();
		int wideCount;
		int narrowCount;
		if (kind == 1)
		{
			wideCount = symbology.StartWideCount();
			narrowCount = symbology.StartNarrowCount();
		}
		else if (kind == 2)
		{
			wideCount = symbology.StopNarrowCount();
			narrowCount = symbology.StopNarrowCount();
		}
		else
		{
			throw new DecodeException(BarCodeHtmlHelper.DecodeString("", 0));
		}
		// A symbol touching either end of the row, or a zero-width element after the neighbour,
		// counts as having a quiet zone.
		if (start == 0 && neighbour == -1)
		{
			return true;
		}
		if (start == 1 && neighbour == 0)
		{
			return true;
		}
		if (end == path.Count - 2)
		{
			return true;
		}
		if (end == path.Count - 1 && neighbour == path.Count)
		{
			return true;
		}
		if (neighbour + 1 < path.Count && path.Get(neighbour + 1) == 0)
		{
			return true;
		}
		int count = end - start + 1;
		int[] widths = new int[count];
		for (int i = 0; i < count; i++)
		{
			widths[i] = path.Get(start + i);
		}
		float module = EstimateModule(count, widths, narrowCount, wideCount);
		// Otherwise the neighbouring space must be at least ScaleFactor times the module estimated
		// from the pattern's own widths.
		return path.Get(neighbour) >= factor * module;
	}
}
