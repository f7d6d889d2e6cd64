/*
 * Parses a number format pattern while working out a scale factor, then formats values at that
 * scale. ParseSegments walks the pattern into a fresh ScaleState. It drops commas that follow a
 * digit placeholder and multiplies the scale by 0.001 for each one, and by 100 for a percent sign.
 * ProcessChars then rewrites the reduced pattern through ParseLiteral. Format multiplies Int32,
 * Double and DateTime values by the scale before the abstract writer gets them, so a pattern must
 * be parsed before values reach that step.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal abstract class ScaledNumberParser : FormatParserBase
{
	protected ScaleState state;

	protected abstract double __n5feceb66ffc86f38d952786c(double value);

	internal abstract void __n5feceb66ffc86f38d952786c(FormatContext context, double value, MarkedTextBuffer buffer);

	internal ScaledNumberParser(ColorParser colorParser, string format) : base(colorParser, format)
	{
	}

	internal double TransformScaled(double value)
	{
		// Scales up, transforms, then divides back, so the transform works on the value as
		// displayed: with scale 0.001, 1234567 becomes 1234.567 before the transform and is
		// multiplied back by 1000 after.
		return this.__n5feceb66ffc86f38d952786c(value * this.state.aaxd()) / this.state.aaxd();
	}

	internal ScaleState Scaling
	{
		get
		{
			return this.state;
		}
	}

	public override MarkedTextBuffer Format(FormatContext context, TypeCode typeCode, object value)
	{
		MarkedTextBuffer buffer = base.Format(context, typeCode, value);
		if (buffer.Kind != ValueKind6.Pending)
		{
			return buffer;
		}
		switch (typeCode)
		{
		case TypeCode.Int32:
			this.__n5feceb66ffc86f38d952786c(context, (int)value * this.state.aaxd(), buffer);
			return buffer;
		case TypeCode.Double:
			this.__n5feceb66ffc86f38d952786c(context, (double)value * this.state.aaxd(), buffer);
			return buffer;
		case TypeCode.DateTime:
			this.__n5feceb66ffc86f38d952786c(context, base.ConvertToSerial((DateTime)value) * this.state.aaxd(), buffer);
			return buffer;
		// Decimal and other types are written literally without scaling.
		case TypeCode.Decimal:
		default:
			base.WriteLiteral(value, typeCode, buffer);
			return buffer;
		}
	}

	protected void ProcessChars(char[] chars, int start, int end, StringBuilder output)
	{
		// The first pass writes the reduced pattern to output; it is then copied out and output
		// cleared so ParseLiteral can rebuild it from the copy.
		this.ParseSegments(chars, start, end, output);
		chars = output.ToString().ToCharArray();
		output.Length = 0;
		start = 0;
		end = chars.Length;
		while (start < end)
		{
			start = this.ParseLiteral(chars, start, end, output);
		}
	}

	protected void ParseSegments(char[] chars, int start, int end, StringBuilder output)
	{
		this.state = new ScaleState();
		int fractionDigits = 0;
		bool percent = false;
		bool inFraction = false;
		int digitCount = 0;
		int[] digitPositions = new int[end - start];
		while (start < end)
		{
			char c = chars[start];
			switch (c)
			{
			case '#':
			case '?':
				if (this.state.aaxg() >= 0)
				{
					if (inFraction)
					{
						fractionDigits++;
					}
				}
				else
				{
					if (this.state.aaxd() < 1.0)
					{
						this.state.aaxi(true);
					}
					digitPositions[digitCount] = output.Length;
					digitCount++;
				}
				// Each digit placeholder resets the scale to 1, so only commas after the last
				// placeholder scale: in #,##0,, the first comma is undone by the next # and the
				// final two give 0.000001.
				this.state.aaxe(1.0);
				break;
			case '%':
				percent = true;
				break;
			case ',':
				if (start > 0)
				{
					char previous = chars[start - 1];
					if (previous == '#' || previous == '0')
					{
						start++;
						this.state.aaxe(this.state.aaxd() * 0.001);
						while (start < end && chars[start] == ',')
						{
							this.state.aaxe(this.state.aaxd() * 0.001);
							start++;
						}
						continue;
					}
					start = this.ParseToken(chars, start, end, output);
				}
				break;
			case '.':
				if (this.state.aaxg() < 0)
				{
					this.state.aaxd(output.Length);
					inFraction = true;
				}
				break;
			case '/':
				percent = false;
				inFraction = false;
				break;
			case '0':
				if (inFraction)
				{
					fractionDigits++;
					this.state.aaxe(false);
				}
				else if (this.state.aaxg() < 0)
				{
					this.state.aaxg(false);
					if (this.state.aaxd() < 1.0)
					{
						this.state.aaxi(true);
					}
					digitPositions[digitCount] = output.Length;
					digitCount++;
				}
				this.state.aaxe(1.0);
				break;
			case 'E':
			case 'e':
				this.state.aaxi(output.Length);
				percent = false;
				inFraction = false;
				break;
			default:
				// ParseToken returns the next index itself, so the shared append below is skipped.
				start = this.ParseToken(chars, start, end, output);
				continue;
			}
			output.Append(chars[start]);
			start++;
		}
		// Any number of percent signs multiplies the scale by 100 only once, and a later slash or
		// exponent cancels it.
		if (percent)
		{
			this.state.aaxe(this.state.aaxd() * 100.0);
		}
		this.state.aaxg(fractionDigits);
		if (!this.state.aaxh())
		{
			return;
		}
		// Commas go every three placeholders counted from the right, inserting the rightmost first
		// so earlier positions stay valid: seven placeholders get commas before the fifth and
		// second.
		if (digitCount >= 4)
		{
			digitCount -= 3;
			while (digitCount > 0)
			{
				output.Insert(digitPositions[digitCount], ',');
				digitCount -= 3;
			}
			return;
		}
		string separator;
		switch (digitCount)
		{
		case 1:
			separator = RecordTableEnumerator.b("", 13);
			break;
		case 2:
			separator = RecordTableEnumerator.b("", 13);
			break;
		default:
			separator = RecordTableEnumerator.b("", 13);
			break;
		}
		output.Insert(digitPositions[0], separator);
	}

	protected override int ParseLiteral(char[] chars, int start, int end, StringBuilder output)
	{
		switch (chars[start])
		{
		case '#':
		case '+':
		case ',':
		case '-':
		case '.':
		case '0':
		case 'E':
		case 'e':
			output.Append(chars[start]);
			start++;
			return start;
		default:
			return base.ParseLiteral(chars, start, end, output);
		}
	}

	public override ValueKind6 GetKind()
	{
		return ValueKind6.Number;
	}
}
