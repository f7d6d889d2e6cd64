// Written from its callers (the RTF control-word step RtfImporter.14 ApplyControlWord, \flddirty):
// the setter of the field group's dirty flag DocElement2.IsDirty reads.
internal partial class DocElement2
{
	public void SetDirty(bool value) { isDirty = value; }
}
