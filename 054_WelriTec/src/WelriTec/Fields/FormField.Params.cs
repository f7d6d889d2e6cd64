// Written from its callers (the docx form-field writers DocxPackageWriter.WriteFormField and .ExportFormField; the out
// FormFieldConverter.2 ApplySettings/ExtractSettings and DocumentFieldWriter.23 use it too): the form field's FFDATA flag
// word (MS-DOC FFDataBits), of which the writers test 0x80 (fOwnHelp: the help text is the text itself, not an AutoText
// entry's name) and 0x100 (fOwnStat: the same for the status bar text). Nothing built sets it.
namespace WelriTec.Fields
{
	public abstract partial class FormField
	{
		private int m_params;

		internal int Params
		{
			get { return m_params; }
			set { m_params = value; }
		}
	}
}
