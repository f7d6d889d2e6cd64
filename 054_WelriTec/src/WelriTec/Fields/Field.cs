using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec.Fields
{
	/// <summary>
	/// A field: its kind, its code (the instruction between the field start and the separator), its result
	/// text and the marks that close it.
	/// </summary>
	public partial class Field : TextRange, IField
	{
		private FieldType m_type = FieldType.FieldUnknown;

		private string m_code = string.Empty;

		private string m_formattingString = string.Empty;

		internal string m_fieldValue = string.Empty;

		private bool m_isLocked;

		private FieldMark m_separator;

		private FieldMark m_end;

		private int m_sourceFieldType = (int)FieldType.FieldUnknown;

		public Field(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Field; }
		}

		public FieldType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		/// <summary>
		/// The field instruction, e.g. "MERGEFIELD Name \* MERGEFORMAT".
		/// </summary>
		public string Code
		{
			get { return m_code; }
			set { m_code = value ?? string.Empty; }
		}

		/// <summary>
		/// The switches of the field code that format the result (\* and \@).
		/// </summary>
		public string FormattingString
		{
			get { return m_formattingString; }
			set { m_formattingString = value ?? string.Empty; }
		}

		/// <summary>
		/// The field's argument (a hyperlink's quoted target, a bookmark or symbol code) that the writers put after the
		/// field keyword; the readers and the hyperlink builders set it through m_fieldValue. The result is Text.
		/// </summary>
		public string Value
		{
			get { return m_fieldValue; }
		}

		/// <summary>
		/// True when the result is not to be updated.
		/// </summary>
		public bool IsLocked
		{
			get { return m_isLocked; }
			set { m_isLocked = value; }
		}

		/// <summary>
		/// The field's result is out of date and is to be updated (the file's dirty flag).
		/// </summary>
		public bool IsDirty { get; set; }

		public FieldMark Separator
		{
			get { return m_separator; }
			set { m_separator = value; }
		}

		public FieldMark End
		{
			get { return m_end; }
			set { m_end = value; }
		}

		/// <summary>
		/// Set by the readers while the items of the field (code and result) are being gathered, until its end mark.
		/// </summary>
		internal bool IsFieldRange { get; set; }

		/// <summary>
		/// The field type code (flt) a binary reader found for a field whose kind is unknown here; the .doc writers
		/// put it back in the field begin character so the code survives a round trip.
		/// </summary>
		internal int SourceFieldType
		{
			get { return m_sourceFieldType; }
			set { m_sourceFieldType = value; }
		}

		/// <summary>
		/// Takes <paramref name="code" /> as the field code, and the code after its field keyword (trimmed) as the
		/// formatting string, as the readers set the two (caller: the .doc builder at the separator and the end mark).
		/// </summary>
		internal virtual void UpdateFieldCode(string code)
		{
			Code = code;
			string text = m_code.Trim();
			int end = text.IndexOfAny(new char[] { ' ', (char)0x0A0, '\"' });
			FormattingString = end < 0 ? string.Empty : text.Substring(end).Trim();
		}

		/// <summary>
		/// The text of a page number result (PAGE, NUMPAGES, SECTIONPAGES, PAGEREF; written from PageLayoutCalculator.RefreshFields's
		/// callers): a general-format switch of the field (ECMA-376 17.16.4.3: \* Arabic, ALPHABETIC, alphabetic, ROMAN,
		/// roman) wins, else the section's page number style; text that is no positive number is returned as it is.
		/// </summary>
		internal string oz(string number, string switches, PageNumberStyle style)
		{
			int value;
			if (!int.TryParse(number, out value) || value <= 0)
			{
				return number;
			}
			string format = null;
			if (!string.IsNullOrEmpty(switches))
			{
				string[] parts = switches.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i + 1 < parts.Length; i++)
				{
					if (parts[i] == "\\*" && (parts[i + 1] == "Arabic" || parts[i + 1] == "ALPHABETIC" || parts[i + 1] == "alphabetic" || parts[i + 1] == "ROMAN" || parts[i + 1] == "roman"))
					{
						format = parts[i + 1];
						break;
					}
				}
			}
			if (format == null)
			{
				switch (style)
				{
					case PageNumberStyle.RomanUpper:
						format = "ROMAN";
						break;
					case PageNumberStyle.RomanLower:
						format = "roman";
						break;
					case PageNumberStyle.LetterUpper:
						format = "ALPHABETIC";
						break;
					case PageNumberStyle.LetterLower:
						format = "alphabetic";
						break;
					case PageNumberStyle.NumberInDash:
						return "- " + value + " -";
					default:
						format = "Arabic";
						break;
				}
			}
			switch (format)
			{
				case "ROMAN":
					return ToRoman(value);
				case "roman":
					return ToRoman(value).ToLowerInvariant();
				case "ALPHABETIC":
					return ToLetters(value);
				case "alphabetic":
					return ToLetters(value).ToLowerInvariant();
				default:
					return value.ToString();
			}
		}

		internal static string ToRoman(int value)
		{
			int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
			string[] digits = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
			System.Text.StringBuilder result = new System.Text.StringBuilder();
			for (int i = 0; i < values.Length; i++)
			{
				while (value >= values[i])
				{
					result.Append(digits[i]);
					value -= values[i];
				}
			}
			return result.ToString();
		}

		// A..Z, then AA..ZZ, AAA.. (the letter repeated once per round of the alphabet).
		internal static string ToLetters(int value)
		{
			return new string((char)('A' + (value - 1) % 26), (value - 1) / 26 + 1);
		}
	}
}
