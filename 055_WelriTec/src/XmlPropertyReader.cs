/*
 * Reads property text from a stream or string source through StreamReaderBase and turns it into
 * ints, booleans, preferred widths and lengths. ParseLength splits text into a number and a unit
 * suffix, and ParseUnit maps the suffix. ConvertUnits then scales the number to half-points or
 * twips before AngleConverter.ᜂ yields the int. Keyword lookups compare against encoded strings:
 * IsNoneKeyword throws when nothing matches, while ReadTokenOrDefault falls back to its argument.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape.Nrx;
using System;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Base;
using System.Collections;

internal partial class XmlPropertyReader : StreamReaderBase
{
    internal XmlPropertyReader(Stream A_0)
        : this(A_0, null, (WarningSourceCore)1)
    {
    }

    internal XmlPropertyReader(Stream A_0, IWarningHandler A_1, WarningSourceCore A_2)
        : base(A_0)
    {
        // Both constructor pairs build a fresh buffer and stack, so OutputBuffer and ElementStack
        // start empty and non-null, while Depth starts at 0 and CurrentParagraph at null.
        this.icb = new StringBuilder();
        this.icc = new Stack();
        this.icf = A_1;
        this.icg = A_2;
    }

    internal XmlPropertyReader(string A_0, Hashtable A_1)
        : this(A_0, A_1, null, (WarningSourceCore)1)
    {
    }

    internal XmlPropertyReader(string A_0, Hashtable A_1, IWarningHandler A_2, WarningSourceCore A_3)
        : base(A_0, A_1)
    {
        this.icb = new StringBuilder();
        this.icc = new Stack();
        this.icf = A_2;
        this.icg = A_3;
    }

    /// <summary>
    /// Left empty. RaiseWarning and FlushWarnings call base.ResetState, which skips this override
    /// and runs the inherited reset.
    /// </summary>
    public override void ResetState()
    {
    }

    internal void RaiseWarning(WarningTypeCore A_0, WarningSourceCore A_1, string A_2)
    {
        base.ResetState();
    }

    internal void FlushWarnings()
    {
        base.ResetState();
    }

    internal virtual bool HasNext()
    {
        throw new InvalidOperationException(BookmarkStart.b("", 16));
    }

    internal string GetRawValue()
    {
        return base.ᜀ(BookmarkStart.b("", 16), null);
    }

    internal string ReadAttributeText()
    {
        return base.ᜀ(BookmarkStart.b("", 14), null);
    }

    internal int ReadIntAttribute()
    {
        string text = ReadAttributeText();
        // Text that ᜋ rejects yields 0 without any parse attempt.
        if (StringHelper.ᜋ(text))
        {
            return NumberParser.ᜐ(text);
        }
        return 0;
    }

    internal bool ReadBoolAttribute()
    {
        string text = ReadAttributeText();
        // Text that ᜋ rejects counts as true. Other text must match one of IsNoneKeyword's
        // keywords, or the call throws.
        if (StringHelper.ᜋ(text))
        {
            return IsNoneKeyword(text);
        }
        return true;
    }

    internal bool ReadTokenOrDefault(bool A_0)
    {
        string text;
        // Null or unmatched text returns A_0, so the caller's default wins over anything
        // unrecognised.
        if ((text = base.__n9ba8e90e2376b82eff7294a5()) != null)
        {
            if (text == BookmarkStart.b("", 17) || text == BookmarkStart.b("", 17))
            {
                return true;
            }
            if (text == BookmarkStart.b("", 17) || text == BookmarkStart.b("", 17))
            {
                return false;
            }
        }
        return A_0;
    }

    internal int ReadWidthValue()
    {
        return ReadPreferredWidth().Value;
    }

    internal PreferredWidth ReadPreferredWidth()
    {
        int weight = 0;
        WidthType widthType = WidthType.Auto;
        bool success = false;
        string value;
        // Text from ᜟ is compared with the encoded names, and null is skipped. A repeated name
        // overwrites the earlier result, so the last occurrence wins.
        while (base.__nf49f21b85715087a7275ff65())
        {
            if ((value = base.ᜟ()) == null)
            {
                continue;
            }
            if (value == BookmarkStart.b("", 6))
            {
                success = IsPercentage(base.__ne22aa5195d3e052c35b9387e());
                weight = ParseTwips(base.__ne22aa5195d3e052c35b9387e());
            }
            else if (value == BookmarkStart.b("", 6))
            {
                widthType = spr៓.ᜂ(base.__ne22aa5195d3e052c35b9387e());
            }
        }
        // Scaling needs both a Percentage type and a trailing '%'. If "50%" parses to 50, the
        // weight becomes 2500, while the same type read from "50" stays 50.
        if (widthType == WidthType.Percentage && success)
        {
            weight *= 50;
        }
        // Unless checked arithmetic is on, the short cast keeps only the low 16 bits, so a weight
        // above 32767 wraps.
        return new PreferredWidth(widthType, (short)weight);
    }

    internal int ReadHalfPoints()
    {
        return AngleConverter.ᜂ((double)ParseLength(ReadAttributeText(), NrxUnit.HalfPoints));
    }

    internal int ReadTwips()
    {
        return AngleConverter.ᜂ((double)ParseLength(ReadAttributeText(), NrxUnit.Twips));
    }

    internal float ParseLength(string A_0, NrxUnit A_1)
    {
        float result = 0f;
        // Empty text yields 0 without parsing. Null passes this test and throws
        // NullReferenceException at A_0.Length.
        if (A_0 != string.Empty)
        {
            int pos = A_0.Length - 1;
            // Walks back past every non-digit. "12.5ab" splits into "12.5" and "ab". Text with no
            // digit leaves pos at -1, an empty number and the whole string as the suffix.
            while (pos >= 0 && (A_0[pos] < '0' || A_0[pos] > '9'))
            {
                pos--;
            }
            double position = NumberParser.ᜍ(A_0.Substring(0, pos + 1));
            // An empty suffix keeps A_1, so no conversion happens. An unrecognised suffix makes
            // ParseUnit throw.
            NrxUnit unit = ParseUnit(A_0.Substring(pos + 1, A_0.Length - pos - 1), A_1);
            if (!double.IsNaN(position))
            {
                result = (float)ConvertUnits(position, unit, A_1);
            }
        }
        return result;
    }

    internal int ParseTwips(string A_0)
    {
        if (IsPercentage(A_0))
        {
            return AngleConverter.ᜂ(NumberParser.ᜏ(A_0.Substring(0, A_0.Length - 1)));
        }
        return NumberParser.ᜐ(A_0);
    }

    protected virtual BorderStyle GetDefaultBorderStyle()
    {
        return BorderStyle.None;
    }

    private static bool IsPercentage(string A_0)
    {
        if (A_0.Length >= 1)
        {
            return A_0[A_0.Length - 1] == '%';
        }
        return false;
    }

    private static double ConvertUnits(double A_0, NrxUnit A_1, NrxUnit A_2)
    {
        double num2 = A_0;
        if (A_1 == A_2)
        {
            return num2;
        }
        switch (A_1)
        {
            // Picas become points at 12 each, Point is left as it is, and inch and metric values
            // go through sprỌ. Any other source unit throws, including Twips converted to
            // HalfPoints.
            case NrxUnit.Pica:
                num2 *= 12d;
                break;
            case NrxUnit.Point:
                break;
            case NrxUnit.Inch:
                num2 = sprỌ.dyu(A_0);
                break;
            case NrxUnit.Milimiter:
                num2 = sprỌ.dyw(A_0);
                break;
            case NrxUnit.Centimeter:
                num2 = sprỌ.ᜐ(A_0);
                break;
            default:
                throw new InvalidOperationException(BookmarkStart.b("", 1));
        }
        // The intermediate value is multiplied by the target factor: 3 points give 6 half-points
        // or 60 twips, and 2 picas give 24, then 480 twips.
        num2 *= GetUnitFactor(A_2);
        return num2;
    }

    private static float GetUnitFactor(NrxUnit A_0)
    {
        switch (A_0)
        {
            case NrxUnit.HalfPoints:
                return 2f;
            case NrxUnit.Twips:
                return 20f;
        }
        return 1f;
    }

    private static NrxUnit ParseUnit(string A_0, NrxUnit A_1)
    {
        // Null matches nothing and reaches the ArgumentOutOfRangeException, as does any suffix
        // outside the recognised set.
        if (A_0 != null)
        {
            if (A_0 == BookmarkStart.b("", 14))
            {
                return NrxUnit.Inch;
            }
            if (A_0 == BookmarkStart.b("", 14))
            {
                return NrxUnit.Point;
            }
            if (A_0 == BookmarkStart.b("", 14))
            {
                return NrxUnit.Milimiter;
            }
            if (A_0 == BookmarkStart.b("", 14))
            {
                return NrxUnit.Centimeter;
            }
            if (A_0 == BookmarkStart.b("", 14) || A_0 == BookmarkStart.b("", 14))
            {
                return NrxUnit.Pica;
            }
            if (A_0 == "")
            {
                return A_1;
            }
        }
        throw new ArgumentOutOfRangeException(string.Format(BookmarkStart.b("", 14), A_0));
    }

    internal StringBuilder OutputBuffer()
    {
        return this.icb;
    }

    internal Stack ElementStack()
    {
        return this.icc;
    }

    internal int Depth()
    {
        return this.icd;
    }

    internal void Depth(int A_0)
    {
        this.icd = A_0;
    }

    internal int HalfPointsValue()
    {
        // Same conversion as ReadHalfPoints, but applied to the text from
        // base.__ne22aa5195d3e052c35b9387e instead of ReadAttributeText.
        return AngleConverter.ᜂ((double)ParseLength(base.__ne22aa5195d3e052c35b9387e(), NrxUnit.HalfPoints));
    }

    internal int TwipsValue()
    {
        return AngleConverter.ᜂ((double)ParseLength(base.__ne22aa5195d3e052c35b9387e(), NrxUnit.Twips));
    }

    internal bool IsPercentValue()
    {
        return IsNoneKeyword(base.__ne22aa5195d3e052c35b9387e());
    }

    internal Paragraph CurrentParagraph()
    {
        return this.ice;
    }

    internal void CurrentParagraph(Paragraph A_0)
    {
        this.ice = A_0;
    }

    internal bool IsNoneKeyword(string A_0)
    {
        if (A_0 == BookmarkStart.b("", 10)
            || A_0 == BookmarkStart.b("", 10)
            || A_0 == BookmarkStart.b("", 10)
            || A_0 == BookmarkStart.b("", 10))
        {
            return true;
        }
        if (A_0 == BookmarkStart.b("", 10)
            || A_0 == BookmarkStart.b("", 10)
            || A_0 == BookmarkStart.b("", 10)
            || A_0 == BookmarkStart.b("", 10))
        {
            return false;
        }
        // Text matching neither group throws, so ReadBoolAttribute and IsPercentValue pass
        // InvalidOperationException on to their callers.
        throw new InvalidOperationException(BookmarkStart.b("", 10));
    }
}
