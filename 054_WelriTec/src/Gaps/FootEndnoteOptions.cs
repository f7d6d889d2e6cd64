using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec
{
	/// <summary>
	/// The numbering and placing of footnotes or of endnotes, for a document or a section: number format (key 1),
	/// position (2), restart rule (3) and start number (4). Values not set come from the base options (a section's
	/// come from its document's), else from the defaults of the note kind.
	/// </summary>
	public class FootEndnoteOptions : WordAttrCollection
	{
		internal const int NumberFormatKey = 1;
		internal const int PositionKey = 2;
		internal const int RestartRuleKey = 3;
		internal const int StartNumberKey = 4;

		private readonly FootnoteType m_optionsType;

		/// <summary>
		/// Options of footnotes when <paramref name="isFootnote" /> is true, else of endnotes.
		/// </summary>
		internal FootEndnoteOptions(IDocument doc, bool isFootnote)
			: base(doc as Document)
		{
			m_optionsType = isFootnote ? FootnoteType.Footnote : FootnoteType.Endnote;
		}

		internal FootnoteType OptionsType
		{
			get { return m_optionsType; }
		}

		public FootnoteNumberFormat NumberFormat
		{
			get { return (FootnoteNumberFormat)this[NumberFormatKey]; }
			set { this[NumberFormatKey] = value; }
		}

		public FootnotePosition Position
		{
			get { return (FootnotePosition)this[PositionKey]; }
			set { this[PositionKey] = value; }
		}

		public FootnoteRestartRule RestartRule
		{
			get { return (FootnoteRestartRule)this[RestartRuleKey]; }
			set { this[RestartRuleKey] = value; }
		}

		public int StartNumber
		{
			get { return (int)this[StartNumberKey]; }
			set { this[StartNumberKey] = value; }
		}

		/// <summary>
		/// True when nothing is set on these options themselves.
		/// </summary>
		internal bool IsDefault
		{
			get { return Count == 0; }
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
