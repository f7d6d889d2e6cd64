using System;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal partial class ByteCodec : IDisposable
{
	/// <summary>
	/// Fetches the entry's data according to its stored type and passes it to SetField for the
	/// entry's tag. It returns false when a fetch or SetField fails, or when the type matches no
	/// case, because ok then stays false. fieldInfo.PassCount() decides whether the value count
	/// goes in front of the data in the argument array.
	/// </summary>
	private bool ReadTagValue(TiffTag2 entry)
	{
		bool ok = false;
		TiffValueReader fieldInfo = GetValueReader(entry.Tag);
		// Entries holding more than one value take the array branches below. Any other count must
		// first pass CheckCount(entry, 1).
		if (entry.Count > 1)
		{
			switch (entry.Type)
			{
			case TiffType.BYTE:
			case TiffType.SBYTE:
			{
				byte[] bytes = new byte[entry.Count];
				ok = FetchByteArray(entry, bytes);
				if (ok)
				{
					if (fieldInfo.PassCount())
					{
						// When the field reader asks for a count, it comes first. For example,
						// Count 3 gives { 3, bytes }.
						ok = SetField(entry.Tag, new object[] { entry.Count, bytes });
					}
					else
					{
						ok = SetField(entry.Tag, new object[] { bytes });
					}
				}
				break;
			}
			case TiffType.ASCII:
			case TiffType.UNDEFINED:
			{
				string text;
				// FetchString returns an int, and any nonzero result is taken as success.
				ok = FetchString(entry, out text) != 0;
				if (ok)
				{
					if (fieldInfo.PassCount())
					{
						ok = SetField(entry.Tag, new object[] { entry.Count, text });
					}
					else
					{
						ok = SetField(entry.Tag, new object[] { text });
					}
				}
				break;
			}
			case TiffType.SHORT:
			case TiffType.SSHORT:
			{
				short[] shorts = new short[entry.Count];
				ok = FetchShortArray(entry, shorts);
				if (ok)
				{
					if (fieldInfo.PassCount())
					{
						ok = SetField(entry.Tag, new object[] { entry.Count, shorts });
					}
					else
					{
						ok = SetField(entry.Tag, new object[] { shorts });
					}
				}
				break;
			}
			case TiffType.LONG:
			case TiffType.SLONG:
			{
				int[] longs = new int[entry.Count];
				ok = FetchLongArray(entry, longs);
				if (ok)
				{
					if (fieldInfo.PassCount())
					{
						ok = SetField(entry.Tag, new object[] { entry.Count, longs });
					}
					else
					{
						ok = SetField(entry.Tag, new object[] { longs });
					}
				}
				break;
			}
			case TiffType.RATIONAL:
			case TiffType.SRATIONAL:
			{
				float[] rationals = new float[entry.Count];
				ok = FetchRationalArray(entry, rationals);
				if (ok)
				{
					if (fieldInfo.PassCount())
					{
						ok = SetField(entry.Tag, new object[] { entry.Count, rationals });
					}
					else
					{
						ok = SetField(entry.Tag, new object[] { rationals });
					}
				}
				break;
			}
			case TiffType.FLOAT:
			{
				float[] floats = new float[entry.Count];
				ok = FetchFloatArray(entry, floats);
				if (ok)
				{
					if (fieldInfo.PassCount())
					{
						ok = SetField(entry.Tag, new object[] { entry.Count, floats });
					}
					else
					{
						ok = SetField(entry.Tag, new object[] { floats });
					}
				}
				break;
			}
			case TiffType.DOUBLE:
			{
				double[] doubles = new double[entry.Count];
				ok = FetchDoubleArray(entry, doubles);
				if (ok)
				{
					if (fieldInfo.PassCount())
					{
						ok = SetField(entry.Tag, new object[] { entry.Count, doubles });
					}
					else
					{
						ok = SetField(entry.Tag, new object[] { doubles });
					}
				}
				break;
			}
			}
			// A type with no case here leaves ok false, so the entry is reported as not read.
			return ok;
		}

		if (!CheckCount(entry, 1))
		{
			return ok;
		}

		switch (entry.Type)
		{
		case TiffType.BYTE:
		case TiffType.SHORT:
		case TiffType.SBYTE:
		case TiffType.SSHORT:
		{
			// A single BYTE or SHORT is widened to int when the tag's field type is LONG or SLONG.
			// SetField then receives the width the field declares rather than the width stored in
			// the entry.
			TiffType fieldType = fieldInfo.GetFieldType();
			if (fieldType == TiffType.LONG || fieldType == TiffType.SLONG)
			{
				int longValue = ExtractData(entry);
				if (fieldInfo.PassCount())
				{
					int[] longValues = new int[1];
					longValues[0] = longValue;
					// Even one value is sent as a one-element array with count 1 when PassCount is
					// set.
					ok = SetField(entry.Tag, new object[] { 1, longValues });
				}
				else
				{
					ok = SetField(entry.Tag, new object[] { longValue });
				}
			}
			else
			{
				// Otherwise the extracted int is cast to short, which keeps only its low 16 bits.
				short shortValue = (short)ExtractData(entry);
				if (fieldInfo.PassCount())
				{
					short[] shortValues = new short[1];
					shortValues[0] = shortValue;
					ok = SetField(entry.Tag, new object[] { 1, shortValues });
				}
				else
				{
					ok = SetField(entry.Tag, new object[] { shortValue });
				}
			}
			break;
		}
		case TiffType.ASCII:
		case TiffType.UNDEFINED:
		{
			string text;
			ok = FetchString(entry, out text) != 0;
			if (ok)
			{
				if (fieldInfo.PassCount())
				{
					ok = SetField(entry.Tag, new object[] { 1, text });
				}
				else
				{
					ok = SetField(entry.Tag, new object[] { text });
				}
			}
			break;
		}
		case TiffType.LONG:
		case TiffType.SLONG:
		{
			int longValue = ExtractData(entry);
			if (fieldInfo.PassCount())
			{
				int[] longValues = new int[1];
				longValues[0] = longValue;
				ok = SetField(entry.Tag, new object[] { 1, longValues });
			}
			else
			{
				ok = SetField(entry.Tag, new object[] { longValue });
			}
			break;
		}
		case TiffType.RATIONAL:
		case TiffType.SRATIONAL:
		case TiffType.FLOAT:
		{
			float floatValue;
			// FLOAT is read directly, while RATIONAL and SRATIONAL go through ExtractRational.
			// Both yield a float.
			if (entry.Type == TiffType.FLOAT)
			{
				floatValue = ExtractFloat(entry);
			}
			else
			{
				floatValue = ExtractRational(entry);
			}
			if (fieldInfo.PassCount())
			{
				float[] floatValues = new float[1];
				floatValues[0] = floatValue;
				ok = SetField(entry.Tag, new object[] { 1, floatValues });
			}
			else
			{
				ok = SetField(entry.Tag, new object[] { floatValue });
			}
			break;
		}
		case TiffType.DOUBLE:
		{
			// A single double is read through the array fetcher. Without PassCount, only element 0
			// is handed on.
			double[] doubleValues = new double[1];
			ok = FetchDoubleArray(entry, doubleValues);
			if (ok)
			{
				if (fieldInfo.PassCount())
				{
					ok = SetField(entry.Tag, new object[] { 1, doubleValues });
				}
				else
				{
					ok = SetField(entry.Tag, new object[] { doubleValues[0] });
				}
			}
			break;
		}
		}
		return ok;
	}

	/// <summary>
	/// Requires the entry to pass CheckCount against SamplesPerPixel and all per-sample values to
	/// be equal, then returns that shared value. For example, 3 samples with {8, 8, 8} yields 8,
	/// while {8, 8, 16} warns and returns false.
	/// </summary>
	private bool TryReadShort(TiffTag2 entry, out short value)
	{
		value = 0;
		short samples = header.SamplesPerPixel;
		if (!CheckCount(entry, samples))
		{
			return false;
		}
		short[] values = new short[entry.Count];
		if (!FetchShortArray(entry, values))
		{
			return false;
		}
		// Only the first min(Count, SamplesPerPixel) values are compared, so values past the
		// sample count are not checked.
		int limit = entry.Count;
		if (samples < limit)
		{
			limit = samples;
		}
		for (int i = 1; i < limit; i++)
		{
			if (values[i] != values[0])
			{
				// The warning names the tag through its value reader's GetName().
				Warning(this, callTarget, methodName, PdfNamedAction.b("", 16), new object[] { GetValueReader(entry.Tag).GetName() });
				return false;
			}
		}
		value = values[0];
		return true;
	}

	/// <summary>
	/// Works the same way as TryReadShort, but reads 32-bit values through FetchLongArray.
	/// </summary>
	private bool TryReadInt(TiffTag2 entry, out int value)
	{
		value = 0;
		short samples = header.SamplesPerPixel;
		if (!CheckCount(entry, samples))
		{
			return false;
		}
		int[] values = new int[entry.Count];
		if (!FetchLongArray(entry, values))
		{
			return false;
		}
		int limit = entry.Count;
		if (samples < limit)
		{
			limit = samples;
		}
		for (int i = 1; i < limit; i++)
		{
			if (values[i] != values[0])
			{
				Warning(this, callTarget, methodName, PdfNamedAction.b("", 2), new object[] { GetValueReader(entry.Tag).GetName() });
				return false;
			}
		}
		value = values[0];
		return true;
	}

	/// <summary>
	/// Works the same way as TryReadShort, but reads doubles through FetchAnyArray.
	/// </summary>
	private bool TryReadDouble(TiffTag2 entry, out double value)
	{
		value = 0.0;
		short samples = header.SamplesPerPixel;
		if (!CheckCount(entry, samples))
		{
			return false;
		}
		double[] values = new double[entry.Count];
		if (!FetchAnyArray(entry, values))
		{
			return false;
		}
		int limit = entry.Count;
		if (samples < limit)
		{
			limit = samples;
		}
		for (int i = 1; i < limit; i++)
		{
			if (values[i] != values[0])
			{
				Warning(this, callTarget, methodName, PdfNamedAction.b("", 19), new object[] { GetValueReader(entry.Tag).GetName() });
				return false;
			}
		}
		value = values[0];
		return true;
	}

	/// <summary>
	/// Fills values with up to count entries. A caller's array is zeroed and reused; a null one
	/// becomes a new array of count ints. Extra source values are dropped, and missing ones leave
	/// zeros. For example, count 4 with a SHORT entry {5, 7} gives {5, 7, 0, 0}.
	/// </summary>
	private bool ReadIntArray(TiffTag2 entry, int count, ref int[] values)
	{
		CheckCount(entry, count);
		if (values != null)
		{
			Array.Clear(values, 0, values.Length);
		}
		else
		{
			values = new int[count];
		}

		bool ok = false;
		if (entry.Type == TiffType.SHORT)
		{
			short[] shorts = new short[entry.Count];
			ok = FetchShortArray(entry, shorts);
			if (ok)
			{
				for (int i = 0; i < count && i < entry.Count; i++)
				{
					// Each short is widened to int here.
					values[i] = shorts[i];
				}
			}
		}
		else if (count == entry.Count)
		{
			// When the counts match, the values are fetched straight into the output array and no
			// temporary is needed.
			ok = FetchLongArray(entry, values);
		}
		else
		{
			int[] longs = new int[entry.Count];
			ok = FetchLongArray(entry, longs);
			if (ok)
			{
				for (int i = 0; i < count && i < entry.Count; i++)
				{
					values[i] = longs[i];
				}
			}
		}
		return ok;
	}

	/// <summary>
	/// Reads through ReadIntArray, then copies the raw bits into uint, so a negative int reappears
	/// as a large uint (-1 becomes 4294967295).
	/// </summary>
	private bool ReadUIntArray(TiffTag2 entry, int count, ref uint[] values)
	{
		int[] signedValues = null;
		if (values != null)
		{
			// The signed buffer matches the caller's array length, so ReadIntArray zeroes and
			// fills it rather than sizing it from count.
			signedValues = new int[values.Length];
		}
		bool ok = ReadIntArray(entry, count, ref signedValues);
		if (!ok)
		{
			return ok;
		}
		if (values == null)
		{
			values = new uint[signedValues.Length];
		}
		// The byte length is Length * 4 because each int occupies four bytes.
		Buffer.BlockCopy(signedValues, 0, values, 0, signedValues.Length * 4);
		return ok;
	}

	/// <summary>
	/// First reads the entry as RATIONAL through ReadTagValue, and accepts that read when any
	/// RefBlackWhite element exceeds 1. In every other case, the same data is reread as LONG
	/// integers and stored as floats. For example, longs {0, 255} become {0f, 255f}.
	/// </summary>
	private bool ReadValues(TiffTag2 entry)
	{
		if (entry.Type == TiffType.RATIONAL && ReadTagValue(entry))
		{
			for (int i = 0; i < header.RefBlackWhite.Length; i++)
			{
				if (header.RefBlackWhite[i] > 1f)
				{
					return true;
				}
			}
		}

		// The type is switched to LONG only so FetchLongArray reads raw integers. It is set back
		// to RATIONAL before ok is tested, so the entry is restored even when the fetch fails.
		entry.Type = TiffType.LONG;
		int[] longs = new int[entry.Count];
		bool ok = FetchLongArray(entry, longs);
		entry.Type = TiffType.RATIONAL;
		if (!ok)
		{
			return ok;
		}

		float[] floats = new float[entry.Count];
		for (int i = 0; i < entry.Count; i++)
		{
			floats[i] = longs[i];
		}
		// The converted floats are passed without a leading count.
		return SetField(entry.Tag, new object[] { floats });
	}
}
