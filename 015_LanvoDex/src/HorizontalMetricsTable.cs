/*
 * Holds horizontal metrics read from a BitReader: metricCount full entries, followed by one short
 * for each remaining glyph. GetEntry answers lookups for any glyph index.
 */
using System;

internal class HorizontalMetricsTable
{
	internal short[] ExtraValues;

	internal HorizontalMetric[] Entries;

	internal HorizontalMetricsTable(BitReader reader, int metricCount, int glyphCount)
	{
		Entries = new HorizontalMetric[Math.Max(0, metricCount)];
		for (int index = 0; index < Entries.Length; index++)
		{
			Entries[index] = new HorizontalMetric(reader);
		}
		int extraCount = Math.Max(0, glyphCount - Entries.Length);
		ExtraValues = new short[extraCount];
		for (int index = 0; index < ExtraValues.Length; index++)
		{
			ExtraValues[index] = reader.ReadShort();
		}
	}

	internal HorizontalMetric GetEntry(int index)
	{
		if (index >= 0 && index < Entries.Length)
		{
			return Entries[index];
		}
		if (index < 0 || Entries.Length == 0)
		{
			return null;
		}
		// Glyphs past the full entries reuse the last advance width; with 3 entries, index 5 takes
		// ExtraValues[2], or 0 if that index is out of range.
		HorizontalMetric last = Entries[Entries.Length - 1];
		int extraIndex = index - Entries.Length;
		short extraValue = extraIndex < ExtraValues.Length ? ExtraValues[extraIndex] : (short)0;
		return new HorizontalMetric(last.AdvanceWidth, extraValue);
	}
}
