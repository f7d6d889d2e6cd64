// Written from its callers (the theme font resolvers ThemeResolver.ResolveTypeface and FontTable.cs): the
// three languages of the theme fonts (w:themeFontLang, ECMA-376 17.15.1.88) under the names they read them by. The docx
// reader (DocxReader.ReadLocaleTarget) keeps w:val (the Latin language) as FallbackLocale, w:eastAsia as
// AlternateLocale and w:bidi as DefaultLocale; the twin FontResolver.LookupFont takes them in the same order (Latin,
// East Asian, complex script) as ResolveTypeface's three branches.
internal partial class LocaleIds
{
	// The language of the Latin (ascii / hAnsi) theme fonts.
	internal short lwq() { return FallbackLocale(); }

	internal short GetLanguage() { return FallbackLocale(); }

	// The language of the East Asian theme fonts.
	internal short lwp() { return AlternateLocale(); }

	internal short GetEastAsiaLanguage() { return AlternateLocale(); }

	// The language of the complex script (bidi) theme fonts.
	internal short lwo() { return DefaultLocale(); }

	internal short GetBidiLanguage() { return DefaultLocale(); }
}
