// Written from its callers (the list writers: DocxPackageWriter.WriteSpacing WriteListFormat, DocxPackageWriter.WriteListStyle, and
// their renderings in the .doc/WordML/RTF writers): whether the paragraph's own format carries a list reference, the
// list (ilfo) id the readers store under 1120 beside the level under 1110 (ParagraphSprmReader/ParagraphFormatApplier SetAttr,
// ParagraphFormatWriter.2 reads them back as listStyleId/listLevel). When it does the writers give the paragraph its own numbering
// reference; else they tie the list to the paragraph's style.
namespace WelriTec.Formatting
{
	public partial class ParagraphFormat
	{
		internal bool HasListReference
		{
			get { return HasKey(1120); }
		}
	}
}
