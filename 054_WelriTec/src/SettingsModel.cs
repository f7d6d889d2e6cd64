using WelriTec;
using WelriTec.Documents;

/// <summary>
/// The document-wide settings of a document (the binary document properties record and the settings part):
/// page and hyphenation options, grid, proofing, protection enforcement, web and XML options and the mail merge
/// settings. Document.Settings holds one; the settings readers fill it and the writers write it back.
/// </summary>
internal partial class SettingsModel
{
	private readonly MailMergeSettings m_mailMerge = new MailMergeSettings();

	private bool m_showRevisionsOnScreen = true;

	private readonly CompatibilityOptionSet m_compatibility = new CompatibilityOptionSet();

	private int m_compatibilityMode;

	/// <summary>
	/// The mail merge settings (main document type, data source, destination).
	/// </summary>
	internal MailMergeSettings MailMerge
	{
		get { return m_mailMerge; }
	}

	/// <summary>
	/// The theme colour mapping (w:clrSchemeMapping: bg1, t1, ... to the theme's dk1, lt1, ... slots); null until a
	/// reader sets it. ThemeColorMapper resolves a run's theme colour through it.
	/// </summary>
	internal System.Collections.Generic.Dictionary<string, string> ThemeColorMapping { get; set; }

	internal bool GetShowRevisionsOnScreen()
	{
		return m_showRevisionsOnScreen;
	}

	internal void SetShowRevisionsOnScreen(bool value)
	{
		m_showRevisionsOnScreen = value;
	}

	internal bool FacingPages { get; set; }

	internal bool WidowControl { get; set; } = true;

	internal bool DoNotHyphenateCaps { get; set; }

	internal bool AutoHyphenation { get; set; }

	internal bool LinkStyles { get; set; }

	internal bool TrackRevisions { get; set; }

	internal bool PaginateHiddenText { get; set; }

	internal bool PaginateFieldResults { get; set; }

	internal bool LockAnnotations { get; set; }

	internal bool MirrorMargins { get; set; }

	internal bool ProtectionEnabled { get; set; }

	internal bool DisplayFormFieldSelection { get; set; }

	internal bool PrintRevisionMarks { get; set; }

	internal bool LockRevisions { get; set; }

	internal bool EmbedTrueTypeFonts { get; set; }

	internal bool PrintFormData { get; set; }

	internal bool SaveFormData { get; set; }

	internal bool DoNotShadeFormData { get; set; }

	internal bool GutterAtTop { get; set; }

	internal bool KerningPunctuation { get; set; }

	internal bool UseKinsokuLevel { get; set; }

	internal bool TwoLinesInOne { get; set; }

	internal bool GridDisplayOff { get; set; }

	internal bool GridFollowsMargins { get; set; }

	internal bool SubsetFonts { get; set; }

	internal bool HideLastVersion { get; set; }

	internal bool HtmlDocument { get; set; }

	internal bool AlignBordersAndEdges { get; set; }

	internal bool BordersDoNotSurroundHeader { get; set; }

	internal bool BordersDoNotSurroundFooter { get; set; }

	internal bool ForcePageSize { get; set; }

	internal bool MinimumFontSize { get; set; }

	internal bool MailEnvelopeVisible { get; set; }

	internal bool DoNotRelyOnCss { get; set; }

	internal bool RelyOnVml { get; set; }

	internal bool AllowPng { get; set; }

	internal bool DoNotOrganizeInFolder { get; set; }

	internal bool DoNotUseLongFileNames { get; set; }

	internal bool RemovePersonalInformation { get; set; }

	internal bool ValidateXml { get; set; }

	internal bool SaveInvalidXml { get; set; }

	internal bool DoNotDemarcateInvalidXml { get; set; }

	internal bool AlwaysMergeEmptyNamespace { get; set; }

	internal bool DoNotEmbedSystemFonts { get; set; }

	internal bool DoNotEmbedSmartTags { get; set; }

	internal bool SaveSmartTagsAsXml { get; set; }

	internal bool BookFoldPrinting { get; set; }

