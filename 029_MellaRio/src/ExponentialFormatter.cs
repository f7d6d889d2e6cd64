/*
 * Turns a number-format pattern into a fixed .NET format string and, when the exponent sits more
 * than one character in, a second scientific format string, then picks between the two for each
 * value. Parse gathers the pattern into fixedFormat while ParseChar records the decimal point and
 * exponent in exponentIndex. The formatting overload reads those together with culture and
 * exponentMarker, which Init takes from a palette in the constructor and again in Accept.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ExponentialFormatter : ScaledNumberParser
{
	#region Constructor

    internal ExponentialFormatter(ColorParser parser, String format)
        : base(parser, format)
    {
        Init(Context.Palette());
    } 
    #endregion
    #region Methods

    protected override void Parse(char[] data, int curPos, int arrayEndPos)
    {
        // -1 means that neither '.' nor 'E' has been seen yet, which ParseChar relies on.
        exponentIndex = -1;

        StringBuilder sSign = new StringBuilder(arrayEndPos - curPos + 1);
        ProcessChars(data, curPos, arrayEndPos, sSign);
        fixedFormat = sSign.ToString();

        // At 1 or less, negative codes included, scientificFormat is not set; the formatter checks
        // exponentIndex > 1 before it uses it.
        if (exponentIndex <= 1)
        {
            return;
        }

        if (state.aaxg() <= -1)
        {
            scientificFormat = RecordTableEnumerator.b("", 16) +
                fixedFormat.Substring(fixedFormat.IndexOf('E'));
        }
        else
        {
            scientificFormat = RecordTableEnumerator.b("", 16) +
                fixedFormat.Substring(fixedFormat.IndexOf('.'));
        }
    }

    protected override Int32 ParseChar(char[] data, Int32 position, Int32 end,
      StringBuilder builder)
    {
        Char c = data[position];

        if (c == '.')
        {
            if (exponentIndex == -1)
            {
                // A '.' before any 'E' is stored as -(builder.Length) - 2, which is always below
                // -1: 3 characters gathered gives -5.
                exponentIndex = -builder.Length - 2;
            }
            return base.ParseChar(data, position, end, builder);
        }

        if (c == 'E' || c == 'e')
        {
            if (exponentIndex >= 0)
            {
                return base.ParseChar(data, position, end, builder);
            }

            if (exponentIndex != -1)
            {
                // Undoes that encoding, turning -5 back into 3, so exponentIndex becomes the
                // builder length at the '.', or at the 'E' when no '.' came first.
                exponentIndex = -exponentIndex - 2;
            }
            else
            {
                exponentIndex = builder.Length;
            }

            builder.Append('E');
            position++;
            return position;
        }

        return base.ParseChar(data, position, end, builder);
    }

    protected override Double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0)
        {
            return 0;
        }
        return NumberHelper.RoundHalfAwayFromZero(value, state.aaxf());
    }

    internal override void __n5feceb66ffc86f38d952786c(FormatContext helper, double value, MarkedTextBuffer style)
    {
        String separator = null;

        if (exponentIndex > 1 && value != 0)
        {
            // With exponentIndex 3, the value 123 gives exponent 2 and uses scientificFormat,
            // while 12345 gives 4 and uses fixedFormat.
            int exponent = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(exponent) <= exponentIndex)
            {
                separator = value.ToString(scientificFormat, culture);
            }
        }

        if (separator == null)
        {
            separator = value.ToString(fixedFormat, culture);
        }

        // The marker is added only when it is missing: it is appended if no exponent position was
        // recorded, and otherwise inserted before the first 'E'.
        if (state.aaxg() > -1 && separator.IndexOf(exponentMarker) < 0)
        {
            if (exponentIndex <= -1)
            {
                separator = separator + exponentMarker;
            }
            else
            {
                int index = separator.IndexOf('E');
                separator =
                    separator.Substring(0, index) +
                    exponentMarker +
                    separator.Substring(index);
            }
        }

        style.SetKindAndText(ValueKind6.Exponent, separator);
    }

    private void Init(ColorPalette palette)
    {
        culture = palette.mli();
        exponentMarker = palette.mln().ahrx();
    } 

    public override void Accept(ColorPalette info)
    {
        Init(info);
    }
    #endregion
}
