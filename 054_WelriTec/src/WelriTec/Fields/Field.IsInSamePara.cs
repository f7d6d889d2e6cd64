// Written from its callers (DocxPackageWriter.WriteFieldStart WriteHyperlink, DocxPackageWriter.WriteMergeFieldText the hyperlink run writer):
// whether a field ends in the paragraph it starts in (the docx writers write such a hyperlink field as a w:hyperlink element).
namespace WelriTec.Fields
{
	public partial class Field
	{
		/// <summary>
		/// True when the field's end mark stands in the field's own paragraph.
		/// </summary>
		internal bool IsInSamePara
		{
			get { return End != null && End.OwnerParagraph == OwnerParagraph; }
		}
	}
}