	internal bool BookFoldReversePrinting { get; set; }

	internal bool HideFormattingInconsistencies { get; set; }

	internal bool ShowMarkup { get; set; } = true;

	internal bool ShowComments { get; set; } = true;

	internal bool ShowInsertionsAndDeletions { get; set; } = true;

	internal bool ShowFormatting { get; set; } = true;

	internal bool TreatLockedAnnotationsAsReadOnly { get; set; }

	internal bool AutoFormatOverride { get; set; }

	internal bool RemoveWordML { get; set; }

	internal bool ApplyCustomTransform { get; set; }

	internal bool EnforceStyleLock { get; set; }

	internal bool IgnoreMixedContent { get; set; }

	internal bool ShowPlaceholderText { get; set; }

	internal bool StyleLockTheme { get; set; }

	internal bool StyleLockQuickStyles { get; set; }

	internal bool ReadingModeInkLockDown { get; set; }

	internal bool ShowInkAnnotations { get; set; } = true;

	internal bool RemoveDateAndTime { get; set; }

	internal bool EnforceDocumentProtection { get; set; }

	internal int DefaultTabStop { get; set; } = 720;

	internal int HyphenationZone { get; set; } = 360;

	internal int ConsecutiveHyphenLimit { get; set; }

	internal int GridOriginX { get; set; }

	internal int GridOriginY { get; set; }

	internal int GridHorizontalSpacing { get; set; }

	internal int GridVerticalSpacing { get; set; }

	internal int GridVerticalEvery { get; set; }

	internal int GridHorizontalEvery { get; set; }

	internal int OutlineLevel { get; set; }

	internal int ClickAndTypeStyle { get; set; }

	internal int PixelsPerInch { get; set; } = 96;

	internal int DefaultTableStyle { get; set; }

	internal int FormattingFilter { get; set; }

	internal int BookFoldPrintingSheets { get; set; }

	internal int TextCodePage { get; set; }

	internal int RsidRoot { get; set; }

	internal int CurrentProtectionType { get; set; }

	internal string NoLineBreaksBefore { get; set; }

	internal string NoLineBreaksAfter { get; set; }

	internal ProofState GrammarState { get; set; }

	internal WelriTec.Documents.Convertors.AutoFormatDocumentType AutoFormatType { get; set; }

	internal WelriTec.CharacterSpacing CharacterSpacingControl { get; set; }

	internal ScreenSize TargetScreenSize { get; set; }

	internal WelriTec.LocaleIDs KinsokuLanguage { get; set; }

	/// <summary>
	/// The compatibility options of the document.
	/// </summary>
	internal CompatibilityOptionSet Compatibility
	{
		get { return m_compatibility; }
	}

	internal CompatibilityOptionSet GetCompatibility() { return m_compatibility; }
	// The docx settings reader, the layout and the RTF reader name it GetCompatibilityOptions.
	internal CompatibilityOptionSet GetCompatibilityOptions() { return m_compatibility; }
	internal CompatibilityOptionSet ᜃ() { return m_compatibility; }
	internal CompatibilityOptionSet lvd() { return m_compatibility; }
	internal CompatibilityOptionSet zka() { return m_compatibility; }
	// The docx readers clear the options through this name before they read the settings part (ᜃ().jbx() in
	// the other rendering).
	internal CompatibilityOptionSet GetOptions() { return m_compatibility; }
	// The layout asks through this name (Settings.lvs().lvv(CompatibilityOptions.X), 74 calls).
	internal CompatibilityOptionSet lvs() { return m_compatibility; }

	/// <summary>
	/// The Word version the document was last laid out for (w:compatSetting compatibilityMode: 11, 12, 14, 15);
	/// 0 when the document names none.
	/// </summary>
	internal int GetCompatibilityMode()
	{
		return m_compatibilityMode;
	}

	internal void SetCompatibilityMode(int value)
	{
		m_compatibilityMode = value;
	}

	internal int zje() { return GetCompatibilityMode(); }
	internal int zjz() { return GetCompatibilityMode(); }
}
