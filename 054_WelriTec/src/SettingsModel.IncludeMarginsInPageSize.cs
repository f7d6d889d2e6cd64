// Written from its callers (the RTF save RtfExporter.SectionProperties WriteSectionProperties:150,154): two settings
// flags the section writer reads before it writes the page setup. Nothing sets them, so both stay false and the writer
// writes both control words for every section, as its twins DocumentTextExporter2.4:154-156 and 055 RtfWriter.3:155-157,
// which write the words after \ltrsect unconditionally.
using WelriTec;

internal partial class SettingsModel
{
	/// <summary>
	/// The page size includes the margins; while false, the RTF section writer writes its page-width control word.
	/// </summary>
	internal bool IncludeMarginsInPageSize { get; set; }

	/// <summary>
	/// The page border surrounds the header and footer; while false, the RTF section writer writes its page-border
	/// control word.
	/// </summary>
	internal bool BorderSurroundsHeaderFooter { get; set; }
}
