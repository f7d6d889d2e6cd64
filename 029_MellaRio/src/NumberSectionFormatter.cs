/*
 * Reformats a number that a ScientificFormatter has already written so that it fits a custom
 * numeric pattern. ParseFormat must run first. It rewrites the pattern and lets ParseTokens and
 * ConsumeToken split it into a '#'-only source pattern for the inner formatter plus groups of
 * chunk writers that hold the literal text. It also stores per-group digit counts, padding entries
 * and offset arrays. Format then has the inner formatter write the digits, and FormatValue pads
 * missing positions with '0' or space, inserts thousand separators and interleaves each writer's
 * text with the digits while copying style bits into the result.
 */
using System;
using System.Text;

internal abstract partial class NumberSectionFormatter : ScaledNumberWriter
{
	internal NumberSectionFormatter(ColorTagParser _application, string _value)
		: base(_application, _value)
	{
	}
	#region Fields

	/// <summary>
	/// Set by ApplyCulture from the context's number symbols, both at parse time and again in
	/// Register.
	/// </summary>
	private char decimalSeparator;
	private char thousandSeparator;

	/// <summary>
	/// Per group, the number of digits that sit next to each writer's text; ParseFormat turns the
	/// writer's cumulative counts into per-writer counts.
	/// </summary>
	private int[][] aNumberDigitsCountForArrayItem;
	/// <summary>
	/// Per group, true selects right-to-left layout with padding before the digits; false selects
	/// left-to-right layout with padding after them.
	/// </summary>
	private bool[] aDecimalsAvailableFlags;
	private int[] aItemsLength;
	private int[] aDecimalsCount;
	private int[] aIntegerCount;
	/// <summary>
	/// Per group, digit positions that must be filled; an entry -n-1 means position n is filled
	/// with a space instead of '0'.
	/// </summary>
	private int[][] aArrayItem;
	private int aFullDigitCountDecimalPart;
	private int aFullDigitsCountIntegerPart;
	/// <summary>
	/// Boundaries of each group inside the value; entry i+1 is where group i ends, so the array has
	/// one slot more than there are groups.
	/// </summary>
	private int[] indexOffsetLeft;
	/// <summary>
	/// Number of leading characters to skip at each group's start, such as a minus sign.
	/// </summary>
	private int[] indexOffsetRight;

	#endregion
	#region Abstract Methods

	protected abstract char[] AlignValue(char[] value, int[] offsets, int[] shifts);

	protected abstract void ParseTokens(char[] format, int start, int end, ChunkWriter writer);

	#endregion
	#region Properties

	protected ScientificFormatter SectionFormatter
	{
		get { return sectionFormatter; }
	}

	/// <summary>
	/// Returns the culture decimal separator captured by ApplyCulture.
	/// </summary>
	protected char LiteralChar
	{
		get { return decimalSeparator; }
	}

	#endregion
	#region Methods [Override Protected]

	internal override int[] GetColumnIndexes()
	{
		// The same array that FormatValue passes to SetAttributes on the result.
		return aIntegerCount;
	}

	/// <summary>
	/// Run the formatting routine
	/// </summary>
	/// <param name="settings"></param>
	/// <param name="value"></param>
	/// <param name="result"></param>
	internal override void Format(ParseSettings settings, double value, StyledText result)
	{
		// The inner formatter must fill result first, because FormatValue reads its characters.
		sectionFormatter.Format(settings, value, result);

		FormatValue(result.Chars(), settings, result);
	}

