// Written from its callers (the RTF control-word step RtfImporter.14 ApplyControlWord, words \fftype .. \ffres of {\*\formfield}).
// The first six members are those of the ElementSink half in the out ListFormatter field block, whose twin step ListFormatter.16 calls them too.
using WelriTec.Collections;

internal partial class ElementSink
{
	private WelriTec.Documents.FormFieldType fieldType;
	private bool hasItems;
	private bool defaultChecked;
	// \ffownhelp: the help text is the field's own (\ffhelptext), not an autotext entry's name.
	private bool ownHelp;

	internal void SetFieldType(WelriTec.Documents.FormFieldType value) { fieldType = value; }
	internal WelriTec.Documents.FormFieldType GetFieldType() { return fieldType; }
	internal void SetSizeType(WelriTec.Documents.CheckBoxSizeType value) { sizeType = value; }
	internal void SetDefaultChecked(bool value) { defaultChecked = value; }
	internal void SetHasItems(bool value) { hasItems = value; }
	internal DropDownCollection DropDownItems { get { return Items; } set { Items = value; } }

	internal void SetEnabled(bool value) { enabled = value; }
	internal void SetOwnHelp(bool value) { ownHelp = value; }
	internal void SetDefaultIndex(int value) { defaultResult = value; }
	internal void SetSize(int value) { checkBoxSize = value; }
	internal int MaxLength { get { return maxLength; } set { maxLength = value; } }
	// \ffdefres of a text or drop-down field (the twin's DefaultValue).
	internal int TextFormatIndex;
}
