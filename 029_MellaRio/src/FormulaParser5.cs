/*
 * Splits a cell number format into at most four semicolon-separated sections and builds a writer
 * for each one. The scanner walks the characters once, copies most of them into a buffer, and
 * updates per-section fields (kind, standard flag, decimal position, General and denominator
 * flags). At each ';' and at the end, GetSectionWriter hands the buffer to CreateWriter, which
 * reads those same fields, so Reset must run only after a section's writer is built. When there
 * are several sections, bracketed or default sign criteria are attached and everything is wrapped
 * in a PiecewiseFunction, which may hold one section as a fallback.
 */
using System;
using System.Drawing;
using System.Text;

/// <summary>
/// Parses a cell number format into section writers.
/// </summary>
internal class FormulaParser5
{
	#region Variables

	/// <summary>
	/// Supplies the locale id, the writer cache, the proxy writer returned for a bare General
	/// section, and the source for color tags.
	/// </summary>
	private FormatContext _context;
	private short _lcid;
	/// <summary>
	/// Writers for the text before and after a General token in the current section; CreateWriter
	/// combines them into a GeneralNumberFormat.
	/// </summary>
	private ValueWriterBase _beforeGeneral;
	private ValueWriterBase _afterGeneral;
	private bool _hasGeneral;
	private bool _hasDenominator;
	/// <summary>
	/// Starts as General; the first recognized token sets the kind and later tokens refine it, e.g.
	/// Number becomes Fraction at '/' or Scientific at 'E'.
	/// </summary>
	private ProtectionLevel _kind = ProtectionLevel.General;
	/// <summary>
	/// Cleared by any construct the scanner counts as non-standard; CreateWriter uses it to choose
	/// between writer classes.
	/// </summary>
	private bool _isStandard = true;
	/// <summary>
	/// Buffer position of the first '.', or -1 when none has been seen; a second '.' clears the
	/// standard flag.
	/// </summary>
	private int _decimalIndex = -1;

	#endregion

	#region Construction