	/// <summary>
	/// Format numbers
	/// </summary>
	/// <param name="value"></param>
	/// <param name="settings"></param>
	/// <param name="result"></param>
	internal void FormatValue(char[] value, ParseSettings settings, StyledText result)
	{
		indexOffsetLeft[0] = 0;
		// When the lowercased context title contains "el", an empty value becomes two '0'
		// characters and every ASCII digit is replaced in place before layout.
		if (context.Title.ToLower().Contains("el"))
		{
			if (value.Length == 0)
			{
				value = new[] { '0', '0' };
			}
			ToChineseDigits(value);
		}

		// A leading minus moves group 0's start one character right, so the sign is never counted
		// or padded.
		if ((value.Length > 0) && (value[0] == '-'))
		{
			indexOffsetRight[0] = 1;
		}
		else
		{
			indexOffsetRight[0] = 0;
		}

		indexOffsetLeft[indexOffsetLeft.Length - 1] = value.Length;
		// The closing boundary is the full length, so the lookup of item + 1 works for the last
		// group.
		indexOffsetRight[indexOffsetLeft.Length - 1] = 0;
		value = AlignValue(value, indexOffsetLeft, indexOffsetRight);

		char[] buffer = null;
		int position = 0;
		int source = 0;
		// Padding phase: it runs only when the pattern has required digit positions.
		if (aFullDigitsCountIntegerPart > 0)
		{
			int[] offsets = null;
			for (int item = 0; item < aArrayItem.Length; item++)
			{
				int[] digits = aArrayItem[item];
				if (digits == null)
				{
					continue;
				}

				// Example: for "-12" with left 0, right 1 and end 3, start is 1 and available is
				// 2.
				int start = indexOffsetLeft[item] + indexOffsetRight[item];
				int end = indexOffsetLeft[item + 1];
				int available = end - start;

				if (aDecimalsAvailableFlags[item])
				{
					// Scans from the highest entry down; the first entry not covered by the
					// existing digits decides how many fill characters go before them.
					for (int last = digits.Length - 1; last > -1; last--)
					{
						int index = digits[last];
						if (index < 0)
						{
							// Decodes a space entry, for example -3 becomes position 2.
							index = -index - 1;
						}
						if (index < available)
						{
							continue;
						}

						// The buffer is created lazily, on the first group that needs padding,
						// with the prefix copied and a snapshot of the boundaries to shift.
						if (buffer == null)
						{
							// копируем все до целой части числа
							buffer = new char[value.Length + (state.GetFlagFour()
								? aFullDigitsCountIntegerPart + 1 + (aFullDigitsCountIntegerPart - 1) / 3
								: aFullDigitsCountIntegerPart)];
							Array.Copy(value, 0, buffer, 0, start);
							position = start;
							offsets = new int[indexOffsetLeft.Length];
							Array.Copy(indexOffsetLeft, 0, offsets, 0, indexOffsetLeft.Length);
						}
						else
						{
							Array.Copy(value, source, buffer, position, start - source);
							position += start - source;
						}

						source = start;
						int separators = 0;
						int run = 0;
						// With grouping on, separators are needed inside the fill and possibly
						// between the fill and existing digits. Example: last 4 and run 1 give (4
						// + 1) / 3 = 1.
						if (state.GetFlagFour())
						{
							// вычисляем сдвиги в позиции записи числа
							// так как необходимо добавить разделитель для тысяч, если патерн указывает на его наличии
							int j = source + run;
							while (j < end)
							{
								if (value[j] == thousandSeparator)
								{
									break;
								}
								if (value[j] >= '0' && value[j] <= '9')
								{
									run++;
									if (run > 2)
									{
										separators = 1;
										run = 0;
										break;
									}
								}
								j++;
							}
							separators += (last + run) / 3;
						}

						// Every later group boundary moves right by the number of inserted
						// characters.
						for (int k = item + 1; k < indexOffsetLeft.Length; k++)
						{
							offsets[k] += last + 1 + separators;
						}

						for (int k = 0; k <= last; k++)
						{
							buffer[position] = digits[k] < 0 ? ' ' : '0';
							position++;
							// A separator follows a fill character whenever the count of positions
							// still to its right is a multiple of three.
							if (state.GetFlagFour() && separators > 0 && (last - k + run) % 3 == 0)
							{
								buffer[position] = digits[k] < 0 ? ' ' : thousandSeparator;
								position++;
								separators--;
							}
						}

						// The group's original digits follow the fill.
						Array.Copy(value, source, buffer, position, available);
						source = end;
						position += available;
						break;
					}
				}
				else
				{
					// Scans upward and pads after the digits. Example: 4 entries with the first
					// uncovered at 2 give 2 fill characters.
					for (int first = 0; first < digits.Length; first++)
					{
						int index = digits[first];
						if (index < 0)
						{
							index = -index - 1;
						}
						if (index < available)
						{
							continue;
						}

						if (buffer == null)
						{
							buffer = new char[value.Length + aFullDigitsCountIntegerPart];
							Array.Copy(value, 0, buffer, 0, end);
							position = end;
							offsets = new int[indexOffsetLeft.Length];
							Array.Copy(indexOffsetLeft, 0, offsets, 0, indexOffsetLeft.Length);
						}
						else
						{
							int count = end - source;
							Array.Copy(value, source, buffer, position, count);
							position += count;
						}

						source = end;
						int missing = digits.Length - first;
						for (int k = item + 1; k < indexOffsetLeft.Length; k++)
						{
							offsets[k] += missing;
						}

						for (int k = first; k < digits.Length; k++)
						{
							buffer[position] = digits[k] < 0 ? ' ' : '0';
							position++;
						}
						break;
					}
				}
			}

			// Copies the untouched tail, trims the buffer to the written length and adopts the
			// shifted boundaries.
			if (buffer != null)
			{
				// code stuff was processed up to its end
				Array.Copy(value, source, buffer, position, value.Length - source);
				position += value.Length - source;
				value = new char[position];
				Array.Copy(buffer, 0, value, 0, position);
				indexOffsetLeft = offsets;
			}
		}

		// Literal phase: it places each writer's text among the digits and records style
		// positions.
		if (aFullDigitCountDecimalPart > 0 || aIntegerCount != null)
		{
			buffer = new char[value.Length + aFullDigitCountDecimalPart];
			if (aIntegerCount != null)
			{
				result.SetAttributes(aIntegerCount);
			}

			int styleIndex = 0;
			position = 0;
			source = 0;
			for (int item = 0; item < chunkGroups.Length; item++)
			{
				CellFormatWriter[] writers = chunkGroups[item];
				if (writers == null)
				{
					continue;
				}

				int start = indexOffsetLeft[item] + indexOffsetRight[item];
				int end = indexOffsetLeft[item + 1];
				int count = start - source;
				if (count > 0)
				{
					Array.Copy(value, source, buffer, position, count);
					source = start;
					position += count;
				}

				if (aDecimalsAvailableFlags[item])
				{
					if (aDecimalsCount != null)
					{
						styleIndex = aDecimalsCount[item] - 1;
					}
					// Right-to-left: position jumps to the end of this group's output and then
					// walks backward.
					position += aItemsLength[item] + end - start;
					source = end;

					for (int w = writers.Length - 1; w > -1; w--)
					{
						// Takes at most this writer's digit count from the right of the remaining
						// digits.
						count = Math.Min(source - start, aNumberDigitsCountForArrayItem[item][w]);
						if (count > 0)
						{
							position -= count;
							source -= count;
							Array.Copy(value, source, buffer, position, count);
						}

						// A writer formats zero only to produce its literal text and style bits.
						StyledText text = writers[w].Format(settings, TypeCode.Double, 0d);
						char[] chars = text.Chars();
						if (chars != null)
						{
							// add constant if exists
							position -= chars.Length;
							Array.Copy(chars, 0, buffer, position, chars.Length);
						}

						count = text.Length();
						for (int k = count - 1; k > -1; k--)
						{
							// Style slots for this group count down from GroupCounts[item] - 1,
							// and the index is reset to GroupCounts[item] afterwards.
							result.SetStyleBits(styleIndex, position + text.GetStyleBits(k));
							styleIndex--;
						}
					}

					// Digits left over before the first writer's text are copied in front of it.
					count = source - start;
					if (count > 0)
					{
						position -= count;
						source -= count;
						Array.Copy(value, source, buffer, position, count);
					}

					// Moves position back to the end of the group so the next group starts after
					// it.
					position += aItemsLength[item] + end - start;
					source = end;
					if (aDecimalsCount != null)
					{
						styleIndex = aDecimalsCount[item];
					}
				}
				else
				{
					// Left-to-right: each writer's digits come first, then its text, with style
					// indexes counting up.
					for (int w = 0; w < writers.Length; w++)
					{
						count = Math.Min(end - source, aNumberDigitsCountForArrayItem[item][w]);
						if (count > 0)
						{
							Array.Copy(value, source, buffer, position, count);
							position += count;
							source += count;
						}

						StyledText text = writers[w].Format(settings, TypeCode.Double, 0d);
						count = text.Length();
						for (int k = 0; k < count; k++)
						{
							result.SetStyleBits(styleIndex, position + text.GetStyleBits(k));
							styleIndex++;
						}

						char[] chars = text.Chars();
						if (chars != null)
						{
							// add constant if exists
							Array.Copy(chars, 0, buffer, position, chars.Length);
							position += chars.Length;
						}
					}
				}
			}

			Array.Copy(value, source, buffer, position, value.Length - source);
			value = buffer;
		}

		// Stores the final characters with the Formatted level.
		result.SetText(ProtectionLevel.Formatted, value);
	}

