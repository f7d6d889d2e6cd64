/*
 * Reads attribute text from a chunk source, opened from a stream or from a path with a table, and
 * turns it into integers, booleans, preferred widths and lengths in half-points or twips. A length
 * string is split into a numeric prefix and a unit suffix; the number is converted to points and
 * then scaled to the requested unit. The reader also carries parse state for its callers through
 * properties: a text buffer, a stack, a pending index and the current paragraph. It stores the
 * warning reporter and warning source given at construction.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape.Nrx;
using LanvoDex.General.Paper.Base;
using System;
using System.Collections;
using System.IO;
using System.Text;

	internal class FieldTextReader : ChunkReaderBase
	{
		private StringBuilder m_docStringBuilder;

		private Stack m_destinationStack;

		private int m_pendingIndex;

		private Paragraph m_currentParagraph;

		private IWarningReporter m_ParserWarningManager;

		private WarningSourceCore m_warningSource;

		/// <summary>
		/// This stream-based shortcut passes no warning reporter and uses OnWriting as the warning
		/// source.
		/// </summary>
		internal FieldTextReader(Stream instream) : this(instream, null, WarningSourceCore.OnWriting)
		{
		}

		internal FieldTextReader(Stream instream, IWarningReporter paramParserWarningManager, WarningSourceCore warningSource) : base(instream)
        {
            this.m_docStringBuilder = new StringBuilder();
            this.m_destinationStack = new Stack();
            this.m_ParserWarningManager = paramParserWarningManager;
            this.m_warningSource = warningSource;
        }

		internal FieldTextReader(string path, Hashtable ht) : this(path, ht, null, WarningSourceCore.OnWriting)
        {
        }

        internal FieldTextReader(string path, Hashtable ht, IWarningReporter paramParserWarningManager, WarningSourceCore warningSource) : base(path, ht)
        {
            this.m_docStringBuilder = new StringBuilder();
            this.m_destinationStack = new Stack();
            this.m_ParserWarningManager = paramParserWarningManager;
            this.m_warningSource = warningSource;
        }

		/// <summary>
		/// Left empty, so calling Reset on this reader does not reset the base reader; CompleteLine
		/// calls base.Reset directly for that.
		/// </summary>
		public override void Reset()
        {
        }

		internal void Warn(WarningTypeCore type, WarningSourceCore source, string description)
		{
			base.Reset();
		}

		internal void CompleteLine()
		{
			base.Reset();
		}

		internal virtual bool IsEnabled
		{
			get
			{
				throw new InvalidOperationException(BookmarkStart.b("", 14));
			}
		}

		internal string ReadNextText()
		{
			return base.ReadAttribute(BookmarkStart.b("", 15), null);
		}

		internal string ReadCurrentText()
		{
			return base.ReadAttribute(BookmarkStart.b("", 7), null);
		}

		/// <summary>
		/// When ArgumentChecker.HasText rejects the text, the result is 0 and nothing is parsed.
		/// </summary>
		internal int ReadInt()
		{
			string text = this.ReadCurrentText();
			if (ArgumentChecker.HasText(text))
			{
				return NumberFormatter.ParseInt(text);
			}
			return 0;
		}

		/// <summary>
		/// Missing text counts as true; otherwise IsValidLength maps the keyword to true or false
		/// and throws on any keyword it does not recognise.
		/// </summary>
		internal bool ReadBool()
		{
			string text = this.ReadCurrentText();
			if (ArgumentChecker.HasText(text))
			{
				return this.IsValidLength(text);
			}
			return true;
		}

		/// <summary>
		/// Returns dvalue when there is no text or when the text matches none of the keywords.
		/// </summary>
		internal bool ReadFlag(bool dvalue)
		{
			string text = base.ReadText();
			if (text == null)
			{
				return dvalue;
			}
			if (text == BookmarkStart.b("", 8))
			{
				return true;
			}
			if (text == BookmarkStart.b("", 8))
			{
				return true;
			}
			if (text == BookmarkStart.b("", 8))
			{
				return false;
			}
			if (text == BookmarkStart.b("", 8))
			{
				return false;
			}
			return dvalue;
		}

		internal int ReadWidthValue()
		{
			return this.ReadPreferredWidth().Value;
		}

		/// <summary>
		/// Walks the remaining attributes to collect a value and a width type, which default to 0
		/// and Auto when not found.
		/// </summary>
		internal PreferredWidth ReadPreferredWidth()
		{
			int value = 0;
			WidthType type = WidthType.Auto;
			bool flag = false;
			while (base.MoveToNextAttribute())
			{
				string a = base.GetAttributeName();
				if (a == null)
				{
					continue;
				}
				if (a == BookmarkStart.b("", 9))
				{
					flag = IsPercentage(base.GetAttributeValue());
					value = this.ParseWholeValue(base.GetAttributeValue());
				}
				else if (a == BookmarkStart.b("", 9))
				{
					type = WidthTypeConverter.Parse(base.GetAttributeValue());
				}
			}
			// The value is scaled by 50 only when the type is Percentage and the text ended in
			// '%'. For example, "40%" gives 40, which is stored as 2000.
			if (type == WidthType.Percentage && flag)
			{
				value *= 50;
			}
			return new PreferredWidth(type, (short)value);
		}

		internal int ReadHalfPoints()
		{
			return AngleConverter.Round((double)this.ParseLength(this.ReadCurrentText(), NrxUnit.HalfPoints));
		}

		internal int ReadTwips()
		{
			return AngleConverter.Round((double)this.ParseLength(this.ReadCurrentText(), NrxUnit.Twips));
		}

		/// <summary>
		/// Scans back from the end past every non-digit character. The text up to that point is the
		/// number and the rest is the unit suffix; an empty suffix means the value is already in
		/// nrxUnit. Empty input, or a NaN parse, gives 0.
		/// </summary>
		internal float ParseLength(string twipsValue, NrxUnit nrxUnit)
		{
			float result = 0f;
			if (twipsValue != string.Empty)
			{
				int pos = twipsValue.Length - 1;
				while (pos >= 0 && (twipsValue[pos] < '0' || twipsValue[pos] > '9'))
				{
					pos--;
				}
				double source = NumberFormatter.ParseNumber(twipsValue.Substring(0, pos + 1));
				// For a Pica suffix on "2" with Twips requested, the exchange gives 2 × 12 = 24
				// points, then 24 × 20 = 480.
				NrxUnit sourceUnit = PropertyValueToNrxUnit(twipsValue.Substring(pos + 1, twipsValue.Length - pos - 1), nrxUnit);
				if (!double.IsNaN(source))
				{
					result = (float)NrxUnitExchange(source, sourceUnit, nrxUnit);
				}
			}
			return result;
		}

		/// <summary>
		/// A trailing '%' is dropped, and the rest is parsed as a double and rounded, so fractional
		/// percentages are accepted. Any other text goes to NumberFormatter.ParseInt.
		/// </summary>
		internal int ParseWholeValue(string strValue)
		{
			if (IsPercentage(strValue))
			{
				return AngleConverter.Round(NumberFormatter.ParseDouble(strValue.Substring(0, strValue.Length - 1)));
			}
			return NumberFormatter.ParseInt(strValue);
		}

		protected virtual BorderStyle DefaultBorderStyle()
		{
			return BorderStyle.None;
		}

		private static bool IsPercentage(string value)
		{
			// An empty string is not a percentage; the length check keeps the read of the last
			// character in range.
			return value.Length >= 1 && value[value.Length - 1] == '%';
		}

		/// <summary>
		/// Converts the source to points first, then multiplies by the destination factor. Equal
		/// units return the input unchanged. A source unit outside the five listed, such as
		/// HalfPoints or Twips, throws.
		/// </summary>
		private static double NrxUnitExchange(double source, NrxUnit sourceUnit, NrxUnit destUnit)
		{
			double result = source;
			if (sourceUnit == destUnit)
			{
				return result;
			}
			switch (sourceUnit)
			{
			case NrxUnit.Pica:
				result *= 12.0;
				break;
			case NrxUnit.Point:
				break;
			case NrxUnit.Inch:
				result = MeasureConverter.InchesToPoints(source);
				break;
			case NrxUnit.Milimiter:
				result = MeasureConverter.MillimetersToPoints(source);
				break;
			case NrxUnit.Centimeter:
				result = MeasureConverter.CentimetersToPoints(source);
				break;
			default:
				throw new InvalidOperationException(BookmarkStart.b("", 2));
			}
			result *= GetUnitConvertValueForUnitExchange(destUnit);
			return result;
		}

		/// <summary>
		/// Gives the factor from points: 2 for half-points, 20 for twips, and 1 for anything else,
		/// including points.
		/// </summary>
		private static float GetUnitConvertValueForUnitExchange(NrxUnit unit)
		{
			switch (unit)
			{
			case NrxUnit.HalfPoints:
				return 2f;
			case NrxUnit.Twips:
				return 20f;
			}
			return 1f;
		}

		/// <summary>
		/// A null suffix throws, an empty suffix returns defaultUnit, and any suffix that matches
		/// no case throws ArgumentOutOfRangeException.
		/// </summary>
		private static NrxUnit PropertyValueToNrxUnit(string twipsProperty, NrxUnit defaultUnit)
		{
			if (twipsProperty == null)
			{
				throw new ArgumentOutOfRangeException(string.Format(BookmarkStart.b("", 17), twipsProperty));
			}
			if (twipsProperty == BookmarkStart.b("", 17))
			{
				return NrxUnit.Inch;
			}
			if (twipsProperty == BookmarkStart.b("", 17))
			{
				return NrxUnit.Point;
			}
			if (twipsProperty == BookmarkStart.b("", 17))
			{
				return NrxUnit.Milimiter;
			}
			if (twipsProperty == BookmarkStart.b("", 17))
			{
				return NrxUnit.Centimeter;
			}
			if (twipsProperty == BookmarkStart.b("", 17) || twipsProperty == BookmarkStart.b("", 17))
			{
				return NrxUnit.Pica;
			}
			if (twipsProperty == "")
			{
				return defaultUnit;
			}
			throw new ArgumentOutOfRangeException(string.Format(BookmarkStart.b("", 17), twipsProperty));
		}

		internal StringBuilder Buffer
		{
			get
			{
				return this.m_docStringBuilder;
			}
		}

		internal Stack StateStack
		{
			get
			{
				return this.m_destinationStack;
			}
		}

		internal int PendingIndex
		{
			get
			{
				return this.m_pendingIndex;
			}
			set
			{
				this.m_pendingIndex = value;
			}
		}

		/// <summary>
		/// Unlike ReadHalfPoints, this reads the value of the attribute the reader is positioned on
		/// rather than going through ReadCurrentText.
		/// </summary>
		internal int HalfPointsValue
		{
			get
			{
				return AngleConverter.Round((double)this.ParseLength(base.GetAttributeValue(), NrxUnit.HalfPoints));
			}
		}

		internal int TwipsValue
		{
			get
			{
				return AngleConverter.Round((double)this.ParseLength(base.GetAttributeValue(), NrxUnit.Twips));
			}
		}

		internal bool IsValid
		{
			get
			{
				return this.IsValidLength(base.GetAttributeValue());
			}
		}

		internal Paragraph CurrentParagraph
		{
			get
			{
				return this.m_currentParagraph;
			}
			set
			{
				this.m_currentParagraph = value;
			}
		}

		/// <summary>
		/// Maps a keyword to true or false; text that matches none of the keywords throws
		/// InvalidOperationException.
		/// </summary>
		internal bool IsValidLength(string keyword)
		{
			if (keyword == BookmarkStart.b("", 6))
			{
				return true;
			}
			if (keyword == BookmarkStart.b("", 6))
			{
				return true;
			}
			if (keyword == BookmarkStart.b("", 6))
			{
				return true;
			}
			if (keyword == BookmarkStart.b("", 6))
			{
				return true;
			}
			if (keyword == BookmarkStart.b("", 6))
			{
				return false;
			}
			if (keyword == BookmarkStart.b("", 6))
			{
				return false;
			}
			if (keyword == BookmarkStart.b("", 6))
			{
				return false;
			}
			if (keyword == BookmarkStart.b("", 6))
			{
				return false;
			}
			throw new InvalidOperationException(BookmarkStart.b("", 6));
		}
	}