	internal FormulaParser5(FormatContext context)
	{
		this._context = context;
		// Read once here and used for the locale checks on 'G', 'J' and 'T'.
		this._lcid = context.Lcid();
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// Returns the single section writer when the format has one section, otherwise a
	/// PiecewiseFunction. Cache lookups happen whenever the context has a cache; new writers are
	/// added only when useCache is true.
	/// </summary>
	internal IPtgFactory ParseFormula(string format, bool useCache)
	{
		char[] chars = format.ToCharArray();
		IPtgFactory result = null;
		// Four slots: when a fourth ';' is reached, scanning stops and the rest of the format is
		// ignored.
		IPtgFactory[] sections = new IPtgFactory[4];
		// Indexed by section number; a null entry means that section had no bracketed condition.
		ComparisonCriterion[] criteria = new ComparisonCriterion[4];
		int count = 0;
		ColorTagParser tag = CreateColorTag();
		StringBuilder text = new StringBuilder(chars.Length);
		// Start of the current section in chars, used to cut out its raw text as the title and
		// cache key.
		int sectionStart = 0;
		int pos = 0;

		while (pos < chars.Length)
		{
			char ch = chars[pos];
			switch (ch)
			{
				case '"':
				case '\\':
					// The helper moves pos past the literal segment and writes it itself, so
					// continue skips the generic append at the bottom of the loop.
					pos = ValueWriterBase.ReadQuotedSegment(chars, pos, chars.Length, text);
					continue;
				case '#':
				case '0':
				{
					// In Number a further digit run is non-standard, in Fraction it marks a
					// denominator, and in General the whole run of digits, '.', and ',' is
					// consumed here.
					ProtectionLevel kind = _kind;
					if (kind == ProtectionLevel.Number)
					{
						_isStandard = false;
					}
					else if (kind == ProtectionLevel.Fraction)
					{
						_hasDenominator = true;
					}
					else if (kind == ProtectionLevel.General)
					{
						_kind = ProtectionLevel.Number;
						if (_isStandard)
						{
							// The run stays standard only if it has an integer '0' and, when it
							// has a decimal point, a fractional '0', unless the run makes up the
							// whole format. E.g. "0.00" stays standard; "#.## kg" is cleared
							// because the integer part has no '0' and text follows.
							bool atStart = pos == 0;
							bool noIntegerZero = true;
							bool noFractionZero = true;
							bool orderLocked = false;
							if (chars[pos] == '0')
							{
								// A '0' before the decimal point locks the order, so a later '#'
								// before the point makes the run non-standard, as in "0#".
								if (_decimalIndex <= -1)
								{
									noIntegerZero = false;
									orderLocked = true;
								}
								else
									noFractionZero = false;
							}
							else if (_decimalIndex > -1)
								orderLocked = true;
							text.Append(chars[pos]);
							pos++;
							while (pos < chars.Length)
							{
								char next = chars[pos];
								if (next == '#')
								{
									if (_decimalIndex > -1)
										orderLocked = true;
									else if (orderLocked)
										_isStandard = false;
								}
								else if (next == '.')
								{
									if (_decimalIndex <= -1)
									{
										// Records the buffer length, which is where this '.' is
										// about to be appended.
										_decimalIndex = text.Length;
										orderLocked = false;
									}
									else
										_isStandard = false;
								}
								else if (next == '0')
								{
									if (_decimalIndex <= -1)
									{
										orderLocked = true;
										noIntegerZero = false;
									}
									else
									{
										noFractionZero = false;
										// After the decimal point a '0' that follows a '#' is
										// non-standard, as in "0.#0".
										if (orderLocked)
											_isStandard = false;
									}
								}
								else if (next != ',')
									break;
								text.Append(next);
								pos++;
							}
							if (_isStandard && (noIntegerZero || (_decimalIndex > -1 && noFractionZero))
								&& (!atStart || pos < chars.Length))
								_isStandard = false;
							// The run's characters are already in the buffer, so the generic
							// append is skipped.
							continue;
						}
					}
					// Every other digit falls through to the generic append after the switch.
					break;
				}
				case '%':
					_isStandard = false;
					break;
				case '*':
				case '_':
					_isStandard = false;
					text.Append(chars[pos]);
					pos++;
					break;
				case '.':
					if (_decimalIndex <= -1)
						_decimalIndex = text.Length;
					else
						_isStandard = false;
					break;
				case '/':
					// A slash after digits makes the section a fraction; otherwise it marks
					// date-time only when it sits between the two-character AM and PM markers.
					if (_kind == ProtectionLevel.Number)
					{
						_kind = ProtectionLevel.Fraction;
					}
					else if (pos > 1 && pos + 2 < chars.Length
						&& chars[pos - 2] == ExcelConstants.MorningMarker[0]
						&& chars[pos - 1] == ExcelConstants.MorningMarker[1]
						&& chars[pos + 1] == ExcelConstants.AfternoonMarker[0]
						&& chars[pos + 2] == ExcelConstants.AfternoonMarker[1])
					{
						_kind = ProtectionLevel.DateTime;
						_isStandard = false;
					}
					break;
				case ';':
				{
					// The raw section text without the ';' becomes the title, which
					// GetSectionWriter uses as the cache key.
					tag.Title = new string(chars, sectionStart, pos - sectionStart);
					result = GetSectionWriter(tag, text.ToString(), useCache);
					text.Length = 0;
					tag = CreateColorTag();
					// Runs after the writer is built, because CreateWriter reads the per-section
					// fields that Reset clears.
					Reset();
					sections[count] = result;
					count++;
					// After the fourth section pos jumps to the end, so the trailing-section block
					// below is skipped.
					if (count < sections.Length)
					{
						pos++;
						sectionStart = pos;
					}
					else
						pos = chars.Length;
					continue;
				}
				case '?':
				{
					ProtectionLevel kind = _kind;
					if (kind == ProtectionLevel.Fraction)
					{
						_hasDenominator = true;
					}
					else if (kind == ProtectionLevel.General)
					{
						_kind = ProtectionLevel.Number;
						// A '?' digit placeholder in a General section starts a number that can
						// never be standard.
						_isStandard = false;
					}
					break;
				}
				case '@':
					_kind = ProtectionLevel.Text;
					break;
				case 'A':
				case 'a':
				{
					// A run of three or more 'a' letters, or an "am/pm" or "a/p" sequence, marks
					// the section as date-time and non-standard; any other 'a' stays literal.
					text.Append(chars[pos]);
					pos++;
					if (pos >= chars.Length)
					{
						text.Append(chars[pos - 1]);
						continue;
					}
					char next = chars[pos];
					if (next == 'A' || next == 'a')
					{
						text.Append(chars[pos]);
						pos++;
						int extra = 0;
						while (pos < chars.Length && (chars[pos] == 'A' || chars[pos] == 'a'))
						{
							extra++;
							pos++;
						}
						if (extra > 0)
						{
							_kind = ProtectionLevel.DateTime;
							_isStandard = false;
							if (extra <= 1)
								text.Append('a');
							else
								text.Append("");
						}
					}
					else if (next == 'M' || next == 'm')
					{
						if (chars[pos + 1] == '/' && pos + 3 < chars.Length
							&& (chars[pos + 2] == 'p' || chars[pos + 2] == 'P')
							&& (chars[pos + 3] == 'm' || chars[pos + 3] == 'M'))
						{
							_kind = ProtectionLevel.DateTime;
							_isStandard = false;
							text.Append(chars, pos, 4);
							pos += 4;
						}
					}
					else if (next == '/')
					{
						text.Append('/');
						pos++;
						if (pos < chars.Length && (chars[pos] == 'p' || chars[pos] == 'P'))
						{
							_kind = ProtectionLevel.DateTime;
							_isStandard = false;
							text.Append(chars[pos]);
							pos++;
						}
					}
					continue;
				}
				case 'D':
				case 'd':
				case 'H':
				case 'h':
				case 'Y':
				case 'y':
					if (_kind == ProtectionLevel.General)
						_kind = ProtectionLevel.DateTime;
					break;
				case 'E':
				case 'e':
					if (_kind == ProtectionLevel.Number)
					{
						_kind = ProtectionLevel.Scientific;
						break;
					}
					// An 'E' after a decimal point with no digit run before it stays literal;
					// otherwise the whole run of 'E' letters is consumed as a date token.
					if (_decimalIndex >= 0)
						break;
					_kind = ProtectionLevel.DateTime;
					text.Append("");
					pos++;
					while (pos < chars.Length && (chars[pos] == 'E' || chars[pos] == 'e'))
						pos++;
					continue;
				case 'G':
				case 'g':
				{
					// Matches the seven letters of "General" in any case, which needs at least six
					// characters after pos.
					if (pos + 6 < chars.Length
						&& (chars[pos + 1] == 'e' || chars[pos + 1] == 'E')
						&& (chars[pos + 2] == 'n' || chars[pos + 2] == 'N')
						&& (chars[pos + 3] == 'e' || chars[pos + 3] == 'E')
						&& (chars[pos + 4] == 'r' || chars[pos + 4] == 'R')
						&& (chars[pos + 5] == 'a' || chars[pos + 5] == 'A')
						&& (chars[pos + 6] == 'l' || chars[pos + 6] == 'L'))
					{
						// Only the first General in a section is handled; a later one is skipped
						// without effect.
						if (!_hasGeneral)
						{
							if (text.Length > 0)
							{
								// _hasGeneral is still false here, so the prefix text gets a
								// writer by the normal kind rules.
								_beforeGeneral = CreateWriter(text.ToString(), tag);
								text.Length = 0;
							}
							_kind = ProtectionLevel.General;
							_hasGeneral = true;
						}
						pos += 7;
						continue;
					}
					if (LocaleIdentifiers.HasSamePrimaryLanguage(16, _lcid))
					{
						_kind = ProtectionLevel.DateTime;
						text.Append('d');
						pos++;
						continue;
					}
					// The length of the run of 'g' letters and the locale id choose the
					// replacement pattern from DateTimeHelper.
					int eraStart = pos;
					pos++;
					while (pos < chars.Length && (chars[pos] == 'g' || chars[pos] == 'G'))
						pos++;
					_kind = ProtectionLevel.DateTime;
					text.Append(DateTimeHelper.GetSixteenPattern(pos - eraStart, _lcid));
					continue;
				}
				case 'J':
					if (LocaleIdentifiers.HasSamePrimaryLanguage(7, _lcid))
					{
						_kind = ProtectionLevel.DateTime;
						text.Append('y');
						pos++;
						continue;
					}
					break;
				case 'T':
					if (LocaleIdentifiers.HasSamePrimaryLanguage(7, _lcid))
					{
						_kind = ProtectionLevel.DateTime;
						text.Append('d');
						pos++;
						continue;
					}
					break;
				case 'M':
				case 'm':
				{
					if (_kind == ProtectionLevel.General)
						_kind = ProtectionLevel.DateTime;
					text.Append(chars[pos]);
					pos++;
					if (_isStandard)
					{
						int run = 1;
						while (pos < chars.Length && (chars[pos] == 'M' || chars[pos] == 'm'))
						{
							text.Append(chars[pos]);
							pos++;
							run++;
						}
						// Exactly five 'm' letters make the section non-standard; runs are only
						// counted while it is still standard.
						if (run == 5)
							_isStandard = false;
					}
					continue;
				}
				case 'S':
				case 's':
				{
					if (_kind == ProtectionLevel.General)
						_kind = ProtectionLevel.DateTime;
					text.Append(chars[pos]);
					pos++;
					// Seconds absorb following 's' letters and spaces; a '.' followed by zeros
					// (fractional seconds) makes the section non-standard.
					while (pos < chars.Length)
					{
						char next = chars[pos];
						if (next == 'S' || next == 's' || next == ' ')
						{
							text.Append(chars[pos]);
							pos++;
							continue;
						}
						if (next == '.')
						{
							text.Append(chars[pos]);
							pos++;
							while (pos < chars.Length && chars[pos] == '0')
							{
								_isStandard = false;
								pos++;
								text.Append('0');
							}
						}
						break;
					}
					continue;
				}
				case '[':
				{
					pos++;
					if (pos >= chars.Length)
						continue;
					PhaseKind op = PhaseKind.None;
					char head = chars[pos];
					switch (head)
					{
						// Elapsed-time brackets append only '[' and the first letter; the rest of
						// the bracket is then scanned as ordinary characters.
						case 'H':
						case 'M':
						case 'S':
						case 'h':
						case 'm':
						case 's':
							_kind = ProtectionLevel.DateTime;
							_isStandard = false;
							text.Append('[');
							text.Append(chars[pos]);
							pos++;
							continue;
						case '<':
							pos++;
							if (pos < chars.Length)
							{
								if (chars[pos] == '=')
								{
									op = PhaseKind.LessOrEqual;
									pos++;
								}
								else if (chars[pos] == '>')
								{
									op = PhaseKind.NotEqual;
									pos++;
								}
								else
									op = PhaseKind.Less;
							}
							break;
						case '=':
							op = PhaseKind.Equal;
							pos++;
							break;
						case '>':
							pos++;
							if (pos < chars.Length)
							{
								if (chars[pos] == '=')
								{
									op = PhaseKind.GreaterOrEqual;
									pos++;
								}
								else
									op = PhaseKind.Greater;
							}
							break;
						default:
						{
							// Any other bracket is read as a color or other tag, which writes its
							// own output and advances pos.
							pos = tag.ParseColorTag(chars, pos, chars.Length, text, false);
							short index = tag.Index;
							if (index == -3072 || index == -2048)
								_kind = ProtectionLevel.DateTime;
							continue;
						}
					}
					int valueStart = pos;
					double value = 0d;
					// The value is the text between the operator and ']'; if it doesn't parse, or
					// ']' is missing, the value stays 0.
					while (pos < chars.Length && chars[pos] != ']')
						pos++;
					if (pos < chars.Length)
					{
						try
						{
							value = NumericHelper.ParseInvariant(new string(chars, valueStart, pos - valueStart).Trim());
						}
						catch
						{
						}
						pos++;
					}
					// Stored at the current section's index, so a second condition in the same
					// section replaces the first.
					criteria[count] = new ComparisonCriterion(op, value);
					continue;
				}
				default:
					// A literal digit in a fraction, as in "# ?/8", counts as a fixed denominator.
					if (!_hasDenominator && _kind == ProtectionLevel.Fraction && ch >= '0' && ch <= '9')
						_hasDenominator = true;
					break;
			}
			text.Append(chars[pos]);
			pos++;
		}

		// Builds the section after the last ';'; a format ending in ';' therefore gets an empty
		// last section. With no ';' at all the title is the whole format.
		if (count < sections.Length)
		{
			tag.Title = (count == 0) ? format : new string(chars, sectionStart, pos - sectionStart);
			result = GetSectionWriter(tag, text.ToString(), useCache);
			sections[count] = result;
			count++;
		}

		// A single section is returned unwrapped and is not cached under the whole format here.
		if (count <= 1)
			return result;

		// Counts the sections without a condition and remembers the last one found.
		int freeIndex = -1;
		int freeCount = 0;
		for (int k = 0; k < count; k++)
		{
			if (criteria[k] == null)
			{
				freeIndex = k;
				freeCount++;
			}
		}

		result = null;
		if (freeCount == 0)
		{
			// When every section has a condition, the arrays are trimmed to the used length and
			// there is no fallback.
			if (count < sections.Length)
			{
				IPtgFactory[] usedSections = new IPtgFactory[count];
				ComparisonCriterion[] usedCriteria = new ComparisonCriterion[count];
				Array.Copy(sections, 0, usedSections, 0, count);
				Array.Copy(criteria, 0, usedCriteria, 0, count);
				sections = usedSections;
				criteria = usedCriteria;
			}
		}
		else if (freeCount == 1)
		{
			// The single unconditioned section becomes the fallback and is removed from both
			// arrays in order; e.g. with three sections and freeIndex 1 the rest is sections 0 and
			// 2.
			result = sections[freeIndex];
			IPtgFactory[] restSections = new IPtgFactory[count - 1];
			ComparisonCriterion[] restCriteria = new ComparisonCriterion[count - 1];
			if (freeIndex > 0)
			{
				Array.Copy(sections, 0, restSections, 0, freeIndex);
				Array.Copy(criteria, 0, restCriteria, 0, freeIndex);
			}
			if (freeIndex < count - 1)
			{
				Array.Copy(sections, freeIndex + 1, restSections, freeIndex, count - freeIndex - 1);
				Array.Copy(criteria, freeIndex + 1, restCriteria, freeIndex, count - freeIndex - 1);
			}
			sections = restSections;
			criteria = restCriteria;
		}
		else
		{
			// With two or more unconditioned sections, any given criteria are discarded and sign
			// defaults are used: two sections split at >= 0 and < 0, while three or four use > 0,
			// < 0 and = 0.
			switch (count)
			{
				case 2:
					sections = new IPtgFactory[] { sections[0], sections[1] };
					criteria = new ComparisonCriterion[]
					{
						new ComparisonCriterion(PhaseKind.GreaterOrEqual, 0d),
						new ComparisonCriterion(PhaseKind.Less, 0d)
					};
					break;
				case 3:
					// A third section of Text kind that is not a single-section writer becomes the
					// fallback, and the first two get the two-way sign split.
					if (sections[2].Parser() == ProtectionLevel.Text && !((CellFormatWriter)sections[2]).IsSingleSection)
					{
						result = sections[2];
						sections = new IPtgFactory[] { sections[0], sections[1] };
						criteria = new ComparisonCriterion[]
						{
							new ComparisonCriterion(PhaseKind.GreaterOrEqual, 0d),
							new ComparisonCriterion(PhaseKind.Less, 0d)
						};
					}
					else
					{
						if (sections.Length > 3)
							sections = new IPtgFactory[] { sections[0], sections[1], sections[2] };
						criteria = new ComparisonCriterion[]
						{
							new ComparisonCriterion(PhaseKind.Greater, 0d),
							new ComparisonCriterion(PhaseKind.Less, 0d),
							new ComparisonCriterion(PhaseKind.Equal, 0d)
						};
					}
					break;
				case 4:
					// The fourth section always becomes the fallback.
					result = sections[3];
					criteria = new ComparisonCriterion[]
					{
						new ComparisonCriterion(PhaseKind.Greater, 0d),
						new ComparisonCriterion(PhaseKind.Less, 0d),
						new ComparisonCriterion(PhaseKind.Equal, 0d)
					};
					sections = new IPtgFactory[] { sections[0], sections[1], sections[2] };
					break;
			}
		}

		// The wrapper gets a fresh tag titled with the whole format, which is also its cache key.
		tag = CreateColorTag();
		tag.Title = format;
		result = new PiecewiseFunction(tag, sections, criteria, result);
		if (useCache)
			_context.Cache().Add(format, result);
		return result;
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Puts every per-section field back to the value it is declared with, so the next section is
	/// classified from scratch.
	/// </summary>
	private void Reset()
	{
		_kind = ProtectionLevel.General;
		_isStandard = true;
		_hasGeneral = false;
		_hasDenominator = false;
		_decimalIndex = -1;
		_beforeGeneral = null;
		_afterGeneral = null;
	}

	/// <summary>
	/// Looks up the title whenever the context has a cache, even when useCache is false, and
	/// creates and stores a writer only on a miss.
	/// </summary>
	private IPtgFactory GetSectionWriter(ColorTagParser tag, string text, bool useCache)
	{
		IPtgFactory writer = null;
		if (_context.Cache() != null)
		{
			object cached = _context.Cache()[tag.Title];
			if (cached != null)
				writer = (IPtgFactory)cached;
		}
		if (writer == null)
		{
			writer = CreateWriter(text, tag);
			if (useCache)
				_context.Cache().Add(tag.Title, writer);
		}
		return writer;
	}

	/// <summary>
	/// Each section gets its own tag, so colors and conditions from one section don't carry into
	/// the next.
	/// </summary>
	private ColorTagParser CreateColorTag()
	{
		ColorTagParser tag = new ColorTagParser();
		tag.Source = _context;
		return tag;
	}

	/// <summary>
	/// Picks the writer class from the tag index, the General flag, the section kind and the
	/// standard flag.
	/// </summary>
	private ValueWriterBase CreateWriter(string format, ColorTagParser tag)
	{
		short index = tag.Index;
		if (index == -3072 || index == -2048)
			return new DateTimeFormatter2(tag, format, false);

		if (_hasGeneral)
		{
			// Text after General is built into a suffix writer by recursion with _hasGeneral
			// cleared first, so the recursive call takes the normal path.
			if (format.Length > 0)
			{
				_hasGeneral = false;
				_afterGeneral = CreateWriter(format, tag);
				return new GeneralNumberFormat(tag, _beforeGeneral, _afterGeneral);
			}
			// A bare General with no prefix and no color uses the context's shared proxy writer.
			if (_beforeGeneral != null || !object.Equals(Color.Empty, tag.ColorValue))
				return new GeneralNumberFormat(tag, _beforeGeneral, _afterGeneral);
			return _context.Proxy();
		}

		// A decimal point with no digits still makes the section a number.
		if (_decimalIndex > -1 && _kind == ProtectionLevel.General)
			_kind = ProtectionLevel.Number;

		switch (_kind)
		{
			case ProtectionLevel.Number:
				// A standard number needs its '.' to have a '0' or '#' on both sides, so "0.0"
				// stays standard while ".0" and "0." do not.
				if (_isStandard && _decimalIndex > -1)
				{
					if (_decimalIndex == 0 || _decimalIndex == format.Length - 1)
						_isStandard = false;
					else if (!IsDigitPlaceholder(format[_decimalIndex - 1]) || !IsDigitPlaceholder(format[_decimalIndex + 1]))
						_isStandard = false;
				}
				if (!_isStandard)
					return new NumericFormatParser(tag, format);
				return new ScientificFormatter(tag, format);
			case ProtectionLevel.DateTime:
			{
				if (!_isStandard)
					return new WikiTextParser(tag, format);
				char[] chars = format.ToCharArray();
				// Standard date formats have lowercase 'h' replaced by 'H' before the formatter is
				// built.
				if (ValueWriterBase.ReplaceChar(chars, 0, chars.Length, 'h', 'H'))
					format = new string(chars);
				return new DateTimeFormatter2(tag, format, true);
			}
			case ProtectionLevel.Fraction:
				// A fraction with a denominator gets its own writer; without one it is treated
				// like a plain number.
				if (_hasDenominator)
					return new ArrayNode(tag, format);
				if (!_isStandard)
					return new NumericFormatParser(tag, format);
				return new ScientificFormatter(tag, format);
			case ProtectionLevel.Scientific:
				return new NumberFormatter2(tag, format);
			default:
				return new CellFormatWriter(tag, format);
		}
	}

	private bool IsDigitPlaceholder(char c)
	{
		return c == '0' || c == '#';
	}

	#endregion
}