	#endregion

	#region Methods [Private]

	/// <summary>
	/// Replaces ASCII digits in place with fixed CJK characters; other characters stay unchanged.
	/// </summary>
	private void ToChineseDigits(char[] value)
	{
		for (int i = 0; i < value.Length; i++)
		{
			switch (value[i])
			{
				case '0':
					value[i] = '零';
					break;
				case '1':
					value[i] = '壹';
					break;
				case '2':
					value[i] = '贰';
					break;
				case '3':
					value[i] = '叁';
					break;
				case '4':
					value[i] = '肆';
					break;
				case '5':
					value[i] = '伍';
					break;
				case '6':
					value[i] = '陆';
					break;
				case '7':
					value[i] = '柒';
					break;
				case '8':
					value[i] = '捌';
					break;
				case '9':
					value[i] = '玖';
					break;
			}
		}
	}

	protected override void ParseFormat(char[] format, int start, int end)
	{
		// Separators must be known before tokens are read, because '.' becomes the decimal
		// separator.
		ApplyCulture(context.Source);
		StringBuilder text = new StringBuilder(end - start);
		ParseNumberFormat(format, start, end, text);
		format = text.ToString().ToCharArray();
		// The builder is cleared and reused as the writer's current text.
		text.Length = 0;
		start = 0;
		end = format.Length;
		StringBuilder sourceText = new StringBuilder(end - start);
		ChunkWriter writer = new ChunkWriter(context, text, sourceText);
		ParseTokens(format, start, end, writer);
		chunkGroups = writer.ChunkGroups;

		if (chunkGroups != null)
		{
			aNumberDigitsCountForArrayItem = writer.IndexGroups;
			aItemsLength = writer.ChunkLengths;
			aFullDigitCountDecimalPart = writer.TotalLength;
			aDecimalsAvailableFlags = writer.ChunkFlags;
			aIntegerCount = writer.EntryValues;
			aDecimalsCount = writer.GroupCounts;
			aArrayItem = writer.NestedGroupIndexes;

			// Cumulative counts become per-writer counts. Example: right-to-left {5,3,1} becomes
			// {2,2,1}, and left-to-right {1,3,5} becomes {1,2,2}.
			for (int i = 0; i < aNumberDigitsCountForArrayItem.Length; i++)
			{
				int[] lengths = aNumberDigitsCountForArrayItem[i];
				if (lengths == null)
				{
					continue;
				}

				if (aDecimalsAvailableFlags[i])
				{
					for (int j = 1; j < lengths.Length; j++)
					{
						lengths[j - 1] -= lengths[j];
					}
				}
				else
				{
					for (int j = lengths.Length - 1; j > 0; j--)
					{
						lengths[j] -= lengths[j - 1];
					}
				}
			}

			if (aArrayItem != null)
			{
				aFullDigitsCountIntegerPart = 0;
				// Total number of required positions, used to size the padding buffer.
				for (int i = 0; i < aArrayItem.Length; i++)
				{
					if (aArrayItem[i] != null)
					{
						aFullDigitsCountIntegerPart += aArrayItem[i].Length;
					}
				}
			}

			indexOffsetLeft = new int[chunkGroups.Length + 1];
			indexOffsetRight = new int[indexOffsetLeft.Length];
		}

		// The inner formatter receives only the pattern collected in the source text.
		sectionFormatter = new ScientificFormatter(context, sourceText.ToString());
	}

