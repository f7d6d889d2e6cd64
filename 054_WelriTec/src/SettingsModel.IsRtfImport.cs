// Written from its callers (the RTF load RtfDocumentReader.ParseTokens): the settings flag the RTF
// import sets before it reads (its twins RtfReader.3 and ListFormatter.2 set the same flag as SplitTableBordersInSeparatePage
// and zfz; the out settings codec DocumentSettingsCodec keeps zfz as bit 2 of the second compatibility flag word).
using WelriTec;

internal partial class SettingsModel
{
	/// <summary>
	/// Set by the RTF import: the document was read from RTF (table borders are split on the pages a row breaks across).
	/// Nothing built reads it yet.
	/// </summary>
	internal bool IsRtfImport { get; set; }
}
