internal partial class MessageTemplate : FormatParserBase
{
	internal MessageTemplate(ColorParser A_0, string A_1)
		: base(A_0, A_1)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] Positions()
	{
		return argSpecs;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int TotalLength()
	{
		return totalLength;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSingleSegment()
	{
		// True when the parsed text held no '@', since Parse always ends by adding one final
		// segment.
		return segments.Length < 2;
	}

	/// <summary>
	/// Splits the range from A_1 up to A_2 into segments at each '@', so there is always one more
	/// segment than '@' characters, and an empty segment is stored as null. A backslash takes the
	/// next character literally, and a quoted run is copied without its quotes. For '*' or '_'
	/// followed by a character, it records a marker holding the segment index, the offset within
	/// that segment and a value packed by MarkedTextBuffer.Pack, and the character after it is
	/// consumed.
	/// </summary>
	protected override void Parse(char[] A_0, int A_1, int A_2)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList(3);
		System.Collections.ArrayList arrayList2 = null;
		System.Collections.ArrayList arrayList3 = null;
		System.Collections.ArrayList arrayList4 = null;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(A_2 - A_1);
		while (A_1 < A_2)
		{
			switch (A_0[A_1])
			{
			case '@':
				if (stringBuilder.Length > 0)
				{
					arrayList.Add(stringBuilder.ToString());
					stringBuilder.Length = 0;
				}
				else
				{
					arrayList.Add(null);
				}
				break;
			case '[':
				// ParseColorName returns the next index to read, so continue skips the shared
				// increment at the bottom of the loop.
				A_1 = Context.ParseColorName(A_0, A_1, A_2, null, true);
				continue;
			case '\\':
				if (++A_1 < A_2)
				{
					stringBuilder.Append(A_0[A_1]);
				}
				break;
			case '"':
				A_1++;
				while (A_1 < A_2 && A_0[A_1] != '"')
				{
					stringBuilder.Append(A_0[A_1++]);
				}
				break;
			case '*':
			case '_':
				// A '*' or '_' as the last character has no following character and is dropped.
				if (A_1 + 1 < A_2)
				{
					if (arrayList2 == null)
					{
						arrayList2 = new System.Collections.ArrayList(3);
						arrayList3 = new System.Collections.ArrayList(3);
						arrayList4 = new System.Collections.ArrayList(3);
					}
					arrayList2.Add(arrayList.Count);
					arrayList3.Add(stringBuilder.Length);
					arrayList4.Add(MarkedTextBuffer.Pack(A_0[A_1] == '*', stringBuilder.Length, A_0[A_1 + 1]));
					A_1++;
				}
				break;
			default:
				stringBuilder.Append(A_0[A_1]);
				break;
			}
			A_1++;
		}
		if (stringBuilder.Length > 0)
		{
			arrayList.Add(stringBuilder.ToString());
		}
		else
		{
			arrayList.Add(null);
		}
		// For "a@@b" this gives segments a, null and b with totalLength 2; null segments add
		// nothing to the length.
		segments = new char[arrayList.Count][];
		totalLength = 0;
		int num2 = 0;
		for (int num3 = arrayList.Count; num2 < num3; num2++)
		{
			if (arrayList[num2] != null)
			{
				char[] array = segments[num2] = ((string)arrayList[num2]).ToCharArray();
				totalLength += array.Length;
			}
		}
		// The marker arrays are only assigned when at least one marker was seen; otherwise
		// argSpecs keeps whatever value it already had.
		if (arrayList4 != null)
		{
			argSpecs = new int[arrayList4.Count];
			argIndexes = new int[argSpecs.Length];
			argOffsets = new int[argSpecs.Length];
			int num4 = 0;
			for (int num5 = argSpecs.Length; num4 < num5; num4++)
			{
				argIndexes[num4] = (int)arrayList2[num4];
				argOffsets[num4] = (int)arrayList3[num4];
				argSpecs[num4] = (int)arrayList4[num4];
			}
		}
	}

	public override MarkedTextBuffer WriteValue(FormatContext A_0, System.TypeCode A_1, object A_2)
	{
		return WriteTypedValue(A_0, A_1, A_2, false);
	}

	internal MarkedTextBuffer WriteTypedValue(FormatContext A_0, System.TypeCode A_1, object A_2, bool A_3)
	{
		MarkedTextBuffer markedTextBuffer = base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
		// A result the base formatter already handled is returned unchanged; only an Unformatted
		// one is filled in here.
		if (markedTextBuffer.Kind() != ValueKind6.Unformatted)
		{
			return markedTextBuffer;
		}
		switch (A_1)
		{
		case System.TypeCode.Boolean:
			WriteFormatted(A_0, A_2.ToString().ToUpper(), markedTextBuffer, A_3);
			break;
		case System.TypeCode.Int32:
			WriteFormatted(A_0, (double)(int)A_2, markedTextBuffer, A_3);
			break;
		case System.TypeCode.Double:
			WriteFormatted(A_0, (double)A_2, markedTextBuffer, A_3);
			break;
		case System.TypeCode.DateTime:
			__n5feceb66ffc86f38d952786c((System.DateTime)A_2);
			WriteFormatted(A_0, __n5feceb66ffc86f38d952786c((System.DateTime)A_2), markedTextBuffer, A_3);
			break;
		default:
			WriteFormatted(A_0, A_2.ToString(), markedTextBuffer, A_3);
			break;
		}
		return markedTextBuffer;
	}

	private void WriteFormatted(FormatContext A_0, double A_1, MarkedTextBuffer A_2, bool A_3)
	{
		// With one segment the number's text is not written: only the first segment is output,
		// with a minus sign when the number is negative. Otherwise the palette's formatter renders
		// the number, and that text fills each gap between segments, or an empty string does when
		// A_3 is set.
		if (IsSingleSegment())
		{
			WriteSign(A_2, (A_1 < 0.0));
		}
		else
		{
			SetPlainText(A_2, A_3 ? "" : ((FormatParserBase)Context.Palette.mls()).__n5feceb66ffc86f38d952786c(A_0, System.TypeCode.Double, A_1).Text());
		}
	}

	private void WriteFormatted(FormatContext A_0, string A_1, MarkedTextBuffer A_2, bool A_3)
	{
		if (IsSingleSegment())
		{
			// With a single segment, A_3 chooses between writing the whole string plainly and
			// writing only the first segment without a sign.
			if (!A_3)
			{
				SetPlainText(A_2, A_1);
			}
			else
			{
				WriteSign(A_2, false);
			}
			return;
		}
		if (argSpecs != null)
		{
			A_2.SetFlags(argSpecs);
		}
		char[] array = A_1.ToCharArray();
		// The value fills each gap between segments. For segments x and y with value "ab", the
		// size is 2 + 2 * 1 = 4 and the result is "xaby".
		char[] array2 = new char[totalLength + array.Length * (segments.Length - 1)];
		// tzv is the write position and tzw the next marker to place; AppendSegment advances both,
		// so they are reset before every fill.
		tzv = 0;
		tzw = 0;
		AppendSegment(array2, 0, A_2);
		int num = 1;
		int num2 = segments.Length;
		while (num < num2)
		{
			System.Array.Copy(array, 0, array2, tzv, array.Length);
			tzv += array.Length;
			AppendSegment(array2, num, A_2);
			num++;
		}
		A_2.SetKindAndChars(ValueKind6.Text, array2);
	}

	private void SetPlainText(MarkedTextBuffer A_0, string A_1)
	{
		A_0.SetFlags((int[])null);
		A_0.SetTint(System.Drawing.Color.Empty);
		A_0.SetKindAndText(ValueKind6.Text, A_1);
	}

	private void WriteSign(MarkedTextBuffer A_0, bool A_1)
	{
		char[] array;
		if (argSpecs != null)
		{
			A_0.SetFlags(argSpecs);
			int i = 0;
			for (int num = argSpecs.Length; i < num; i++)
			{
				if (A_1)
				{
					// Each marker's offset moves by one to make room for the '-' that is prepended
					// below.
					A_0.SetHighBits(i, 1 + argOffsets[i]);
				}
				else
				{
					A_0.SetHighBits(i, argOffsets[i]);
				}
			}
		}
		if (A_1)
		{
			if (segments[0] == null)
			{
				array = new char[1];
				array[0] = '-';
			}
			else
			{
				array = new char[segments[0].Length + 1];
				System.Array.Copy(segments[0], 0, array, 1, segments[0].Length);
				array[0] = '-';
			}
		}
		else if (segments[0] == null)
		{
			array = new char[0];
		}
		else
		{
			array = segments[0];
		}
		A_0.SetKindAndChars(ValueKind6.Text, array);
	}

	/// <summary>
	/// Before copying segment A_1, gives every marker recorded for that segment its final position,
	/// which is the current write position plus its offset. This works because markers were
	/// recorded in segment order and tzw carries over between calls.
	/// </summary>
	private void AppendSegment(char[] A_0, int A_1, MarkedTextBuffer A_2)
	{
		if (argSpecs != null)
		{
			while (tzw < argIndexes.Length && argIndexes[tzw] == A_1)
			{
				A_2.SetHighBits(tzw, tzv + argOffsets[tzw]);
				tzw++;
			}
		}
		char[] array = segments[A_1];
		if (array != null)
		{
			System.Array.Copy(array, 0, A_0, tzv, array.Length);
			tzv += array.Length;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind6 GetKind()
	{
		return ValueKind6.Text;
	}

	public override void Accept(ColorPalette A_0)
	{
	}
}