	/// <summary>
	/// Returns the index after the consumed token; color tags and plain text return their own end
	/// index.
	/// </summary>
	protected int ConsumeToken(char[] format, int index, int end, ChunkWriter writer)
	{
		char current = format[index];

		switch (current)
		{
			case '#':
				writer.FlushChunk();
				writer.SourceText.Append(format[index]);
				break;

			// '?' and '0' both become '#' in the source pattern; MarkBoundary records which of the
			// two was used.
			case '?':
				writer.MarkBoundary(false);
				writer.FlushChunk();
				writer.SourceText.Append('#');
				break;

			case '0':
				writer.MarkBoundary(true);
				writer.FlushChunk();
				writer.SourceText.Append('#');
				break;

			case '[':
				return context.ParseColorTag(format, index, end, writer.CurrentText, false);

			case ',':
				// A comma goes to the source pattern as grouping only before the first '.' and
				// right after '#' or '0'; otherwise it is literal text.
				if (state.GetPriority() >= 0 || index <= 0)
				{
					writer.CurrentText.Append(',');
				}
				else
				{
					char previous = format[index - 1];
					if (previous == '#' || previous == '0')
					{
						writer.SourceText.Append(',');
					}
					else
					{
						writer.CurrentText.Append(',');
					}
				}
				break;

			case '.':
				if (state.GetPriority() >= 0)
				{
					writer.CurrentText.Append(decimalSeparator);
				}
				else
				{
					// The first '.' records its source position as the priority; any later '.' is
					// written as literal decimal-separator text.
					writer.ResolveRecords(true, writer.SourceText.Length);
					state.SetPriority(writer.SourceText.Length);
					writer.SourceText.Append('.');
				}
				break;

			default:
				return AppendPlainText(format, index, end, writer.CurrentText);
		}

		return index + 1;
	}

	protected void ApplyCulture(FormatContext formatContext)
	{
		decimalSeparator = formatContext.Symbols().DecimalSeparator();
		thousandSeparator = formatContext.Symbols().GroupSeparator();
	}

	public override void Register(FormatContext formatContext)
	{
		// Refreshes the separators and hands the context to the inner formatter and to every
		// writer in each non-null group.
		ApplyCulture(formatContext);
		sectionFormatter.Register(formatContext);

		if (chunkGroups == null)
		{
			return;
		}

		for (int i = 0; i < chunkGroups.Length; i++)
		{
			if (chunkGroups[i] == null)
				continue;

			CellFormatWriter[] itemsArr = chunkGroups[i];

			foreach (var itemObj in itemsArr)
			{
				itemObj.Register(formatContext);
			}
		}
	}

	#endregion
}
