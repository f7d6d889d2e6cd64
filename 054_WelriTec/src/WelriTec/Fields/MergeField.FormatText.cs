// Written from its callers (the docx writer DocxPackageWriter.WriteMergeFieldText/.RegisterKeyword and the layout FontResolver.RenderShape,
// WelriTec/DocumentRenderer, WelriTec/spr_; the out renderings DocxPackageWriter.30.2 (FormatText/GetFormattedText),
// DocumentFieldWriter.31 and FontResolver.7.3 call the same under other names): the shown text of a merge field with the
// field's text case switch (\*, Field.TextFormat) applied, as the form-field writer does (FormFieldConverter.ApplyTextFormat);
// the callers apply it to TextBefore + value + TextAfter as one string. And the flag the mail merge's to-text event sets.
using WelriTec.Documents;

namespace WelriTec.Fields
{
	public partial class MergeField
	{
		/// <summary>
		/// True when the merge field's text was given by the to-text event of the mail merge (the writers then write the text only).
		/// </summary>
		internal bool IsToTextOfMergeFieldEvent { get; set; }

		/// <summary>
		/// The text with the field's text case switch applied.
		/// </summary>
		internal string FormatText(string text)
		{
			return FormFieldConverter.ApplyTextFormat(TextFormat, text);
		}

		/// <summary>
		/// The field's own text with its text case switch applied.
		/// </summary>
		internal string GetFormattedText()
		{
			return FormatText(Text);
		}
	}
}
