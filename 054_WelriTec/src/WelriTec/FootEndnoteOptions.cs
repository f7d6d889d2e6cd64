using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec
{
	/// <summary>
	/// The numbering and placing of footnotes or of endnotes, for a document or a section: number format (key 1),
	/// position (2), restart rule (3) and start number (4). Values not set come from the base options (a section's
	/// come from its document's), else from the defaults of the note kind.
	/// </summary>
	public partial class FootEndnoteOptions : WordAttrCollection
	{
		internal const int NumberFormatKey = 1;
		internal const int PositionKey = 2;
		internal const int RestartRuleKey = 3;
		internal const int StartNumberKey = 4;

		private readonly FootnoteType m_optionsType;

		/// <summary>
		/// The section format the options of a section are kept in (keys 2500-2530 for footnotes, 2610-2630 for
		/// endnotes, as the binary section reader and writers use them), or null for the document's options.
		/// </summary>
		private readonly SectionFormat m_sectionFormat;

		/// <summary>
		/// Options of footnotes when <paramref name="isFootnote" /> is true, else of endnotes.
		/// </summary>
		internal FootEndnoteOptions(IDocument doc, bool isFootnote)
			: base(doc as Document)
		{
			m_optionsType = isFootnote ? FootnoteType.Footnote : FootnoteType.Endnote;
		}

		/// <summary>
		/// The options of the section whose format is <paramref name="sectionFormat" />, kept in that format.
		/// </summary>
		internal FootEndnoteOptions(SectionFormat sectionFormat, bool isFootnote)
			: this(sectionFormat.Document, isFootnote)
		{
			m_sectionFormat = sectionFormat;
		}

		internal FootnoteType OptionsType
		{
			get { return m_optionsType; }
		}

		public FootnoteNumberFormat NumberFormat
		{
			get { return (FootnoteNumberFormat)GetOptionValue(NumberFormatKey); }
			set { SetOptionValue(NumberFormatKey, value); }
		}

		public FootnotePosition Position
		{
			get { return (FootnotePosition)GetOptionValue(PositionKey); }
			set { SetOptionValue(PositionKey, value); }
		}

		public FootnoteRestartRule RestartRule
		{
			get { return (FootnoteRestartRule)GetOptionValue(RestartRuleKey); }
			set { SetOptionValue(RestartRuleKey, value); }
		}

		public int StartNumber
		{
			get { return (int)GetOptionValue(StartNumberKey); }
			set { SetOptionValue(StartNumberKey, value); }
		}

		/// <summary>
		/// True when nothing is set on these options themselves.
		/// </summary>
		internal override bool IsDefault
		{
			get
			{
				if (m_sectionFormat != null)
				{
					for (int key = NumberFormatKey; key <= StartNumberKey; key++)
					{
						int fullKey = GetFullKey(key);
						if (fullKey != key ? m_sectionFormat.HasKey(fullKey) : HasKey(key))
						{
							return false;
						}
					}
					return true;
				}
				return Count == 0;
			}
		}

		/// <summary>
		/// The key of an option in the section format: footnotes keep position, restart rule, start number and number
		/// format under 2500, 2510, 2520 and 2530, endnotes their restart rule, start number and number format under
		/// 2610, 2620 and 2630. Options of the document, and the endnote position, are kept here under their own key.
		/// </summary>
		internal override int GetFullKey(int key)
		{
			if (m_sectionFormat == null)
			{
				return key;
			}
			int baseKey = m_optionsType == FootnoteType.Footnote ? 2500 : 2600;
			switch (key)
			{
				case PositionKey:
					return m_optionsType == FootnoteType.Footnote ? baseKey : key;
				case RestartRuleKey:
					return baseKey + 10;
				case StartNumberKey:
					return baseKey + 20;
				case NumberFormatKey:
					return baseKey + 30;
			}
			return key;
		}

		/// <summary>
		/// The option under <paramref name="key" />: from the section format where it is kept there, else set here,
		/// else from the base options, else the default.
		/// </summary>
		private object GetOptionValue(int key)
		{
			int fullKey = GetFullKey(key);
			if (fullKey != key && m_sectionFormat.HasKey(fullKey))
			{
				return m_sectionFormat[fullKey];
			}
			return this[key];
		}

		private void SetOptionValue(int key, object value)
		{
			int fullKey = GetFullKey(key);
			if (fullKey == key)
			{
				this[key] = value;
			}
			else
			{
				m_sectionFormat[fullKey] = value;
			}
		}

		/// <summary>
		/// Takes what these options do not set from <paramref name="baseOptions" /> (a section's from the document's).
		/// </summary>
		internal void ApplyBase(FootEndnoteOptions baseOptions)
		{
			BaseFormat = baseOptions;
		}

		// The setters under the names the readers call them by.

		internal void SetNumberFormat(FootnoteNumberFormat value) { NumberFormat = value; }
		internal void SetPosition(FootnotePosition value) { Position = value; }
		internal void SetRestartRule(FootnoteRestartRule value) { RestartRule = value; }
		internal void SetStartNumber(int value) { StartNumber = value; }
		internal void SetOption(FootnoteNumberFormat value) { NumberFormat = value; }
		internal void SetOption(FootnotePosition value) { Position = value; }
		internal void SetOption(FootnoteRestartRule value) { RestartRule = value; }
		internal void azm(FootnoteNumberFormat value) { NumberFormat = value; }
		internal void azm(FootnotePosition value) { Position = value; }
		internal void azm(FootnoteRestartRule value) { RestartRule = value; }
		internal void azt(FootnoteNumberFormat value) { NumberFormat = value; }
		internal void azt(FootnotePosition value) { Position = value; }
		internal void azt(FootnoteRestartRule value) { RestartRule = value; }
		internal void aze(FootnoteNumberFormat value) { NumberFormat = value; }
		internal void aze(FootnotePosition value) { Position = value; }
		internal void aze(FootnoteRestartRule value) { RestartRule = value; }
		internal void azs(int value) { StartNumber = value; }
		internal void ᜀ(FootnotePosition value) { Position = value; }
		internal void ᜀ(FootnoteNumberFormat value) { NumberFormat = value; }
		internal void ᜁ(int value) { StartNumber = value; }
		internal void azl(int value) { StartNumber = value; }
		internal void method_67(FootnoteNumberFormat value) { NumberFormat = value; }

		protected override object GetDefValue(int key)
		{
			switch (key)
			{
				case NumberFormatKey:
					return m_optionsType == FootnoteType.Footnote ? FootnoteNumberFormat.Arabic : FootnoteNumberFormat.LowerCaseRoman;
				case PositionKey:
					return m_optionsType == FootnoteType.Footnote ? FootnotePosition.PrintAtBottomOfPage : FootnotePosition.PrintAsEndOfDocument;
				case RestartRuleKey:
					return FootnoteRestartRule.DoNotRestart;
				case StartNumberKey:
					return 1;
			}
			return base.GetDefValue(key);
		}
	}
}
