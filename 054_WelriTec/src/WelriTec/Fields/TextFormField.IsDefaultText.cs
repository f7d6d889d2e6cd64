// Written from its callers (the docx field writers DocxPackageWriter.WriteMergeFieldText WriteFieldMark and .WriteNamedRange
// WriteTextFieldValue; the out renderings .21/.22.2/.30.3/.31.2, DocumentExporter.23 and DocumentFieldWriter.22/.31 use it
// too): the text input shows its placeholder text, so that the writers put the default text in its place. The twins that
// test it inline (DocumentXmlWriter.32 WriteTextFormFieldContent, DocumentExporter.3.3) compare the shown text with a hidden
// literal whose text was stripped (emptied there); it stands here as that twin has it.
namespace WelriTec.Fields
{
	public partial class TextFormField
	{
		/// <summary>
		/// True when the field's shown text is the placeholder text.
		/// </summary>
		internal bool IsDefaultText
		{
			get { return TextRange.Text == ""; }
		}
	}
}
